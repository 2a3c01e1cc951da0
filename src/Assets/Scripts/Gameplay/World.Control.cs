/*
 * Hands the player control of a vehicle type and sets the scene up around it. Control moves the
 * phase to Mission, releases the previous vehicle and calls TakeControl. TakeControl calls
 * SetMinigameVisibles and then sets the control panel, camera, minimap, selection sound and info
 * box icons for that type. SetMinigameVisibles toggles the matching vehicles, airplane objects,
 * cargo capsules, bus stations and minigames, and queues hint dialogs. All of these share the
 * `vehicle` field, which holds the vehicle currently under control.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Airport2015.Data;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Capture;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Minigame;
using Airport2015.Gameplay.UI.Dialog;
using Airport2015.Gameplay.UI.Minimap;
using Airport2015.Data.XML;

namespace Airport2015.Gameplay
{
	public partial class World : B2Base
	{
		/// <summary>
		/// Assigns `vehicle` and configures controls, camera, minimap and audio for it. The
		/// minigame visibility pass runs first, while `vehicle` still holds its previous value, so
		/// the vehicle-skip check inside SetMinigameVisibles compares against that previous value.
		/// </summary>
		public void TakeControl(Vehicle.Type _type)
		{
			if (apiManager.flurryManager != null) 
				apiManager.flurryManager.LogEvent ("Control", "VehicleType", _type.ToString ());

			SetMinigameVisibles (_type, true);

			switch(_type)
			{
				// A jet bridge is taken from the gate of the mission's terminal operation instead
				// of FindVehicle, and its minimap mark is left unchanged.
				case Vehicle.Type.JetBridge:
					Operation lO = mission.FindOperation(Operation.Location.Terminal);
					vehicle = lO.gate.jetBridge;
					uiManager.controlPanel.Show(new string[]{"AnalogController[0]", "AnalogController[1]", "Stabilize"});
					uiManager.controlPanel.Hide(new string[]{"Throttle", "Brake", "SteeringWheel", "ShootLeft", "ShootRight"});
					break;
				// C# matches case labels regardless of their order, so the three snow types below
				// still reach their own branch even though this default comes first.
				default:
					vehicle = FindVehicle(_type);
					minimap.FindMark(vehicle.gameObject).image.sprite = Resources.Load<Sprite>("UI/Minimap/minimap_player_h");
					minimap.BringMarkToFront(minimap.FindMark(vehicle.gameObject));
					uiManager.controlPanel.Show(new string[]{"Throttle", "Brake", "SteeringWheel", "Stabilize"});
					uiManager.controlPanel.Hide(new string[]{"AnalogController[0]", "AnalogController[1]", "ShootLeft", "ShootRight"});
					break;
				// Snow vehicles get the driving controls of the default branch plus the second
				// analog controller.
				case Vehicle.Type.SnowPlow:
				case Vehicle.Type.SnowBlower:
				case Vehicle.Type.SnowBroom:
					vehicle = FindVehicle(_type);
					minimap.FindMark(vehicle.gameObject).image.sprite = Resources.Load<Sprite>("UI/Minimap/minimap_player_h");
					minimap.BringMarkToFront(minimap.FindMark(vehicle.gameObject));
					uiManager.controlPanel.Show(new string[]{"Throttle", "Brake", "SteeringWheel", "Stabilize", "AnalogController[1]"});
					uiManager.controlPanel.Hide(new string[]{"AnalogController[0]", "ShootLeft", "ShootRight"});
					break;
			}
			
			// Runs after every branch, so each branch must leave `vehicle` non-null, or this line
			// throws.
			vehicle.sender.visible = true;

			vehicle.Take();

			// Reflections are added only for mirror children that exist; vehicles without them
			// skip this step.
			if (vehicle.transform.Find("WingMirrorLeft") != null)
				AddReflection(vehicle.transform.Find("WingMirrorLeft").gameObject, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(-10.0f, 0.0f, 0.0f));

			if (vehicle.transform.Find("WingMirrorRight") != null)
				AddReflection(vehicle.transform.Find("WingMirrorRight").gameObject, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(-10.0f, 0.0f, 0.0f));

			switch(_type)
			{
				// The jet bridge camera is fixed and follows the bridge tail. Pitch is clamped to
				// 15–60 with a start of 45, and distance to 3–8 with a start of 5. The speedometer
				// is hidden here.
				case Vehicle.Type.JetBridge:
				    Dynamic.JetBridge lJB = vehicle as Dynamic.JetBridge;
					b2Camera.mode = B2Camera.Mode.Fixed;
					b2Camera.yawRange = new B2Range(float.NaN, float.NaN);
					b2Camera.yaw = 0.0f;
					b2Camera.pitchRange = new B2Range(15.0f, 60.0f);
					b2Camera.pitch = 45.0f;
					b2Camera.distanceRange = new B2Range(3.0f, 8.0f);
					b2Camera.distance = 5.0f;
					b2Camera.direction = RelativeDirection.Forward;
					b2Camera.Focus(lJB.tail.gameObject);
					uiManager.machineMenu.visible = true;
					uiManager.speedometer.visible = false;
					minimap.Focus (lJB.tail.position);
					break;
				// Any other vehicle gets the normal camera on its look-at anchor, and the minimap
				// follows the vehicle's mark instead of a position.
				default:
					b2Camera.mode = B2Camera.Mode.Normal;
					b2Camera.Focus(vehicle.lookAtAnchor.gameObject);
					uiManager.machineMenu.visible = true;
					uiManager.speedometer.visible = true;
					Mark lVehicleMark = minimap.FindMark(vehicle.gameObject);
					minimap.Focus (lVehicleMark);
					break;
			}

			// The selection sound is chosen per type; any type not listed here, such as JetBridge,
			// plays no sound.
			switch (_type) 
			{
			case Vehicle.Type.Pushback:
			case Vehicle.Type.Deice:
			case Vehicle.Type.SnowPlow:
			case Vehicle.Type.SnowBlower:
			case Vehicle.Type.SnowBroom:
			case Vehicle.Type.PassengerBus:
				audioManager.Play ("truck-select-004");
				break;
			case Vehicle.Type.CargoLoader:
			case Vehicle.Type.Refuel:
			case Vehicle.Type.Catering:
				audioManager.Play ("truck-select-005");
				break;
			case Vehicle.Type.CargoTransporter:
			case Vehicle.Type.PassengerStair:
			case Vehicle.Type.ElectricityTransporter:
			case Vehicle.Type.FollowMe:
				audioManager.Play ("truck-select-006");
				break;
			}
		
			InfoBoxChangeIcon (_type);
			AnalogControlChangeIcon (_type);
		}

		/// <summary>
		/// Switches control to a vehicle of the given type unless the result phase has been
		/// reached. ReleaseControl must run before TakeControl so the old vehicle is let go before
		/// `vehicle` is overwritten.
		/// </summary>
		public void Control(Vehicle.Type _type)
		{
			Debug.Log ("Control (" + _type + ")");

			switch(phase)
			{
			// Any phase other than Result is forced to Mission; in Result the call has no effect
			// at all.
			default:
				phase = Phase.Mission;
				break;
			case Phase.Result:
				return;
			}
			
			ReleaseControl();
			TakeControl(_type);

			// Vehicles without a driver keep the editable tuning fields from the previous vehicle,
			// because the assignments below are skipped.
			if(vehicle.driver == null)
				return;

			// Top speed is kept in meters per second and converted to miles per hour for the
			// editor field. The other values are copied unconverted.
			uiManager.topSpeedToEdit = vehicle.driver.Convert_Meters_Per_Second_To_Miles_Per_Hour(vehicle.driver.topSpeed).ToString();
			uiManager.wheelMaxTurnToEdit = vehicle.driver.wheelMaximumTurn.ToString();
			uiManager.wheelMinTurnToEdit = vehicle.driver.wheelMinimumTurn.ToString();
			uiManager.enginePowerToEdit = vehicle.driver.enginePower.ToString();
			uiManager.massToEdit = vehicle.rigidbody.mass.ToString();
		}

		/// <summary>
		/// Shows or hides everything tied to one vehicle type, then shows a hint for each minigame
		/// made visible. Minimap marks are only ever switched on here; hiding clears
		/// `sender.visible` but does not hide marks.
		/// </summary>
		public void SetMinigameVisibles(Vehicle.Type _vehicleType, bool _visible)
		{
			Debug.Log("SetMinigameVisibles: " + _vehicleType + "|" + _visible);

			List<Vehicle.Type> lVehicleTypes = new List<Vehicle.Type>{_vehicleType};

			// A cargo transporter also covers cargo dollies, so both types are matched in the
			// vehicle and minigame passes below.
			switch(_vehicleType)
			{
			case Vehicle.Type.CargoTransporter:
				lVehicleTypes.Add(Vehicle.Type.CargoDolly);
				break;
			}

			List<Minigame.Base> lMatches = new List<Minigame.Base>();

			this.vehicles.ForEach
			(
				delegate(Vehicle _vehicle)
				{
					// The vehicle held in `vehicle` is never toggled by this pass.
					if(!lVehicleTypes.Contains(_vehicle.type) ||
					   _vehicle == vehicle)
						return;
					
					_vehicle.sender.visible = _visible;

					if(_vehicle.sender.visible)
					{
						UI.Minimap.Mark lVehicleMark = minimap.FindMark(_vehicle.gameObject);
						
						if(lVehicleMark != null)
							lVehicleMark.item.visible = true;
					}
				}
			);

			this.airplanes.ForEach
			(
				delegate(Airplane _airplane)
				{
					// Airplane objects are looked up by the single requested type only, so dollies
					// are not included here even for a cargo transporter.
					List<Objects> lObjects = _airplane.FindObjects(new List<Vehicle.Type>{_vehicleType});
					
					foreach(Objects lO in lObjects)
					{
						lO.sender.visible = _visible;
						
						if(!lO.sender.visible)
							continue;

						UI.Minimap.Mark lObjectMark = minimap.FindMark(lO.gameObject);
						
						if(lObjectMark == null)
							continue;
						
						lObjectMark.item.visible = true;
					}
				}
			);

			this.cargoCenters.ForEach
			(
				delegate(Dynamic.CargoCenter _cargoCenter)
				{
					Objects lCapsuleBase = _cargoCenter.FindCapsule();
					
					if(lCapsuleBase == null)
						return;

					// Capsules become visible only when showing for a cargo transporter; for any
					// other type they are hidden, even when `_visible` is true.
					lCapsuleBase.sender.visible = _visible && lVehicleTypes.Contains(Vehicle.Type.CargoTransporter);
					
					if(!lCapsuleBase.sender.visible)
						return;
					
					UI.Minimap.Mark lObjectMark = minimap.FindMark(lCapsuleBase.gameObject);
					
					if(lObjectMark == null)
						return;
					
					lObjectMark.item.visible = true;
				}
			);

			this.busStations.ForEach
			(
				delegate(Dynamic.BusStation _busStation)
				{
					if(_busStation == null)
						return;

					// Bus stations follow the same rule, visible only when showing for a passenger
					// bus.
					_busStation.sender.visible = _visible && lVehicleTypes.Contains(Vehicle.Type.PassengerBus);
					
					if(!_busStation.sender.visible)
						return;
					
					UI.Minimap.Mark lObjectMark = minimap.FindMark(_busStation.gameObject);
					
					if(lObjectMark == null)
						return;
					
					lObjectMark.item.visible = true;
				}
			);

			// Collects the minigames whose receiver type is in the list; a minigame with no
			// receiver never matches.
			lMatches.AddRange(allMinigames.FindAll(_mg => _mg.receiver != null && lVehicleTypes.Contains(_mg.receiver.type)));

			Debug.Log("SetMinigameVisibles match count: " + lMatches.Count);

			// With no matching minigame and hints on, a gentle "Wrong_Machine" message is queued
			// with a 10 second timer.
			if(lMatches.Count == 0 && Preferences.Global.hintEnabled)
			{
				List<Message> wrongMatches = new List<Message>();
				wrongMatches.Add(new Message(Message.Emotion.Gentle ,Airport2015.Data.XML.Manager.Global.localization["Wrong_Machine"], 10.0f, Message.EventType.Timer));
				uiManager.AddDialogBox(Box.Alignment.Right,wrongMatches);
			}

			foreach(Minigame.Base mg in lMatches)
			{
				mg.visible = _visible;

				// The receiver's visibility follows the minigame only while it is on standby. In
				// any other status the receiver keeps its current visibility, and that value
				// decides the hint below.
				switch(mg.status)
				{
					case Minigame.Status.Standby:
						mg.receiver.visible = mg.visible;
						break;
				}

				// Hints are skipped for hidden receivers, in tutorials and when hints are
				// disabled.
				if(! mg.receiver.visible)
					continue;
				//Show Hint
				if(isTutorial)
					continue;
				if(!Preferences.Global.hintEnabled)
					continue;
				string name="";
				// The hint key joins the type name and the minigame phase. For example, a pushback
				// minigame in phase P gives "Pushback_P".
				switch(_vehicleType)
				{
				case Vehicle.Type.Pushback:
					name = _vehicleType.ToString()+"_"+(mg as Minigame.Pushback).phase.ToString();
					break;
				case Vehicle.Type.JetBridge:
					name = _vehicleType.ToString()+"_"+(mg as Minigame.JetBridge).phase.ToString();
					break;
				case Vehicle.Type.CargoLoader:
					name = _vehicleType.ToString()+"_"+(mg as Minigame.CargoLoader).phase.ToString();
					break;
				case Vehicle.Type.CargoTransporter:
					// Within the cargo transporter group, a minigame that is not a
					// CargoTransporter is cast to CargoDolly and keyed as "CargoDolly_<phase>".
					name = (mg as Minigame.CargoTransporter) == null ? Vehicle.Type.CargoDolly.ToString()+"_"+(mg as Minigame.CargoDolly).phase.ToString() : Vehicle.Type.CargoTransporter.ToString()+"_"+(mg as Minigame.CargoTransporter).phase.ToString();
					break;
				case Vehicle.Type.Refuel:
					name = _vehicleType.ToString()+"_"+(mg as Minigame.Refuel).phase.ToString();
					break;
				case Vehicle.Type.Catering:
				 	name = _vehicleType.ToString()+"_"+(mg as Minigame.Catering).phase.ToString();
					break;
				case Vehicle.Type.Deice:
					name = _vehicleType.ToString()+"_"+(mg as Minigame.Deice).phase.ToString();
					break;
				// All three snow vehicles share one key prefix, "Snow_<phase>".
				case Vehicle.Type.SnowPlow:
				case Vehicle.Type.SnowBlower:
				case Vehicle.Type.SnowBroom:
					name = "Snow_"+(mg as Minigame.Snow).phase.ToString();
					break;
				case Vehicle.Type.PassengerBus:
					name = _vehicleType.ToString()+"_"+(mg as Minigame.PassengerBus).phase.ToString();
					break;
				case Vehicle.Type.PassengerStair:
					name = _vehicleType.ToString()+"_"+(mg as Minigame.PassengerStair).phase.ToString();
					break;
				case Vehicle.Type.ElectricityTransporter:
					name = _vehicleType.ToString()+"_"+(mg as Minigame.ElectricityTransporter).phase.ToString();
					break;
				case Vehicle.Type.FollowMe:
					name = _vehicleType.ToString()+"_"+(mg as Minigame.FollowMe).phase.ToString();
					break;
				}
				uiManager.AddDialogBox(Box.Alignment.Right,Airport2015.Data.XML.Manager.Global.ReadHint(name));
			}
		}

		/// <summary>
		/// Sets the images of the first two info boxes for the given type, so `infoBoxes` needs at
		/// least two entries. It does nothing if the UI manager or the box list is missing.
		/// </summary>
		public void InfoBoxChangeIcon(Vehicle.Type type)
		{
			if(uiManager==null)
				return;
			if(uiManager.infoBoxes==null)
				return;
			switch(type)
			{
				case Vehicle.Type.Pushback:
					uiManager.infoBoxes [0].infoBoxImage = "UI/InfoBox/01PB";
					uiManager.infoBoxes [1].infoBoxImage = "UI/InfoBox/02PB";
					break;
				case Vehicle.Type.JetBridge:
					uiManager.infoBoxes [0].infoBoxImage = "UI/InfoBox/01PB";
					uiManager.infoBoxes [1].infoBoxImage = "UI/InfoBox/02PB_Angle";
					break;
				case Vehicle.Type.CargoLoader:
					uiManager.infoBoxes [0].infoBoxImage = "UI/InfoBox/03CL_height";
					uiManager.infoBoxes [1].infoBoxImage = "UI/InfoBox/03CL_updown";
					break;
				case Vehicle.Type.CargoTransporter:
					uiManager.infoBoxes [0].infoBoxImage = "UI/InfoBox/04CPT_gate";
					uiManager.infoBoxes [1].infoBoxImage = "UI/InfoBox/04CPT_gate";
					break;
				case Vehicle.Type.Refuel:
					uiManager.infoBoxes [0].infoBoxImage = "UI/InfoBox/05OIL_height";
					uiManager.infoBoxes [1].infoBoxImage = "UI/InfoBox/05OIL";
					break;
				case Vehicle.Type.Catering:
					uiManager.infoBoxes [0].infoBoxImage = "UI/InfoBox/06FD_height";
					uiManager.infoBoxes [1].infoBoxImage = "UI/InfoBox/06FD";
					break;
				case Vehicle.Type.Deice:
					uiManager.infoBoxes [0].infoBoxImage = "UI/InfoBox/07DI_ice";
					uiManager.infoBoxes [1].infoBoxImage = "UI/InfoBox/07DI_ice";
					break;
				case Vehicle.Type.SnowPlow:
					uiManager.infoBoxes [0].infoBoxImage = "UI/InfoBox/08SP";
					uiManager.infoBoxes [1].infoBoxImage = "UI/InfoBox/07080910_snow";
					break;
				case Vehicle.Type.SnowBlower:
					uiManager.infoBoxes [0].infoBoxImage = "UI/InfoBox/09SB";
					uiManager.infoBoxes [1].infoBoxImage = "UI/InfoBox/07080910_snow";
					break;
				case Vehicle.Type.SnowBroom:
					uiManager.infoBoxes [0].infoBoxImage = "UI/InfoBox/10SS";
					uiManager.infoBoxes [1].infoBoxImage = "UI/InfoBox/07080910_snow";
					break;
				// PassengerStair and ElectricityTransporter get the same empty image paths as the
				// default branch.
				case Vehicle.Type.PassengerStair:
						uiManager.infoBoxes [0].infoBoxImage = "";
						uiManager.infoBoxes [1].infoBoxImage = "";
					break;
				case Vehicle.Type.PassengerBus:
					uiManager.infoBoxes [0].infoBoxImage = "UI/InfoBox/12BUS_terminal";
					uiManager.infoBoxes [1].infoBoxImage = "UI/InfoBox/12BUS_terminal";
					break;
				case Vehicle.Type.ElectricityTransporter:
					uiManager.infoBoxes [0].infoBoxImage = "";
					uiManager.infoBoxes [1].infoBoxImage = "";
					break;
				case Vehicle.Type.FollowMe:
					uiManager.infoBoxes [0].infoBoxImage = "UI/InfoBox/14FM";
					uiManager.infoBoxes [1].infoBoxImage = "UI/InfoBox/14FM";
					break;
				default:
					uiManager.infoBoxes [0].infoBoxImage = "";
					uiManager.infoBoxes [1].infoBoxImage = "";
					break;
			}
		}
	}
}
