/*
 * Language picker drawn as a toggle whose 50-unit header expands into a scrollable list of child
 * buttons, one per Language.Type value. The status setter resizes the control when it opens or
 * closes; OnUp hit-tests only the header to flip the status and notify callbackObj. Picking an
 * item collapses the list, shows the choice in the header and asks through a Yes/No popup whether
 * to save it and reload the World scene. The entry matching the current header text is left out of
 * drawing and updates.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015.Gameplay.UI
{
	public class DropDownList : Toggle
	{
		public List<string> items;
		public Dictionary<string, Button> buttons;
		
		public Vector2 scrollPosition;
		
		// ----------------------------------------------------------------- //
		
		public override Button.Status status
		{
			// Resizes only on a real change, so assigning the same status does nothing.
			get { return _status; }
			set 
			{
				if (value == _status)
					return;
				_status = value;
				Vector2 _size = size;
				switch (value)
				{
				case Button.Status.Up:
					Debug.Log("Status.Up (" + name + ")");
					_size.y = 50.0f;
					break;
				case Button.Status.Down:
					Debug.Log("Status.Down (" + name + ")");
					// Expanded height grows 50 per item but is capped at 150: with 14 items 50 +
					// 700 = 750 becomes 150, and the rest is reached by scrolling.
					_size.y = Mathf.Min(50.0f + buttons.Count * 50.0f, 150.0f);
					break;
				}
				size = _size;
			}
		}
		
		// ================================================================= //
		// BaseBehaviour : Native Methods
		// ================================================================= //
		
		public override void Awake()
		{
			base.Awake();
			
			this.items = new List<string>();
			this.buttons = new Dictionary<string, Button>();
		}
		
		// ----------------------------------------------------------------- //
		
		public override void Init()
		{
			base.Init();
			
			// Inclusive loop: 14 entries on PC (0–13), 12 on other platforms (0–11).
			int numSelections = world.platform == Platform.PC ? 13 : 11;
			for (int i = 0; i <= numSelections; i++)
			{
				// Items follow enum order from 0, so an item's list index equals its Language.Type
				// value, which OnLanguagePopupClick stores.
				string item = ((Language.Type) i).ToString();
				items.Add(item);
			}
			
			foreach (var item in items)
			{
				// Rows stack under the header: the third button gets y = 50 + 2 × 50 = 150.
				// DrawButtons later replaces these positions.
				Rect rect	 = new Rect(0.0f, 50.0f + buttons.Count * 50.0f, width, 50.0f);
				AddButton(item, rect, 0.0f, new GUIContent(item), style, SpriteAlignment.TopLeft);
			}
		}
		
		public override void OnDraw()
		{
			if (isVisible == false)
				return;
			
			active = GUI.enabled;

			Rect rect = new Rect(x + offset.x, y + offset.y, width, height);
			rect = MultipleScreens.Rescale(rect);
			Matrix4x4 matrix = GUI.matrix;
			if (rotation != 0.0f)
				GUIUtility.RotateAroundPivot(rotation, MultipleScreens.Rescale(center));
			
			// ------------------------------------------------------------- //
			// Draw Contents :
			// ------------------------------------------------------------- //
			
			Color prevBackgroundColor = GUI.backgroundColor;
			
			GUI.BeginGroup(rect);
			GUI.color = GUI.enabled ? new Color(1.0f, 1.0f, 1.0f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);
			// From here rect is the 50-unit header row only; the list area below belongs to the
			// buttons.
			rect = new Rect(0.0f, 0.0f, width, 50.0f);
			rect = MultipleScreens.Rescale(rect);
			
			if (isFontResize)
				style.fontSize = B2Font.Resize(rect,
				                               content,
				                               style,
				                               null);
			
			// The list is drawn before the header so the header stays on top when scrolled rows
			// overlap it.
			DrawButtons(); 
			
			Texture2D tex = GetBackground(status);
			if (tex != null)
			{
				style.normal.background = tex;
				
				// Draw BackgroundImage.
				GUI.Label(rect, string.Empty, style);
			}
			
			// A clear backgroundColor stops the text pass from drawing the style background again
			// over the one just drawn.
			GUI.backgroundColor = Color.clear;
			if (content.text != null)
				GUI.Label(rect, content.text, style);
			
			GUI.backgroundColor = prevBackgroundColor;
			// An icon, if any, is fitted inside the header without stretching.
			if (content.image != null)
				GUI.DrawTexture(rect, content.image, ScaleMode.ScaleToFit);
			
			// ------------------------------------------------------------- //
			
			GUI.EndGroup();

			GUI.backgroundColor = prevBackgroundColor;
			GUI.matrix = matrix;
		}
		
		private void DrawButtons()
		{
			if (status == Button.Status.Up)
				return;
			// Rows start just below the header and shift by scrollPosition, which OnScrollWheel
			// changes.
			Vector2 buttonPosition = scrollPosition + new Vector2(0.0f, 50.0f);
			foreach (var item in buttons.Values)
			{
				// The selected entry is already in the header, so it is skipped and the others
				// close the gap.
				if (content.text == item.label)
					continue;
				item.position = buttonPosition;
				item.OnDraw();	
				
				// Each row is placed right under the last shown one, using its own height rather
				// than a fixed 50.
				buttonPosition.y += item.height;
			}
		}
		
		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();
			if (visible == false)
				return;
			foreach (var item in buttons.Values)
			{
				if (content.text == item.label)
					continue;
				item.OnFixedUpdate();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if (isVisible == false) 
				return;
			if (isActive == false) 
				return;
			// Scrolling and row input are only processed while the list is open.
			if (status == Button.Status.Up)
				return;
			
			OnScrollWheel();
			
			foreach (var item in buttons.Values)
			{
				if (content.text == item.label)
					continue;
				item.OnUpdate();
			}
		}
		
		// ================================================================= //
		// BaseUI : Methods :
		// ================================================================= //

		protected override void OnUp()
		{
			Rect rect = Rect.MinMaxRect(left, top, right, bottom);
			rect.width	= width;
			// Only the 50-unit header toggles the list; taps on the rows are left to the child
			// buttons.
			rect.height = 50.0f;
			rect = MultipleScreens.Rescale(rect);
			
			// (-1, -1) stands for no press this frame.
			Vector2 position = new Vector2(-1.0f, -1.0f);
			switch (world.platform)
			{
			case Platform.PC:
				if (world.b2Input.GetMouseButtonDown(0))
				{
					position = world.b2Input.mousePosition;
					// Screen input has its origin at the bottom left and GUI at the top left, so y
					// is flipped.
					position.y = Screen.height - position.y;
				}
				break;
			case Platform.Mobile:
				if (world.b2Input.GetTouchBegan(out this.fingerId))
				{
					Touch touch = world.b2Input.FindTouch(this.fingerId);
					
					position = touch.position;
					position.y = Screen.height - position.y;
				}
				break;
			}
			
			if (rect.Contains(position))
			{
				switch (status)
				{
				case Button.Status.Up:
					status = Button.Status.Down;
					break;
				case Button.Status.Down:
					status = Button.Status.Up;
					break;
				}
				// After the flip, Up sends OnToggleUp and Down sends OnToggleDown to callbackObj,
				// with label as the argument.
				if (callbackObj != null)
					switch (status)
				{
				case Button.Status.Up:
					Debug.Log("SendMessage (" + name + ") -> OnToggleUp (parameter: " + label + ") (" + callbackObj.name + ")");
					callbackObj.SendMessage("OnToggleUp", label);
					break;
				case Button.Status.Down:
					Debug.Log("SendMessage (" + name + ") -> OnToggleDown (parameter: " + label + ") (" + callbackObj.name + ")");
					callbackObj.SendMessage("OnToggleDown", label);
					break;
				}
				
				// Play Click SFX.
				world.audioManager.Play("ui_click", null, false, 128);
			}
		}
		
		protected virtual void OnScrollWheel()
		{
			Rect rect = Rect.MinMaxRect(left, top, right, bottom);
			rect = MultipleScreens.Rescale(rect);
			
			var position = new Vector2(-1.0f, -1.0f);
			switch (world.platform)
			{
			case Platform.PC:
				position = world.b2Input.mousePosition;
				position.y = Screen.height - position.y;
				break;
			case Platform.Mobile:
				Touch touch = world.b2Input.FindTouch(this.fingerId);

				position = touch.position;
				position.y = Screen.height - position.y;
				break;
			}
			
			if (rect.Contains(position))
			{
				// One wheel unit scrolls 50 reference units, the height of one row.
				scrollPosition.y += Input.GetAxis("Mouse ScrollWheel") * 50.0f;
			}
		}

		// ================================================================= //
		// DropDownList : Methods :
		// ================================================================= //

		protected virtual void AddButton(string _label, Rect _rect, float _rotation, GUIContent _content, GUIStyle _style = null, SpriteAlignment  _pivot = SpriteAlignment.TopLeft)
		{
			GameObject gameObject = new GameObject();
			gameObject.name = "Button (" + _label + ")";
			gameObject.transform.parent = this.transform;
			
			Button button			= gameObject.AddComponent<Button>();
			button.world			= world;
			button.parent			= this;
			button.label			= _label;
			button.position			= new Vector2(_rect.x,
			                                      _rect.y);
			button.size				= new Vector2(_rect.width,
			                                      _rect.height);
			button.rotation			= _rotation;
			button.content			= _content;
			button.style			= _style == null ? new GUIStyle() : _style;
			button.pivot			= _pivot;
			button.dropShadow		= false;
			// Row labels resize their font to fit the row.
			button.isFontResize		= true;
			button.callback			= "OnButtonClick";
			button.callbackObj		= base.gameObject;
			button.Init();
			
			// Keyed by the language name, which OnButtonClick receives back as its label.
			buttons.Add(_label, button);
		}
		
		private void OnButtonClick(string _label)
		{
			// Picking a row closes the list and shows the choice in the header at once.
			status = Button.Status.Up;
			content.text = _label;
			
			// The popup answers by calling OnLanguagePopupClick on this GameObject with "No" or
			// "Yes".
			world.uiManager.AddPopupBox(PopupBox.Type.YesNo, 
			                            "Language", 
			                            new GUIContent("Change Language required RESTART game."), 
			                            new string[] { "No", "Yes" },
			                            base.gameObject, 
			                            "OnLanguagePopupClick");
		}
		
		void OnLanguagePopupClick(string _label)
		{
			switch (_label)
			{
			case "No":
				break;
			case "Yes":
				// Saves the index of the header text in items, which equals its Language.Type
				// value.
				PlayerPrefs.SetInt("Language", items.IndexOf(content.text));
				// Reloading the World scene is how the new language is picked up.
				Application.LoadLevel("World");
				Resources.UnloadUnusedAssets();
				break;
			}
		}
	}
}
