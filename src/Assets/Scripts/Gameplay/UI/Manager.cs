/*
 * Builds, ticks and tears down every piece of the in-game user interface for one World, and routes
 * its button and popup clicks. Init creates the canvases, minimap, menu, control panel, info
 * boxes, speedometer, warning box, particle layer and reset button. Other screens, such as the
 * garage, level map, trophy room, option box, IAP box and result box, are created on demand by Add
 * methods and destroyed by the matching Remove methods. OnDraw, OnUpdate and OnFixedUpdate forward
 * each frame to whichever children exist, choosing some of them by world.phase. Any entry in
 * popupBoxes counts as a modal popup that greys out and disables the rest of the GUI, and
 * OnButtonClick switches world.phase, removes the screen being left and adds the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Base = Airport2015.Gameplay.Mission.Base;
using Operation = Airport2015.Gameplay.Mission.Operation;
using Task = Airport2015.Gameplay.Mission.Task;
using Dialog = Airport2015.Gameplay.UI.Dialog;

namespace Airport2015.Gameplay.UI {
	/// <summary>
	/// Serves as the root UI element: every child it creates is given this as parent and the same
	/// world, and most children are built as GameObjects under this transform.
	/// </summary>
	public class Manager : B2Base2D {
		public bool guiEnabled;
		public Canvas overlayCanvas;
		public Canvas cameraCanvas;

		public Minimap.Body minimap;
		public StatusBox statusBox;
		public OptionBox optionBox;
		public MachineMenu machineMenu;
		public Garage.Body garage;
		/// <summary>
		/// Holds one tab per mission operation, in creation order. FindOperationTab and
		/// RemoveOperationTab match tabs by their operation reference.
		/// </summary>
		public List<OperationTab> operationTabs;
		public ControlPanel controlPanel;
		/// <summary>
		/// Top-bar buttons, keyed by the label given to AddButton. DrawButtons and OnButtonClick
		/// switch on the same label strings, and AddStatusBox and AddOperationTab read entries by
		/// key.
		/// </summary>
		public Dictionary<string, Button> buttons;
		public List<InfoBox> infoBoxes;
		public Speedometer.Body speedometer;
		public WarningBox warningBox;
		public List<Dialog.Box> dialogBoxes;
		public Trophy.Body trophy;
		public ParticleSystem particleSystem;
		public IAPBox iapBox;
		/// <summary>
		/// Queue of achievement banners. Only index 0 is drawn and ticked at a time, and
		/// RemoveTrophyDialogBox drops an entry so the next one shows.
		/// </summary>
		public List<TrophyDialogBox> trophyDialogBoxes;
		public ResultBox resultBox;
		/// <summary>
		/// Holds every modal box, including the option, IAP and unlock boxes. A non-empty list
		/// makes hasPopup true, which disables the rest of the GUI.
		/// </summary>
		public List<PopupBox> popupBoxes;

		public Texture2D topBar;
		public Texture2D topBarActive;
		public Texture2D arrival;
		public Texture2D departure;
		public Texture2D airport;
		public Texture2D topArrow;
		public Texture2D oddBg;
		public Texture2D evenBg;
		/// <summary>
		/// These 1×1 fill textures are built in AddTextures rather than loaded from Resources.
		/// </summary>
		public Texture2D inProgressBg;
		public Texture2D taskOff;
		public Texture2D taskOn;
		Texture2D line;

		Texture2D garageButtonIcon;
		Texture2D missionButtonIcon;
		Texture2D optionsButtonIcon;
		Texture2D trophyButtonIcon;
		Texture2D resetCarButtonIcon;
		Rect garageButtonRect;
		Rect missionButtonRect;
		Rect optionsButtonRect;
		Rect trophyButtonRect;
		Rect resetCarButtonRect;

		public Font font;
		public GUIStyle topLabelStyle;
		public GUIStyle topBgStyle;
		public GUIStyle taskLabelStyle;
		public GUIStyle showListStyle;
		public GUIStyle buttonStyle;
		public GUIStyle optionStyle;
		public GUIStyle tooltipStyle;
		public GUIStyle operationTabStyle;
		public GUIStyle labelStyle;
		
		public GuiColorStyle colorStyle;

		public World world;
		public Menu menu;
		public LevelMap.Body levelMap;

		/// <summary>
		/// Text that DrawTooltip shows at the bottom centre. An empty string means no tooltip is
		/// drawn.
		/// </summary>
		public string tooltip;
		public Rect tooltipRect;

		/// <summary>
		/// Turns on a panel of text fields at the bottom-left that edits the current vehicle's
		/// driver and rigidbody values. The five strings below hold the text being typed.
		/// </summary>
		public bool isDrawDriverPanel;
		public string topSpeedToEdit;
		public string wheelMinTurnToEdit;
		public string wheelMaxTurnToEdit;
		public string enginePowerToEdit;
		public string massToEdit;

		/// <summary>
		/// A second switch on top of visible. isVisible is true only when both are set, and all
		/// three per-frame methods return early otherwise.
		/// </summary>
		public bool isEnabled;
		public override bool isVisible {
			get { return isEnabled ? visible : false; }
		}

		public bool hasPopup {
			get {
				return popupBoxes.Count > 0;
			}
		}

		/// <summary>
		/// Returns the tab whose operation is the same reference as _operation, or null when no tab
		/// matches, as List.Find does.
		/// </summary>
		public OperationTab FindOperationTab(Operation _operation) {
			return operationTabs.Find (
				delegate(OperationTab _operationTab) {
					return _operationTab.operation == _operation;
				}
			);
		}

		/// <summary>
		/// Returns the first popup whose callbackObj is _callbackObj, or null. Several popups can
		/// share one callback object, and RemovePopupBoxes(GameObject) removes all of them.
		/// </summary>
		public PopupBox FindPopupBox(GameObject _callbackObj) {
			return popupBoxes.Find (
				delegate(PopupBox _popupBox) {
					return _popupBox.callbackObj == _callbackObj;
				}
			);
		}

		/// <summary>
		/// Shortcut to the world's running mission. The button rules and Back logic test it against
		/// null to tell mission play from the other screens.
		/// </summary>
		public Mission.InProgress mission {
			get { return world.mission; }
		}

		#region Initiate
		/// <summary>
		/// The collections are created in Awake so they exist before Init, whose AddInfoBox and
		/// AddResetCar add to infoBoxes and buttons. They also exist before any per-frame method
		/// walks them.
		/// </summary>
		public override void Awake() {
			this.buttons = new Dictionary<string, Button>();
			this.operationTabs = new List<OperationTab>();
			this.infoBoxes = new List<InfoBox>();
			this.trophyDialogBoxes = new List<TrophyDialogBox>();
			this.dialogBoxes = new List<Dialog.Box>();
			this.popupBoxes = new List<PopupBox>();
		}
		/// <summary>
		/// Order matters here. Textures come before styles because topBgStyle takes topBar, and the
		/// canvas comes before the minimap because the minimap is parented under overlayCanvas.
		/// Buttons other than ResetCar, the status box and the machine menu are not created here,
		/// so AddButtons must run before AddStatusBox or AddOperationTab, both of which read
		/// buttons by key.
		/// </summary>
		public override void Init() {
			this.tooltip = string.Empty;
			this.isDrawDriverPanel = false;

			AddTextures();
			AddGUIStyles();
			AddCanvas();

			AddMinimap();
			AddMenu();
			AddTooltip();
			AddControlPanel();
			AddInfoBox();
			AddSpeedometer();
			AddWarningBox();
			AddParticleSystem();

			AddResetCar();

			this.topSpeedToEdit = string.Empty;
			this.wheelMinTurnToEdit = string.Empty;
			this.wheelMaxTurnToEdit = string.Empty;
			this.enginePowerToEdit = string.Empty;
			this.massToEdit = string.Empty;

			// Visibility is switched on last, so the per-frame methods do nothing until every Init
			// step has run.
			this.visible = true;
			this.isEnabled = true;
		}
		#endregion
		
		#region Draw
		/// <summary>
		/// IMGUI paints in call order, so later calls draw over earlier ones. The full-screen
		/// garage and trophy room come first, then the HUD, the phase screens, the top buttons, the
		/// tooltip, banners, popups, dialogs, the IAP box, and the particle layer on top.
		/// </summary>
		public override void OnDraw() {
			if (!isVisible) {
				return;
			}

			// While any popup is open, the GUI drawn below is disabled and tinted grey. The active
			// flag mirrors this state for the manager itself.
			GUI.enabled = !world.uiManager.hasPopup;
			active = GUI.enabled;
			GUI.color = GUI.enabled ? new Color(1.0f, 1.0f, 1.0f, 1.0f) : new Color(0.5f, 0.5f, 0.5f, 2.0f);

			if (garage != null) {
				garage.OnDraw();
			}
			if (trophy != null) {
				trophy.OnDraw();
			}

			if (statusBox != null) {
				statusBox.OnDraw();
			}
			if (controlPanel != null) {
				controlPanel.OnDraw();
			}
			if (speedometer != null) {
				speedometer.OnDraw();
			}

			// Operation tabs, info boxes, the machine menu and the warning box are drawn in both
			// the Mission and Tower phases. OnUpdate and OnFixedUpdate tick the tabs and info
			// boxes only in Mission.
			switch (world.phase) {
			case World.Phase.Mission: case World.Phase.Tower: {
				if (machineMenu != null) {
					machineMenu.OnDraw();
				}
				operationTabs.ForEach(
					delegate(OperationTab operationTab) {
						operationTab.OnDraw();
					}
				);
				infoBoxes.ForEach(
					delegate(InfoBox _infoBox) {
						_infoBox.OnDraw();
					}
				);
				if (warningBox != null) {
					warningBox.OnDraw();
				}
				break;
			}
			case World.Phase.LevelMap: {
				if (levelMap != null) {
					levelMap.OnDraw();
				}
				break;
			}
			case World.Phase.Menu: {
				if (menu != null) {
					menu.OnDraw();
				}
				break;
			}
			}

			DrawButtons();
			DrawTooltip();

			// Only the oldest banner is shown; the rest wait in the list.
			if (trophyDialogBoxes.Count > 0) {
				trophyDialogBoxes[0].OnDraw();
			}

			popupBoxes.ForEach(
				delegate(PopupBox _popupBox) {
					_popupBox.OnDraw();
				}
			);
			dialogBoxes.ForEach(
				delegate(Dialog.Box _dialogBox) {
					_dialogBox.OnDraw();
				}
			);

			if (iapBox != null) {
				iapBox.OnDraw();
			}
			
			if (particleSystem != null) {
				particleSystem.OnDraw();
			}
			
			// The panel needs a controlled vehicle. With none, nothing is drawn and the typed
			// strings are kept.
			if (isDrawDriverPanel) {
				if (world.vehicle != null) {
					// The pattern matches one non-digit character at the end of the text, plus an
					// optional separator and one to three digits after it. Replacing the match
					// with empty strips it each frame, so typing 12a leaves 12, while 12.5 has no
					// match and stays.
					Regex priceFormat = new Regex(@"[^0-9]([.,][0-9]{1,3})?$");
					// Rows stack upward from the bottom edge in 30-pixel steps. Each row has a
					// 100-wide label, with its text field 110 pixels to the right.
					Rect rect = new Rect(0, Screen.height - 30, 100, 20);
					GUI.Label(rect, "Top Speed", labelStyle);
					rect.x += rect.width + 10;
					topSpeedToEdit = GUI.TextArea(rect, topSpeedToEdit);
					topSpeedToEdit = priceFormat.Replace(topSpeedToEdit, string.Empty);

					rect = new Rect(0, Screen.height - 60, 100, 20);
					GUI.Label(rect, "Wheel Max Turn", labelStyle);
					rect.x += rect.width + 10;
					wheelMaxTurnToEdit = GUI.TextArea(rect, wheelMaxTurnToEdit);
					wheelMaxTurnToEdit = priceFormat.Replace(wheelMaxTurnToEdit, string.Empty);

					rect = new Rect(0, Screen.height - 90, 100, 20);
					GUI.Label(rect, "Wheel Min Turn", labelStyle);
					rect.x += rect.width + 10;
					wheelMinTurnToEdit = GUI.TextArea(rect, wheelMinTurnToEdit);
					wheelMinTurnToEdit = priceFormat.Replace(wheelMinTurnToEdit, string.Empty);

					rect = new Rect(0, Screen.height - 120, 100, 20);
					GUI.Label(rect, "Engine Power", labelStyle);
					rect.x += rect.width + 10;
					enginePowerToEdit = GUI.TextArea(rect, enginePowerToEdit);
					enginePowerToEdit = priceFormat.Replace(enginePowerToEdit, string.Empty);

					rect = new Rect(0, Screen.height - 150, 100, 20);
					GUI.Label(rect, "Mass", labelStyle);
					rect.x += rect.width + 10;
					massToEdit = GUI.TextArea(rect, massToEdit);
					massToEdit = priceFormat.Replace(massToEdit, string.Empty);

					// Apply sits in the bottom row, two columns right at x = 220. Each field goes
					// through float.Parse, so every field must hold a parseable number when the
					// button is pressed.
					rect = new Rect(0, Screen.height - 30, 100, 20);
					rect.x += (rect.width + 10) * 2;
					if (GUI.Button(rect, "Apply")) {
						world.vehicle.driver.SetTopSpeed(float.Parse(topSpeedToEdit));
						world.vehicle.driver.wheelMaximumTurn = float.Parse(wheelMaxTurnToEdit);
						world.vehicle.driver.wheelMinimumTurn = float.Parse(wheelMinTurnToEdit);
						world.vehicle.driver.enginePower = float.Parse(enginePowerToEdit);
						world.vehicle.rigidbody.mass = float.Parse(massToEdit);
					}
				}
			}

			switch (world.platform) {
			case Platform.PC: {
				break;
			}
			case Platform.Mobile: {
				break;
			}
			default: {
				break;
			}
			}
		}

		/// <summary>
		/// Works out visible and enabled for each button from the phase, popups, result box,
		/// vehicle state and tutorial step, then draws it. GUI.enabled is saved first and restored
		/// at the end so the per-button values do not leak into later drawing.
		/// </summary>
		protected void DrawButtons() {
			bool oldValue = GUI.enabled;

			foreach (Button button in buttons.Values) {
				bool visible = true;
				bool enabled = true;

				// The Garage and Trophy screens hide every top button. Every later check only
				// clears flags and never sets them back to true.
				switch (world.phase) {
				case World.Phase.Garage: {
					visible = false;
					enabled = false;
					break;
				}
				case World.Phase.Trophy: {
					visible = false;
					enabled = false;
					break;
				}
				}

				// A popup or an existing result box leaves buttons visible but unclickable.
				if (world.uiManager.hasPopup) {
					enabled = false;
				}
				if (world.uiManager.resultBox != false) {
					enabled = false;
				}

				// Rules for each label. Labels not listed here, such as Option, keep the flags set
				// above.
				switch (button.label) {
				// The reset button shows only in the Mission phase, with no result box and a
				// controlled vehicle. The snow vehicles, FollowMe, Pushback and the cargo vehicles
				// keep it while stabilized; any other vehicle type hides it once stabilized.
				case "ResetCar": {
					if (world.phase != World.Phase.Mission || resultBox != null) {
						visible = false;
						enabled = false;
					}

					if (world.vehicle == null) {
						visible = false;
						enabled = false;
						// Leaves the label switch at once, because the vehicle type check below
						// needs a vehicle.
						break;
					}
					switch (world.vehicle.type) {
					case Dynamic.Vehicle.Type.SnowPlow: case Dynamic.Vehicle.Type.SnowBlower: case Dynamic.Vehicle.Type.SnowBroom: case Dynamic.Vehicle.Type.FollowMe:
					case Dynamic.Vehicle.Type.Pushback: case Dynamic.Vehicle.Type.CargoLoader: case Dynamic.Vehicle.Type.CargoTransporter:
						break;
					default: {
						if (world.vehicle.status == Dynamic.Vehicle.Status.Stabilized) {
							visible = false;
							enabled = false;
						}
						break;
					}
					}
					break;
				}
				// Career, Garage and Trophy are disabled on their own screen and while the vehicle
				// is stabilized. LevelMap is disabled during any mission and on the level map
				// itself, and IAP is also disabled on the option screen.
				case "Career": {
					if (world.phase == World.Phase.Garage) {
						enabled = false;
					}
					if (world.vehicle != null && world.vehicle.status == Dynamic.Vehicle.Status.Stabilized) {
						enabled = false;
					}
					break;
				}
				case "LevelMap": {
					if (world.mission != null) {
						enabled = false;
					}
					if (world.phase == World.Phase.LevelMap) {
						enabled = false;
					}
					break;
				}
				case "Garage": {
					if (world.phase == World.Phase.Garage) {
						enabled = false;
					}
					if (world.vehicle != null && world.vehicle.status == Dynamic.Vehicle.Status.Stabilized) {
						enabled = false;
					}
					break;
				}
				case "Trophy": {
					if (world.phase == World.Phase.Trophy) {
						enabled = false;
					}
					if (world.vehicle != null && world.vehicle.status == Dynamic.Vehicle.Status.Stabilized) {
						enabled = false;
					}
					break;
				}
				case "IAP": {
					if (world.phase == World.Phase.IAP) {
						enabled = false;
					}
					if (world.phase == World.Phase.Option) {
						enabled = false;
					}
					if (world.vehicle != null && world.vehicle.status == Dynamic.Vehicle.Status.Stabilized) {
						enabled = false;
					}
					break;
				}
				}
				
				// During a tutorial, a button is disabled while the current step id is in that
				// button's list. Option and other unlisted labels keep an empty list and stay
				// enabled, and the Trophy list stops before the H entries that the other lists
				// carry.
				if (world.hasTutorial) {
					List<string> idList = new List<string>();
					switch (button.label) {
					case "Option": {
						break;
					}
					case "LevelMap": {
						idList = new List<string>() { "B1", "C2", "C3", "D1", "D2", "D3", "D4", "D5", "D6", "D7", "D8", "E1", "E2", "E3", "E4", "E5", "E6", "E7", "E8", "F1", "F2", "F3", "F4", "F5", "G1", "G2", "G3", "G4", "G5", "G6", "H1", "H2", "H3", "H4" };
						break;
					}
					case "Career": {
						idList = new List<string>() { "B1", "C2", "C3", "D1", "D2", "D3", "D4", "D5", "D6", "D7", "D8", "E1", "E2", "E3", "E4", "E5", "E6", "E7", "E8", "F1", "F2", "F3", "F4", "F5", "G1", "G2", "G3", "G4", "G5", "G6", "H1", "H2", "H3", "H4" };
						break;
					}
					case "Garage": {
						idList = new List<string>() { "B1", "C2", "C3", "D1", "D2", "D3", "D4", "D5", "D6", "D7", "D8", "E1", "E2", "E3", "E4", "E5", "E6", "E7", "E8", "F1", "F2", "F3", "F4", "F5", "G1", "G2", "G3", "G4", "G5", "G6", "H1", "H2", "H3", "H4" };
						break;
					}
					case "Trophy": {
						idList = new List<string>() { "B1", "C2", "C3", "D1", "D2", "D3", "D4", "D5", "D6", "D7", "D8", "E1", "E2", "E3", "E4", "E5", "E6", "E7", "E8", "F1", "F2", "F3", "F4", "F5", "G1", "G2", "G3", "G4", "G5", "G6" };
						break;
					}
					case "IAP": {
						idList = new List<string>() { "B1", "C2", "C3", "D1", "D2", "D3", "D4", "D5", "D6", "D7", "D8", "E1", "E2", "E3", "E4", "E5", "E6", "E7", "E8", "F1", "F2", "F3", "F4", "F5", "G1", "G2", "G3", "G4", "G5", "G6", "H1", "H2", "H3", "H4" };
						break;
					}
					}
					// tutorialManager.step must be set whenever hasTutorial is true, because its
					// id is read without a check.
					if (idList.Contains(world.tutorialManager.step.id)) {
						enabled = false;
					}
				}
				// GUI.enabled is set just before each OnDraw so every button draws with its own
				// enabled state.
				GUI.enabled = enabled;
				button.visible = visible;
				button.OnDraw();
			}

			GUI.enabled = oldValue;
		}

		/// <summary>
		/// Sizes the box 10% larger than the text in both directions and centres it horizontally at
		/// 90% of the layout height, converting layout units to pixels with
		/// MultipleScreens.Rescale. For example, text measuring 200×20 gives a 220×22 box centred
		/// on the rescaled point (center.x, 0.9 × height).
		/// </summary>
		protected void DrawTooltip() {
			if (tooltip == string.Empty) {
				return;
			}

			Vector2 tooltipSize = tooltipStyle.CalcSize(new GUIContent(tooltip));
			Rect rect = new Rect(0, 0, tooltipSize.x * 1.1f, tooltipSize.y * 1.1f);
			rect.x = MultipleScreens.Rescale(MultipleScreens.center.x) - rect.width / 2.0f;
			rect.y = MultipleScreens.Rescale(MultipleScreens.height * 0.9f) - rect.height / 2.0f;
			GUI.Box(rect, tooltip, tooltipStyle);
		}
		#endregion

		#region Update
		/// <summary>
		/// Physics-rate tick for the children. The status box gets no fixed-step call here, and
		/// tabs and info boxes are ticked only in the Mission phase.
		/// </summary>
		public override void OnFixedUpdate() {
			if (!isVisible) {
				return;
			}

			if (minimap != null) {
				minimap.OnFixedUpdate();
			}
			if (resultBox != null) {
				resultBox.OnFixedUpdate();
			}
			if (garage != null) {
				garage.OnFixedUpdate();
			}
			if (trophy != null) {
				trophy.OnFixedUpdate();
			}
			if (machineMenu != null) {
				machineMenu.OnFixedUpdate();
			}
			if (controlPanel != null) {
				controlPanel.OnFixedUpdate();
			}
			if (speedometer != null) {
				speedometer.OnFixedUpdate();
			}
			if (warningBox != null) {
				warningBox.OnFixedUpdate();
			}
			if (iapBox != null) {
				iapBox.OnFixedUpdate();
			}
			if (trophyDialogBoxes.Count > 0) {
				trophyDialogBoxes[0].OnFixedUpdate();
			}

			switch (world.phase) {
			case World.Phase.Mission: {
				operationTabs.ForEach(
					delegate(OperationTab operationTab) {
						operationTab.OnFixedUpdate();
					}
				);
				infoBoxes.ForEach(
					delegate(InfoBox _infoBox) {
						_infoBox.OnFixedUpdate();
					}
				);
				break;
			}
			case World.Phase.LevelMap: {
				if (levelMap != null) {
					levelMap.OnFixedUpdate();
				}
				break;
			}
			case World.Phase.Menu: {
				if (menu != null) {
					menu.OnFixedUpdate();
				}
				break;
			}
			}

			foreach (Button value in buttons.Values) {
				value.OnFixedUpdate();
			}

			popupBoxes.ForEach(
				delegate(PopupBox _popupBox) {
					_popupBox.OnFixedUpdate();
				}
			);
			dialogBoxes.ForEach(
				delegate(Dialog.Box _dialogBox) {
					_dialogBox.OnFixedUpdate();
				}
			);
			if (particleSystem != null) {
				particleSystem.OnFixedUpdate();
			}
		}
		/// <summary>
		/// Frame-rate tick with the same shape as OnFixedUpdate, except that it also updates the
		/// status box.
		/// </summary>
		public override void OnUpdate() {
			switch (world.platform) {
			case Platform.PC: {
				break;
			}
			case Platform.Mobile: {
				break;
			}
			default: {
				break;
			}
			}

			if (!isVisible) {
				return;
			}

			if (minimap != null) {
				minimap.OnUpdate();
			}
			if (resultBox != null) {
				resultBox.OnUpdate();
			}
			if (garage != null) {
				garage.OnUpdate();
			}
			if (trophy != null) {
				trophy.OnUpdate();
			}
			if (statusBox != null) {
				statusBox.OnUpdate();
			}
			if (machineMenu != null) {
				machineMenu.OnUpdate();
			}
			if (controlPanel != null) {
				controlPanel.OnUpdate();
			}
			if (speedometer != null) {
				speedometer.OnUpdate();
			}
			if (warningBox != null) {
				warningBox.OnUpdate();
			}
			if (iapBox != null) {
				iapBox.OnUpdate();
			}
			if (trophyDialogBoxes.Count > 0) {
				trophyDialogBoxes[0].OnUpdate();
			}

			switch (world.phase) {
			case World.Phase.FreePlay: {
				break;
			}
			case World.Phase.Mission: {
				operationTabs.ForEach(
					delegate(OperationTab operationTab) {
						operationTab.OnUpdate();
					}
				);
				infoBoxes.ForEach(
					delegate(InfoBox _infoBox) {
						_infoBox.OnUpdate();
					}
				);
				break;
			}
			case World.Phase.LevelMap: {
				if (levelMap != null) {
					levelMap.OnUpdate();
				}
				break;
			}
			case World.Phase.Menu: {
				if (menu != null) {
					menu.OnUpdate();
				}
				break;
			}
			}

			foreach (Button value in buttons.Values) {
				value.OnUpdate();
			}

			// Walks a copy of popupBoxes, so a popup that leaves the list during its own OnUpdate
			// does not change the list being iterated.
			popupBoxes.ToList().ForEach(
				delegate(PopupBox _popupBox) {
					_popupBox.OnUpdate();
				}
			);
			dialogBoxes.ForEach(
				delegate(Dialog.Box _dialogBox) {
					_dialogBox.OnUpdate();
				}
			);
			if (particleSystem != null) {
				particleSystem.OnUpdate();
			}
		}
		#endregion

		#region Add & Remove
		/// <summary>
		/// Loads textures by Resources path and builds three 1×1 fill textures; each needs Apply
		/// after SetPixel to upload the pixel. Resources.Load returns null for a missing path, and
		/// the as-cast then leaves that field null.
		/// </summary>
		public void AddTextures() {
			colorStyle = new GuiColorStyle(ColorType.WHITE);
			topBar = Resources.Load("GUI/Basic/bar_purple") as Texture2D;
			topBarActive = Resources.Load("GUI/Basic/bar_red") as Texture2D;
			arrival = Resources.Load("UI/TaskList/arrival") as Texture2D;
			departure = Resources.Load("UI/TaskList/departure") as Texture2D;
			airport = Resources.Load("UI/TaskList/options") as Texture2D;
			topArrow = Resources.Load("UI/TaskList/expand") as Texture2D;
			taskOff = Resources.Load("UI/TaskList/task_off") as Texture2D;
			taskOn = Resources.Load("UI/TaskList/task_on") as Texture2D;
			// The row colours copy the shared palette and set alpha to 0.8 on the local copy only,
			// because Color is a struct.
			Color oddColor = GuiColorStyle.Dark;
			oddColor.a = 0.8f;
			Color evenColor = GuiColorStyle.Gray;
			evenColor.a = 0.8f;
			// A fixed RGB colour given in 0–255 units and divided by 255 into Unity's 0–1 range.
			Color inProgressColor = new Color(42.0f / 255.0f, 76.0f / 255.0f, 21.0f / 255.0f);
			inProgressColor.a = 0.8f;
			oddBg = new Texture2D(1, 1);
			oddBg.SetPixel(0, 0, oddColor);
			oddBg.Apply();
			evenBg = new Texture2D(1, 1);
			evenBg.SetPixel(0, 0, evenColor);
			evenBg.Apply();
			inProgressBg = new Texture2D(1, 1);
			inProgressBg.SetPixel(0, 0, inProgressColor);
			inProgressBg.Apply();
			line = Resources.Load("GUI/Basic/bar_red") as Texture2D;
		}
		/// <summary>
		/// Builds the IMGUI styles from the loaded font and textures. It must run after
		/// AddTextures, because topBgStyle reads topBar and topBarActive.
		/// </summary>
		public void AddGUIStyles() {
			font = Resources.Load("Font/Font_officina") as Font;
			this.topBgStyle = new GUIStyle();
			this.topBgStyle.normal.background = topBar;
			this.topBgStyle.hover.background = topBarActive;
			this.topBgStyle.active.background = topBarActive;
			this.topLabelStyle = new GUIStyle();
			this.topLabelStyle.alignment = TextAnchor.UpperCenter;
			this.topLabelStyle.normal.textColor = GuiColorStyle.Red;
			this.topLabelStyle.font = font;
			this.topLabelStyle.fontSize = 48;
			this.topLabelStyle.fontStyle = FontStyle.Bold;
			this.taskLabelStyle = new GUIStyle();
			this.taskLabelStyle.alignment = TextAnchor.UpperLeft;
			this.taskLabelStyle.normal.textColor = GuiColorStyle.Gray;
			this.taskLabelStyle.font = font;
			this.taskLabelStyle.fontSize = 32;
			this.taskLabelStyle.fontStyle = FontStyle.Bold;
			// Starts from the skin's box style, so the tooltip keeps the box background.
			this.tooltipStyle = new GUIStyle("box");
			this.tooltipStyle.alignment = TextAnchor.MiddleCenter;
			this.tooltipStyle.normal.textColor = Color.white;
			this.tooltipStyle.font = font;
			this.tooltipStyle.fontSize = 16;
			this.tooltipStyle.fontStyle = FontStyle.Bold;
			this.operationTabStyle = new GUIStyle();
			this.operationTabStyle.normal.background = Resources.Load("GUI/Basic/bar_purple") as Texture2D;
			this.operationTabStyle.active.background = Resources.Load("GUI/Basic/bar_red") as Texture2D;
			this.operationTabStyle.border = new RectOffset(0, 0, 0, 0);
			this.buttonStyle = new GUIStyle();
			this.buttonStyle.alignment = TextAnchor.MiddleCenter;
			this.buttonStyle.border = new RectOffset(5, 5, 5, 5);
			this.buttonStyle.font = Resources.Load("Font/Font_officina") as Font;
			this.buttonStyle.normal.background = Resources.Load("UI/btn_menu_n") as Texture2D;
			this.buttonStyle.active.background = Resources.Load("UI/btn_menu_h") as Texture2D;
			this.buttonStyle.normal.textColor = Color.white;
			this.labelStyle = new GUIStyle();
			this.labelStyle.alignment = TextAnchor.MiddleCenter;
			this.labelStyle.padding = new RectOffset(5, 5, 0, 0);
			this.labelStyle.normal.textColor = Color.white;
		}
		/// <summary>
		/// Creates two uGUI canvases under this object, both scaling from a 1920×1080 reference.
		/// The overlay canvas matches by height (1) and hosts the minimap and garage. The camera
		/// canvas matches by width (0), renders through Camera.main at 0.1 units in front of it,
		/// and hosts the result box.
		/// </summary>
		public void AddCanvas() {
			GameObject obj = new GameObject();
			obj.name = "OverlayCanvas {" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			this.overlayCanvas = obj.AddComponent<Canvas>();
			this.overlayCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
			
			CanvasScaler canvasScaler = obj.AddComponent<CanvasScaler>();
			canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
			canvasScaler.matchWidthOrHeight = 1.0f;
			canvasScaler.referenceResolution = new Vector2(1920.0f, 1080.0f);
			
			// The raycasters let uGUI elements on each canvas receive pointer events.
			GraphicRaycaster canvasRaycaster = obj.AddComponent<GraphicRaycaster>();

			obj = new GameObject();
			obj.name = "CameraCanvas {" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			this.cameraCanvas = obj.AddComponent<Canvas>();
			this.cameraCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			this.cameraCanvas.worldCamera = Camera.main;
			this.cameraCanvas.planeDistance = 0.1f;
			
			canvasScaler = obj.AddComponent<CanvasScaler>();
			canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
			canvasScaler.matchWidthOrHeight = 0.0f;
			canvasScaler.referenceResolution = new Vector2(1920.0f, 1080.0f);
			
			canvasRaycaster = obj.AddComponent<GraphicRaycaster>();
		}
		/// <summary>
		/// Pins the minimap's top-left corner to the canvas's top-left, offset by (-350, 350)
		/// reference pixels, with a full 1920×1080 rect. Passing false to SetParent keeps these
		/// values local to the canvas instead of preserving the world position.
		/// </summary>
		public void AddMinimap() {
			GameObject obj = new GameObject();
			obj.name = "Minimap (" + obj.GetHashCode() + ")";
			obj.transform.SetParent(overlayCanvas.transform, false);
			RectTransform transform = obj.AddComponent<RectTransform>();
			transform.anchoredPosition = new Vector2(-350, 350);
			transform.sizeDelta = new Vector2(1920, 1080);
			transform.anchorMin = new Vector2(0, 1);
			transform.anchorMax = new Vector2(0, 1);
			transform.pivot = new Vector2(0, 1);
			minimap = obj.AddComponent<Minimap.Body>();

			minimap.world = world;
			minimap.Init();
		}
		/// <summary>
		/// The !minimap test uses Unity's object truth check, which also treats a destroyed
		/// component as absent.
		/// </summary>
		public void RemoveMinimap() {
			if (!minimap) {
				Debug.Log("Minimap is not existed!");
				return;
			}
			GameObject obj = minimap.gameObject;
			GameObject.Destroy(minimap);
			GameObject.Destroy(obj);
		}
		/// <summary>
		/// Places the status box 10 units left of the Trophy button on PC, or of the IAP button on
		/// mobile, at the same y. Those buttons exist only after AddButtons, and IAP only on
		/// mobile. For example, if the Trophy button's left edge is 1530, the 200-wide box starts
		/// at 1530 − 200 − 10 = 1320.
		/// </summary>
		public void AddStatusBox() {
			GameObject obj = new GameObject();
			obj.name = "StatusBox {" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			statusBox = obj.AddComponent<StatusBox>();

			statusBox.world = world;
			statusBox.parent = this;
			statusBox.size = new Vector2(200.0f, 61.0f);
			Vector2 position = world.platform == Platform.PC ? new Vector2(buttons["Trophy"].left - statusBox.width - 10, buttons["Trophy"].y) : new Vector2(buttons["IAP"].left - statusBox.width - 10, buttons["IAP"].y);
			statusBox.position = position;
			statusBox.pivot = SpriteAlignment.TopLeft;
			statusBox.Init();
		}
		/// <summary>
		/// The field is cleared after destroying, so OnDraw and OnUpdate skip the status box from
		/// then on.
		/// </summary>
		public void RemoveStatusBox() {
			if (statusBox == null) {
				Debug.Log("InfoBar is not existed!");
				return;
			}
			GameObject obj = statusBox.gameObject;
			GameObject.Destroy(statusBox);
			statusBox = null;
			GameObject.Destroy(obj);
		}
		/// <summary>
		/// Adds one tab per operation, in the mission's order. RemoveOperationTabs undoes this by
		/// looking each tab up by its operation.
		/// </summary>
		public void AddOperationTabs(Base mission) {
			mission.operations.ForEach(delegate(Operation operation) {
				AddOperationTab(operation);
			});
		}
		public void RemoveOperationTabs(Base mission) {
			for (int i = 0, iEnd = mission.operations.Count; i < iEnd; ++i) {
				RemoveOperationTab(mission.operations[i]);
			}
		}
		/// <summary>
		/// Each tab is named after its operation's gate id, or Airport when there is no gate. Its
		/// height grows by 60 per task below the Option button's bottom edge, so a three-task
		/// operation gets 180 extra units. The tab starts at x = MultipleScreens.width, and
		/// AddButtons must already have run.
		/// </summary>
		public void AddOperationTab(Operation operation) {
			GameObject obj = new GameObject();
			string label = operation.gate == null ? "Airport" : operation.gate.id;
			obj.name = "OperationTab[" + label + "] (" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			OperationTab operationTab = obj.AddComponent<OperationTab>();

			operationTab.world = world;
			operationTab.parent = this;
			operationTab.operation = operation;
			operationTab.size = new Vector2(400.0f, buttons["Option"].bottom + 60.0f * operation.tasks.Count);
			operationTab.position = new Vector2(MultipleScreens.width, 60.0f);
			operationTab.rotation = rotation;
			operationTab.content = new GUIContent();
			operationTab.pivot = SpriteAlignment.TopLeft;
			operationTab.style = operationTabStyle;
			operationTab.callback = string.Empty;
			operationTab.callbackObj = null;
			operationTab.Init();

			operationTabs.Add(operationTab);
		}
		/// <summary>
		/// The operation must have a tab, because the lookup result is used without a null check.
		/// </summary>
		public void RemoveOperationTab(Operation _operation) {
			OperationTab operationTab = operationTabs.Find(
				delegate(OperationTab _operationTab) {
					return _operationTab.operation == _operation;
				}
			);
			operationTabs.Remove(operationTab);
			GameObject obj = operationTab.gameObject;
			GameObject.Destroy(operationTab);
			GameObject.Destroy(obj);
		}
		/// <summary>
		/// Init does not create the machine menu. AddResultBox and the button handlers set its
		/// visible flag without a null check, so it must be added before those run.
		/// </summary>
		public void AddMachineMenu() {
			GameObject obj = new GameObject();
			obj.name = "MachineMenu (" + obj.GetHashCode() + ")";
			obj.transform.SetParent(transform, false);
			machineMenu = obj.AddComponent<MachineMenu>();

			machineMenu.world = world;
			machineMenu.parent = this;
			machineMenu.size = new Vector2(512, 530);
			machineMenu.position = new Vector2(-64, 0);
			machineMenu.pivot = SpriteAlignment.TopLeft;
			machineMenu.Init();
		}
		/// <summary>
		/// Pauses the world and registers the box as a popup, which disables the rest of the GUI;
		/// RemoveOptionBox resumes. PC and any other non-mobile platform get the PC box at height
		/// 650, and mobile gets its own box at 600. callbackObj falls back to this manager's
		/// GameObject.
		/// </summary>
		public void AddOptionBox(GameObject _callbackObj = null) {
			world.Pause();
			GameObject obj = new GameObject();
			obj.name = "OptionBox (" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			switch (world.platform) {
			case Platform.PC: default: {
				optionBox = obj.AddComponent<OptionBoxPC>();
				optionBox.size = new Vector2(0.0f, 650.0f);
				break;
			}
			case Platform.Mobile: {
				optionBox = obj.AddComponent<OptionBoxiOS>();
				optionBox.size = new Vector2(0.0f, 600.0f);
				break;
			}
			}

			optionBox.world = world;
			optionBox.parent = this;
			optionBox.title = Data.XML.Manager.Global.localization["Option_Title"];
			optionBox.content = new GUIContent(string.Empty);
			optionBox.position = new Vector2(MultipleScreens.center.x, MultipleScreens.center.y);
			optionBox.pivot = SpriteAlignment.Center;
			optionBox.callbackObj = _callbackObj == null ? gameObject : _callbackObj;
			optionBox.Init();
			popupBoxes.Add(optionBox);
		}
		/// <summary>
		/// Resumes before removing, pairing with the Pause in AddOptionBox.
		/// </summary>
		public void RemoveOptionBox() {
			world.Resume();
			RemovePopupBox(optionBox);
			optionBox = null;
		}
		/// <summary>
		/// Builds a full-screen trophy room at the origin. OnButtonClick sets world.phase to Trophy
		/// before calling this.
		/// </summary>
		public void AddTrophy() {
			GameObject obj = new GameObject();
			obj.name = "Trophy";
			obj.transform.parent = transform;
			trophy = obj.AddComponent<Trophy.Body>();

			trophy.world = world;
			trophy.pivot = SpriteAlignment.TopLeft;
			trophy.size = new Vector2(MultipleScreens.width, MultipleScreens.height);
			trophy.position = new Vector2(0, 0);
			trophy.Init();
		}
		/// <summary>
		/// Lets the trophy room remove its own boxes before its component and GameObject are
		/// destroyed. The field is cleared so the per-frame methods skip it.
		/// </summary>
		public void RemoveTrophy() {
			if (trophy == null) {
				Debug.Log("Trophy is not existed!");
				return;
			}
			GameObject obj = trophy.gameObject;
			trophy.RemoveTrophyBoxes();
			GameObject.Destroy(trophy);
			trophy = null;
			GameObject.Destroy(obj);
		}
		/// <summary>
		/// Does nothing on PC or while a box is already open, so repeated calls add at most one
		/// box. Otherwise it switches to the IAP phase, shows the box as a popup at 70% of the
		/// layout height, and calls androidIAP.queryInventory.
		/// </summary>
		public void AddIAPBox() {
			if (world.platform == Platform.PC) {
				return;
			}

			if (iapBox != null) {
				return;
			}
			world.phase = World.Phase.IAP;
			GameObject obj = new GameObject();
			obj.name = "IAPBoxObj";
			obj.transform.parent = transform;
			iapBox = obj.AddComponent<IAPBox>();

			iapBox.world = world;
			iapBox.parent = this;
			iapBox.pivot = SpriteAlignment.Center;
			iapBox.size = new Vector2(0.0f, MultipleScreens.height * 0.7f);
			iapBox.position = new Vector2(MultipleScreens.center.x, MultipleScreens.center.y);
			iapBox.pivot = SpriteAlignment.Center;
			iapBox.callbackObj = null;
			iapBox.callback = string.Empty;
			iapBox.Init();
			popupBoxes.Add(iapBox);
			world.apiManager.androidIAP.queryInventory();
		}
		/// <summary>
		/// Takes the box out of popupBoxes through RemovePopupBox and clears the field, so
		/// AddIAPBox can open a new box later.
		/// </summary>
		public void RemoveIAPBox() {
			if (iapBox == null) {
				Debug.Log("IAPBox is not existed!");
				return;
			}
			GameObject obj = iapBox.gameObject;
			RemovePopupBox(iapBox);
			GameObject.Destroy(iapBox);
			iapBox = null;
			GameObject.Destroy(obj);
		}
		/// <summary>
		/// Records an analytics event when the flurry manager is present, then queues a 648×148
		/// banner centred at 30% of the layout height. The new banner waits behind any banner
		/// already in the list.
		/// </summary>
		public void AddTrophyDialogBox(Data.Achievement _achievement) {
			if (world.apiManager.flurryManager != null) {
				world.apiManager.flurryManager.LogEvent("UnlockAchievement", "Name", _achievement.name);
			}
			GameObject obj = new GameObject();
			obj.name = "TrophyDialogBoxObj(" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			TrophyDialogBox trophyDialogBox = obj.AddComponent<TrophyDialogBox>();

			trophyDialogBox.world = world;
			trophyDialogBox.pivot = SpriteAlignment.Center;
			trophyDialogBox.size = new Vector2(648, 148);
			trophyDialogBox.position = new Vector2(MultipleScreens.center.x, MultipleScreens.height * 0.3f);
			trophyDialogBox.pivot = SpriteAlignment.Center;
			trophyDialogBox.achievement = _achievement;
			trophyDialogBox.Init();
			trophyDialogBoxes.Add(trophyDialogBox);
		}
		/// <summary>
		/// Logs an error and stops when the queue is empty. Otherwise it destroys every queued
		/// banner, from the last to the first.
		/// </summary>
		public void RemoveTrophyDialogBoxes() {
			if (trophyDialogBoxes.Count == 0) {
				Debug.LogError("TrophyDialogBoxes is not existed!");
				return;
			}
			for (int i = trophyDialogBoxes.Count - 1; i >= 0; --i) {
				GameObject obj = trophyDialogBoxes[i].gameObject;
				GameObject.Destroy(trophyDialogBoxes[i]);
				GameObject.Destroy(obj);
			}
		}
		/// <summary>
		/// Only drops the banner from the queue, so the next one becomes index 0. It does not
		/// destroy the banner.
		/// </summary>
		public void RemoveTrophyDialogBox(TrophyDialogBox _trophyDialogBox) {
			trophyDialogBoxes.Remove(_trophyDialogBox);
		}
		/// <summary>
		/// Starts a fade and the AddMist coroutine on the world, builds the full-screen level map
		/// and resets its camera. The refresh prompt appears when every mission is an Instance
		/// mission with counter -1; TrueForAll also returns true for an empty list. The two tip
		/// popups show once each, guarded by showPopups flags 0 and 1, which are cleared before
		/// showing.
		/// </summary>
		public void AddLevelMap(int index = 0) {
			world.AddFadingBox();
			world.StartCoroutine("AddMist", 0.0f);

			GameObject obj = new GameObject("LevelMap");
			obj.transform.parent = transform;
			levelMap = obj.AddComponent<LevelMap.Body>();

			levelMap.world = world;
			levelMap.parent = this;
			levelMap.position = new Vector2(0, 0);
			levelMap.size = new Vector2(MultipleScreens.width, MultipleScreens.height);
			levelMap.pivot = SpriteAlignment.TopLeft;
			levelMap.Init();
			levelMap.ResetCameraTransform();

			if (world.missionManager.missions.TrueForAll(_mission => _mission.type == Mission.Type.Instance && _mission.counter == -1.0f)) {
				world.uiManager.AddPopupBox(PopupBox.Type.YesNo, "Refresh Mission?", new GUIContent("Refresh, huh?"), new string[2] { "No", "Yes" }, world.gameObject, "OnRefreshPopupClick");
			}

			if (Data.Preferences.Global.machineLevels["SnowPlow"] > 0 && Data.Preferences.Global.showPopups[0]) {
				Data.Preferences.Global.showPopups[0] = false;
				world.uiManager.AddPopupBox(PopupBox.Type.Confirm, string.Empty, new GUIContent(Data.XML.Manager.Global.localization["Tutorial_Game_allvehicle"]), new string[1] { "OK" }, null, string.Empty);
			}
			if (Data.Preferences.Global.isLevelMax && Data.Preferences.Global.showPopups[1]) {
				Data.Preferences.Global.showPopups[1] = false;
				world.uiManager.AddPopupBox(PopupBox.Type.Confirm, string.Empty, new GUIContent(Data.XML.Manager.Global.localization["Tutorial_Game_highest rank"]), new string[1] { "OK" }, null, string.Empty);
			}
		}
		/// <summary>
		/// Starts RemoveMist with 1.0 and destroys the level map. OnButtonClick changes the phase
		/// around this call.
		/// </summary>
		public void RemoveLevelMap() {
			if (levelMap == null) {
				Debug.Log("LevelMap is not existed!");
				return;
			}

			world.StartCoroutine("RemoveMist", 1.0f);

			GameObject obj = levelMap.gameObject;
			GameObject.Destroy(levelMap);
			GameObject.Destroy(obj);
		}
		/// <summary>
		/// Places a 368-wide menu column 400 units from the right edge and starts the title music.
		/// </summary>
		public void AddMenu() {
			GameObject obj = new GameObject();
			obj.name = "Menu (" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			menu = obj.AddComponent<Menu>();

			menu.world = world;
			menu.parent = this;
			menu.position = new Vector2(MultipleScreens.width - 400, 0);
			menu.size = new Vector2(368, MultipleScreens.height);
			menu.pivot = SpriteAlignment.TopLeft;
			menu.Init();

			AudioClip bgm = world.audioManager.GetBgm("game_title");
			world.audioManager.PlayBGM(bgm, 99);
		}
		/// <summary>
		/// After the menu is destroyed, the BGM channel is cleared and a random track plays.
		/// </summary>
		public void RemoveMenu() {
			if (menu == null) {
				Debug.LogError("MainMenuBar is not existed!");
				return;
			}
			GameObject obj = menu.gameObject;
			GameObject.Destroy(menu);
			GameObject.Destroy(obj);

			world.audioManager.Clear(Audio.Sound.Type.BGM);
			world.audioManager.PlayBGM(world.audioManager.RandomBGM(), 1);
		}
		/// <summary>
		/// Sets a 500×100 rect from the current pixel screen size rather than from MultipleScreens.
		/// For example, on a 1920×1080 screen it starts at (760, 440).
		/// </summary>
		public void AddTooltip() {
			tooltipRect = new Rect(Screen.width / 2f - 200, Screen.height / 2f - 100, 500, 100);
		}
		/// <summary>
		/// Builds the garage on the overlay canvas with a top-left anchored 1920×1080 rect and also
		/// gives it the full layout size. _phase is stored on the garage and read back by
		/// RemoveGarage. Switches the music to the garage track.
		/// </summary>
		public void AddGarage(Garage.Phase _phase) {
			GameObject obj = new GameObject();
			obj.name = "Garage (" + obj.GetHashCode() + ")";
			obj.transform.SetParent(overlayCanvas.transform, false);
			RectTransform transform = obj.AddComponent<RectTransform>();
			transform.anchoredPosition = new Vector2(0, 0);
			transform.anchorMin = new Vector2(0, 1);
			transform.anchorMax = new Vector2(0, 1);
			transform.pivot = new Vector2(0, 1);
			transform.sizeDelta = new Vector2(1920, 1080);
			garage = obj.AddComponent<Garage.Body>();

			garage.world = world;
			garage.parent = this;
			garage.pivot = SpriteAlignment.TopLeft;
			garage.size = new Vector2(MultipleScreens.width, MultipleScreens.height);
			garage.position = new Vector2(0, 0);
			garage.phase = _phase;
			garage.Init();

			world.audioManager.Clear(Audio.Sound.Type.BGM);
			AudioClip bgm = world.audioManager.GetBgm("garage");
			world.audioManager.PlayBGM(bgm, 99);
		}
		/// <summary>
		/// The Individual view also hands control back to the current vehicle type through
		/// world.Control; the Overview view only removes itself. Afterwards a random background
		/// track replaces the garage music.
		/// </summary>
		public void RemoveGarage() {
			if (garage == null) {
				Debug.LogError("Garage is not existed!");
				return;
			}
			GameObject obj = garage.gameObject;
			switch (garage.phase) {
			case Garage.Phase.Individual: {
				garage.RemoveIndividual();
				if (world.vehicle != null) {
					world.Control(world.vehicle.type);
				}
				break;
			}
			case Garage.Phase.Overview: {
				garage.RemoveOverview();
				break;
			}
			}
			GameObject.Destroy(garage);
			GameObject.Destroy(obj);

			world.audioManager.Clear(Audio.Sound.Type.BGM);
			world.audioManager.PlayBGM(world.audioManager.RandomBGM(), 1);
		}
		/// <summary>
		/// The control panel receives this manager twice, as parent and as manager, and covers the
		/// whole layout.
		/// </summary>
		public void AddControlPanel() {
			GameObject obj = new GameObject();
			obj.name = "ControlPanel (" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			controlPanel = obj.AddComponent<ControlPanel>();

			controlPanel.world = world;
			controlPanel.parent = this;
			controlPanel.manager = this;
			controlPanel.size = new Vector2(MultipleScreens.width, MultipleScreens.height);
			controlPanel.position = new Vector2(0, 0);
			controlPanel.pivot = SpriteAlignment.TopLeft;
			controlPanel.Init();
		}
		public void RemoveControlPanel() {
			if (controlPanel == null) {
				Debug.LogError("ControlPanel is not existed!");
				return;
			}
			GameObject obj = controlPanel.gameObject;
			GameObject.Destroy(controlPanel);
			GameObject.Destroy(obj);
		}
		/// <summary>
		/// Creates two 410×80 info boxes centred at 2/6 and 4/6 of the layout width, with their top
		/// at the bottom edge. For a width of 1920, their left edges are 640 − 205 = 435 and 1280 −
		/// 205 = 1075.
		/// </summary>
		public void AddInfoBox() {
			GameObject obj = new GameObject();
			obj.name = "InfoBoxes (" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			InfoBox infoBox = obj.AddComponent<InfoBox>();
			
			infoBox.world = world;
			infoBox.parent = this;
			infoBox.size = new Vector2(410.0f, 80.0f);
			infoBox.position = new Vector2(MultipleScreens.width / 6.0f * 2.0f - infoBox.width / 2.0f, MultipleScreens.height);
			infoBox.pivot = SpriteAlignment.TopLeft;
			infoBox.Init();

			infoBoxes.Add(infoBox);

			obj = new GameObject();
			obj.name = "InfoBoxes (" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			InfoBox infoBox2 = obj.AddComponent<InfoBox>();
			
			infoBox2.world = world;
			infoBox2.parent = this;
			infoBox2.size = new Vector2(410.0f, 80.0f);
			infoBox2.position = new Vector2(MultipleScreens.width / 6.0f * 4.0f - infoBox2.width / 2.0f, MultipleScreens.height);
			infoBox2.pivot = SpriteAlignment.TopLeft;
			infoBox2.Init();
			
			infoBoxes.Add(infoBox2);
		}
		/// <summary>
		/// Walks backwards so RemoveAt does not shift entries that are still to be visited.
		/// </summary>
		public void RemoveInfoBox() {
			if (infoBoxes.Count == 0) {
				Debug.LogError("InfoBoxes is not existed!");
				return;
			}
			for (int i = infoBoxes.Count - 1; i >= 0; --i) {
				GameObject obj = infoBoxes[i].gameObject;
				GameObject.Destroy(infoBoxes[i]);
				GameObject.Destroy(obj);
				infoBoxes.RemoveAt(i);
			}
		}
		/// <summary>
		/// Sits in the bottom-right corner with a 50-unit margin. For a 1920×1080 layout, the
		/// 385×283 dial starts at (1485, 747).
		/// </summary>
		public void AddSpeedometer() {
			GameObject obj = new GameObject();
			obj.name = "Speedometer (" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			speedometer = obj.AddComponent<Speedometer.Body>();

			speedometer.world = world;
			speedometer.parent = this;
			speedometer.size = new Vector2(385.0f, 283.0f);
			speedometer.position = new Vector2(MultipleScreens.width - speedometer.width - 50.0f, MultipleScreens.height - speedometer.height - 50.0f);
			speedometer.pivot = SpriteAlignment.TopLeft;
			speedometer.Init();
		}
		/// <summary>
		/// Centred horizontally at 10% of the layout height. For a width of 1920 it starts at x
		/// 723.5.
		/// </summary>
		public void AddWarningBox() {
			GameObject obj = new GameObject();
			obj.name = "WarningBox (" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			warningBox = obj.AddComponent<WarningBox>();

			warningBox.world = world;
			warningBox.parent = this;
			warningBox.size = new Vector2(473, 99);
			warningBox.position = new Vector2(MultipleScreens.width / 2.0f - 473 / 2.0f, MultipleScreens.height * 0.1f);
			warningBox.pivot = SpriteAlignment.TopLeft;
			warningBox.Init();
		}
		public void AddDialogBox(Properties.Dialog propsDialog) {
			AddDialogBox(propsDialog.alignment, propsDialog.messages);
		}
		/// <summary>
		/// Existing dialog boxes are eliminated before the null and empty checks, so even a call
		/// with no messages clears the current dialog outside tutorials.
		/// </summary>
		public void AddDialogBox(Dialog.Box.Alignment _alignment, List<Dialog.Message> _messages) {
			EliminateDialogBoxes();
			if (_messages == null) {
				Debug.LogWarning("Messages list is null!");
				return;
			}
			if (_messages.Count == 0) {
				Debug.LogWarning("No message is existed!");
				return;
			}
			GameObject obj = new GameObject();
			obj.name = "DialogBox (" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			Dialog.Box dialogBox = obj.AddComponent<Dialog.Box>();
			
			dialogBox.world = world;
			dialogBox.parent = this;
			// Left and Right boxes start just outside the left or right edge, centred vertically
			// on 2/3 of the height. Center boxes are 900×410, centred and shifted 200 units left.
			// For example, at height 1080 a side box has y = 720 − 82 = 638. Any other alignment
			// leaves size and position unset here.
			switch (_alignment) {
			case Dialog.Box.Alignment.Left: {
				dialogBox.size = new Vector2(900, 164);
				dialogBox.position = new Vector2(-dialogBox.width, MultipleScreens.height * 2.0f / 3.0f - dialogBox.height / 2.0f);
				break;
			}
			case Dialog.Box.Alignment.Right: {
				dialogBox.size = new Vector2(900, 164);
				dialogBox.position = new Vector2(MultipleScreens.width, MultipleScreens.height * 2.0f / 3.0f - dialogBox.height / 2.0f);
				break;
			}
			case Dialog.Box.Alignment.Center: {
				dialogBox.size = new Vector2(900, 410);
				dialogBox.position = new Vector2(MultipleScreens.width / 2.0f - dialogBox.width / 2.0f - 200, MultipleScreens.height / 2.0f - dialogBox.height / 2.0f);
				break;
			}
			}
			dialogBox.pivot = SpriteAlignment.TopLeft;
			dialogBox.alignment = _alignment;
			dialogBox.messages = _messages;
			dialogBox.Init();

			dialogBoxes.Add(dialogBox);
		}
		/// <summary>
		/// During a tutorial nothing is eliminated, so tutorial dialogs stay up across screen
		/// changes.
		/// </summary>
		public void EliminateDialogBoxes() {
			if (world.hasTutorial) {
				return;
			}
			dialogBoxes.ForEach(
				delegate(Dialog.Box _dialogBox) {
					_dialogBox.Eliminate();
				});
		}
		/// <summary>
		/// Removes index 0 repeatedly; RemoveDialogBox takes the box out of the list, so each pass
		/// sees the next box. The count is read first because the list shrinks.
		/// </summary>
		public void RemoveDialogBoxes() {
			int length = dialogBoxes.Count;
			for (int i = 0; i < length; ++i) {
				RemoveDialogBox(dialogBoxes[0]);
			}
		}
		public void RemoveDialogBox(Dialog.Box _dialogBox) {
			GameObject obj = _dialogBox.gameObject;
			GameObject.Destroy(_dialogBox);
			dialogBoxes.Remove(_dialogBox);
			GameObject.Destroy(obj);
		}
		/// <summary>
		/// Popups are 60% × 40% of the layout, centred horizontally with their centre at -height/2,
		/// above the top edge. For a 1920×1080 layout, a 1152×432 box is centred at (center.x,
		/// -216). The title also names the GameObject, and callbackObj and callback are stored on
		/// the popup.
		/// </summary>
		public void AddPopupBox(PopupBox.Type _type, string _title, GUIContent _content, string[] _options, GameObject _callbackObj = null, string _callback = "") {
			GameObject obj = new GameObject();
			obj.name = "PopupBox[" + _title + "] (" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;

			PopupBox popupBox = obj.AddComponent<PopupBox>();
			popupBox.world = world;
			popupBox.parent = this;
			popupBox.type = _type;
			popupBox.title = _title;
			popupBox.content = _content;
			popupBox.size = new Vector2(MultipleScreens.width * 0.6f, MultipleScreens.height * 0.4f);
			popupBox.position = new Vector2(MultipleScreens.center.x, 0 - popupBox.height / 2.0f);
			popupBox.pivot = SpriteAlignment.Center;
			popupBox.options = _options;
			popupBox.callbackObj = _callbackObj;
			popupBox.callback = _callback;
			popupBox.Init();

			popupBoxes.Add(popupBox);
		}
		public void RemovePopupBox(PopupBox _popupBox) {
			GameObject obj = _popupBox.gameObject;
			popupBoxes.Remove(_popupBox);
			GameObject.Destroy(_popupBox);
			GameObject.Destroy(obj);
		}
		/// <summary>
		/// Works on a filtered copy, so removing from popupBoxes does not disturb the loop. Each
		/// pass removes the first match from both lists.
		/// </summary>
		public void RemovePopupBoxes(GameObject _callbackObj) {
			List<PopupBox> _popupBoxes = popupBoxes.FindAll(delegate(PopupBox _popupBox) { return _popupBox.callbackObj == _callbackObj; });
			int length = _popupBoxes.Count;
			for (int i = 0; i < length; ++i) {
				RemovePopupBox(_popupBoxes[0]);
				_popupBoxes.RemoveAt(0);
			}
		}
		/// <summary>
		/// Uses the same index-0 pattern as RemoveDialogBoxes, relying on RemovePopupBox to shrink
		/// popupBoxes.
		/// </summary>
		public void RemovePopupBoxes() {
			int length = popupBoxes.Count;
			for (int i = 0; i < length; ++i) {
				RemovePopupBox(popupBoxes[0]);
			}
		}
		/// <summary>
		/// Ends a mission: switches to the Result phase, clears all popups, slides the tabs out,
		/// releases vehicle control and hides the HUD. It then builds the result box and credits
		/// coins and experience. speedometer, machineMenu and minimap are used without null checks,
		/// so all three must exist.
		/// </summary>
		public void AddResultBox(GameObject _callbackObj = null, string _callback = "") {
			world.phase = World.Phase.Result;
			
			RemovePopupBoxes();
			world.uiManager.operationTabs.ForEach(delegate(OperationTab _operationTab) { _operationTab.SlideOut(); });
			world.ReleaseControl();

			speedometer.visible = false;
			machineMenu.visible = false;
			minimap.visible = false;
			infoBoxes.ForEach(delegate(InfoBox _infoBox) { _infoBox.infoBoxString = string.Empty; });
			if (world.platform == Platform.Mobile) {
				controlPanel.Hide("Throttle", "Brake", "SteeringWheel", "AnalogController[0]", "AnalogController[1]", "Stabilize", "ShootLeft", "ShootRight");
			}

			GameObject obj = new GameObject();
			obj.name = "ResultBox (" + obj.GetHashCode() + ")";
			obj.transform.SetParent(cameraCanvas.transform, false);
			Vector2 size = new Vector2(1440.0f, 680.0f);
			RectTransform transform = obj.AddComponent<RectTransform>();
			// The box starts to the right of the 1920-wide reference, at x = 1920 + 1440 = 3360,
			// and vertically at half the camera canvas height. It is turned 5 degrees around Y.
			transform.anchoredPosition = new Vector2(1920.0f, -cameraCanvas.GetComponent<RectTransform>().sizeDelta.y / 2.0f) + new Vector2(size.x, 0);
			transform.localEulerAngles = new Vector3(0, 5, 0);
			transform.sizeDelta = size;
			transform.anchorMin = new Vector2(0, 1);
			transform.anchorMax = new Vector2(0, 1);
			transform.pivot = new Vector2(0.5f, 0.5f);
			resultBox = obj.AddComponent<ResultBox>();

			resultBox.world = world;
			resultBox.parent = this;
			// Collects the vehicle types each task used, with one Add per matching task, so two
			// tasks of the same type add that type twice. Cargo adds two types, and Passenger
			// depends on the aircraft type and adds nothing for other aircraft.
			foreach (var operation in mission.operations) {
				foreach (var task in operation.tasks) {
					switch (task.type) {
					case Task.Type.Pushback: {
						resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.Pushback);
						break;
					}
					case Task.Type.JetBridge: {
						resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.JetBridge);
						break;
					}
					case Task.Type.Cargo: {
						resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.CargoLoader);
						resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.CargoTransporter);
						break;
					}
					case Task.Type.Refuel: {
						resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.Refuel);
						break;
					}
					case Task.Type.Catering: {
						resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.Catering);
						break;
					}
					case Task.Type.Deice: {
						resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.Deice);
						break;
					}
					case Task.Type.Snow: {
						// The plow and blower are listed only when the starting average depth
						// exceeds snowDepths[1] and snowDepths[2] respectively; the broom is
						// always listed. The snow minigame must exist whenever a Snow task does.
						Minigame.Snow snow = World.Global.FindMinigame(Task.Type.Snow) as Minigame.Snow;
						if (snow.averageStart > snow.snowDepths[1]) {
							resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.SnowPlow);
						}
						if (snow.averageStart > snow.snowDepths[2]) {
							resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.SnowBlower);
						}
						resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.SnowBroom);
						break;
					}
					case Task.Type.Passenger: {
						if (operation.vehicleType == Dynamic.Vehicle.Type.JetC550) {
							resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.PassengerBus);
						}
						else if (operation.vehicleType == Dynamic.Vehicle.Type.Jumbo737) {
							resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.PassengerStair);
						}
						break;
					}
					case Task.Type.Electricity: {
						resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.ElectricityTransporter);
						break;
					}
					case Task.Type.FollowMe: {
						resultBox.vehicleTypes.Add(Dynamic.Vehicle.Type.FollowMe);
						break;
					}
					}
				}
			}
			resultBox.missionName = mission.id;
			resultBox.playerName = Data.Preferences.Global.id;
			// Time used subtracts the remaining time rounded down. For example, a limit of 300
			// with 42.7 remaining gives 300 − 42 = 258.
			resultBox.timeUsed = mission.timeLimit - Mathf.FloorToInt(mission.remainingTime);
			resultBox.timeLimited = mission.timeLimit;
			// Profit and experience count only for a completed mission, and the reward is rounded
			// up.
			resultBox.taskProfit = mission.isCompleted ? Mathf.CeilToInt(mission.reward) : 0.0f;
			resultBox.display_taskProfit = 0.0f;
			// Both bonus checks write into resultBox, so they must run after it is created and
			// before totalProfit is summed.
			CheckTimeBonus();
			CheckVehicleBonus();
			resultBox.currentLevel = Data.Preferences.Global.careerLevel;
			// Each part is floored, the compensation is clamped to [0, total] and subtracted, and
			// the result is kept at or above zero. For example, 100 profit, a 42.7 time bonus and
			// a 15 vehicle bonus give 157; a compensation of 200 is clamped to 157, leaving 0.
			resultBox.totalProfit = Mathf.FloorToInt(resultBox.taskProfit) + Mathf.FloorToInt(resultBox.timeBonus) + Mathf.FloorToInt(resultBox.vehicleBonus);
			resultBox.compensation = Mathf.Clamp(mission.compensation, 0.0f, resultBox.totalProfit);
			resultBox.totalProfit -= resultBox.compensation;
			resultBox.totalProfit = Mathf.Clamp(resultBox.totalProfit, 0.0f, float.MaxValue);
			resultBox.expGain = mission.isCompleted ? mission.exp : 0.0f;
			resultBox.currentExp = Data.Preferences.Global.exp;
			// nextLevelExp is indexed by the current career level, which must be a valid index.
			resultBox.requiredLevelUpExp = Data.Preferences.Global.nextLevelExp[resultBox.currentLevel] - resultBox.currentExp;

			world.audioManager.Clear(Audio.Sound.Type.BGM);
			AudioClip bgm = world.audioManager.GetBgm("resultpage");
			world.audioManager.PlayBGM(bgm, 99);
			// currentExp was read above, so the box holds the experience from before this
			// mission's exp is added below.
			resultBox.Init();
			
			Data.Preferences.Global.coin += resultBox.totalProfit;
			Data.Preferences.Global.exp += Mathf.FloorToInt(resultBox.expGain);
		}
		/// <summary>
		/// Destroys the result box and returns to random background music. The phase is not changed
		/// here.
		/// </summary>
		public void RemoveResultBox() {
			if (!resultBox) {
				Debug.Log("ResultBox is not existed!");
				return;
			}
			
			GameObject obj = resultBox.gameObject;
			GameObject.Destroy(resultBox);
			GameObject.Destroy(obj);

			world.audioManager.Clear(Audio.Sound.Type.BGM);
			world.audioManager.PlayBGM(world.audioManager.RandomBGM(), 1);
		}
		/// <summary>
		/// The time bonus equals the remaining time for a completed mission and is never negative,
		/// so an overrun mission gets 0.
		/// </summary>
		public void CheckTimeBonus() {
			resultBox.timeBonus = mission.isCompleted ? mission.remainingTime : 0.0f;
			if (resultBox.timeBonus < 0.0f) {
				resultBox.timeBonus = 0.0f;
			}
			resultBox.display_timeBonus = 0.0f;
		}
		public void CheckVehicleBonus() {
			resultBox.vehicleBonus = mission.isCompleted ? mission.bonus : 0.0f;
			resultBox.display_vehicleBonus = 0.0f;
		}
		/// <summary>
		/// A UI particle layer across the whole layout, drawn last in OnDraw so it sits on top.
		/// </summary>
		public void AddParticleSystem() {
			GameObject obj = new GameObject();
			obj.name = "UIParticleSystem (" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			particleSystem = obj.AddComponent<ParticleSystem>();

			particleSystem.world = world;
			particleSystem.parent = this;
			particleSystem.size = new Vector2(MultipleScreens.width, MultipleScreens.height);
			particleSystem.position = new Vector2(0, 0);
			particleSystem.pivot = SpriteAlignment.TopLeft;
			particleSystem.Init();
		}
		/// <summary>
		/// A 160×80 button in the bottom-right corner with a 10-unit margin; for a 1920×1080 layout
		/// it starts at (1750, 990). Its only visual is the icon background, and its content is
		/// empty.
		/// </summary>
		public void AddResetCar() {
			Vector2 buttonSize = new Vector2(160, 80);
			this.resetCarButtonRect = new Rect(MultipleScreens.width - (buttonSize.x + 10), MultipleScreens.height - (buttonSize.y + 10), buttonSize.x, buttonSize.y);

			GUIStyle buttonStyle = new GUIStyle();
			Texture2D accelerateButtonIcon = Resources.Load("UI/resetcar_icon") as Texture2D;
			buttonStyle.normal.background = accelerateButtonIcon;

			AddButton("ResetCar", resetCarButtonRect, 0.0f, new GUIContent(string.Empty), buttonStyle, SpriteAlignment.TopLeft);
		}
		/// <summary>
		/// Unlock boxes go into popupBoxes like any popup. Each is centred horizontally with its
		/// centre one third of its height above the top edge, so y = -300 for a 900-tall box.
		/// </summary>
		public void AddUnlockBox(Dynamic.Vehicle.Type _vehicleType, GameObject _callbackObj = null, string _callback = "") {
			GameObject obj = new GameObject();
			obj.name = "UnlockBoxObj (" + _vehicleType.ToString() + ")";
			obj.transform.parent = transform;
			UnlockBox unlockBox = obj.AddComponent<UnlockBox>();

			unlockBox.world = world;
			unlockBox.parent = this;
			unlockBox.size = new Vector2(765, 900);
			unlockBox.position = new Vector2(MultipleScreens.center.x, 0 - unlockBox.height / 3);
			unlockBox.pivot = SpriteAlignment.Center;
			unlockBox.vehicleType = _vehicleType;
			unlockBox.callbackObj = _callbackObj;
			unlockBox.callback = _callback;
			unlockBox.Init();
			popupBoxes.Add(unlockBox);
		}
		/// <summary>
		/// Lays the top buttons out right to left from the right edge, stepping 130 units (120 wide
		/// plus a 10 gap). For a width of 1920: Option at 1790, Garage at 1660, Trophy at 1530, IAP
		/// at 1400 on mobile only, then a 240-wide Career at 1280 on PC or 1150 on mobile.
		/// </summary>
		public void AddButtons() {
			Rect rect = new Rect(MultipleScreens.width, 10.0f, 120.0f, 60.0f);
			float gap = 10.0f;

			rect.x -= rect.width + gap;
			Texture2D trophyButtonIcon = Resources.Load("UI/StatusBox/icon_options") as Texture2D;
			AddButton("Option", rect, 0.0f, new GUIContent(trophyButtonIcon), buttonStyle, SpriteAlignment.TopLeft);

			rect.x -= rect.width + gap;
			trophyButtonIcon = Resources.Load("UI/StatusBox/icon_garage") as Texture2D;
			AddButton("Garage", rect, 0.0f, new GUIContent(trophyButtonIcon), buttonStyle, SpriteAlignment.TopLeft);

			rect.x -= rect.width + gap;
			trophyButtonIcon = Resources.Load("UI/StatusBox/icon_garage_trophy") as Texture2D;
			AddButton("Trophy", rect, 0.0f, new GUIContent(trophyButtonIcon), buttonStyle, SpriteAlignment.TopLeft);

			if (world.platform == Platform.Mobile) {
				rect.x -= rect.width + gap;
				trophyButtonIcon = Resources.Load("UI/StatusBox/icon_money") as Texture2D;
				AddButton("IAP", rect, 0.0f, new GUIContent(trophyButtonIcon), buttonStyle, SpriteAlignment.TopLeft);
			}
			
			rect.width = 240.0f;
			rect.x -= rect.width + gap;
			trophyButtonIcon = Resources.Load("UI/StatusBox/icon_profile") as Texture2D;
			AddButton("Career", rect, 0.0f, new GUIContent(trophyButtonIcon), buttonStyle, SpriteAlignment.TopLeft);
		}
		/// <summary>
		/// Career gets a CareerBox component and every other label gets a plain Button. The style
		/// is copied, so buttons never share one GUIStyle instance. All buttons report to
		/// OnButtonClick on this GameObject, and Dictionary.Add throws on a repeated label.
		/// </summary>
		public void AddButton(string _label, Rect _rect, float _rotation, GUIContent _content, GUIStyle _style = null, SpriteAlignment _pivot = SpriteAlignment.TopLeft, bool _dropShadow = false) {
			GameObject obj = new GameObject();
			obj.name = "Button[" + _label + "]";
			obj.transform.parent = transform;
			Button button = null;
			switch (_label) {
			case "Career": {
				button = obj.AddComponent<CareerBox>();
				break;
			}
			default: {
				button = obj.AddComponent<Button>();
				break;
			}
			}

			button.world = world;
			button.parent = this;
			button.label = _label;
			button.position = new Vector2(_rect.x, _rect.y);
			button.size = new Vector2(_rect.width, _rect.height);
			button.rotation = _rotation;
			button.content = _content;
			button.style = _style == null ? new GUIStyle() : new GUIStyle(_style);
			button.pivot = _pivot;
			button.dropShadow = _dropShadow;
			button.callback = "OnButtonClick";
			button.callbackObj = gameObject;
			button.Init();

			buttons.Add(_label, button);
		}
		#endregion

		#region Event
		/// <summary>
		/// Main navigation router. Each case removes the screen of the current phase, sets the new
		/// phase, then adds the new screen, and that order must be kept. Back and the popup
		/// handlers reuse it with fixed labels.
		/// </summary>
		public virtual void OnButtonClick(string label) {
			switch (label) {
			// Acts only when there is a controlled vehicle. A stabilized vehicle other than the
			// snow vehicles and FollowMe leads to the abort prompt; any other vehicle gets the
			// reset prompt. Pushback and the cargo vehicles are absent from this list, unlike the
			// list in DrawButtons.
			case "ResetCar": {
				string title = Data.XML.Manager.Global.localization["Popup_ResetCar_Title"];
				string contentWithoutSave = Data.XML.Manager.Global.localization["Popup_ResetCar_Content_WithoutSave"];
				string contentWithSave = Data.XML.Manager.Global.localization["Popup_ResetCar_Content_WithSave"];
				if (world.vehicle != null) {
					bool abort = false;
					switch (world.vehicle.type) {
					case Dynamic.Vehicle.Type.SnowPlow: case Dynamic.Vehicle.Type.SnowBlower: case Dynamic.Vehicle.Type.SnowBroom: case Dynamic.Vehicle.Type.FollowMe: {
						break;
					}
					default: {
						if (world.vehicle.status == Dynamic.Vehicle.Status.Stabilized) {
							abort = true;
						}
						break;
					}
					}
					if (abort) {
						world.uiManager.AddPopupBox(PopupBox.Type.YesNo, title, new GUIContent(contentWithoutSave), new string[2] { Data.XML.Manager.Global.localization["Popup_Cancel"], Data.XML.Manager.Global.localization["Popup_Confirm"] }, gameObject, "OnAbortPopupClick");
					}
					else {
						world.uiManager.AddPopupBox(PopupBox.Type.YesNo, title, new GUIContent(contentWithSave), new string[2] { Data.XML.Manager.Global.localization["Popup_Cancel"], Data.XML.Manager.Global.localization["Popup_Confirm"] }, gameObject, "OnResetCarPopupClick");
					}
				}
				break;
			}
			// Leaves the current screen and opens the garage overview, hiding the HUD parts and
			// clearing the info texts first.
			case "Career": {
				switch (world.phase) {
				case World.Phase.LevelMap: {
					RemoveLevelMap();
					break;
				}
				case World.Phase.Garage: {
					RemoveGarage();
					break;
				}
				case World.Phase.Option: {
					world.RemoveScreenCapture();
					RemoveOptionBox();
					break;
				}
				case World.Phase.Trophy: {
					RemoveTrophy();
					break;
				}
				case World.Phase.IAP: {
					RemoveIAPBox();
					break;
				}
				}

				EliminateDialogBoxes();
machineMenu.visible = false;
				minimap.visible = false;
				infoBoxes.ForEach(delegate(InfoBox _infoBox) { _infoBox.infoBoxString = string.Empty; });
				world.phase = World.Phase.Garage;
				AddGarage(Garage.Phase.Overview);
				if (world.platform == Platform.Mobile) {
					controlPanel.Hide("Throttle", "Brake", "SteeringWheel", "AnalogController[0]", "AnalogController[1]", "Stabilize", "ShootLeft", "ShootRight");
				}
				break;
			}
			// If already on the level map with a live map, nothing happens. Every other phase
			// removes its own screen and then falls into default, which opens a fresh level map.
			case "LevelMap": {
				switch (world.phase) {
				case World.Phase.LevelMap: {
					if (levelMap != null) break;
					goto default;
				}
				case World.Phase.Garage: {
					RemoveGarage();
					goto default;
				}
				case World.Phase.Option: {
					world.RemoveScreenCapture();
					RemoveOptionBox();
					goto default;
				}
				case World.Phase.Trophy: {
					RemoveTrophy();
					goto default;
				}
				case World.Phase.IAP: {
					RemoveIAPBox();
					goto default;
				}
				default: {
					EliminateDialogBoxes();
machineMenu.visible = false;
					minimap.visible = false;
					infoBoxes.ForEach(delegate(InfoBox _infoBox) { _infoBox.infoBoxString = string.Empty; });
					world.phase = World.Phase.LevelMap;
					AddLevelMap(0);
					if (world.platform == Platform.Mobile) {
						controlPanel.Hide("Throttle", "Brake", "SteeringWheel", "AnalogController[0]", "AnalogController[1]", "Stabilize", "ShootLeft", "ShootRight");
					}
					break;
				}
				}
				break;
			}
			// Opens the individual garage with a fade. A click in any of the listed phases first
			// removes that phase's screen, including an open garage.
			case "Garage": {
				switch (world.phase) {
				case World.Phase.LevelMap: {
					RemoveLevelMap();
					break;
				}
				case World.Phase.Garage: {
					RemoveGarage();
					break;
				}
				case World.Phase.Option: {
					world.RemoveScreenCapture();
					RemoveOptionBox();
					break;
				}
				case World.Phase.Trophy: {
					RemoveTrophy();
					break;
				}
				case World.Phase.IAP: {
					RemoveIAPBox();
					break;
				}
				}

				EliminateDialogBoxes();
				world.AddFadingBox(new float[2] { 0.0f, 1.95f }, new float[2] { 2.0f, 1.0f });
machineMenu.visible = false;
				minimap.visible = false;
				infoBoxes.ForEach(delegate(InfoBox _infoBox) { _infoBox.infoBoxString = string.Empty; });
				world.phase = World.Phase.Garage;
				AddGarage(Garage.Phase.Individual);
				if (world.platform == Platform.Mobile) {
					controlPanel.Hide("Throttle", "Brake", "SteeringWheel", "AnalogController[0]", "AnalogController[1]", "Stabilize", "ShootLeft", "ShootRight");
				}
				break;
			}
			// Clicking Trophy on the trophy screen does nothing. Otherwise it opens the trophy
			// room and marks the UI_Trophy tutorial step complete.
			case "Trophy": {
				switch (world.phase) {
				case World.Phase.LevelMap: {
					RemoveLevelMap();
					goto default;
				}
				case World.Phase.Garage: {
					RemoveGarage();
					goto default;
				}
				case World.Phase.Option: {
					world.RemoveScreenCapture();
					RemoveOptionBox();
					goto default;
				}
				case World.Phase.Trophy: {
					break;
				}
				case World.Phase.IAP: {
					RemoveIAPBox();
					goto default;
				}
				default: {
					EliminateDialogBoxes();
					machineMenu.visible = false;
					minimap.visible = false;
					infoBoxes.ForEach(delegate(InfoBox _infoBox) { _infoBox.infoBoxString = string.Empty; });
					world.phase = World.Phase.Trophy;
					AddTrophy();
					if (world.platform == Platform.Mobile) {
						controlPanel.Hide("Throttle", "Brake", "SteeringWheel", "AnalogController[0]", "AnalogController[1]", "Stabilize", "ShootLeft", "ShootRight");
					}
					world.tutorialManager.Complete(Tutorial.Step.Type.UI_Trophy);
					break;
				}
				}
				break;
			}
			// Remembers the phase to return to before switching. Back restores world.prevPhase
			// when the IAP box closes.
			case "IAP": {
				world.prevPhase = world.phase;
				Debug.Log("Open iap, save: " + world.prevPhase + " - " + world.phase);
				EliminateDialogBoxes();
				world.phase = World.Phase.IAP;
				AddIAPBox();
				break;
			}
			// Plays the click sound first. On the option screen a click does nothing; otherwise it
			// captures the screen and opens the option box as a popup.
			case "Option": {
				world.audioManager.Play("option_btn", null, false, 128);
				switch (world.phase) {
				case World.Phase.LevelMap: {
					RemoveLevelMap();
					goto default;
				}
				case World.Phase.Garage: {
					RemoveGarage();
					goto default;
				}
				case World.Phase.Option: {
					break;
				}
				case World.Phase.Trophy: {
					RemoveTrophy();
					goto default;
				}
				case World.Phase.IAP: {
					RemoveIAPBox();
					goto default;
				}
				default: {
					EliminateDialogBoxes();
					world.phase = World.Phase.Option;
					world.AddScreenCapture();
					AddOptionBox(gameObject);
					break;
				}
				}
				break;
			}
			// Back returns to the mission when one is running. Without a mission it goes from the
			// level map to the menu, and from the other screens to the level map by reusing the
			// LevelMap case.
			case "Back": {
				switch (world.phase) {
				case World.Phase.LevelMap: {
					world.phase = world.mission == null ? World.Phase.Menu : World.Phase.Mission;
					RemoveLevelMap();
					break;
				}
				case World.Phase.Garage: {
					if (world.mission == null) {
						OnButtonClick("LevelMap");
					}
					else {
machineMenu.visible = true;
						minimap.visible = true;
						world.phase = World.Phase.Mission;
						RemoveGarage();
					}
					break;
				}
				case World.Phase.Option: {
					if (world.mission == null) {
						OnButtonClick("LevelMap");
					}
					else {
						world.phase = World.Phase.Mission;
						world.RemoveScreenCapture();
						RemoveOptionBox();
					}
					break;
				}
				case World.Phase.Trophy: {
					if (world.mission == null) {
						OnButtonClick("LevelMap");
					}
					else {
machineMenu.visible = true;
						minimap.visible = true;
						world.phase = World.Phase.Mission;
						RemoveTrophy();
					}
					break;
				}
				// Restores the phase saved by the IAP click.
				case World.Phase.IAP: {
					Debug.Log("Close iap, go back to: " + world.prevPhase);
					world.phase = world.prevPhase;
					RemoveIAPBox();
					break;
				}
				}
				break;
			}
			}
		}
		/// <summary>
		/// Close on the option box acts as Back.
		/// </summary>
		public void OnOptionBoxClick(string label) {
			switch (label) {
			case "Close": {
				OnButtonClick("Back");
				break;
			}
			}
		}
		/// <summary>
		/// On Yes, a jet bridge is reset in place and other vehicles are relocated by type. When
		/// the snow minigame exists, B2Physics.IgnoreCollision is then called for the snow object
		/// and the current vehicle according to the snow phase: the plow during Plow, the plow or
		/// blower during Blower, and any of the three during Broom.
		/// </summary>
		public void OnResetCarPopupClick(string _label) {
			switch (_label) {
			case "No": { break; }
			case "Yes": {
				switch (world.vehicle.type) {
				case Dynamic.Vehicle.Type.JetBridge: {
					(world.vehicle as Dynamic.JetBridge).Reset();
					break;
				}
				default: {
					world.RelocateVehicle(world.vehicle.type);
					break;
				}
				}
				Minigame.Snow snow = world.FindMinigame(Task.Type.Snow) as Minigame.Snow;
				if (snow == null) { break; }
				switch (snow.phase) {
				case Minigame.Snow.Phase.Plow: {
					if (world.vehicle.type == Dynamic.Vehicle.Type.SnowPlow) {
						B2Physics.IgnoreCollision(snow.gameObject, world.FindVehicle(Dynamic.Vehicle.Type.SnowPlow).gameObject, true);
					}
					break;
				}
				case Minigame.Snow.Phase.Blower: {
					if (world.vehicle.type == Dynamic.Vehicle.Type.SnowPlow) {
						B2Physics.IgnoreCollision(snow.gameObject, world.FindVehicle(Dynamic.Vehicle.Type.SnowPlow).gameObject, true);
					}
					if (world.vehicle.type == Dynamic.Vehicle.Type.SnowBlower) {
						B2Physics.IgnoreCollision(snow.gameObject, world.FindVehicle(Dynamic.Vehicle.Type.SnowBlower).gameObject, true);
					}
					break;
				}
				case Minigame.Snow.Phase.Broom: {
					if (world.vehicle.type == Dynamic.Vehicle.Type.SnowPlow) {
						B2Physics.IgnoreCollision(snow.gameObject, world.FindVehicle(Dynamic.Vehicle.Type.SnowPlow).gameObject, true);
					}
					if (world.vehicle.type == Dynamic.Vehicle.Type.SnowBlower) {
						B2Physics.IgnoreCollision(snow.gameObject, world.FindVehicle(Dynamic.Vehicle.Type.SnowBlower).gameObject, true);
					}
					if (world.vehicle.type == Dynamic.Vehicle.Type.SnowBroom) {
						B2Physics.IgnoreCollision(snow.gameObject, world.FindVehicle(Dynamic.Vehicle.Type.SnowBroom).gameObject, true);
					}
					break;
				}
				}
				break;
				}
			}
		}
		/// <summary>
		/// Yes logs an analytics event by mission type, abandons the running mission and goes to
		/// the level map through OnButtonClick. world.mission must be set when Yes arrives.
		/// </summary>
		public void OnAbortPopupClick(string _label) {
			switch (_label) {
			case "No": { break; }
			case "Yes": {
				switch (world.mission.type) {
				case Mission.Type.Career: {
					if (world.apiManager.flurryManager != null) {
						world.apiManager.flurryManager.LogEvent("CareerMissionAbort", "ID", mission.id);
					}
					break;
				}
				case Mission.Type.Instance: {
					if (world.apiManager.flurryManager != null) {
						world.apiManager.flurryManager.LogEvent("RandomMissionAbort");
					}
					break;
				}
				}
				world.AbandonMission(world.mission.id);
				world.uiManager.OnButtonClick("LevelMap");
				break;
			}
			default: { break; }
			}
		}
		#endregion
	}
}
