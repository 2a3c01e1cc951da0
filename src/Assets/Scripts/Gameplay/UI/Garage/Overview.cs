/*
 * Builds and draws the garage overview screen: a background image, a row of six career-level
 * titles, and a grid of vehicle boxes, one for each of fourteen ground-vehicle types. Init sets up
 * the style, background and title rectangles at once, then starts a coroutine that spawns the
 * vehicle boxes one by one over several frames. OnDraw renders the titles and the entries of the
 * buttons dictionary inside an IMGUI group, and greys everything out while a popup is open.
 * Clicking a vehicle box goes through OnButtonClicked, which asks the parent garage Body for an
 * individual view, switches its phase and removes this overview.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Airport2015.Data.Preferences;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Tutorial;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Airport2015.Gameplay.UI.Garage 
{
	public class Overview : B2Base2D 
	{
		public string[] levels;
		public string[] titles;
		public Dictionary<string, Button> buttons;
		public Image background;
		public Rect bgRect;
		public Rect[] titleRects;
		public Rect[] levelRects;
		public GUIStyle labelStyle;
		/// <summary>
		/// Cast with as, so this is null when the parent is not a Body, and every member that
		/// dereferences it then throws NullReferenceException.
		/// </summary>
		public Body garage
		{
			get { return this.parent as Body; }
		}
		public Manager manager
		{
			get { return this.garage.parent as Manager; }
		}

		public override void Awake()
		{
			base.Awake();
			// Created in Awake so the dictionary exists before Init, AddButton or the update and
			// draw loops touch it.
			this.buttons = new Dictionary<string, Button>();
		}

		public override void Init() 
		{
			this.alpha = 1f;
			base.Init();
			this.AddGUIStyles();
			this.AddBackground();
			// Must run before AddButtons starts, because the coroutine places the first row of
			// boxes from titleRects[0].yMax.
			this.AddTitles();
			// Started by name, so the boxes appear over several frames, and right after Init only
			// some of them exist.
			this.StartCoroutine("AddButtons");
			this.visible = true;
		}

		public override void OnDraw()
		{
			if( this.isVisible == false ) return;

			// The group rectangle is built in design units and then rescaled, so labels drawn
			// inside use coordinates relative to this group.
			Rect _rect = new Rect(this.x + this.offset.x, this.y + this.offset.y, this.width, this.height);
			_rect = MultipleScreens.Rescale( _rect );
			GUI.BeginGroup(_rect);
			// While a popup is shown, GUI input is disabled and active becomes false, which also
			// makes OnUpdate and OnFixedUpdate skip the buttons until the popup is gone.
			GUI.enabled = !this.world.uiManager.hasPopup;
			this.active = GUI.enabled;
			GUI.color = GUI.enabled == true ? new Color(1f,1f,1f,this.alpha) : new Color(0.5f,0.5f,0.5f,2f);

			this.DrawTitles();
			this.DrawButtons();

			GUI.EndGroup();
		}

		protected void DrawBg() 
		{
		}

		/// <summary>
		/// Each level label gets its own fitted font size, unlike the titles; it writes into the
		/// shared labelStyle, so alignment, colour and size carry over to later draws.
		/// </summary>
		protected void DrawLevels() 
		{
			for (int i = 0; i < this.levelRects.Length; i++) 
			{
				Rect _rect = MultipleScreens.Rescale( this.levelRects[i] );
				this.labelStyle.alignment = TextAnchor.MiddleCenter;
				this.labelStyle.normal.textColor = new Color(1f,0.5f,0f,1f);
				this.labelStyle.fontSize = B2Font.Resize( _rect, new GUIContent( this.levels[i] ), this.labelStyle );
				GUI.Label( _rect, this.levels[i], this.labelStyle);
			}
		}

		protected void DrawTitles() 
		{
			// Starts at Int32.MaxValue so the first Min takes the first fitted size; after the
			// loop this is the smallest size that fits every title, giving all six one common
			// size.
			int _fontSize = Int32.MaxValue;
			for (int i = 0; i < this.titleRects.Length; i++) 
			{
				Rect _rect = MultipleScreens.Rescale( this.titleRects[i] );
				_fontSize = Mathf.Min( _fontSize, B2Font.Resize( _rect, new GUIContent( this.titles[i] ), this.labelStyle ) );
			}

			// Second pass draws with the shared size; titles[i] is indexed by titleRects' length,
			// so both arrays must stay the same length (six each from AddTitles).
			for (int i = 0; i < this.titleRects.Length; i++) 
			{
				Rect _rect = MultipleScreens.Rescale( this.titleRects[i] );
				this.labelStyle.alignment = TextAnchor.MiddleCenter;
				this.labelStyle.normal.textColor = new Color(0.5f,0.82f,0.23f,1f);
				this.labelStyle.fontSize = _fontSize;
				GUI.Label( _rect, this.titles[i], this.labelStyle);
			}
		}
		
		protected virtual void DrawButtons() 
		{
			foreach( Button _button in this.buttons.Values )
			{
				bool _visible = true;
				bool _enabled = true;

				if( this.world.uiManager.hasPopup == true ) _enabled = false;

				// Any tutorial step whose id is in this list disables every button, whatever its
				// label.
				List<string> stepId_Hidden = new List<string>() { "F1" };

				// JetBridge is never disabled here; the vehicle labels are also disabled while the
				// world's vehicle is Stabilized; every other label depends only on the tutorial
				// step. An open popup disables all of them.
				switch(_button.label)
				{
				case "JetBridge":
					break;
				case "Pushback":
				case "CargoLoader":
				case "CargoTransporter":
				case "Refuel":
				case "Catering":
				case "Deice":
				case "SnowPlow":
				case "SnowBlower":
				case "SnowBroom":
				case "PassengerStair":
				case "PassengerBus":
				case "ElectricityTransporter":
				case "FollowMe":

					if( this.world.tutorialManager.step != null && stepId_Hidden.Contains( this.world.tutorialManager.step.id ) == true ) _enabled = false;

					if( this.world.vehicle != null && this.world.vehicle.status == Vehicle.Status.Stabilized ) _enabled = false;
					break;
				default:
					if( this.world.tutorialManager.step != null && stepId_Hidden.Contains( this.world.tutorialManager.step.id ) == true ) _enabled = false;
					break;
				}
				// Set per button just before drawing, overriding the value OnDraw set for the
				// whole group.
				GUI.enabled = _enabled;
				_button.visible = _visible;
				_button.OnDraw();
			}
		}

		public override void OnFixedUpdate()
		{
			// isActive follows the value OnDraw derives from the popup state.
			if( this.isActive == false ) return;

			foreach( Button _button in this.buttons.Values )
			{
				_button.OnFixedUpdate();
			}
		}

		public override void OnUpdate()
		{
			if( this.isActive == false ) return;

			foreach( Button _button in this.buttons.Values )
			{
				_button.OnUpdate();
			}
		}

		public void AddGUIStyles()
		{
			this.labelStyle = new GUIStyle();
			this.labelStyle.alignment = TextAnchor.MiddleCenter;
			this.labelStyle.normal.textColor = Color.white;
			// If the font asset is missing, the as cast gives null and the style falls back to
			// Unity's default font.
			this.labelStyle.font = Resources.Load("Font/" + "impact") as Font;
			this.labelStyle.fontSize = 24;
		}

		protected virtual void AddBackground()
		{
			// Child Image anchored and pivoted at the parent's top-left corner, so a 1920x1080
			// size spans a full-HD canvas downward and rightward from that corner.
			GameObject _gameObj = new GameObject();
			_gameObj.name = "Background " + "(" + _gameObj.GetHashCode() + ")";
			_gameObj.transform.SetParent( this.transform, false );
			this.background = (Image)_gameObj.AddComponent( typeof(Image) );
			this.background.sprite = Resources.Load<Sprite>("UI/Garage/overview_bg");
			this.background.rectTransform.anchoredPosition = new Vector2( 0, 0 );
			this.background.rectTransform.anchorMin = new Vector2( 0, 1 );
			this.background.rectTransform.anchorMax = new Vector2( 0, 1 );
			this.background.rectTransform.pivot = new Vector2( 0, 1 );
			this.background.rectTransform.sizeDelta = new Vector2(1920, 1080);
		}

		/// <summary>
		/// Lays out six 100x50 labels in a centred row: with a 140 gap the row is 100*6+140*5 =
		/// 1300 wide, so label 0 starts at width/2-650 and each next one is 240 further right, 400
		/// above the vertical centre.
		/// </summary>
		protected void AddLevels()
		{
			// LEVEL
			this.levelRects = new Rect[6];

			string[] _levels = new string[] {
				"",
				"LVL1",
				"LVL2",
				"LVL3",
				"LVL4",
				"LVL5"
			};

			this.levels = _levels;

			Vector2 _center = new Vector2( this.width/2f, this.height/2f );
			Rect _rect = new Rect( _center.x, _center.y, 100, 50 );
			// adjust for levelTabPosition
			_rect.y -= 400;

			float _interval = 240 - _rect.width; // 240px Margin

			Vector2 _horizontalSize = new Vector2( _rect.width * this.levels.Length + _interval * (this.levels.Length-1), _rect.height );
			Vector2 _horizontalPos = new Vector2( _center.x - _horizontalSize.x/2f, _rect.y );

			for (int i = 0; i < this.levels.Length; i++) 
			{
				this.levelRects[i] = new Rect( _horizontalPos.x, _horizontalPos.y, _rect.width, _rect.height );
				this.levelRects[i].x += (_rect.width + _interval) * i;
			}
		}
		
		/// <summary>
		/// Same layout as the levels with 200x60 rects and a 40 gap: the row is 1400 wide, so title
		/// i is centred at width/2-600+240*i, and it sits at a fixed y of 200 whatever the height.
		/// </summary>
		protected void AddTitles()
		{
			// TITLES
			titleRects = new Rect[6];

			string[] _titles = new string[] {
				Global.GetCareerLevelName(0),
				Global.GetCareerLevelName(1),
				Global.GetCareerLevelName(2),
				Global.GetCareerLevelName(3),
				Global.GetCareerLevelName(4),
				Global.GetCareerLevelName(5)
			};

			this.titles = _titles;

			Vector2 _center = new Vector2( this.width/2f, this.height/2f );
			Rect _rect = new Rect( _center.x, 0, 200, 60 );
			// adjust for levelTabPosition
			_rect.y = 200;

			float _interval = 240 - _rect.width; // 240px Margin

			Vector2 _horizontalSize = new Vector2( _rect.width * this.titles.Length + _interval * (this.titles.Length-1), _rect.height );
			Vector2 _horizontalPos = new Vector2( _center.x - _horizontalSize.x/2f, _rect.y );

			for (int i = 0; i < this.titles.Length; i++) 
			{
				this.titleRects[i] = new Rect( _horizontalPos.x, _horizontalPos.y, _rect.width, _rect.height );
				this.titleRects[i].x += (_rect.width + _interval) * i;
			}
		}

		IEnumerator AddButtons() 
		{
			// This order only sets the spawn sequence; each box's grid cell comes from the switch
			// below.
			List<Vehicle.Type> _types = new List<Vehicle.Type>() {
				Vehicle.Type.Catering,
				Vehicle.Type.JetBridge,
				Vehicle.Type.Refuel,
				Vehicle.Type.PassengerBus,
				Vehicle.Type.PassengerStair,
				Vehicle.Type.Deice,
				Vehicle.Type.Pushback,
				Vehicle.Type.CargoLoader,
				Vehicle.Type.CargoTransporter,
				Vehicle.Type.ElectricityTransporter,
				Vehicle.Type.FollowMe,
				Vehicle.Type.SnowPlow,
				Vehicle.Type.SnowBlower,
				Vehicle.Type.SnowBroom
			};
			
			// BUTTONS

			Vector2 _interval = new Vector2(240, 210);

			Sprite _sprite = null;

			GUIStyle _style = new GUIStyle();
			_style.normal.textColor = Color.black;
			_style.font = Resources.Load("Font/" + "impact") as Font;
			_style.fontSize = 32;
			int _padding = (int)Mathf.FloorToInt( MultipleScreens.Rescale( 5 ) );
			_style.padding = new RectOffset( _padding, _padding, _padding, _padding );
			_style.alignment = TextAnchor.LowerCenter;

			for (int i = 0; i < _types.Count; i++) 
			{
				// A random wait of 0 to 0.2 seconds before each box staggers their appearance, up
				// to about 2.8 seconds for all fourteen.
				yield return new WaitForSeconds( UnityEngine.Random.Range(0, 0.2f) );

				// Anchors are top-left and y grows upward, so the first row is centred below the
				// titles: titleRects[0].yMax is 200+60 = 260, half the box height is 100, giving y
				// = -360.
				Vector2 _position = new Vector2(center.x, 0);
				Vector2 _sizeDelta = new Vector2(180, 200);
				_position.y = -this.titleRects[0].yMax - _sizeDelta.y / 2f;

				// Columns are at center.x ±0.5, ±1.5 and ±2.5 times 240, matching the six title
				// centres, and rows step 210 down; for example Deice lands at x+360, y = -360-420
				// = -780.
				switch( _types[i] )
				{
				case Vehicle.Type.Catering:
					_position.x -= _interval.x * 2.5f;
					_position.y -= _interval.y * 0;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_06FD");
					break;
				case Vehicle.Type.JetBridge:
					_position.x -= _interval.x * 1.5f;
					_position.y -= _interval.y * 0;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_02JB");
					break;
				case Vehicle.Type.Refuel:
					_position.x -= _interval.x * 1.5f;
					_position.y -= _interval.y * 1;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_05OIL");
					break;
				case Vehicle.Type.SnowBroom:
					_position.x -= _interval.x * 0.5f;
					_position.y -= _interval.y * 0;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_10SS");
					break;
				case Vehicle.Type.FollowMe:
					_position.x -= _interval.x * 0.5f;
					_position.y -= _interval.y * 1;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_14FM");
					break;
				case Vehicle.Type.ElectricityTransporter:
					_position.x -= _interval.x * 0.5f;
					_position.y -= _interval.y * 2;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_13ELE");
					break;
				case Vehicle.Type.PassengerBus:
					_position.x += _interval.x * 0.5f;
					_position.y -= _interval.y * 0;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_12BUS");
					break;
				case Vehicle.Type.PassengerStair:
					_position.x += _interval.x * 0.5f;
					_position.y -= _interval.y * 1;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_11PS");
					break;
				case Vehicle.Type.SnowBlower:
					_position.x += _interval.x * 0.5f;
					_position.y -= _interval.y * 2;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_09SB");
					break;
				case Vehicle.Type.CargoLoader:
					_position.x += _interval.x * 1.5f;
					_position.y -= _interval.y * 0;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_03CL");
					break;
				case Vehicle.Type.CargoTransporter:
					_position.x += _interval.x * 1.5f;
					_position.y -= _interval.y * 1;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_04CPT");
					break;
				case Vehicle.Type.Deice:
					_position.x += _interval.x * 1.5f;
					_position.y -= _interval.y * 2;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_07DI");
					break;
				case Vehicle.Type.Pushback:
					_position.x += _interval.x * 2.5f;
					_position.y -= _interval.y * 0;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_01PB");
					break;
				case Vehicle.Type.SnowPlow:
					_position.x += _interval.x * 2.5f;
					_position.y -= _interval.y * 1;
					_sprite = Resources.Load<Sprite>("UI/Garage/photo_08SP");
					break;
				}
				// Each box gets a random tilt of up to 10 degrees either way around the z axis.
				AddVehicleBox(_types[i], _position, _sizeDelta, new Vector3( 0, 0, UnityEngine.Random.Range(-10f, 10f) ) );
			}
		}

		/// <summary>
		/// Creates a UI box whose pivot is its centre, so _position is the box centre and the tilt
		/// turns it about that centre. The box is not added to buttons, so DrawButtons and the
		/// update loops never see it.
		/// </summary>
		public void AddVehicleBox(Vehicle.Type _vehicleType, Vector2 _position, Vector2 _sizeDelta, Vector3 _localEulerAngles)
		{
			GameObject _gameObj = new GameObject();
			_gameObj.name = "VehicleBox " + "[" + _vehicleType.ToString() + "]";
			_gameObj.transform.SetParent( this.transform, false );
			
			RectTransform _rectTransform = (RectTransform)_gameObj.AddComponent( typeof(RectTransform) );
			_rectTransform.anchoredPosition = _position;
			_rectTransform.sizeDelta = _sizeDelta;
			_rectTransform.anchorMin = new Vector2( 0, 1 );
			_rectTransform.anchorMax = new Vector2( 0, 1 );
			_rectTransform.pivot = new Vector2(0.5f, 0.5f);
			_rectTransform.localEulerAngles = _localEulerAngles;

			UnityEngine.UI.Button.ButtonClickedEvent _onClick = new UnityEngine.UI.Button.ButtonClickedEvent();
			// The lambda captures this call's _vehicleType, so each box reports its own type name,
			// which is the key OnButtonClicked switches on.
			_onClick.AddListener (() => { this.OnButtonClicked( _vehicleType.ToString() ); });
			VehicleBox _vehicleBox = (VehicleBox)_gameObj.AddComponent( typeof(VehicleBox) );
			_vehicleBox.world = this.world;
			_vehicleBox.parent = this;
			_vehicleBox.vehicleType = _vehicleType;
			_vehicleBox.label = _vehicleType.ToString();
			_vehicleBox.onClick = _onClick;
			// Init runs last, after world, parent, type, label and onClick are all assigned.
			_vehicleBox.Init();
		}

		/// <summary>
		/// Creates an IMGUI Button keyed by label; a missing style is replaced with a blank
		/// GUIStyle, and clicks are reported by method name on this GameObject.
		/// </summary>
		public void AddButton(string label, Rect rect, float rotation, GUIContent content, GUIStyle style = null, SpriteAlignment pivot = SpriteAlignment.TopLeft, bool dropShadow = false)
		{
			GameObject _gameObj = new GameObject();
			_gameObj.name = "Button[" + label + "]";
			_gameObj.transform.parent = this.transform;
			Button _button = _gameObj.AddComponent<Button>();
			_button.world = this.world;
			_button.parent = this;
			_button.label = label;
			_button.position = new Vector2(rect.x, rect.y);
			_button.size = new Vector2(rect.width, rect.height);
			_button.rotation = rotation;
			_button.content = content;
			_button.style = style == null ? new GUIStyle() : style;
			_button.pivot = pivot;
			_button.dropShadow = dropShadow;
			_button.callback = "OnButtonClick";
			_button.callbackObj = this.gameObject;
			_button.Init();
			// Dictionary.Add throws ArgumentException on a duplicate label, and the GameObject
			// created above is left in the scene.
			this.buttons.Add( label, _button );
		}

		/// <summary>
		/// Each vehicle key passes its own index to AddIndividual and then jumps to the Close case;
		/// "Close" alone runs only the closing steps, and any other key only logs. For example,
		/// "JetBridge" calls AddIndividual(1), sets the Individual phase, removes the overview,
		/// shows the exhibits and completes the JetBridge tutorial step.
		/// </summary>
		public void OnButtonClicked(string _key)
		{
			Debug.Log ( "OnButtonClicked" + " (" +_key+ ")" );

			switch( _key )
			{
			case "Pushback":
				// These indices do not follow the spawn order in AddButtons (Catering is 0 here
				// but first there, JetBridge is 1 here and second there, Pushback is 12 here but
				// seventh there).
				this.garage.AddIndividual( 12 );
				goto case "Close";
			case "JetBridge":
				this.garage.AddIndividual( 1 );
				goto case "Close";
			case "CargoLoader":
				this.garage.AddIndividual( 9 );
				goto case "Close";
			case "CargoTransporter":
				this.garage.AddIndividual( 10 );
				goto case "Close";
			case "Refuel":
				this.garage.AddIndividual( 2 );
				goto case "Close";
			case "Catering":
				this.garage.AddIndividual( 0 );
				goto case "Close";
			case "Deice":
				this.garage.AddIndividual( 11 );
				goto case "Close";
			case "SnowPlow":
				this.garage.AddIndividual( 13 );
				goto case "Close";
			case "SnowBlower":
				this.garage.AddIndividual( 8 );
				goto case "Close";
			case "SnowBroom":
				this.garage.AddIndividual( 3 );
				goto case "Close";
			case "PassengerStair":
				this.garage.AddIndividual( 7 );
				goto case "Close";
			case "PassengerBus":
				this.garage.AddIndividual( 6 );
				goto case "Close";
			case "ElectricityTransporter":
				this.garage.AddIndividual( 5 );
				goto case "Close";
			case "FollowMe":
				this.garage.AddIndividual( 4 );
				goto case "Close";
			case "Close":
				// Runs after AddIndividual in every vehicle case, so the individual view has been
				// requested before the overview is removed and its exhibits are shown.
				this.garage.phase = Phase.Individual;
				this.garage.RemoveOverview();
				this.garage.individual.SetExhibitsVisible(true);
				// TUTORIAL - Garage_Overview_JetBridge
				this.world.tutorialManager.Complete( Step.Type.Garage_Overview_JetBridge );
				break;
			}
		}
	}
}
