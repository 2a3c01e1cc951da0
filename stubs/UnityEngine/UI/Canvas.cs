// Stand-in for Unity's Canvas (UnityEngine) and CanvasScaler, GraphicRaycaster (UnityEngine.UI): a root canvas covers the screen, scaled as its CanvasScaler says.
using System;

namespace UnityEngine {
  public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

  [RequireComponent (typeof (RectTransform))]
  public sealed class Canvas : Behaviour {
    public RenderMode renderMode { get; set; }

    public Camera worldCamera { get; set; }

    public float planeDistance { get; set; } = 100f;

    // A canvas with no canvas above it: it takes the whole screen.
    internal bool isRootCanvas {
      get {
        for (Transform t = transform.parent; t != null; t = t.parent) {
          if (t.GetComponent<Canvas> () != null) {
            return false;
          }
        }
        return true;
      }
    }

    // Sets the root canvas's RectTransform as Unity drives it: the screen's size divided by the scale, scaled back up to pixels.
    internal void Drive () {
      var rectTransform = (RectTransform)transform;
      var scaler = GetComponent<UI.CanvasScaler> ();
      float scale = scaler == null ? 1f : scaler.ScaleFactor ();
      rectTransform.anchorMin = rectTransform.anchorMax = Vector2.zero;
      rectTransform.pivot = new Vector2 (0.5f, 0.5f);
      rectTransform.anchoredPosition = new Vector2 (Screen.width / 2f, Screen.height / 2f);
      rectTransform.sizeDelta = new Vector2 (Screen.width / scale, Screen.height / scale);
      rectTransform.localScale = new Vector3 (scale, scale, scale);
    }
  }
}

namespace UnityEngine.UI {
  [RequireComponent (typeof (Canvas))]
  public class CanvasScaler : MonoBehaviour {
    public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

    public enum ScreenMatchMode { MatchWidthOrHeight }

    public ScaleMode uiScaleMode { get; set; }

    public ScreenMatchMode screenMatchMode { get; set; }

    public float matchWidthOrHeight { get; set; }

    public Vector2 referenceResolution { get; set; } = new Vector2 (800f, 600f);

    // As Unity: between the width's and the height's ratio to the reference, weighted by matchWidthOrHeight in log2 space.
    internal float ScaleFactor () {
      if (uiScaleMode != ScaleMode.ScaleWithScreenSize) {
        return 1f;
      }
      float logWidth = MathF.Log2 (Screen.width / referenceResolution.x), logHeight = MathF.Log2 (Screen.height / referenceResolution.y);
      return MathF.Pow (2f, Mathf.Lerp (logWidth, logHeight, matchWidthOrHeight));
    }
  }

  // Lets the canvas it sits on answer clicks.
  [RequireComponent (typeof (Canvas))]
  public class GraphicRaycaster : MonoBehaviour {
  }
}
