/*
 * Shows a login panel for choosing, creating or deleting player profiles. Init sets the closed
 * height of 270, builds flat GUI styles and makes one child Button for each stored id. A click on
 * the closed panel opens it and grows its height to fit the rows. The open panel shows a
 * name-entry row while there are fewer than three profiles, plus one row per profile with a delete
 * cross. Choosing a profile runs OnButtonClick. Creating one goes through a popup to
 * OnNewGameClick, and deleting one goes through a popup to OnDeleteProfileClick. On mobile the
 * name comes from a TouchScreenKeyboard that OnUpdate polls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Airport2015.Data;
using Airport2015.Data.XML;
using static Airport2015.Data.XML.Manager;

namespace Airport2015.Gameplay.UI
{
	public class LoginButton : DualContentButton 
	{
		public enum Phase
		{
			None,
			Closed,
			Open
		}

		/// <summary>
		/// Backing field; assign through phase so that height and the sub-image position are
		/// recomputed.
		/// </summary>
		private LoginButton.Phase _phase;

		public List<string> ids;

		public Dictionary<string,Button> buttons;

		/// <summary>
		/// Label of the profile whose cross was pressed, kept until the popup answer reaches
		/// OnDeleteProfileClick, which gets only the answer.
		/// </summary>
		private string selected;
	
		public Vector2 tabSize;
	
		public float tabInterval;

		public string playerId;
		
		public Texture2D tick;
		
		public Texture2D cross;
		
		public GUIStyle blankStyle;
		
		public GUIStyle tabStyle;
		
		public GUIStyle textStyle;
		
		private TouchScreenKeyboard touchScreenKeyboard;
		/// <summary>
		/// Localized placeholder name; playerId is compared with it to tell whether a real name was
		/// typed.
		/// </summary>
		private string defaultID;

		public LoginButton.Phase phase
		{
			get
			{
				return this._phase;
			}
			set
			{
				this._phase = value;
				switch (this.phase)
				{
				case LoginButton.Phase.Closed:
					this.height = 270f;
					break;
				case LoginButton.Phase.Open:
					// Reserves a row for the name entry plus one per profile: with 2 profiles, 270
					// + 3*50 + 2*10 = 440.
					this.height = 270f + (float)(this.buttons.Count + 1) * this.tabSize.y + (float)this.buttons.Count * this.tabInterval;
					break;
				}
				// Keeps the sub-image 20 units above the bottom edge whenever the height changes.
				this.subImageRect.y = this.height - this.subImageRect.height - 20f;
			}
		}

		public override void Awake()
		{
			// None changes no height, so this runs safely before the buttons dictionary exists.
			this.phase = LoginButton.Phase.None;
			this.ids = new List<string>();
			this.buttons = new Dictionary<string, Button>();
		}
		
		public override void Init()
		{
			this.phase = LoginButton.Phase.Closed;
			// Set after phase = Closed, which does not read tabSize; the Open branch does, so
			// tabSize must be set before the panel can open.
			this.tabSize = new Vector2(300f, 50f);
			this.tabInterval = 10f;
			this.playerId = Global.localization["Menu_NewPlayer"];
			this.defaultID = Global.localization["Menu_NewPlayer"];
			this.AddImage();
			this.AddText();
			// Needs width and height, and height was already set to 270 by the Closed phase.
			this.AddSubImage();
			this.AddSubText();
			this.AddGUIStyles();
			this.AddTabs();
			this.visible = true;
		}

		private void OnGUI()
		{
			// Keypad 0 selects the first profile. Because OnGUI runs for several events each
			// frame, the Repaint check makes the selection happen once.
			if(Input.GetKeyDown(KeyCode.Keypad0) && Event.current.type == EventType.Repaint && ids.Count > 0)
				OnButtonClick(ids[0]);
		}
		
		public void AddGUIStyles()
		{
			// One-pixel textures filled with a single color serve as flat backgrounds for the tab
			// boxes.
			Texture2D texture2D = new Texture2D(1, 1);
			texture2D.SetPixel(0, 0, new Color(0.105882354f, 0.15686275f, 0.1882353f));
			texture2D.Apply();
			Texture2D texture2D2 = new Texture2D(1, 1);
			texture2D2.SetPixel(0, 0, new Color(0.2784314f, 0.32941177f, 0.36078432f));
			texture2D2.Apply();
			this.blankStyle = new GUIStyle();
			this.blankStyle.normal.background = null;
			this.blankStyle.hover.background = null;
			this.tabStyle = new GUIStyle();
			this.tabStyle.normal.background = texture2D;
			this.tabStyle.normal.textColor = Color.white;
			this.tabStyle.alignment = TextAnchor.MiddleLeft;
			this.tabStyle.padding = new RectOffset(10, 0, 0, 0);
			this.tabStyle.font = (Resources.Load("Font/Font_officina") as Font);
			this.tabStyle.fontStyle = FontStyle.Bold;
			this.tabStyle.wordWrap = false;
			this.tabStyle.clipping = TextClipping.Clip;
			// A copy of tabStyle with no background, used for profile labels and the name field so
			// they sit over the tab box.
			this.textStyle = new GUIStyle(this.tabStyle);
			this.textStyle.normal.background = null;
		}
		
		protected override void AddImage()
		{
			this.imageRect = new Rect(20f, 40f, (float)this.content.image.width, (float)this.content.image.height);
		}
		
		protected override void AddText()
		{
			this.textRect = new Rect(110f, 50f, 210f, 45f);
		}
		
		protected virtual void AddSubImage()
		{
			this.subImageRect = new Rect(0f, 0f, (float)this.subContent.image.width, (float)this.subContent.image.height);
			this.subImageRect.x = this.width - this.subImageRect.width - 20f;
			this.subImageRect.y = this.height - this.subImageRect.height - 20f;
		}
		
		protected override void AddSubText()
		{
			this.subTextRect = new Rect(110f, 95f, 210f, 30f);
		}
		
		protected virtual void AddTabs()
		{
			this.tick = (Resources.Load("GUI/Menu/icon_tick_s") as Texture2D);
			this.cross = (Resources.Load("GUI/Menu/icon_cross_s") as Texture2D);
			// Replaces the list from Awake with the stored ids; Dictionary.Add in AddTab throws if
			// an id appears twice.
			this.ids = Global.GetIds();
			foreach (string id in this.ids)
			{
				this.AddTab(id);
			}
		}
		
		protected virtual void AddTab(string id)
		{
			GameObject gameObject = new GameObject("Player[" + id + "]");
			gameObject.transform.parent = base.transform;
			Button button = gameObject.AddComponent<Button>();
			button.world = this.world;
			button.parent = this;
			button.label = id;
			// A placeholder only; DrawTabs overwrites the position every frame.
			button.position = new Vector2(0f, (float)(this.buttons.Count * 100));
			// The label covers 80% of the tab, leaving the right part free for the cross.
			button.size = new Vector2(this.tabSize.x*0.8f, this.tabSize.y);
			button.pivot = SpriteAlignment.TopLeft;
			button.dropShadow = false;
			button.isFontResize = false;
			button.callback = "OnButtonClick";
			button.callbackObj = base.gameObject;
			button.style = this.textStyle;
			button.content.text = id;
			button.Init();
			this.buttons.Add(id, button);
		}
		
		public override void OnDraw()
		{
			if (!this.isVisible)
			{
				return;
			}
			// Disables the panel while a popup is open so the popup alone takes input.
			GUI.enabled = !this.world.uiManager.hasPopup;
			this.active = GUI.enabled;
			GUI.color = new Color(1f, 1f, 1f, 2f);
			Rect rect = new Rect(this.x + this.offset.x, this.y + this.offset.y, this.width, this.height);
			rect = MultipleScreens.Rescale(rect, false);
			GUI.Box(rect, string.Empty, this.style);
			// While closed, the whole panel is an invisible button. Opening it copies the hover
			// look into normal so the open panel stays highlighted.
			if (this.phase == LoginButton.Phase.Closed && GUI.Button(rect, string.Empty, this.blankStyle))
			{
				Debug.Log(this.subContent.text);
				this.phase = LoginButton.Phase.Open;
				this.style.normal.background = this.style.hover.background;
				this.style.normal.textColor = this.style.hover.textColor;
			}
			GUI.BeginGroup(rect);
			this.DrawImage();
			this.DrawText();
			this.DrawSubImage();
			this.DrawSubText();
			if (this.phase == LoginButton.Phase.Open)
			{
				// DrawTabs uses the same three-profile threshold to decide whether to shift the
				// profile rows down.
				if(ids.Count < 3)
					this.DrawNewPlayerTab();
				this.DrawTabs();
			}
			GUI.EndGroup();
		}
		
		public void DrawNewPlayerTab()
		{
			// Aligns the row's right edge with the panel's right edge, 140 units below the top.
			Vector2 vector = new Vector2(this.width - this.tabSize.x, 140f);
			Rect rect = new Rect(vector.x, vector.y, this.tabSize.x, this.tabSize.y);
			rect = MultipleScreens.Rescale(rect, false);
			GUI.Box(rect, string.Empty, this.tabStyle);
			rect = new Rect(vector.x, vector.y, this.tabSize.x*0.8f, this.tabSize.y);
			rect = MultipleScreens.Rescale(rect, false);
			this.textStyle.fontSize = Mathf.FloorToInt(rect.height * 0.5f);
			GUI.SetNextControlName("player_name");
			// Limits the name to 10 characters.
			this.playerId = GUI.TextArea(rect, this.playerId, 10, this.textStyle);
			// Focus is checked only on Repaint so the placeholder handling runs once per frame.
			if (Event.current.type == EventType.Repaint)
			{
				if (GUI.GetNameOfFocusedControl() == "player_name")
				{
					switch (this.world.platform)
					{
					case Platform.PC:
						// On PC the placeholder clears when the field gains focus and comes back
						// if the field loses focus while empty.
						if (this.playerId == this.defaultID)
						{
							this.playerId = string.Empty;
						}
						break;
					case Platform.Mobile:
						// On mobile the native keyboard opens once and focus leaves the text area;
						// OnTouchScreenKeyboard reads the result.
						if (this.touchScreenKeyboard == null)
						{
							this.touchScreenKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false, this.defaultID);
							GUI.SetNextControlName(string.Empty);
							GUI.FocusControl(string.Empty);
						}
						break;
					}
				}
				else
				{
					switch (this.world.platform)
					{
					case Platform.PC:
						if (this.playerId == string.Empty)
						{
							this.playerId = this.defaultID;
						}
						break;
					case Platform.Mobile:
						break;
					}
				}
			}
			// A 22x22 tick centered in the row: with tabSize 300x50 it sits 60 units from the
			// right edge, 14 units down.
			rect = new Rect(this.width - this.tabSize.x*0.2f, vector.y, 22f, 22f);
			rect.y += this.tabSize.y / 2f - rect.height / 2f;
			rect = MultipleScreens.Rescale(rect, false);
			// Mobile stops here with no tick or cross; confirmation comes from the keyboard's done
			// state.
			if (this.world.platform == Platform.Mobile)
			{
				return;
			}
			bool enabled = GUI.enabled;
			// The tick works only for a real, non-empty name and when no popup is open.
			GUI.enabled = (this.playerId != this.defaultID && this.playerId != string.Empty);
			GUI.enabled &= !this.world.uiManager.hasPopup;
			GUI.color = ((!GUI.enabled) ? new Color(0.5f, 0.5f, 0.5f, 2f) : new Color(1f, 1f, 1f, 2f));
			if (GUI.Button(rect, this.tick, this.blankStyle))
			{
				Debug.Log("tick");
				this.world.uiManager.AddPopupBox(PopupBox.Type.YesNo, Global.localization["Popup_NewData_Title"], new GUIContent("[" + this.playerId + "]\n" + Global.localization["Popup_NewData_Content"]), new string[]
				{
					Global.localization["Popup_Cancel"],
					Global.localization["Popup_Confirm"]
				}, base.gameObject, "OnNewGameClick");
				this.world.audioManager.Play("positive_btn", null, false,128);
			}
			// Restores the saved enabled state so the cross and later controls are not disabled as
			// well.
			GUI.enabled = enabled;
			GUI.color = new Color(1f, 1f, 1f, 2f);
			rect = new Rect(this.width - this.tabSize.x*0.1f, vector.y, 22f, 22f);
			rect.y += this.tabSize.y / 2f - rect.height / 2f;
			rect = MultipleScreens.Rescale(rect, false);
			if (GUI.Button(rect, this.cross, this.blankStyle))
			{
				Debug.Log("cross");
				this.playerId = this.defaultID;
				this.world.audioManager.Play("negative_btn", null, false,128);
			}
		}
		
		public void DrawTabs()
		{
			Vector2 vector = new Vector2(this.width - this.tabSize.x, 140f);
			if(ids.Count < 3)
				vector.y += this.tabSize.y + this.tabInterval;
			foreach (Button current in this.buttons.Values)
			{
				Rect rect = new Rect(vector.x, vector.y, this.tabSize.x, this.tabSize.y);
				rect = MultipleScreens.Rescale(rect, false);
				GUI.Box(rect, string.Empty, this.tabStyle);
				// Each frame the row's position is written to the child button in panel-group
				// coordinates.
				current.position = vector;
				current.style.fontSize = Mathf.FloorToInt(rect.height * 0.5f);
				current.OnDraw();
				GUI.color = new Color(1f, 1f, 1f, 2f);
				rect = new Rect(this.width - this.tabSize.x*0.1f, vector.y, 22f, 22f);
				rect.y += this.tabSize.y / 2f - rect.height / 2f;
				rect = MultipleScreens.Rescale(rect, false);
				if (GUI.Button(rect, this.cross, this.blankStyle))
				{
					Debug.Log("cross remove");
					// Remembered for OnDeleteProfileClick, because the popup callback gets only
					// "Yes" or "No".
					this.selected = current.label;
					this.world.uiManager.AddPopupBox(PopupBox.Type.YesNo, global::Airport2015.Data.XML.Manager.Global.localization["Popup_DeleteData_Title"], new GUIContent(string.Format(global::Airport2015.Data.XML.Manager.Global.localization["Popup_DeleteData_Content"], current.label)), new string[]
					{
						global::Airport2015.Data.XML.Manager.Global.localization["Popup_Cancel"],
						global::Airport2015.Data.XML.Manager.Global.localization["Popup_Confirm"]
					}, base.gameObject, "OnDeleteProfileClick");
					this.world.audioManager.Play("negative_btn", null, false,128);
				}
				// Advances by the button's own height plus tabInterval.
				vector.y += current.height + this.tabInterval;
			}
		}
		
		public override void OnFixedUpdate()
		{
			if (!this.isVisible)
			{
				return;
			}
			foreach (Button current in this.buttons.Values)
			{
				current.OnFixedUpdate();
			}
		}
		
		public override void OnUpdate()
		{
			if (!this.isVisible)
			{
				return;
			}
			foreach (Button current in this.buttons.Values)
			{
				current.OnUpdate();
			}
			this.OnTouchScreenKeyboard();
		}
		
		private void OnTouchScreenKeyboard()
		{
			if (this.touchScreenKeyboard == null)
			{
				return;
			}
			if (this.touchScreenKeyboard.wasCanceled)
			{
				// Cancel keeps the typed text, or goes back to the placeholder if nothing was
				// typed, and shows no popup.
				this.playerId = ((!(this.touchScreenKeyboard.text == string.Empty)) ? this.touchScreenKeyboard.text : this.defaultID);
				this.touchScreenKeyboard = null;
			}
			else if (this.touchScreenKeyboard.done)
			{
				// Done opens the same confirmation popup as the PC tick button.
				this.playerId = ((!(this.touchScreenKeyboard.text == string.Empty)) ? this.touchScreenKeyboard.text : this.defaultID);
				this.world.uiManager.AddPopupBox(PopupBox.Type.YesNo, Global.localization["Popup_NewData_Title"], new GUIContent("[" + this.playerId + "]\n" + Global.localization["Popup_NewData_Content"]), new string[]
				{
					Global.localization["Popup_Cancel"],
					Global.localization["Popup_Confirm"]
				}, base.gameObject, "OnNewGameClick");
				this.touchScreenKeyboard = null;
			}
		}
		
		public void OnButtonClick(string id)
		{
			// Sets the current id and loads its saved preferences before the start menu and level
			// map open.
			Preferences.Global.id = id;
			Global.ReadPreferences(id);
			this.menu.OnButtonClick("Start");
			world.uiManager.OnButtonClick("LevelMap");
			this.world.audioManager.Play("play_btn", null, false,128);
		}

		public void OnNewGameClick(string label)
		{
			
			switch (label)
			{
			case "Yes":
				this.world.audioManager.Play("positive_btn", null, false,128);
				// Writes preferences under the new name and reads them back so the new profile is
				// loaded, then applies the listed tutorial steps.
				Global.WritePreferences(this.playerId);
				Global.ReadPreferences(this.playerId);
				this.menu.OnButtonClick("Start");
				world.uiManager.OnButtonClick("LevelMap");
				this.world.tutorialManager.Apply(new string[]
			    {
				    "B1",
				    "C2",
				    "C3"
				});
				break;
			case "No":
				this.world.audioManager.Play("negative_btn", null, false,128);
				break;
			}
		}
		
		public void OnDeleteProfileClick(string label)
		{
			switch (label)
			{
			case "Yes":
				this.world.audioManager.Play("positive_btn", null, false,128);
				// Removes the stored data, the tab entry and the id. Once there are fewer than
				// three ids the name-entry row comes back.
				Global.RemovePreferences(this.selected);
				this.buttons.Remove(this.selected);
				ids.Remove(this.selected);
				break;
			case "No":
				this.world.audioManager.Play("negative_btn", null, false,128);
				break;
			}
		}
	}
}
