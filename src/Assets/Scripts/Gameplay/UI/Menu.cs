/*
 * Builds and runs a main menu panel. Init loads textures and styles, creates a login button
 * followed by one button per remaining menu entry, and queues timed slide-in animations. OnDraw
 * stacks the buttons inside a dark panel, shifting each by its buttonTweenY entry, then draws the
 * logo and, off PC, a Facebook login toggle. OnFixedUpdate advances the animation queue, and
 * clicks come back through OnButtonClick and OnOptionBoxClick to start play, open options or ask
 * to quit. Awake must run before Init, since Init fills the list that Awake creates.
 */
using UnityEngine;
using System.Collections.Generic;

using Airport2015.Data.XML;


using static Airport2015.Data.XML.Manager;



namespace Airport2015.Gameplay.UI
{
	public class Menu : B2Base2D
	{
		/// <summary>
		/// Init adds the login button first, then buttons for texts from index 1, and DrawButtons
		/// uses each index to pick the matching buttonTweenY slot.
		/// </summary>
		List<DualContentButton> buttons;
		
		/// <summary>
		/// Parallel lists: texts holds localized labels, and subTexts holds the fixed keys that
		/// GetIcon and OnButtonClick switch on. Quit is added to both only on PC.
		/// </summary>
		List<string> texts;
		List<string> subTexts;
		
		public OptionBox optionBox;
		
		
		//-----------------------------------------
		// To easy manage the button animation
		//-----------------------------------------
		
		public List<string> tweens;
		/// <summary>
		/// Parallel to tweens: delays[0] is how long the head tween lasts, in seconds.
		/// </summary>
		public List<float> delays;
		
		/// <summary>
		/// Time.time at which Tweening calls NextTween to pop the head of the queue.
		/// </summary>
		public float nextTween;
		
		public string tween
		{
			get
			{
				// None matches no case in Tweening, so an empty queue leaves all offsets
				// untouched.
				if (tweens.Count == 0) return "None";
				return tweens[0];
			}
		}
		
		public float delay
		{
			get
			{
				// With MaxValue, nextTween moves out of reach once the queue is empty, so
				// NextTween is not called again.
				if (delays.Count == 0) return float.MaxValue;
				return delays[0];
			}
		}
		
		/// <summary>
		/// This value is a button move distance, not a button position.
		/// 0 = From activated position
		/// 95 = Move down 95
		/// </summary>
		float[] buttonTweenY = new float[]{ 0, 95, 95 };
		//-----------------------------------------//-----------------------------------------
		
		// Accessables
		
		public Manager manager
		{
			get
			{
				return world.uiManager;
			}
		}
		
		//--------------------------------
		// Rects
		//--------------------------------
		
		Rect bgRect;
		Rect startButtonRect;
		Rect startIconRect;
		Rect startSubIconRect;
		Rect startContentRect;
		Rect startSubContentRect;
		Rect logoRect;
		Rect iconFeatureRect;
		Rect iconFacebookRect;
		
		
		//--------------------------------
		// Global Values
		//--------------------------------
		
		public string startContent;
		public string startSubContent;
		
		//--------------------------------
		// Textures
		//--------------------------------
		
		public Texture2D startIcon;
		public Texture2D startSubIcon;
		
		public Texture2D dark;
		public Texture2D purple;
		public Texture2D grey;

		Texture2D logo;
		
		Texture2D googlePlusIcon;
		Texture2D gamecenterIcon;
		Texture2D facebookIcon;

		//--------------------------------
		// GUIStyles
		//--------------------------------
		
		public Font font;
		
		public GUIStyle buttonStyle;
		public GUIStyle contentStyle;
		
		public GUIStyle featureStyle;
		public GUIStyle facebookStyle;

		public World world;

		public Menu() {}
		public override void Awake ()
		{
			buttons = new List<DualContentButton>();
		}
		
		public override void Init ()
		{
			texts = new List<string>();
			texts.Add(Global.localization["Menu_Start"]);
			texts.Add(Global.localization["Menu_Option"]);
			if (world.platform == Platform.PC) texts.Add(Global.localization["Menu_Quit"]);
			
			
			subTexts = new List<string>();
			subTexts.Add("Start");
			subTexts.Add("Options");
			if (world.platform == Platform.PC) subTexts.Add("Quit");

			//--------------------------------------------
			// ( ! ) Initialize the tweeing values
			//--------------------------------------------
			
			AddTweeningValues();
			
			//--------------------------------------------
			
			AddTextures();
			// Must follow AddTextures, because buttonStyle uses the purple and grey textures, and
			// must come before the buttons are created, because they copy buttonStyle.
			AddGUIStyles();
			
			AddBg();
			
			AddLoginButton();
			
			// Starts at 1 because entry 0, Start, is built by AddLoginButton instead. DrawButtons
			// overwrites each position on every draw.
			for (int i = 1; i < texts.Count; i++)
			{
				Texture2D icon = GetIcon(subTexts[i]);
				Vector2 position = Vector2.zero; 
				position.x = 14;
				
				AddDualContentButton(position, icon, texts[i], subTexts[i]);
			}
			
			AddLogo();
			AddAPI();
			
			this.visible = true;
		}
		
		Texture2D GetIcon(string subContent)
		{
			// Unknown keys fall through and return this empty 0x0 texture.
			Texture2D output = new Texture2D(0, 0);
			
	       	switch(subContent)
			{
				case "Start":
					output = (Texture2D)Resources.Load("GUI/Menu/Main_icon_start");
					break;
				case "Help":
					output = (Texture2D)Resources.Load("GUI/Menu/Main_icon_help");
					break;
				case "Options":
					output = (Texture2D)Resources.Load("GUI/Menu/Main_icon_options");
					break;
				case "Quit":
					output = (Texture2D)Resources.Load("GUI/Menu/Main_icon_quit");
					break;
			}
			
			return output;
		}
		
		void AddTweeningValues()
		{
			inputPhase = InputPhase.Up;
			
			tweens = new List<string>();
			delays = new List<float>();

			// Queue: a 0.2 s idle pause, then Options slides for 0.3 s, then Quit slides for 0.3
			// s.
			tweens.Add("Idle");
			delays.Add(0.2f);
			
			tweens.Add("OptionMoveDown");
			delays.Add(0.3f);
			
			tweens.Add("QuitMoveDown");
			delays.Add(0.3f);
			
			// Schedules the end of the first entry, Idle, 0.2 s from now.
			nextTween = Time.time + delay;
		}

		public void AddGUIStyles ()
		{
			font = (Font)Resources.Load("Font/Font_officina");
			
			buttonStyle = new GUIStyle();
			buttonStyle.normal.background = purple;
			buttonStyle.active.background = grey;
			buttonStyle.hover.background = grey;
			
			
			contentStyle = new GUIStyle();
			contentStyle.alignment = TextAnchor.MiddleLeft;
			contentStyle.normal.textColor = Color.white;
			contentStyle.font = font;
			contentStyle.fontSize = 48;
			contentStyle.fontStyle = FontStyle.Bold;
			
			googlePlusIcon = (Texture2D)Resources.Load("UI/API/icon_googleplus");
			gamecenterIcon = (Texture2D)Resources.Load ("UI/API/icon_gamecenter");
			facebookIcon = (Texture2D)Resources.Load ("UI/API/icon_faceboook");
			
			featureStyle = new GUIStyle ();
			featureStyle .border = new RectOffset (5,5,5,5);
			featureStyle.normal.background = googlePlusIcon;
			
			facebookStyle = new GUIStyle ();
			facebookStyle .border = new RectOffset (5,5,5,5);
			facebookStyle.normal.background = facebookIcon;
		}
		
		public void AddTextures ()
		{
			// Each colour is a 1x1 texture that GUI stretches, and Apply uploads the SetPixel
			// change so the colour shows when drawn.
			dark = new Texture2D(1, 1);
			dark.SetPixel(0, 0, new Color(27/255f, 40/255f, 48/255f));
			dark.Apply();
			
			purple = new Texture2D(1, 1);
			purple.SetPixel(0, 0, new Color(128/255f, 23/255f, 56/255f));
			purple.Apply();
			
			grey = new Texture2D(1, 1);
			grey.SetPixel(0, 0, new Color(71/255f, 84/255f, 92/255f));
			grey.Apply();
			
			startIcon = GetIcon("Start"); 
			startSubIcon = (Texture2D)Resources.Load("GUI/Menu/Main_icon_aircraft");
			
			logo = (Texture2D)Resources.Load("GUI/Menu/Main_logo");
		}
		
		void AddBg()
		{
			bgRect = new Rect(MultipleScreens.width - 400, 0, 368, MultipleScreens.height);
		}
		
		void AddLoginButton()
		{
			GameObject go = new GameObject("Button (Login)");
			go.transform.parent = transform;
			
			GUIContent content = new GUIContent();
			content.image = (Texture2D)Resources.Load("GUI/Menu/Main_icon_start");
			content.text = Global.localization["Menu_Start"];
			
			GUIContent subContent = new GUIContent();
			subContent.image = (Texture2D)Resources.Load("GUI/Menu/Main_icon_aircraft");
			subContent.text = "Start";
			
			LoginButton button = go.AddComponent<LoginButton>();
			button.world = world;
			button.parent = this;
			button.content = content;
			button.subContent = subContent;
			button.menu = this;
			button.pivot = SpriteAlignment.TopLeft;
			button.size = new Vector2(340, 290);
			button.position = new Vector2(14, 0);
			// Each button gets its own copy of buttonStyle, so changing one button's style leaves
			// the others alone.
			button.style = new GUIStyle(buttonStyle);
			button.Init();
			
			buttons.Add(button);
		}
		
		void AddDualContentButton(Vector2 position, Texture2D image = null, string text = "", string subText = "")
		{
			GameObject go = new GameObject("Button (" + subText + ")"); 
			go.transform.parent = transform;
			
			GUIContent content = new GUIContent();
			content.image = (Texture)image;
			content.text = text;
			
			GUIContent subContent = new GUIContent();
			subContent.text = subText;

			DualContentButton btn = go.AddComponent<DualContentButton>();
			btn.world = world;
			btn.parent = this;
			btn.label = subText;
			btn.content = content;
			btn.subContent = subContent;
			btn.menu = this;
			
			btn.position = position;
			btn.size = new Vector2(340, 95);
			btn.pivot = SpriteAlignment.TopLeft;
			btn.style = new GUIStyle(buttonStyle);
			
			// Names OnButtonClick on this menu's object as the click target; that method switches
			// on the same keys used for subText.
			btn.callback = "OnButtonClick";
			btn.callbackObj = this.gameObject;
				
			btn.Init();
			
			buttons.Add(btn);
		}
		
		public void AddLogo()
		{
			// Places the logo at its native size in the bottom-right corner, 50 units above the
			// bottom edge; DrawLogo rescales it.
			logoRect = new Rect(0, 0, logo.width, logo.height);
			logoRect.x = MultipleScreens.width - logo.width;
			logoRect.y = MultipleScreens.height - logo.height - 50;
		}
		
		public void AddAPI()
		{
			// Both icons are 128 square and sit 256 above the menu's height, so their lower edge
			// is 128 above it.
			iconFacebookRect = new Rect(128, height - 256, 128, 128);
			iconFeatureRect = new Rect(384, height - 256, 128, 128);
		}
		
		public void OnDraw ()
		{
			// While a popup is open, every GUI control drawn below is disabled and the menu marks
			// itself inactive.
			GUI.enabled = !world.uiManager.hasPopup;
			active = GUI.enabled;
			GUI.color = new Color(1, 1, 1, 2);
			
			// The panel rect is rescaled to the screen. Buttons are drawn relative to this group,
			// while the logo and API icons after EndGroup use screen coordinates.
			Rect rect = new Rect(x + offset.x, y + offset.y, width, height);
			rect = MultipleScreens.Rescale(rect);
			GUI.BeginGroup(rect);
			GUI.DrawTexture(new Rect(0, 0, rect.width, rect.height), dark);
			
			DrawButtons();
			
			GUI.EndGroup();

			DrawLogo();
			DrawAPI();
		}
		
		void DrawButtons()
		{
			// Lays the buttons out top to bottom with 10 units before each. Each button is lifted
			// by its buttonTweenY value, and the next one starts below wherever the previous one
			// ended. At start, with offsets 0, 95, 95 and heights 290, 95, 95, y is 10, 215, 225;
			// once both offsets reach 0, y is 10, 310, 415.
			Vector3 position = new Vector3(14, 0);
			float offset = 10;
			
			position.y = position.y + offset;
			
			for (int i = 0; i < buttons.Count; i++)
			{
				position.y -= buttonTweenY[i];
				buttons[i].position = position;
				position.y = position.y + buttons[i].height + offset;
				buttons[i].OnDraw();
			}		
		}
		
		void DrawLogo()
		{
			// Skips drawing while the rect is still zero-sized, as it is before AddLogo has run.
			if (logoRect.width * logoRect.height == 0) return;

			Rect rect = MultipleScreens.Rescale(logoRect);
			GUI.DrawTexture(rect, logo);
		}
		
		void DrawAPI ()
		{
			// The Facebook toggle shows only off PC; each click logs in or out depending on the
			// current login state.
			if(world.platform == Platform.PC){return;}
			
			if(iconFacebookRect.width*iconFacebookRect.height != 0)
			{
				Rect rect = new Rect(iconFacebookRect);
				rect = MultipleScreens.Rescale(rect);
				
				if(GUI.Button(rect,new GUIContent(string.Empty),facebookStyle) )
				{
					if(FB.IsLoggedIn)
					{
						world.apiManager.facebookManager.FacebookLogout();
					}
					else
					{
						world.apiManager.facebookManager.FacebookLogin(false);
					}
				}
			}
		}

		public void OnFixedUpdate ()
		{
			// Buttons and tweens advance only while the menu is both visible and active.
			if (!isVisible) return;
			if (!isActive) return;

			foreach (DualContentButton btn in buttons) btn.OnFixedUpdate();

			Tweening();
		}
		
		public void OnUpdate () 
		{
			if (!isVisible) return;
			if (!isActive) return;
			
			foreach (DualContentButton btn in buttons) btn.OnUpdate();
		}
		
		//
		// For animation
		//
		
		protected void Tweening()
		{
			switch(tween)
			{
				case "OptionMoveDown":
					// Moves 95 units over the tween's delay. With 0.3 s and a 0.02 s fixed step,
					// this subtracts about 6.33 per step. The Clamp only raises negative values to
					// 0.
					buttonTweenY[1] -= (Time.fixedDeltaTime * 95) / delays[tweens.IndexOf("OptionMoveDown")];
					buttonTweenY[1] = Mathf.Clamp(buttonTweenY[1], 0, buttonTweenY[1]);
					break;
					
				case "QuitMoveDown":
					// Uses 180 over the same 0.3 s, so the 95-unit offset reaches 0 about halfway
					// through and then stays clamped there.
					buttonTweenY[2] -= (Time.fixedDeltaTime * 180) / delays[tweens.IndexOf("QuitMoveDown")];
					buttonTweenY[2] = Mathf.Clamp(buttonTweenY[2], 0, buttonTweenY[2]);
					break;
					
				case "Idle":
					break;
			}
			
			// Offsets change on every fixed step, but the queue advances only once Time.time
			// passes the head's end time.
			if (Time.time < nextTween) return;
			NextTween();
		}
		
		public void NextTween()
		{
			// Snaps the finished slide to exactly 0, in case the per-step decrements fell short
			// before time ran out.
			switch(tweens[0])
			{
				case "OptionMoveDown":
					buttonTweenY[1] = 0;
					break;

				case "QuitMoveDown":
					buttonTweenY[2] = 0;
					break;
					
				case "Idle":
					break;
			}
			
			tweens.RemoveAt(0);
			delays.RemoveAt(0);
			
			// delay now reads the new head, or MaxValue when the queue is empty.
			nextTween = Time.time + delay;
			
			Debug.Log("ApplyTween (" + tween + ")");
			
			if (tweens.Count == 0) return;
			
			// A sound marks the start of each slide; Idle plays nothing.
			switch (tweens[0])
			{
				case "Idle":
					break;
					
				default:
					world.audioManager.Play("UISFX01_clang-ping");
					break;
			}
		}
		
		//
		// Delegates for buttons and other things
		//
		public void OnButtonClick (string subContent)
		{
			switch(subContent)
			{
			// Switches from the menu to free play by removing the menu, adding gameplay
			// interfaces, setting the phase, refilling missions and respawning vehicles.
			case "Start":
				manager.RemoveMenu();
				world.AddInterfaces();
				world.phase = World.Phase.FreePlay;
				world.missionManager.Refill();
				world.RespawnVehicles();

				break;
				
			case "Help":
				break;
				
			case "Options":
				world.audioManager.Play("option_btn");
				world.AddScreenCapture();
				// The screen capture added here is removed again in OnOptionBoxClick when the box
				// closes.
				manager.AddOptionBox(gameObject);
				break;
				
			case "Quit":
				// The answer goes to the world object through OnQuitGameClick, not back to this
				// menu; the buttons read Cancel, then Confirm.
				world.uiManager.AddPopupBox(PopupBox.Type.YesNo, Global.localization["Popup_QuitGame_Title"], new GUIContent(Global.localization["Popup_QuitGame_Content"]), new string[2]{ Global.localization["Popup_Cancel"], Global.localization["Popup_Confirm"] }, world.gameObject, "OnQuitGameClick");
				break;
			}
		}
		
		public void OnOptionBoxClick (string label)
		{
			switch (label)
			{
				// Undoes the Options branch of OnButtonClick by dropping the screen capture and
				// the option box; other labels are ignored.
				case "Close":
					world.RemoveScreenCapture();
					manager.RemoveOptionBox();
					break;
					
				default:
					break;
			}
		}
		
	}
}
