/*
 * Shows an options popup whose button row depends on game state, grows to full screen width, fades
 * in, and only then adds its buttons. Init fills two parallel lists, internal labels and localized
 * display texts, queues the Enlarge and FadeIn tweens, and prepares styles and the header.
 * OnFixedUpdate drives the tweens each physics step, and NextTween adds the buttons once FadeIn
 * becomes the active tween. OnDraw paints the background, header, weather toolbar and buttons
 * inside one rescaled group. Clicks reach OnButtonClick by label, and most of them open a yes/no
 * popup whose answer comes back to a named handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Airport2015.Data.XML;
using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay
{
	public class OptionBox : PopupBox
	{
		/// <summary>
		/// Internal keys matched in OnButtonClick; entry i pairs with buttonTexts[i], so both lists
		/// must be filled under the same conditions and in the same order.
		/// </summary>
		public List<string> buttonLabels;
		public List<string> buttonTexts;
		
		// A toolbar to control the weather
		protected string[] weatherModeToolbarTexts;
		/// <summary>
		/// Selected toolbar index; when the player changes it, it is copied to world.weatherMode
		/// and stored under the WeatherMode player preference.
		/// </summary>
		protected int weatherModeInt;
		
		// Option box strings
		protected string weatherModeText;
		
		// Option box styles
		private GUIStyle weatherModeToolbarStyle;
		
		// Option box rects
		public Rect topRect;
		/// <summary>
		/// Row layout in panel coordinates; DrawWeatherMode splits it into a label part and a
		/// toolbar part.
		/// </summary>
		protected Rect weatherModeRect;
		protected Rect weatherModeToolbarRect;
		
		public override void Awake ()
		{
			base.Awake ();
		}
		
		public override void Init ()
		{
			//label: Key to get corresponding text value in XML.Manager
			buttonLabels = new List<string> ();
			
			// Default and Close are always present; the other buttons depend on mission, phase and
			// platform.
			buttonLabels.Add ("Default");
			buttonLabels.Add ("Close");
			
			// Abort is offered only for a running mission outside the tutorial; the same test
			// guards its text below, so labels and texts stay index-aligned.
			if (world.mission != null && !world.isTutorial) {
				buttonLabels.Add ("Abort Mission");
			}
			
			if (world.phase != World.Phase.Menu)
				buttonLabels.Add ("Main Menu");
			
			if (world.platform == Platform.PC)
				buttonLabels.Add ("Quit Game");
			
			//text: Display text
			buttonTexts = new List<string> ();
			
			buttonTexts.Add (Data.XML.Manager.Global.localization["Option_SetDefault"]);
			buttonTexts.Add (Data.XML.Manager.Global.localization["Popup_Close"]);
			
			if (world.mission != null && !world.isTutorial)
				buttonTexts.Add (Data.XML.Manager.Global.localization["Option_AbortMission"]);
			
			if (world.phase != World.Phase.Menu)
				buttonTexts.Add (Data.XML.Manager.Global.localization["Option_BackToMenu"]);

			if (world.platform == Platform.PC)
				buttonTexts.Add (Data.XML.Manager.Global.localization["Option_QuitGame"]);
			
			
			
			// Tween queue: the head entry is the active tween and delays holds the durations in
			// the same order, so Enlarge runs 0.5 s and then FadeIn runs 1 s.
			tweens = new List<string> { "Enlarge", "FadeIn" };
			delays = new List<float>{ 0.5f, 1f };
			nextTween = Time.time + delay;
			nextTerminate = float.MaxValue;
			
			// Starts transparent; FadeIn raises alpha by one per second.
			alpha = 0f;
			
			AddGUIStyles ();

			AddTop ();
			AddBg ();
			
			visible = true;
		}


		/// <summary>
		/// Called from NextTween when FadeIn becomes active, so the buttons are created after
		/// Enlarge has snapped width to full screen, and their centered positions use the final
		/// width.
		/// </summary>
		protected virtual void AddContents ()
		{
			AddButtons ();
		}

		public override void OnDraw ()
		{
			if(!isVisible) return;
			
			// Panel rect in design units rescaled to the real screen; everything drawn before
			// EndGroup is placed relative to its top-left corner.
			Rect screenRect = new Rect (x + offset.x, y + offset.y, width, height);
			screenRect = MultipleScreens.Rescale(screenRect);
			
			GUI.BeginGroup (screenRect);

			// While another popup sits above this one, controls are disabled and tinted grey;
			// otherwise the tint carries the fade-in alpha.
			GUI.enabled = onTop;
			GUI.color = GUI.enabled ? new Color(1f, 1f, 1f, alpha) : new Color(0.5f,0.5f,0.5f,2f);
			
			DrawBg ();
			DrawTop ();

			DrawWeatherMode ();
			DrawButtons ();

			GUI.EndGroup ();
		}

		protected override void DrawBg()
		{
			// The background is drawn fully opaque whatever the fade alpha is, and the caller's
			// color is restored afterwards.
			Color color = GUI.color;
			GUI.color = new Color(1f, 1f, 1f, 1f);

			bgRect = new Rect (0f, 0f, width, height);
			Rect screenRect = MultipleScreens.Rescale (bgRect);
			
			GUI.Box (screenRect, string.Empty, bgStyle);
			
			GUI.color = color;
		}

		protected void DrawTop()
		{
			// Rebuilt every frame from the current width so the header follows the Enlarge tween.
			topRect = new Rect (0f, 0f, width, 100f);
			
			if (topRect.width * topRect.height == 0)
				return;
			
			Color color = GUI.color;
			GUI.color = new Color(1f, 1f, 1f, 1f);
			
			Rect screenRect = MultipleScreens.Rescale (topRect);
			GUI.DrawTexture (screenRect, textures["Purple"]);

			GUI.color = color;

			labelStyle.alignment = TextAnchor.MiddleCenter;
			labelStyle.normal.textColor = Color.white;
			// Title font is half the rescaled header height, e.g. a header rescaled to 50 pixels
			// gives size 25.
			labelStyle.fontSize = Mathf.FloorToInt (screenRect.height * 0.5f);
			GUI.Label (screenRect, new GUIContent(title, icon), labelStyle);
		}

		protected void DrawWeatherMode()
		{
			// The label takes 39% of the row starting 1% in; the toolbar starts at 41% and takes
			// 29.5%, which leaves a 2% gap between them.
			Rect screenRect01 = new Rect(weatherModeRect.x + weatherModeRect.width * 0.1f/10f, weatherModeRect.y, 
			                           weatherModeRect.width * 3.9f / 10f, weatherModeRect.height);
			screenRect01 = MultipleScreens.Rescale(screenRect01);
			
			labelStyle.normal.textColor = colors["White"];
			labelStyle.alignment = TextAnchor.MiddleRight;
			labelStyle.fontSize = B2Font.Resize(screenRect01, new GUIContent(weatherModeText), labelStyle);
			GUI.Label(screenRect01, weatherModeText, labelStyle);
			
			Rect screenRect03 = new Rect(weatherModeRect.x + weatherModeRect.width * 4.1f / 10f, weatherModeRect.y, 
			                             weatherModeRect.width * 2.95f / 10f, weatherModeRect.height);
			screenRect03 = MultipleScreens.Rescale(screenRect03);
			
			// Left margin per cell is a tenth of one cell's share, e.g. 300 px over 3 options
			// gives 10 px.
			weatherModeToolbarStyle.margin = new RectOffset(Mathf.FloorToInt(screenRect03.width/weatherModeToolbarTexts.Length/10f),
			                                                0, 0, 0);
			
			// Takes the smallest size that fits over all options, so every cell uses one font
			// size.
			int fontSize = int.MaxValue;
			foreach(string content in weatherModeToolbarTexts)
				fontSize = Mathf.Min(fontSize, B2Font.Resize(screenRect03, new GUIContent(content), labelStyle));
			weatherModeToolbarStyle.fontSize = fontSize;
			
			// GUI.Toolbar returns the same index unless a cell was clicked; only a change is
			// applied, saved and announced.
			int weatherModeTemp = weatherModeInt;
			weatherModeInt = GUI.Toolbar(screenRect03, weatherModeInt, weatherModeToolbarTexts, weatherModeToolbarStyle);
			if(weatherModeTemp == weatherModeInt) return;
	
			world.weatherMode = weatherModeInt;
			PlayerPrefs.SetInt("WeatherMode", weatherModeInt);
			// Informational confirm popup aimed at the world object with an empty method name.
			world.uiManager.AddPopupBox(PopupBox.Type.Confirm, Data.XML.Manager.Global.localization["Popup_ChangeWeather_Title"], 
			                            new GUIContent(Data.XML.Manager.Global.localization["Popup_ChangeWeather_Content"]),new string[] {Data.XML.Manager.Global.localization["Popup_ChangeWeather_Confirm"]}, world.gameObject, string.Empty);

		}

		
		public override void OnFixedUpdate ()
		{
			if(!visible) return;
			
			foreach (Button button in buttons.Values)
				button.OnFixedUpdate ();
			
			Tweening ();
		}

		/// <summary>
		/// Enlarge closes 10·dt of the remaining gap to screen width each step, e.g. with dt 0.02 a
		/// 1000 gap shrinks by 200; FadeIn adds dt to alpha. Once nextTween has passed, NextTween
		/// advances the queue.
		/// </summary>
		protected override void Tweening ()
		{
			switch (tween) {
			case "Enlarge":
				float delta = MultipleScreens.width - width;
				width += delta * 10f * Time.fixedDeltaTime;
				break;
			case "FadeIn":
				alpha += 1f * Time.fixedDeltaTime;
				break;
			}
			
			if (Time.time < nextTween)
				return;
			NextTween ();
		} 

		public override void OnUpdate ()
		{
			if(!visible) return;
			
			foreach (Button button in buttons.Values)
				button.OnUpdate ();
		}

		protected override void AddGUIStyles ()
		{
			base.AddGUIStyles ();
			
			bgStyle.normal.background = textures["Grey|0.8"];
			
			// Unselected cells are grey and the selected cell (onNormal) is purple, both with
			// white bold text.
			weatherModeToolbarStyle = new GUIStyle();
			weatherModeToolbarStyle.alignment = TextAnchor.MiddleCenter;
			weatherModeToolbarStyle.normal.textColor = Color.white;
			weatherModeToolbarStyle.normal.background = textures["Grey"];
			weatherModeToolbarStyle.onNormal.textColor = Color.white;
			weatherModeToolbarStyle.onNormal.background = textures["Purple"];
			weatherModeToolbarStyle.font = labelStyle.font;
			weatherModeToolbarStyle.fontSize = 20;
			weatherModeToolbarStyle.fontStyle = FontStyle.Bold;
		}

		protected virtual void AddTop()
		{
			icon = Resources.Load ("GUI/Options/options_icon_option") as Texture2D;

			// Initial header box; DrawTop rebuilds it each frame from the current width.
			topRect = new Rect (0f, 0f, width, 100f);
		}

		protected override void AddIcon()
		{
			icon = Resources.Load("GUI/PopupWindow/options_icon") as Texture2D;
		}
		
		protected override void AddButtons()
		{
			// Lays the buttons out as one centered row near the bottom. The row spans n·250 +
			// (n−1)·50, and button i moves 300·i from the first. Since alignment is Center, x is a
			// center: with n = 3 and width 1920, the row is 850 wide and button 0 sits at 960 −
			// (425 − 125) = 660.
			float gap = 50f;
			
			Rect rect = new Rect(0f, 0f, 250f, 80f);
			
			Vector2 size = new Vector2(rect.width * buttonLabels.Count + gap * (buttonLabels.Count - 1), 80f);
			
			for (int i = 0; i < buttonLabels.Count; i++) {
				
				rect.x = width/2f;
				// Centers each button 60 units above the bottom edge (half of 80 plus 20).
				rect.y = height;
				rect.y -= rect.height/2f + 20f;
				rect.x -= size.x/2f - rect.width/2f;
				rect.x += (rect.width + gap) * i;
				
				AddButton (buttonLabels[i], rect, 0f, new GUIContent (buttonTexts[i]), buttonStyle, SpriteAlignment.Center, false);
			}
		}

		protected virtual void AddWeatherMode()
		{
			// GetInt returns 0 when no WeatherMode preference has been stored.
			weatherModeInt = PlayerPrefs.GetInt("WeatherMode");
			weatherModeText = Data.XML.Manager.Global.localization["Option_WeatherMode"];
			weatherModeRect = new Rect(0, 0, width, 50);
		}

		public virtual void Reset()
		{
		}
		
		public virtual void Default()
		{
		}
		
		/// <summary>
		/// Snaps Enlarge to its final width, dropping the easing remainder, then pops both queues
		/// and schedules the next switch. The second switch reads the new head, so reaching FadeIn
		/// is what adds the buttons.
		/// </summary>
		protected override void NextTween ()
		{
			switch (tween) {
			case "Enlarge":
				width = MultipleScreens.width;
				break;
			}
			
			
			tweens.RemoveAt (0);
			delays.RemoveAt (0);
			nextTween = Time.time + delay;
			
			// Logs the tween that has just become active.
			Debug.Log ("ApplyTween (" + tween + ")");
			
			switch (tween) {
			case "FadeIn":
				AddContents ();
				break;
			}
		}

		public virtual void OnButtonClick (string label)
		{
			switch (label) {
			// Default and Close both write the settings after acting.
			case "Default":
				Default ();
				Data.XML.Manager.Global.WriteSettings ();
				break;
			case "Abort Mission":
				world.uiManager.AddPopupBox (PopupBox.Type.YesNo, 
				                             Data.XML.Manager.Global.localization["Popup_AbortMission_Title"], 
				                             new GUIContent (Data.XML.Manager.Global.localization["Popup_AbortMission_Content"]), 
				                             new string[] {Data.XML.Manager.Global.localization["Popup_Cancel"], Data.XML.Manager.Global.localization["Popup_Confirm"]},
				                             this.gameObject, "OnAbortPopupClick");
				break;
			case "Close":
				// Close hands the decision to the owner through SendMessage; this method does not
				// hide the box itself.
				callbackObj.SendMessage ("OnOptionBoxClick", label);
				Data.XML.Manager.Global.WriteSettings ();
				break;
			case "Main Menu":
				// The warning text differs by whether a mission is running.
				string content = world.mission != null ? "Popup_BackToMenu_Content_InMission" : "Popup_BackToMenu_Content_NotInMission";
				Debug.Log("world phase: "+world.phase);
				world.uiManager.AddPopupBox (PopupBox.Type.YesNo, Data.XML.Manager.Global.localization["Popup_BackToMenu_Title"], 
				                             new GUIContent (Data.XML.Manager.Global.localization[content]),
				                             new string[] {Data.XML.Manager.Global.localization["Popup_Cancel"], Data.XML.Manager.Global.localization["Popup_Confirm"]}, 
				                             this.gameObject, "OnResetPopupClick");
				break;
			case "Quit Game":
				world.uiManager.AddPopupBox(PopupBox.Type.YesNo, Data.XML.Manager.Global.localization["Popup_QuitGame_Title"], 
				                            new GUIContent (Data.XML.Manager.Global.localization["Popup_QuitGame_Content"]), 
				                            new string[] {Data.XML.Manager.Global.localization["Popup_Cancel"], Data.XML.Manager.Global.localization["Popup_Confirm"]},
				                            world.gameObject, "OnQuitGameClick");
				break;
			case "Language":
				world.uiManager.AddPopupBox(PopupBox.Type.YesNo, Data.XML.Manager.Global.localization["Language_Title"], 
				                             new GUIContent (Data.XML.Manager.Global.localization["Language_Popup"]), 
				                             new string[] {Data.XML.Manager.Global.localization["Popup_Cancel"], Data.XML.Manager.Global.localization["Popup_Confirm"]},
				                             this.gameObject, "OnLanguagePopupClick");
				break;
			}
		}
		
		/// <summary>
		/// Yes reloads the World scene and then frees assets no longer referenced; No and any other
		/// label do nothing.
		/// </summary>
		protected void OnResetPopupClick (string _label)
		{
			switch (_label) {
			case "No":
				break;
			case "Yes":
				Application.LoadLevel("World");
				Resources.UnloadUnusedAssets();
				break;
			default:
				break;
			}
			
		}

		protected void OnAbortPopupClick (string label) 
		{
			switch (label) {
			case "No":
				break;
			case "Yes":
				// Logs an analytics event per mission type, only when the flurry manager exists.
				switch (world.mission.type) {
				case Mission.Type.Career:
					if (world.apiManager.flurryManager != null) world.apiManager.flurryManager.LogEvent("CareerMissionAbort", "ID", world.mission.id);
					break;
				case Mission.Type.Instance:
					if (world.apiManager.flurryManager != null) world.apiManager.flurryManager.LogEvent("RandomMissionAbort");
					break;
				}
				
				// The order matters: close this box, abandon the mission by the id read here, then
				// open the level map.
				OnButtonClick("Close");
				world.AbandonMission(world.mission.id);
				world.uiManager.OnButtonClick("LevelMap");
				break;
			default:
				break;
			}
		}
	}
}
