/*
 * Shows a modal popup with an icon, title, optional image, text and up to two buttons, drawn with
 * immediate-mode GUI inside a group rescaled for the screen. Init fills a queue of named tweens
 * with matching delays, builds the colour textures and styles, picks the icon by type, and creates
 * child Button objects whose clicks come back to OnButtonClick. Each fixed step updates the
 * buttons and runs the current tween, which glides the box toward the screen centre while fading
 * it in. Only the last box in the parent Manager's list takes input, and the others are drawn
 * greyed out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Airport2015;
using Airport2015.Gameplay.UI;

namespace Airport2015.Gameplay
{
	public class PopupBox : B2Base2D
	{
		#region Enums
		public enum Type
		{
			None,
			YesNo,
			Confirm,
		}
		#endregion
		#region Variables
		public Type type;
		
		public Texture2D icon;
		public string title;
		/// <summary>
		/// Its image sets the layout: with an image, DrawImage fills a band under the title and the
		/// text sits below it, centred; without one, the text sits beside the icon.
		/// </summary>
		public GUIContent content;
		/// <summary>
		/// Button captions: YesNo reads index 1 for Yes and index 0 for No, and Confirm reads index
		/// 0, so the array must be at least that long.
		/// </summary>
		public string[] options;
		
		/// <summary>
		/// Keyed by button label; AddButton uses Dictionary.Add, so a repeated label throws.
		/// </summary>
		public Dictionary<string, Button> buttons;
		
		protected Dictionary<string, Color> colors;
		protected Dictionary<string, Texture2D> textures;
		
		/// <summary>
		/// Parallel queues: tweens[i] stays current until delays[i] seconds after it became
		/// current, and NextTween pops both lists together.
		/// </summary>
		public List<string> tweens;
		public List<float> delays;
		public float nextTween;
		public float nextTerminate;
		
		public Rect bgRect;
		public Rect iconRect;
		public Rect titleRect;
		public Rect textRect;
		
		public GUIStyle bgStyle;
		public GUIStyle iconStyle;
		public GUIStyle labelStyle;
		public GUIStyle buttonStyle;
		
		public GameObject callbackObj;
		public string callback; // callback receives (string label)
		#endregion
		#region Properties
		/// <summary>
		/// Head of the tween queue, or "None" once the queue is empty, which matches no case in
		/// Tweening.
		/// </summary>
		public string tween
		{
			get
			{
				return tweens.Count == 0 ? "None" : tweens[0];
			}
		}
		
		/// <summary>
		/// Once the queue is empty this returns float.MaxValue, so nextTween lands beyond any
		/// reachable Time.time and NextTween is not called again on the empty lists.
		/// </summary>
		public float delay
		{
			get
			{
				return delays.Count == 0 ? float.MaxValue : delays[0];
			}
		}
		
		/// <summary>
		/// Null when the parent is not a Manager, in which case onTop throws.
		/// </summary>
		public Manager manager
		{
			get
			{
				return this.parent as Manager;
			}
		}
		
		/// <summary>
		/// True only for the last entry of the manager's popupBoxes, so a newer popup takes input
		/// while older ones stay disabled.
		/// </summary>
		public bool onTop
		{
			get
			{
				int index_ = manager.popupBoxes.IndexOf(this);
				return index_ == manager.popupBoxes.Count - 1;
			}
		}
		#endregion
		#region MonoBehaviour
		public override void Awake()
		{
			base.Awake();
			
			type = Type.None;
			
			buttons = new Dictionary<string, Button>();
			
			tweens = new List<string>();
			delays = new List<float>();
			
			colors = new Dictionary<string, Color>();
			textures = new Dictionary<string, Texture2D>();
		}

		public override void Init()
		{
			tweens = new List<string>()
			{
				"FadeIn|FlyIn",
			};
			
			delays = new List<float>()
			{
				1f,
			};
			
			// Reads delays[0], so the lists above must be filled first; with a 1 second delay, the
			// fade-and-fly tween ends one second after Init.
			nextTween = Time.time + delay;
			nextTerminate = float.MaxValue;
			
			// Tweening raises alpha by one per second, so it reaches about 1 when the one-second
			// tween ends.
			alpha = 0f;
		
			base.Init();
			
			// Must run before the Add and Draw methods, which read buttonStyle, colors["Purple"]
			// and textures["Purple"].
			AddGUIStyles();
			
			AddBg();
			AddIcon();
			AddTitle();
			AddImage();
			AddText();
			AddButtons();
			
			visible = true;
			
			world.audioManager.Play("ui_popup", null, false, 128);
		}

		public override void OnDraw()
		{
			if (!isVisible)
			{
				return;
			}
			
			// Rescaling the rect to the screen
			Rect rect_ = new Rect(x + offset.x, y + offset.y, width, height);
			rect_ = MultipleScreens.Rescale(rect_, false);

			// Drawing the popup
			GUI.BeginGroup(rect_);
			
			// Boxes that are not on top get disabled controls and a grey tint, so their buttons
			// can't be pressed.
			GUI.enabled = onTop;
			GUI.color = GUI.enabled ? new Color(1f, 1f, 1f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2f);
			
			DrawBg();
			DrawIcon();
			DrawTitle();
			DrawImage();
			DrawText();
			DrawButtons();

			GUI.EndGroup();
		}

		protected virtual void DrawBg()
		{
			bgRect = new Rect(0f, 0f, width, height);

			Rect rect_ = MultipleScreens.Rescale(bgRect, false);

			GUI.Box(rect_, string.Empty, bgStyle);
		}
		
		protected virtual void DrawIcon()
		{
			Rect rect_ = new Rect(0f, 20f, width * 0.2f, 100f); // Relative rect
			rect_ = MultipleScreens.Rescale(rect_, false); // Final rect

			GUI.DrawTexture(rect_, textures["Purple"]);
			
			GUI.Box(rect_, icon, iconStyle);
		}

		protected virtual void DrawTitle()
		{
			Rect rect_ = new Rect(0f + width * 0.25f, 20f, width * 0.7f, 100f); // Relative rect
			rect_ = MultipleScreens.Rescale(rect_, false); // Final rect
			
			labelStyle.normal.textColor = Color.red;
			labelStyle.alignment = TextAnchor.MiddleLeft;
			labelStyle.fontSize = B2Font.Resize(rect_, new GUIContent(title), labelStyle, null);
			
			GUI.Label(rect_, title, labelStyle);
		}
		
		protected virtual void DrawImage()
		{
			if (content.image == null)
			{
				return;
			}
			
			Rect rect_ = new Rect(0f, 140f, width, height * 0.3f); // Relative rect
			rect_ = MultipleScreens.Rescale(rect_, false); // Final rect
			
			GUI.DrawTexture(rect_, content.image);
		}
		
		protected virtual void DrawText()
		{
			Rect rect_ = content.image == null ? new Rect(0f + width * 0.25f, 140f, width * 0.7f, height * 0.4f) : // Relative rect
				new Rect(0f, 140f + height * 0.3f, width, height * 0.2f); // Relative rect
			rect_ = MultipleScreens.Rescale(rect_, false); // Final rect
			
			labelStyle.normal.textColor = colors["Purple"];
			labelStyle.alignment = content.image == null ? TextAnchor.UpperLeft : TextAnchor.UpperCenter;
			labelStyle.fontSize = B2Font.Resize(rect_, new GUIContent(content.text), labelStyle, null);
			
			GUI.Label(rect_, content.text, labelStyle);
		}
		
		/// <summary>
		/// Works in two passes: the first finds the smallest font size that fits every caption in
		/// its rescaled rect, starting from int.MaxValue, and the second applies that size so all
		/// captions match, and also passes on the popup's fade alpha.
		/// </summary>
		protected virtual void DrawButtons()
		{
			int fontSize_ = int.MaxValue;
			
			foreach (Button button_ in buttons.Values)
			{
				Rect rect_ = new Rect(0f, 0f, button_.width, button_.height); // Relative rect
				rect_ = MultipleScreens.Rescale(rect_, false); // Final rect
				
				fontSize_ = Mathf.Min(fontSize_, B2Font.Resize(rect_, new GUIContent(button_.content.text), button_.style, button_.style.padding));
			}
			
			foreach (Button button_ in buttons.Values)
			{
				button_.alpha = alpha;
				button_.style.fontSize = fontSize_;
				button_.OnDraw();
			}
		}
		
		public override void OnFixedUpdate()
		{
			if (!visible)
			{
				return;
			}
			
			foreach (Button button_ in buttons.Values)
			{
				button_.OnFixedUpdate();
			}

			Tweening();
		}

		/// <summary>
		/// Applies the current tween's effect every fixed step, then moves to the next tween once
		/// its delay has passed.
		/// </summary>
		protected virtual void Tweening()
		{
			switch (tween)
			{
				case "FadeIn|FlyIn":
					Fly(MultipleScreens.center);
					alpha += 1f * Time.fixedDeltaTime;
					break;
			}
			
			if (Time.time < nextTween)
			{
				return;
			}
			
			NextTween();
		}

		/// <summary>
		/// Moves a fixed share of the remaining distance each step, so the box slows as it nears
		/// the target; with fixedDeltaTime 0.02 it covers 10% per step, e.g. from 100 px away it
		/// moves 10 px, then 9 px.
		/// </summary>
		public void Fly(Vector2 targetPosition)
		{
			Vector2 delta_ = targetPosition - position;
			position += delta_ * 5f * Time.fixedDeltaTime;
		}
		
		public override void OnUpdate()
		{
			if (!visible)
			{
				return;
			}
			
			foreach (Button button_ in buttons.Values)
			{
				button_.OnUpdate();
			}
		}
		#endregion
		#region Main
		/// <summary>
		/// Builds one 1x1 texture per colour under the same key; calling this twice would throw on
		/// the repeated Dictionary keys.
		/// </summary>
		protected virtual void AddGUIStyles()
		{
			// Colors
			colors.Add("Grey", new Color(71f / 255f, 84f / 255f, 92f / 255f, 1f));
			colors.Add("Grey|0.8", new Color(71f / 255f, 84f / 255f, 92f / 255f, 0.8f));
			colors.Add("Purple", new Color(128f / 255f, 23f / 255f, 56f / 255f, 1f));
			colors.Add("Purple|0.8", new Color(128f / 255f, 23f / 255f, 56f / 255f, 0.8f));
			colors.Add("White", new Color(1f, 1f, 1f, 1f));
			colors.Add("White|0.8", new Color(1f, 1f, 1f, 0.8f));
			
			// Textures
			foreach (KeyValuePair<string, Color> pair_ in colors)
			{
				Texture2D texture_ = new Texture2D(1, 1);
				texture_.SetPixel(0, 0, pair_.Value);
				texture_.Apply();
				
				textures.Add(pair_.Key, texture_);
			}
			
			// GUIStyles
			bgStyle = new GUIStyle();
			bgStyle.normal.background = textures["White|0.8"];
			
			labelStyle = new GUIStyle();
			labelStyle.alignment = TextAnchor.MiddleLeft;
			labelStyle.font = Resources.Load("Font/Font_officina") as Font;
			labelStyle.wordWrap = true;
			
			iconStyle = new GUIStyle();
			iconStyle.alignment = TextAnchor.MiddleCenter;
			iconStyle.padding = new RectOffset(10, 10, 10, 10);
			
			buttonStyle = new GUIStyle();
			buttonStyle.normal.background = (Texture2D)Resources.Load("GUI/Button/SquareWhite/normal");
			buttonStyle.active.background = (Texture2D)Resources.Load("GUI/Button/SquareWhite/active");
			buttonStyle.alignment = TextAnchor.MiddleCenter;
			buttonStyle.padding = new RectOffset(5, 5, 1, 1);
			buttonStyle.border = new RectOffset(5, 5, 1, 1);
		}
		
		protected virtual void AddBg()
		{
			bgRect = new Rect(0f, 0f, width, height); // Relative rect
		}
		
		protected virtual void AddIcon()
		{
			switch (type)
			{
				case Type.None:
					icon = Resources.Load("GUI/Popup/popup_info") as Texture2D;
					break;
				case Type.Confirm:
					icon = Resources.Load("GUI/Popup/popup_warning") as Texture2D;
					break;
				case Type.YesNo:
					icon = Resources.Load("GUI/Popup/popup_question") as Texture2D;
					break;
			}
		}
		
		protected virtual void AddTitle()
		{
			
		}
		
		protected virtual void AddImage()
		{
			
		}
		
		protected virtual void AddText()
		{
			
		}
		
		/// <summary>
		/// Buttons use a centre pivot, so rect.x and rect.y are centres: for an 800x600 box the
		/// first button centres at (630, 540), 20 px in from the right and bottom edges, and No
		/// sits 350 px to the left at (280, 540).
		/// </summary>
		protected virtual void AddButtons()
		{
			float spacing_ = 50f;
			
			switch (type)
			{
				case Type.YesNo:
					Rect rect_ = new Rect(0f, 0f + height, 300f, 80f);
					rect_.y = height - rect_.height / 2f - 20f;
					rect_.x = width - rect_.width / 2f - 20f;
					AddButton("Yes", rect_, 0f, new GUIContent(options[1]), buttonStyle, SpriteAlignment.Center);
					
					rect_.x -= rect_.width + spacing_;
					AddButton("No", rect_, 0f, new GUIContent(options[0]), buttonStyle, SpriteAlignment.Center);
					break;
				case Type.Confirm:
					rect_ = new Rect(0f, 0f + height, 300f, 80f);
					rect_.y = height - rect_.height / 2f - 20f;
					rect_.x = width - rect_.width / 2f - 20f;
					AddButton("OK", rect_, 0f, new GUIContent(options[0]), buttonStyle, SpriteAlignment.Center);
					break;
			}
		}
		
		protected virtual void AddButton(string label, Rect rect, float rotation, GUIContent content, GUIStyle style=null, SpriteAlignment pivot=SpriteAlignment.TopLeft, bool dropShadow=false)
		{
			// Creating the button gameobject
			GameObject gameObject_ = new GameObject();
			gameObject_.name = "Button (" + label + ")";
			gameObject_.transform.parent = transform;
			
			Button button_ = gameObject_.AddComponent<Button>();
			button_.world = world;
			button_.parent = this;
			button_.label = label;
			button_.position = new Vector2(rect.x, rect.y);
			button_.size = new Vector2(rect.width, rect.height);
			button_.rotation = rotation;
			button_.content = content;
			button_.style = style == null ? new GUIStyle() : style;
			button_.pivot = pivot;
			button_.dropShadow = dropShadow;
			button_.isFontResize = false;
			// Buttons report clicks to this popup's OnButtonClick through SendMessage on its
			// GameObject.
			button_.callback = "OnButtonClick";
			button_.callbackObj = gameObject;
			button_.Init();

			buttons.Add(label, button_);
		}
		
		/// <summary>
		/// Pops the finished tween and its delay together and starts the next delay timer from now.
		/// </summary>
		protected virtual void NextTween()
		{
			tweens.RemoveAt(0);
			delays.RemoveAt(0);
			nextTween = Time.time + delay;
			
			Debug.Log("ApplyTween (" + tween + ")");
		}
		#endregion
		#region Callbacks
		/// <summary>
		/// Removes the popup first, plays a positive sound for Yes and OK and a negative one for
		/// No, then forwards the label to callbackObj when a callback name is set.
		/// </summary>
		public virtual void OnButtonClick(string label)
		{
			world.uiManager.RemovePopupBox(this);
			
			switch (label)
			{
				case "Yes":
				case "OK":
					world.audioManager.Play("positive_btn", null, false, 128);
					break;
				case "No":
					world.audioManager.Play("negative_btn", null, false, 128);
					break;
			}
			
			if (callback == string.Empty)
			{
				return;
			}
			callbackObj.SendMessage(callback, label);
		}
		#endregion
	}
}
