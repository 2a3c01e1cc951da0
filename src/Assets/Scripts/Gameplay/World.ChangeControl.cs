/*
 * Switches what the player controls between vehicles, the human, the tower and the garage, and
 * sets up the two on-screen analog sticks, the B2Camera, fog and minimap marks to match. It also
 * spawns scene extras: airplanes placed at a gate or a waiting point, ice overlays, reflections,
 * clouds and mist, plus ambient sound. These methods share World state such as uiManager,
 * b2Camera, minimap, phase, control, m_ControllingDriver and the reflections and clouds lists.
 * Some helpers rely on call order: GetWaitingPointTransform finds objects that AddWaitingPoints
 * creates, and AddCloud parents each cloud under the object that AddClouds creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Airport2015;
using Airport2015.Data;
using Airport2015.Data.XML;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Capture;
using Airport2015.Gameplay.Visuals;
using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.UI.Minimap;
using AnalogController = Airport2015.Gameplay.UI.AnalogController;
using Airport2015.Gameplay.Audio;



namespace Airport2015.Gameplay
{
	public partial class World : B2Base
	{
		#region Utilities - Public
		
		/// <summary>
		/// Sets the stick icon, and for most vehicle types the screen position and axis type, of
		/// analog controllers 0 and 1 for the given vehicle type. Both controllers and their
		/// "Stick" button are indexed directly, so the control panel must already hold at least two
		/// controllers. Returns quietly when the UI manager or control panel is missing.
		/// </summary>
		public void AnalogControlChangeIcon(Vehicle.Type type){
			if(uiManager == null){
				return;
			}
			
			if(uiManager.controlPanel == null){
				return;
			}
			
			// Cases that only swap icons (Pushback, PassengerStair, PassengerBus,
			// ElectricityTransporter, FollowMe and default) leave each controller's position and
			// type as the previously selected vehicle set them.
			switch(type){
			   case Vehicle.Type.Pushback:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default"))) as Texture;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default"))) as Texture;
					break;
				case Vehicle.Type.JetBridge:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default"))) as Texture;
					// The Y coordinate is measured from the screen height, so on a 1080-high
					// screen the stick sits at 1080 - 470 = 610; only X is kept from the current
					// position.
					uiManager.controlPanel.analogControllers[0].position = new Vector3(uiManager.controlPanel.analogControllers[0].position.x, MultipleScreens.height - 470);
					uiManager.controlPanel.analogControllers[0].type = AnalogController.Type.Both;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default"))) as Texture;
					uiManager.controlPanel.analogControllers[1].position = new Vector3(uiManager.controlPanel.analogControllers[1].position.x, MultipleScreens.height - 470);
					uiManager.controlPanel.analogControllers[1].type = AnalogController.Type.Horizontal;
					break;
				case Vehicle.Type.CargoLoader:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/04CPT_cargo"))) as Texture;
					uiManager.controlPanel.analogControllers[0].position = new Vector3(uiManager.controlPanel.analogControllers[0].position.x, MultipleScreens.height - 470);
					uiManager.controlPanel.analogControllers[0].type = AnalogController.Type.Both;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/03CL_updown"))) as Texture;
					uiManager.controlPanel.analogControllers[1].position = new Vector3(uiManager.controlPanel.analogControllers[1].position.x, MultipleScreens.height - 470);
					uiManager.controlPanel.analogControllers[1].type = AnalogController.Type.Vertical;
					break;
				case Vehicle.Type.CargoTransporter:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default"))) as Texture;
					uiManager.controlPanel.analogControllers[0].position = new Vector3(uiManager.controlPanel.analogControllers[0].position.x, MultipleScreens.height - 470);
					uiManager.controlPanel.analogControllers[0].type = AnalogController.Type.Both;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default"))) as Texture;
					uiManager.controlPanel.analogControllers[1].position = new Vector3(uiManager.controlPanel.analogControllers[1].position.x, MultipleScreens.height - 470);
					uiManager.controlPanel.analogControllers[1].type = AnalogController.Type.Both;
					break;
				case Vehicle.Type.Refuel:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/04CPT_cargo"))) as Texture;
					uiManager.controlPanel.analogControllers[0].position = new Vector3(uiManager.controlPanel.analogControllers[0].position.x, MultipleScreens.height - 470);
					uiManager.controlPanel.analogControllers[0].type = AnalogController.Type.Vertical;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/05OIL_height"))) as Texture;
					uiManager.controlPanel.analogControllers[1].position = new Vector3(uiManager.controlPanel.analogControllers[1].position.x, MultipleScreens.height - 470);
					uiManager.controlPanel.analogControllers[1].type = AnalogController.Type.Vertical;
					break;
				case Vehicle.Type.Catering:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/04CPT_cargo"))) as Texture;
					uiManager.controlPanel.analogControllers[0].position = new Vector3(uiManager.controlPanel.analogControllers[0].position.x, MultipleScreens.height - 470);
					uiManager.controlPanel.analogControllers[0].type = AnalogController.Type.Both;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/03CL_updown"))) as Texture;
					uiManager.controlPanel.analogControllers[1].position = new Vector3(uiManager.controlPanel.analogControllers[1].position.x, MultipleScreens.height - 470);
					uiManager.controlPanel.analogControllers[1].type = AnalogController.Type.Vertical;
					break;
				case Vehicle.Type.Deice:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/07DI_platform"))) as Texture;
					uiManager.controlPanel.analogControllers[0].position = new Vector3(uiManager.controlPanel.analogControllers[0].position.x, MultipleScreens.height - 470);
					uiManager.controlPanel.analogControllers[0].type = AnalogController.Type.Both;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/07DI_extent"))) as Texture;
					uiManager.controlPanel.analogControllers[1].position = new Vector3(uiManager.controlPanel.analogControllers[1].position.x, MultipleScreens.height - 470);
					uiManager.controlPanel.analogControllers[1].type = AnalogController.Type.Vertical;
					break;
				case Vehicle.Type.SnowPlow:
					// The three snow vehicles leave controller 0's position and type unchanged and
					// move only controller 1, to a fixed Y of 300 rather than one derived from the
					// screen height.
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/08SP")))as Texture;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/08SP")))as Texture;
					uiManager.controlPanel.analogControllers[1].position = new Vector3(uiManager.controlPanel.analogControllers[1].position.x, 300);
					uiManager.controlPanel.analogControllers[1].type = AnalogController.Type.Both;
					break;
				case Vehicle.Type.SnowBlower:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/09SB")))as Texture;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/09SB")))as Texture;
					uiManager.controlPanel.analogControllers[1].position = new Vector3(uiManager.controlPanel.analogControllers[1].position.x, 300);
					uiManager.controlPanel.analogControllers[1].type = AnalogController.Type.Vertical;
					break;
				case Vehicle.Type.SnowBroom:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/10SS")))as Texture;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/10SS")))as Texture;
					uiManager.controlPanel.analogControllers[1].position = new Vector3(uiManager.controlPanel.analogControllers[1].position.x, 300);
					uiManager.controlPanel.analogControllers[1].type = AnalogController.Type.Both;
					break;
				case Vehicle.Type.PassengerStair:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default")))as Texture;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default")))as Texture;
					break;
				case Vehicle.Type.PassengerBus:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default")))as Texture;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default")))as Texture;
					break;
				case Vehicle.Type.ElectricityTransporter:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default")))as Texture;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default")))as Texture;
					break;
				case Vehicle.Type.FollowMe:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default")))as Texture;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default")))as Texture;
					break;
				default:
					uiManager.controlPanel.analogControllers[0].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default"))) as Texture;
					uiManager.controlPanel.analogControllers[1].buttons["Stick"].content.image = ((Texture2D)(Resources.Load("UI/AnalogController/icons/default"))) as Texture;
					break;
				}
		}
		
		/// <summary>
		/// Puts the camera in a fixed first-person style view on the human's look-at point. Logs a
		/// warning and does nothing when no human exists. The ElectricityTransporter vehicle is
		/// looked up first and its sender is hidden.
		/// </summary>
		public void ControlHuman(){
			if(human == null){
				Debug.LogWarning("Human is not existed!");
				return;
			}
			
			var _textBoard = FindVehicle(Vehicle.Type.ElectricityTransporter);
			_textBoard.sender.visible = false;
			
			// Each range is collapsed to 0..0 and its value set to 0, so yaw, pitch and distance
			// are pinned and the camera cannot orbit or zoom away from the focus target.
			b2Camera.mode = B2Camera.Mode.Fixed;
			b2Camera.yawRange = new B2Range(0, 0);
			b2Camera.yaw = 0;
			b2Camera.pitchRange = new B2Range(0, 0);
			b2Camera.pitch = 0;
			b2Camera.distanceRange = new B2Range(0, 0);
			b2Camera.distance = 0;
			b2Camera.Focus(human.lookAt.gameObject, false, true);
		}
		
		/// <summary>
		/// Maps the car type to its tutorial popup and shows it if it has not been shown before,
		/// then looks up the driver for that type. Car types without a case here show no popup.
		/// </summary>
		public void ChangeControl(CarType _type)
		{
			switch(_type)
			{
				case CarType.PUSHBACK:
					ShowTutorialPopup(TutorialPopup.Pushback);
					break;
				case CarType.JET_BIRGE:
					ShowTutorialPopup(TutorialPopup.JetBridge);
					break;
				case CarType.CARGO_LOADER:
					ShowTutorialPopup(TutorialPopup.CargoLoader);
					break;
				case CarType.CARGO_TRANSPORTER:
					ShowTutorialPopup(TutorialPopup.CargoTransporter);
					break;
				case CarType.REFUEL:
					ShowTutorialPopup(TutorialPopup.Refuel);
					break;
				case CarType.FOOD:
					ShowTutorialPopup(TutorialPopup.Catering);
					break;
				case CarType.DEICE:
					ShowTutorialPopup(TutorialPopup.Deice);
					break;
				case CarType.SNOW_PLOW:
					ShowTutorialPopup(TutorialPopup.Snowplow);
					break;
				case CarType.SNOW_BLOWER:
					ShowTutorialPopup(TutorialPopup.SnowBlower);
					break;
				case CarType.SNOW_BROOM:
					ShowTutorialPopup(TutorialPopup.SnowBroom);
					break;
				case CarType.PASSENGER_STAIR:
					ShowTutorialPopup(TutorialPopup.PassengerStair);
					break;
				case CarType.PASSENGER_BUS:
					ShowTutorialPopup(TutorialPopup.PassengerBus);
					break;
				case CarType.ELECTRICITY_TRANSPORTER:
					ShowTutorialPopup(TutorialPopup.GroundPowerUnit);
					break;
				case CarType.FOLLOW_ME:
					ShowTutorialPopup(TutorialPopup.FollowMeCar);
					break;
			}
			
			var _driver = GetDriver(_type);
		}
		
		/// <summary>
		/// Shows a tutorial popup at most once per popup kind. The localization keys are built from
		/// the enum name, for example TutorialPopup.Refuel reads "Popup_Tutor_Refuel_Title" and
		/// "Popup_Tutor_Refuel_Content". The single OK button reports back through the
		/// "OnPopupClick" message sent to this game object.
		/// </summary>
		public void ShowTutorialPopup(TutorialPopup tutorialPopup)
		{
			if(!Preferences.Global.GetShowPopup(tutorialPopup)) return;
			
			uiManager.AddPopupBox(PopupBox.Type.Confirm, Airport2015.Data.XML.Manager.Global.localization["Popup_Tutor_" + tutorialPopup.ToString() + "_Title"], new GUIContent(Airport2015.Data.XML.Manager.Global.localization["Popup_Tutor_" + tutorialPopup.ToString() + "_Content"]), new [] {Airport2015.Data.XML.Manager.Global.localization["Popup_OK"]}, this.gameObject, "OnPopupClick");
			
			// The flag is cleared and written to storage as soon as the popup is queued, not when
			// it is dismissed, so the popup does not return even if the game exits while it is
			// still open.
			Preferences.Global.SetShowPopup(tutorialPopup, false);
			Airport2015.Data.XML.Manager.Global.WritePreferences(Preferences.Global.id);
		}
		
		/// <summary>
		/// Moves control to the tower view: turns on fog colored like the weather horizon, leaves
		/// any controlled vehicle, and sets the phase to Tower. The phase changes whatever the
		/// previous phase was.
		/// </summary>
		public void ChangeControlToTower()
		{
            RenderSettings.fog = true;
            RenderSettings.fogColor = weatherSystem.horizonObject.renderer.material.color;
            RenderSettings.fogDensity = 0.005f;
			// Only the Mission phase has a vehicle to hand back; there its minimap mark is reset
			// to the plain player sprite and moved behind other marks before ReleaseControl runs.
			switch(phase)
			{
				case World.Phase.Mission:
					
					if(vehicle != null)
					{
						minimap.FindMark(vehicle.gameObject).image.sprite = Resources.Load<Sprite>("UI/Minimap/minimap_player_n");
						minimap.BringMarkToBack(minimap.FindMark(vehicle.gameObject));
					
						ReleaseControl();
					}
					break;
			}
			
			phase = World.Phase.Tower;
			
			b2Camera.mode = B2Camera.Mode.Fixed;
			// The yaw range 170..190 with a start of 180 lets the player look ten degrees either
			// side of straight back, and the equal distance bounds fix the camera 1.5 units from
			// the tower's "LookAt" child.
			b2Camera.yawRange = new B2Range(170, 190);
			b2Camera.yaw = 180;
			b2Camera.distanceRange = new B2Range(1.5f, 1.5f);
			b2Camera.direction = RelativeDirection.Backward;
			b2Camera.Focus(tower.transform.Find("LookAt").gameObject, false, true);
		}
		
		/// <summary>
		/// Turns on fog and, during the Mission phase, resets the controlling driver's minimap mark
		/// to the plain sprite and sends it behind other marks. The phase and camera are left
		/// unchanged here.
		/// </summary>
		public void ChangeControlToGarage()
		{
			RenderSettings.fog = true;
			switch(phase)
			{
				case World.Phase.Mission:
					minimap.FindMark(m_ControllingDriver.gameObject).image.sprite = Resources.Load<Sprite>("UI/Minimap/minimap_player_n");
					minimap.BringMarkToBack(minimap.FindMark(m_ControllingDriver.gameObject));
					break;
			}
		}
		#endregion
		#region Utilities - Public - Human
		
		/// <summary>
		/// Moves control from a vehicle to the human character. The "Vehicle" branch reads
		/// m_ControllingDriver to reset its minimap mark, so it must run before the driver
		/// reference is cleared below.
		/// </summary>
		public void ChangeControlToHuman()
		{
			switch(control)
			{
				case "Vehicle":
					minimap.FindMark(m_ControllingDriver.gameObject).image.sprite = Resources.Load<Sprite>("UI/Minimap/minimap_player_n");
					minimap.BringMarkToBack(minimap.FindMark(m_ControllingDriver.gameObject));
					break;
			}
			
			control = "Human";
			// The driver gives up control, its idle engine sound is stopped on the driver's root
			// transform, and the reference is cleared so later calls see no controlling driver.
			if(m_ControllingDriver != null)
			{
				m_ControllingDriver.LoseControl();
				audioManager.Stop("vehicle_idle_m", m_ControllingDriver.transform.root);
				m_ControllingDriver = null;
			}
			
			b2Camera.mode = B2Camera.Mode.Fixed;
			b2Camera.Focus(human.transform.Find("LookAt").gameObject, false, false);
		}
		
		/// <summary>
		/// Returns fixed English tutorial text for the listed car types. Any other type, such as
		/// PUSHBACK or FOOD, returns an empty string.
		/// </summary>
		string GetTutorialMessage(CarType type)	{
			switch(type)	{
			case CarType.CARGO_LOADER:				
				return "Step: \n" +
					"1) Drive to the aircraft and position the vehicle \n" +
					"2) Unload / Load aircraft cargo \n" +
					"Control: "+
					"Use [WASD] to Drive; [Space bar] to position. \n" +
					"After Position: [Arrow]& [WASD] to control machine.";
			case CarType.CARGO_TRANSPORTER:				
				return "Step: \n" +
					"1) Transport the cargo between cargo center and aircraft. \n" +
					"2) Unload / Load aircraft cargo to cargo loader \n" +
					"Control: "+
					"Use [WASD] to Drive; [Space bar] to position. \n" +
					"After Position: [Arrow]& [WASD] to control machine.";
			case CarType.DEICE:				
				return "Step: \n" +
					"1) Drive to the aircraft wing and position the vehicle \n" +
					"2) Clear the snow on the wing \n" +
					"Control: "+
					"Use [WASD] to Drive; [Space bar] to position. \n" +
					"After Position: [Ctrl] to shoot, [Arrow]& [WASD] to control machine.";
			case CarType.REFUEL:				
				return "Step: \n" +
					"1) Drive to the aircraft wing and position the vehicle \n" +
					"2) left up the platform and connect the pipe by mouse \n" +
					"Control: "+
					"Use [WASD] to Drive; [Space bar] to position. \n" +
					"After Position: use MOUSE to connect the pipe.";
			case CarType.PASSENGER_BUS:				
				return "Step: \n" +
					"1) Transport passenger between terminal and aircraft. \n" +
					"2) Drive to the aircraft and connect with boarding stair. \n" +
					"Control: "+
						"Use [WASD] to Drive; [Space bar] to position.";
			case CarType.PASSENGER_STAIR:				
				return "Step: \n" +
					"1) Drive to the aircraft and position the vehicle \n" +
					"Control: "+
						"Use [WASD] to Drive; [Space bar] to position.";
			case CarType.SNOW_PLOW:				
				return "Step: \n" +
					"1) Go to snow removal area. \n" +
					"2) Push the snow from center to the side. \n" +
					"Control: "+
					"Use [WASD] to Drive; [Arrow] to adjust the angle of plow.";
			case CarType.SNOW_BLOWER:				
				return "Step: \n" +
					"1) Finish the task on Snow Plow first \n" +
					"2) Start the blower to blow the snow from taxiway. \n" +
					"Control: "+
					"Use [WASD] to Drive; [Space bar] to start the blower and entry to the snow removal area.";
			case CarType.SNOW_BROOM:				
				return "Step: \n" +
					"1) Finish the task on snowplow and snow blower first \n" +
					"2)Start the broom to clean the snow. \n" +
					"Control: "+
					"Use [WASD] to Drive; [Space bar] to start the broom and entry to the snow removal area.";
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Moves an airplane so that its "Anchor" child lands on the target transform's position,
		/// keeping the airplane's rotation. Does nothing when either argument is null or no
		/// "Anchor" child exists.
		/// </summary>
		void PutAirplaneByAnchor (GameObject go, Transform trm) {
			if(go && trm) {
				var anchor = go.transform.FindChild("Anchor");
				if(anchor) {
					
					// Worked example: root at (0,0,10) and anchor at (0,0,4) give axis (0,0,1) and
					// distance 6; with the target at (5,0,0) the root moves to (5,0,6), which puts
					// the anchor at (5,0,0).
					var _axis = Vector3.Normalize(go.transform.position - anchor.position);
					var _distance = Vector3.Distance(go.transform.position, anchor.position);
					var _finalPos = trm.position + _axis * _distance;
					go.transform.position = _finalPos;
				}
			}
		}
		
		/// <summary>
		/// The 747, A380 and A380F all share the B747 prefab. Types not listed return null.
		/// </summary>
		GameObject GetAirplanePrefab(Vehicle.Type vehicleType) {
			switch(vehicleType) {
			case Vehicle.Type.Jumbo737:
				return ResourcesManager.GetPrefab(PrefabsType.B737);
			case Vehicle.Type.Jumbo747:
			case Vehicle.Type.AirbusA380:
			case Vehicle.Type.AirbusA380F:
				return ResourcesManager.GetPrefab(PrefabsType.B747);
			case Vehicle.Type.JetC550:
				return ResourcesManager.GetPrefab(PrefabsType.C550);
			}
			return null;			
		}

		/// <summary>
		/// Returns a fresh instance rather than a prefab, so each call adds a new object to the
		/// scene. All five airplane types use the same "747_Ice" resource, and other types return
		/// null without instantiating anything.
		/// </summary>
		GameObject GetIcePrefab(Vehicle.Type vehicleType) {
			switch(vehicleType) {				
			case Vehicle.Type.JetC550:
			case Vehicle.Type.Jumbo737:
			case Vehicle.Type.Jumbo747:
			case Vehicle.Type.AirbusA380:
			case Vehicle.Type.AirbusA380F:
				return ((GameObject)Instantiate(Resources.Load("Temporary/Ice/Prefab/747_Ice")));
			}
			return null;
		}
		
		#endregion
		
		#region Gameplay sounds - private
		
		/// <summary>
		/// Coroutine that waits one second, then starts the looping environment sound and, when the
		/// mission weather is Rain, a looping rain sound. With no mission the weather counts as
		/// None and only the environment loop plays.
		/// </summary>
		private IEnumerator AddGameplaySounds() {
			yield return new WaitForSeconds(1);
			audioManager.Play("world_environment", null, true, 128);
			switch(mission==null?Weather.Type.None:(Weather.Type)mission.weatherType){
				case Weather.Type.None:
					break;
				case Weather.Type.Rain:
					audioManager.Play("world_rain", null, true, 128);
					break;
			}
		}
		#endregion
		#region Client - Private
		
		/// <summary>
		/// The airplane must carry an AirplaneBackup component, which receives the ice instance
		/// from GetIcePrefab; for non-airplane types that instance is null.
		/// </summary>
		private void CreateIce(GameObject go, Vehicle.Type vehicleType) {
			if(go) {
				var backup = go.GetComponent<AirplaneBackup>();
				backup.CreateIce(GetIcePrefab(vehicleType));
			}
		}
		
		/// <summary>
		/// Instantiates the prefab and copies either the gate's pose (WaitingPoint.None) or the
		/// named waiting point's position and Euler angles. Returns null for a missing prefab. The
		/// gate object is read only in the None case.
		/// </summary>
		private GameObject CreateAirplane(GameObject prefab, GameObject gateObj, WaitingPoint waitingPoint = WaitingPoint.None)
		{
			if(!prefab) return null;
			
			var _go = (GameObject)Instantiate(prefab);
			
			if(waitingPoint == WaitingPoint.None) {
				_go.transform.position = gateObj.transform.position;
				_go.transform.rotation = gateObj.transform.rotation;	
			} else {
				var _trm = GetWaitingPointTransform(waitingPoint);
				
				_go.transform.position = _trm.position;
				_go.transform.eulerAngles = _trm.eulerAngles;
			}
			
			return _go;
		}
		
		/// <summary>
		/// Builds a "WaitingPoints" root at the origin with two children, "Player" at local
		/// (271,0,97) and "NPC" at local (271,0,136), both turned -90 degrees in yaw.
		/// GetWaitingPointTransform finds these objects by name.
		/// </summary>
		private void AddWaitingPoints() {
			Debug.Log("Add Waiting Points");
			GameObject waitingPointsGO = new GameObject("WaitingPoints");
			waitingPointsGO.transform.position = Vector3.zero;
			GameObject playerWaitingPointsGO = new GameObject("Player");
			playerWaitingPointsGO.transform.parent = waitingPointsGO.transform;
			playerWaitingPointsGO.transform.localPosition = new Vector3(271, 0, 97);
			playerWaitingPointsGO.transform.localEulerAngles = new Vector3(0, -90, 0);
			GameObject npcWaitingPointsGO = new GameObject("NPC");
			npcWaitingPointsGO.transform.parent = waitingPointsGO.transform;
			npcWaitingPointsGO.transform.localPosition = new Vector3(271, 0, 136);
			npcWaitingPointsGO.transform.localEulerAngles = new Vector3(0, -90, 0);
		}
		
		/// <summary>
		/// Finds the waiting-point root by name and returns its matching child. Any other enum
		/// value returns null.
		/// </summary>
		private Transform GetWaitingPointTransform(WaitingPoint waitingPoint) {
			GameObject waitingPointsGO = GameObject.Find("WaitingPoints");
			switch(waitingPoint) {
			case WaitingPoint.Player:
				return waitingPointsGO.transform.FindChild("Player");
			case WaitingPoint.NPC:
				return waitingPointsGO.transform.FindChild("NPC");
			}
			return null;
		}
		
		/// <summary>
		/// Picks a random gate among zone B gates whose status is Open, or returns null when none
		/// is open.
		/// </summary>
		public Gate RandomGate()
		{
			var _gates = new List<Gate>();
			foreach(var _gate in zoneBGates)
			{
				if(_gate.status != Gate.Status.Open) continue;
				
				_gates.Add(_gate);
			}
			
			// The integer overload of Random.Range excludes its maximum, so with 3 open gates the
			// index is 0, 1 or 2; with none it is 0, and the check below then returns null instead
			// of indexing.
			int _random = (int)Random.Range(0, _gates.Count);
			
			return _gates.Count > 0 ? _gates[_random] : null;
		}
		
		#endregion
		
		#region Reflections
		
		/// <summary>
		/// Creates a host object with a Reflection component that follows the target at the given
		/// relative position and rotation. The hash code in the name gives each host a distinct
		/// name. Init runs before the offsets and target are assigned.
		/// </summary>
		public void AddReflection(GameObject obj, Vector3 relativePosition, Vector3 relativeRotation)
		{
			var _go = new GameObject();
			_go.name = "Reflection (" + _go.GetHashCode() + ")";
			
			var _reflection = _go.AddComponent<Reflection>();
			_reflection.world = this;
			_reflection.Init();
            _reflection.relativePosition = relativePosition;
            _reflection.relativeRotation = relativeRotation;
			_reflection.target = obj;
			
			// The list entry is what lets RemoveReflection find this reflection again by its
			// target.
			reflections.Add(_reflection);
		}
		
		/// <summary>
		/// Removes the first tracked reflection whose target is the given object.
		/// </summary>
		public void RemoveReflection(GameObject obj)
		{
			var _reflection = reflections.Find(reflection => reflection.target == obj);
			
			RemoveReflection(_reflection);
		}
		
		/// <summary>
		/// Drops the reflection from the list, then destroys the component and its host object.
		/// </summary>
		public void RemoveReflection(Reflection _reflection)
		{
			var _go = _reflection.gameObject;
			
			reflections.Remove(_reflection);
			Destroy(_reflection);
			
			Destroy(_go);
		}
	
		#endregion
		#region Clouds
		
		/// <summary>
		/// Creates the "Clouds" parent at (60,0,120) and then 30 clouds: 15 at heights 50 to 100
		/// with distance 750, and 15 at heights 150 to 200 with distance 650, all with speed 0.5.
		/// </summary>
		public void AddClouds()
		{
			GameObject _go = new GameObject();
			
			// AddCloud finds this parent by the name "Clouds", so it must exist before the loops
			// run.
			_go = new GameObject("Clouds");
			_go.transform.position = new Vector3(60, 0, 120);
			_go.transform.eulerAngles = Vector3.zero;
			_go.transform.localScale = Vector3.one;
			
			for(int i = 0; i < 15; i++) {
				AddCloud(Random.Range(50f, 100f), 0.5f, 750);
			}
            for (int i = 0; i < 15; i++) {
				AddCloud(Random.Range(150f, 200f), 0.5f, 650);
			}
		}
		
		/// <summary>
		/// Spawns one cloud on the Background layer, parented under "Clouds" with a zeroed local
		/// transform. Init runs first; the height, speed, distance and a random yaw from 0 to 360
		/// are set after it. Each cloud is kept in the clouds list.
		/// </summary>
		public void AddCloud(float height, float speed, float distance)
		{
			
			var _parent = GameObject.Find("Clouds");
			var _cloudPrefab = (GameObject)Instantiate(Resources.Load("Commons/Weathers/cloud"));
			_cloudPrefab.name = "Cloud";
			_cloudPrefab.layer = LayerMask.NameToLayer("Background");
			_cloudPrefab.transform.parent = _parent.transform;
			_cloudPrefab.transform.localPosition = Vector3.zero;
			_cloudPrefab.transform.localEulerAngles = Vector3.zero;
			_cloudPrefab.transform.localScale = Vector3.one;
			var _cloud = _cloudPrefab.AddComponent<Cloud>();
			_cloud.world = this;
			_cloud.Init();
			_cloud.height = height;
			_cloud.speed = speed;
			_cloud.distance = distance;
			_cloud.yaw = Random.Range(0, 360f);
			
			clouds.Add(_cloud);
		}
	
		#endregion
		#region Mists
		
		/// <summary>
		/// Coroutine that, after the given delay, spawns one mist object named "Mist" at
		/// (50,75,190) with a random yaw.
		/// </summary>
		IEnumerator AddMist(float _waitTime) {
			yield return new WaitForSeconds(_waitTime);
			var _mistObj = (GameObject)Instantiate(Resources.Load("Commons/Weathers/mist"));
			_mistObj.name = "Mist";
			_mistObj.layer = LayerMask.NameToLayer("Default");
			_mistObj.transform.position = new Vector3(50, 75, 190);
			_mistObj.transform.eulerAngles = new Vector3(0, Random.Range(0f, 360f), 0);
			_mistObj.transform.localScale = Vector3.one;
		}
		
		/// <summary>
		/// Coroutine that, after the given delay, finds an object named "Mist", the name AddMist
		/// gives, and destroys it.
		/// </summary>
		IEnumerator RemoveMist(float _waitTime) {
			yield return new WaitForSeconds(_waitTime);
			var _mistObj = GameObject.Find("Mist");
			Destroy(_mistObj);
		}
		
		#endregion		
	}
}
