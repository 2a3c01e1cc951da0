/*
 * Builds a language picker with Unity UI under this object's RectTransform: a masked background
 * holding a tinted poster and a purple banner, a border drawn above it, and a 3-column grid of
 * buttons that appear one at a time. The banner text scrolls across in a loop driven by iTween
 * callbacks. Clicking a button stores that language's int value under the PlayerPrefs key
 * "Language", reloads localization and has the parent Initialize remove this box and add the
 * world. Awake must run before Init, which builds the parts in a fixed order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Airport2015;

namespace Airport2015 {
	public class LanguageBox : MonoBehaviour {
		// UI
		public Dictionary<Language.Type, UnityEngine.UI.Button> buttons;
		public List<string> tweens;
		private UnityEngine.UI.Image background;
		private UnityEngine.UI.Image border;
		private UnityEngine.UI.Image poster;
		private UnityEngine.UI.Text bannerText;

		// Color
		protected Dictionary<string, Color> colors;
		protected Dictionary<string, Texture2D> textures;

		// RectTransform
		public RectTransform rectTransform { get { return gameObject.GetComponent<RectTransform>(); } }
		public Vector2 anchoredPosition { get { return rectTransform.anchoredPosition; } set { rectTransform.anchoredPosition = value; } }
		/// <summary>
		/// Both read sizeDelta, which equals the box's real size only when its anchors meet at one
		/// point; the children below are sized from these values.
		/// </summary>
		public float width { get { return rectTransform.sizeDelta.x; } }
		public float height { get { return rectTransform.sizeDelta.y; } }

		public MonoBehaviour parent;

		public void Awake () {
			buttons = new Dictionary<Language.Type, UnityEngine.UI.Button>();
			tweens = new List<string>();
			textures = new Dictionary<string, Texture2D>();
			colors = new Dictionary<string, Color>();
		}
		/// <summary>
		/// Order matters here: AddPoster and AddBanner parent under the background made by
		/// AddBackground, AddBanner uses a texture made in AddGUIStyles, and adding the border
		/// after the background puts it later among this object's children so it draws on top. A
		/// second Init would throw on the duplicate keys in colors.Add.
		/// </summary>
		public void Init () {
			AddGUIStyles();
			AddBackground();
			AddPoster();
			AddBorder();
			AddBanner();
			// Started by name as a coroutine so the buttons can appear one every 0.05 s instead of
			// all in a single frame.
			StartCoroutine("AddButtons");
		}
		public void OnFixedUpdate () {
		}
		public void OnUpdate () {
		}
		protected virtual void AddGUIStyles () {
			// Keys ending in "|0.8" hold the same RGB at 0.8 alpha; each colour is also baked
			// below into a 1×1 texture stored under the same key.
			colors.Add("Grey", new Color(71.0f / 255.0f, 84.0f / 255.0f, 92.0f / 255.0f, 1.0f));
			colors.Add("Grey|0.8", new Color(71.0f / 255.0f, 84.0f / 255.0f, 92.0f / 255.0f, 0.8f));
			colors.Add("LightGrey", new Color(170.0f / 255.0f, 170.0f / 255.0f, 170.0f / 255.0f, 1.0f));
			colors.Add("Purple", new Color(128.0f / 255.0f, 23.0f / 255.0f, 56.0f / 255.0f, 1.0f));
			colors.Add("Purple|0.8", new Color(128.0f / 255.0f, 23.0f / 255.0f, 56.0f / 255.0f, 0.8f));
			colors.Add("White", new Color(1.0f, 1.0f, 1.0f, 1.0f));
			colors.Add("White|0.8", new Color(1.0f, 1.0f, 1.0f, 0.8f));
			foreach (KeyValuePair<string, Color> kvp in colors) {
				Texture2D _texture = new Texture2D(1, 1);
				_texture.SetPixel (0, 0, kvp.Value);
				_texture.Apply();
				_texture.filterMode = FilterMode.Bilinear;
				textures.Add (kvp.Key, _texture);
			}
		}
		private void AddBackground () {
			GameObject _go = new GameObject ();
			_go.name = "Background (" + _go.GetHashCode() + ")";
			_go.transform.SetParent (this.transform, false);
			background = _go.AddComponent<Image>();
			background.sprite = Resources.Load<Sprite>("UI/LanguageBox/background");
			background.type = Image.Type.Sliced;
			background.fillCenter = true;
			background.rectTransform.anchorMin = new Vector2(0.0f, 1.0f);
			background.rectTransform.anchorMax = new Vector2(0.0f, 1.0f);
			background.rectTransform.sizeDelta = new Vector2(width, height);
			background.rectTransform.pivot = new Vector2(0.0f, 1.0f);
			background.rectTransform.anchoredPosition = new Vector2 (0.0f, 0.0f);
			background.rectTransform.localRotation = Quaternion.identity;
			background.rectTransform.localScale = Vector3.one;
			// The mask clips the poster and banner children to the background sprite, which keeps
			// the scrolling banner text inside the box; showMaskGraphic keeps the background
			// itself visible.
			Mask _mask = _go.AddComponent<Mask>();
			_mask.showMaskGraphic = true;
		}
		private void AddBorder () {
			GameObject _go = new GameObject ();
			_go.name = "Border (" + _go.GetHashCode() + ")";
			_go.transform.SetParent (this.transform, false);
			border = _go.AddComponent<Image>();
			border.sprite = Resources.Load<Sprite>("UI/LanguageBox/border");
			border.type = Image.Type.Sliced;
			border.fillCenter = true;
			border.rectTransform.anchorMin = new Vector2(0.0f, 1.0f);
			border.rectTransform.anchorMax = new Vector2(0.0f, 1.0f);
			border.rectTransform.sizeDelta = new Vector2(width, height);
			border.rectTransform.pivot = new Vector2(0.0f, 1.0f);
			border.rectTransform.anchoredPosition = new Vector2 (0.0f, 0.0f);
			border.rectTransform.localRotation = Quaternion.identity;
			border.rectTransform.localScale = Vector3.one;
		}
		private void AddPoster () {
			GameObject _go = new GameObject ();
			_go.name = "Poster (" + _go.GetHashCode() + ")";
			_go.transform.SetParent (background.transform, false);
			border = _go.AddComponent<Image>();
			border.sprite = Resources.Load<Sprite>("UI/LanguageBox/poster");
			border.color = new Color(64.0f / 255.0f, 64.0f / 255.0f, 64.0f / 255.0f, 1.0f);
			border.type = Image.Type.Sliced;
			border.fillCenter = true;
			border.rectTransform.anchorMin = new Vector2(0.0f, 1.0f);
			border.rectTransform.anchorMax = new Vector2(0.0f, 1.0f);
			border.rectTransform.sizeDelta = new Vector2(width, height);
			border.rectTransform.pivot = new Vector2(0.0f, 1.0f);
			border.rectTransform.anchoredPosition = new Vector2 (0.0f, 0.0f);
			border.rectTransform.localRotation = Quaternion.identity;
			border.rectTransform.localScale = Vector3.one;
		}
		private void AddBanner () {
			GameObject _go = new GameObject ();
			_go.name = "Banner (" + _go.GetHashCode() + ")";
			_go.transform.SetParent (background.transform, false);
			Image _image = _go.AddComponent<Image>();
			// The 1×1 "Purple|0.8" texture is stretched into a flat semi-transparent purple strip
			// as wide as the box and 100 high, placed 100 below the top.
			_image.sprite = Sprite.Create (textures["Purple|0.8"], new Rect(0, 0, textures["Purple|0.8"].width, textures["Purple|0.8"].height), new Vector2(0, 0));
			_image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			_image.type = Image.Type.Simple;
			_image.rectTransform.anchorMin = new Vector2(0.0f, 1.0f);
			_image.rectTransform.anchorMax = new Vector2(0.0f, 1.0f);
			_image.rectTransform.sizeDelta = new Vector2(width, 100.0f);
			_image.rectTransform.pivot = new Vector2(0.0f, 1.0f);
			_image.rectTransform.anchoredPosition = new Vector2 (0.0f, -100.0f);
			_image.rectTransform.localRotation = Quaternion.identity;
			_image.rectTransform.localScale = Vector3.one;
			GameObject _go2 = new GameObject ();
			_go2.name = "Text (" + _go2.GetHashCode() + ")";
			_go2.transform.SetParent (_go.transform, false);
			bannerText = _go2.AddComponent<Text>();
			bannerText.text = "PLEASE SELECT LANGUAGE";
			bannerText.font = Resources.Load ("Font/impact") as Font;
			bannerText.fontSize = 48;
			bannerText.alignment = TextAnchor.MiddleCenter;
			bannerText.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			bannerText.rectTransform.anchoredPosition = new Vector2(-1920.0f, 0.0f);
			bannerText.rectTransform.sizeDelta = new Vector2(width / 3, _image.rectTransform.sizeDelta.y);
			bannerText.rectTransform.anchorMin = new Vector2(0.0f, 1.0f);
			bannerText.rectTransform.anchorMax = new Vector2(0.0f, 1.0f);
			bannerText.rectTransform.pivot = new Vector2(0.0f, 1.0f);
			bannerText.rectTransform.localEulerAngles = Vector3.zero;
			// The text scrolls from just beyond the left edge to just beyond the right edge: in a
			// box 1920 wide the text is 640 wide and moves from −640 to 1920, which is 2560 units
			// in 20 s, or 128 per second.
			float _from = -bannerText.rectTransform.sizeDelta.x;
			float _to = width;
			iTween.ValueTo(gameObject, iTween.Hash("name", name + "|Marquee", "from", _from, "to", _to, "time", 20.0f, "easetype", iTween.EaseType.linear, "onupdate", "OnMarqueeValueToUpdate", "oncomplete", "OnMarqueeValueToComplete"));
		}
		private IEnumerator AddButtons () {
			// Positions are button centres in top-left-anchored coordinates, where y grows more
			// negative downward; the grid is centred on (960, −540).
			Vector2 _center = new Vector2(1920.0f, -1080.0f) / 2.0f;
			Vector2 _sizeDelta = new Vector2(300.0f, 50.0f);
			float _interval = 100.0f;
			int _column = 3;
			int _row = 4;
			float _totalWidth = (_sizeDelta.x * _column) + (_interval * (_column - 1));
			float _totalHeight = (_sizeDelta.y * _row) + (_interval * (_row - 1));
			// The loop below is inclusive, so PC gets 14 buttons, English through Hungary, and
			// other platforms get 12, English through Simpified_Chinese.
			int _length = Gameplay.World.Global.platform == Platform.PC ? 13 : 11;
			for (int _i = 0; _i <= _length; _i ++) {
				yield return new WaitForSeconds(0.05f);
				string _label = Data.XML.Manager.Global.ReadLocalization(
					(Language.Type)_i,
					"Language_Name"
				);
				Rect _rect = new Rect(0, 0, _sizeDelta.x, _sizeDelta.y);
				_rect.x = _center.x - (_totalWidth / 2.0f);
				_rect.y = (_center.y + (_totalHeight / 2.0f)) - 50.0f;
				// Worked numbers: the block is 3·300 + 2·100 = 1100 wide and 4·50 + 3·100 = 500
				// high, so x starts at 960 − 550 + 150 = 560 and steps 400 per column (560, 960,
				// 1360); y starts at −540 + 250 − 50 − 25 = −365 and drops 150 per row, so index
				// 13 (column 1, row 4) lands at (960, −965). Integer division already floors _i /
				// _column.
				_rect.x += (_sizeDelta.x / 2.0f) + ((_i % (_column)) * (_sizeDelta.x + _interval));
				_rect.y -= (_sizeDelta.y / 2.0f) + (Mathf.FloorToInt(_i / _column) * (_sizeDelta.y + _interval));
				AddButton((Language.Type)_i, _rect, _label);
			}
		}
		private void AddButton (Language.Type _type, Rect _rect, string _label) {
			GameObject _go = new GameObject ();
			_go.name = "Button[" + _type.ToString() + "] (" + _go.GetHashCode() + ")";
			_go.transform.SetParent (this.transform, false);
			RectTransform _rectTransform = _go.AddComponent<RectTransform>();
			_rectTransform.anchoredPosition = new Vector2(_rect.x, _rect.y);
			_rectTransform.sizeDelta = new Vector2(_rect.width, _rect.height);
			_rectTransform.anchorMin = new Vector2(0.0f, 1.0f);
			_rectTransform.anchorMax = new Vector2(0.0f, 1.0f);
			_rectTransform.pivot = new Vector2(0.5f, 0.5f);
			// Starts at zero scale so the iTween ScaleTo call at the end grows the button to full
			// size over one second.
			_rectTransform.localScale = Vector3.zero;
			_rectTransform.localEulerAngles = Vector3.zero;
			Image _image = _go.AddComponent<Image>();
			_image.sprite = Resources.Load<Sprite>("UI/LanguageBox/btn_background");
			_image.type = Image.Type.Sliced;
			_image.fillCenter = true;
			UnityEngine.UI.Button.ButtonClickedEvent _clickEvent = new UnityEngine.UI.Button.ButtonClickedEvent();
			// _type is this call's own parameter, so each button's listener reports its own
			// language.
			_clickEvent.AddListener (() => {
				this.OnButtonClicked(_type);
			});
			UnityEngine.UI.Button _button = _go.AddComponent<UnityEngine.UI.Button>();
			_button.transition = UnityEngine.UI.Selectable.Transition.ColorTint;
			_button.targetGraphic = _image;
			_button.onClick = _clickEvent;
			GameObject _go2 = new GameObject ();
			_go2.name = "Text (" + _go2.GetHashCode() + ")";
			_go2.transform.SetParent (_go.transform, false);
			Text _text = _go2.AddComponent<Text>();
			_text.text = _label;
			_text.font = Resources.Load ("Font/impact") as Font;
			_text.fontSize = 32;
			_text.alignment = TextAnchor.MiddleCenter;
			_text.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			_text.rectTransform.anchoredPosition = Vector2.zero;
			// Anchored and pivoted at the button's top-left corner and given the button's size,
			// the text covers the button exactly.
			_text.rectTransform.sizeDelta = new Vector2(_rect.width, _rect.height);
			_text.rectTransform.anchorMin = new Vector2(0.0f, 1.0f);
			_text.rectTransform.anchorMax = new Vector2(0.0f, 1.0f);
			_text.rectTransform.pivot = new Vector2(0.0f, 1.0f);
			_text.rectTransform.localEulerAngles = Vector3.zero;
			// Dictionary.Add throws if a second button is added for the same language.
			buttons.Add(_type, _button);
			iTween.ScaleTo(_go, Vector3.one * 1.0f, 1.0f);
		}
		private void OnButtonClicked (Language.Type _type) {
			Debug.Log ("OnButtonClicked (" + _type.ToString() + ")");
			// The enum's int value is stored, so it follows the numbering in Language.Type.
			PlayerPrefs.SetInt("Language", (int)_type);
			// Localization is reloaded after the setting is saved; both coroutines are then
			// started by name on the parent, which must therefore be an Initialize that defines
			// RemoveLanguageBox and AddWorld.
			Data.XML.Manager.Global.ReadAllLocalization();
			(parent as Initialize).StartCoroutine("RemoveLanguageBox", 0.1f);
			(parent as Initialize).StartCoroutine("AddWorld", 0.0f);
		}
		/// <summary>
		/// iTween's onupdate passes the current tween value; only the text's x changes and its y
		/// stays as set.
		/// </summary>
		private void OnMarqueeValueToUpdate (float _val) {
			Vector2 _position = bannerText.rectTransform.anchoredPosition;
			_position.x = _val;
			bannerText.rectTransform.anchoredPosition = _position;
		}
		private void OnMarqueeValueToComplete () {
			// Starts the same 20 s scroll again when the previous one ends, so the marquee keeps
			// repeating.
			float _from = -bannerText.rectTransform.sizeDelta.x;
			float _to = width;
			iTween.ValueTo(gameObject, iTween.Hash("name", name + "|Marquee", "from", _from, "to", _to, "time", 20.0f, "easetype", iTween.EaseType.linear, "onupdate", "OnMarqueeValueToUpdate", "oncomplete", "OnMarqueeValueToComplete"));
		}
	}
}
