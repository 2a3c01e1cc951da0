/*
 * Startup component that settles the interface language and then either shows a language picker or
 * builds the game world. On first run DefineLanguage stores a language index taken from the system
 * language. A stored value of -2 makes Start build an overlay canvas and add the picker after half
 * a second; any other value loads localization and initializes the world. Both branches run as
 * coroutines started by name, with their delay as the argument.
 */
using System.Collections;
using Airport2015.Data.XML;
using Airport2015.Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace Airport2015 {
  public class Initialize : MonoBehaviour {
    private Gameplay.World world;

    private Canvas canvas;
    private LanguageBox languageBox;

    private void Start () {
      // -1 is the fallback for a missing key, so this fires only when no language has been stored.
      if (PlayerPrefs.GetInt ("Language", -1) == -1) {
        DefineLanguage ();
      }
      // DefineLanguage never stores -2, so a first run always takes the world branch.
      if (PlayerPrefs.GetInt ("Language") == -2) {
        AddCanvas ();
        StartCoroutine ("AddLanguageBox", 0.5f);
      } else {
        Manager.Global.ReadAllLocalization ();
        StartCoroutine ("AddWorld", 0.0f);
      }
    }

    IEnumerator AddWorld (float _waitTime) {
      yield return new WaitForSeconds (_waitTime);

      // World.Global supplies the world object, whose name gets its hash code appended.
      world = Gameplay.World.Global;
      world.name = "World (" + world.gameObject.GetHashCode () + ")";

      world.Init ();
    }

    private void DefineLanguage () {
      // Languages without a case, English among them, store 0.
      switch (Application.systemLanguage) {
        case SystemLanguage.German:
          PlayerPrefs.SetInt ("Language", 1);
          break;
        case SystemLanguage.Russian:
          PlayerPrefs.SetInt ("Language", 2);
          break;
        case SystemLanguage.Portuguese:
          PlayerPrefs.SetInt ("Language", 3);
          break;
        case SystemLanguage.Italian:
          PlayerPrefs.SetInt ("Language", 4);
          break;
        case SystemLanguage.French:
          PlayerPrefs.SetInt ("Language", 5);
          break;
        case SystemLanguage.Spanish:
          PlayerPrefs.SetInt ("Language", 6);
          break;
        case SystemLanguage.Turkish:
          PlayerPrefs.SetInt ("Language", 7);
          break;
        case SystemLanguage.Japanese:
          PlayerPrefs.SetInt ("Language", 8);
          break;
        case SystemLanguage.Korean:
          PlayerPrefs.SetInt ("Language", 9);
          break;
        case SystemLanguage.Chinese:
          PlayerPrefs.SetInt ("Language", 11);
          break;
        default:
          PlayerPrefs.SetInt ("Language", 0);
          break;
      }
    }

    public void AddCanvas () {
      GameObject _canvasObj = new GameObject ();
      _canvasObj.name = "Canvas {" + _canvasObj.GetHashCode () + ")";

      _canvasObj.transform.parent = transform;

      canvas = _canvasObj.AddComponent<Canvas> ();
      // Overlay canvas scaled from a 1920 by 1080 reference and matched on width, so the canvas is
      // always 1920 wide and its height follows the aspect ratio.
      canvas.renderMode = RenderMode.ScreenSpaceOverlay;

      CanvasScaler _canvasScaler = _canvasObj.AddComponent<CanvasScaler> ();
      _canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
      _canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
      _canvasScaler.matchWidthOrHeight = 0.0f;
      _canvasScaler.referenceResolution = new Vector2 (1920, 1080);

      // The raycaster lets the canvas's UI receive pointer input.
      GraphicRaycaster _graphicRaycaster = _canvasObj.AddComponent<GraphicRaycaster> ();

    }

    IEnumerator AddLanguageBox (float _waitTime) {
      yield return new WaitForSeconds (_waitTime);

      GameObject _languageBoxObj = new GameObject ();
      _languageBoxObj.name = "LanguageBox (" + _languageBoxObj.GetHashCode () + ")";
      _languageBoxObj.transform.SetParent (canvas.transform, false);

      RectTransform _rectTransform = _languageBoxObj.AddComponent<RectTransform> ();
      // Anchored at the top-left, the box is pushed down by half the canvas height beyond 1080,
      // which centres it vertically; on a 4:3 screen the canvas is 1440 high, giving -(1440 −
      // 1080) / 2 = -180.
      _rectTransform.anchoredPosition = new Vector2 (0, -(canvas.GetComponent<RectTransform> ().sizeDelta.y - 1080) / 2);
      _rectTransform.localEulerAngles = new Vector3 (0, 0, 0);
      _rectTransform.sizeDelta = new Vector2 (1920, 1080);
      _rectTransform.anchorMin = new Vector2 (0, 1);
      _rectTransform.anchorMax = new Vector2 (0, 1);
      _rectTransform.pivot = new Vector2 (0, 1);

      languageBox = _languageBoxObj.AddComponent<Airport2015.LanguageBox> ();
      // The box gets a reference back to this component.
      languageBox.parent = this;
      languageBox.Init ();
    }

    /// <summary>
    /// Waits, then destroys the box component and its game object.
    /// </summary>
    IEnumerator RemoveLanguageBox (float _waitTime) {
      yield return new WaitForSeconds (_waitTime);

      GameObject _languageBoxObj = languageBox.gameObject;
      Destroy (languageBox);
      Destroy (_languageBoxObj);
    }
  }

}
