/*
 * Runs the step where cargo moves between a cargo loader's platform and a connected cargo dolly.
 * Its ticks run only while the player drives the cargo transporter, and showing it is refused
 * while the airplane is marshalling or, on departure, while the transporter has no cargo.
 * TaskBegin releases control and tweens the cargo for three seconds; the completion callback
 * reparents the cargo, disconnects the dolly, queues the loader's minigames for removal and hands
 * control on.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using XML = Airport2015.Data.XML;

namespace Airport2015.Gameplay.Minigame
{
	public class CargoDolly : Base
	{
		public enum Phase
		{
			None,
			ReceiveCargo,
			DeliverCargo,
			WaitForDolly,
			TaskCompleted,
		}

		/*
		 * Fields
		 */ 
		private Phase _phase;

		/*
		 * Properties
		 */
		public Phase phase
		{
			set
			{
				//Debug
				Debug.Log("Phase[" + value + "] (" + name + ")");
				_phase = value;

				// With hints on, the key joins the vehicle type and phase names, so DeliverCargo
				// reads hint CargoDolly_DeliverCargo.
				if (Data.Preferences.Global.hintEnabled == true)
				{
					string localizationKey = Dynamic.Vehicle.Type.CargoDolly.ToString() + "_" + _phase.ToString();
					world.uiManager.AddDialogBox(UI.Dialog.Box.Alignment.Right, XML.Manager.Global.ReadHint(localizationKey));
				}
			}
			get
			{
				return _phase;
			}
		}

		public override bool visible
		{
			set
			{
				//Add tip msg
				if (value == true)
				{
					// Showing is refused, with a five-second centered popup, while the airplane is
					// still being marshalled.
					if (airplane != null && airplane.isMarshalling == true)
					{
						UI.Dialog.Message msg = new UI.Dialog.Message(
							UI.Dialog.Message.Emotion.Gentle,
							XML.Manager.Global.localization["Popup_FollowmeFirst"],
							5f, UI.Dialog.Message.EventType.Timer);

						world.uiManager.AddDialogBox(UI.Dialog.Box.Alignment.Center, new List<UI.Dialog.Message>(){ msg });
						value = false;
					}
				}

				//Validate curring operation
				Dynamic.CargoTransporter cargoTransporter = world.FindVehicle(Dynamic.Vehicle.Type.CargoTransporter) as Dynamic.CargoTransporter;
				// Runs for both true and false; on a departure gate the minigame stays hidden
				// until the cargo transporter holds cargo, while arrivals pass unchanged.
				switch (operation.gate.purpose)
				{							
					case Gate.Purpose.Arrival:
						break;

					case Gate.Purpose.Departure:
						if (cargoTransporter.hasCargo == false)
							value = false;
					    break;
				}
				_visible = value;
			}
			get
			{
				return _visible;
			}
		}

		public override bool isVisible
		{
			get
			{
				//Is visible
				if (visible == false)
					return false;

				//Validate vehicle
				if (world.vehicle == null)
					return false;

				if (world.vehicle.type != Dynamic.Vehicle.Type.CargoTransporter)
					return false;

				return true;
			}
		}

		protected Dynamic.CargoLoader cargoLoader
		{
			get { return body as Dynamic.CargoLoader; }
		}
		protected Dynamic.CargoDolly cargoDolly
		{
			// Taken from the sender connected to the receiver, so it is only usable once a dolly
			// has connected.
			get { return receiver.sender.body as Dynamic.CargoDolly; }
		}

		/*
		 * Functions
		 */
		public override void Awake()
		{
			base.Awake();

			_phase = Phase.None;
		}

		public override void Init()
		{
			base.Init();

			// (1.3, 0.4, 1) times 1.5 is (1.95, 0.6, 1.5), which AddReceiver enlarges by 1.1 to
			// (2.145, 0.66, 1.65); the dolly must line up within 15 degrees either way.
			AddReceiver(new Vector3(0f, 0.2f, 0f), Vector3.zero,  new Vector3(1.3f, 0.4f, 1f) * 1.5f, Dynamic.Vehicle.Type.CargoDolly, 
				new B2Range(-15f, 15f), true);	
			
			AddFixedAnchor(new Vector3(6.2f, 2.7f, -7.2f), new Vector3(14f, 320f, 0f));
			AddAdjustAnchor(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));

			visible = false;
		}

		public override void OnDraw()
		{

		}

		public override void OnFixedUpdate()
		{
			// Runs before the base checks, so the info boxes refresh even while hidden or after
			// time is up.
			InfoBoxFixedUpdate();

			base.OnFixedUpdate();
		}

		protected override void OnFixedConnected()
		{
			switch (phase)
			{
				case Phase.ReceiveCargo:
					OnReceiveCargo();
					break;

				case Phase.DeliverCargo:
					OnDeliverCargo();
					break;

				default:
					break;
			}

		}

		private void OnReceiveCargo()
		{
		
		}

		private void OnDeliverCargo()
		{

		}

		private void OnTransitCargoToDollyComplete()
		{
			// Called by name through iTween's oncomplete on this GameObject; the phase is set
			// first so its hint shows before the handover.
			phase = Phase.TaskCompleted;

			////1. Transit cargo from loader to dolly
			cargoDolly.cargo = cargoLoader.platform.cargo;
			// worldPositionStays keeps the cargo where the tween left it while it now follows the
			// dolly.
			cargoDolly.cargo.transform.SetParent(cargoDolly.transform, true);
			cargoLoader.platform.cargo = null;

			////2. Transit dolly
			cargoDolly.sender.visible = false;
			cargoDolly.Disconnect(receiver);

			////3. Cargo loader FSM
			foreach (Base minigame in cargoLoader.minigames)
			{
				world.trash.Add(minigame);
			}

			Dynamic.CargoCenter unloadCargoCenter = world.FindCargoCenter(Dynamic.CargoCenter.Type.Unload);
			CargoTransporter cargoTransporter = unloadCargoCenter.FindMinigame(Dynamic.Vehicle.Type.CargoTransporter) as CargoTransporter;
			// Re-arms the transporter minigame at the unload cargo center.
			cargoTransporter.status = Status.Standby;
			cargoTransporter.visible = true;

			CargoLoader loader = cargoLoader.sender.receiver.minigame as CargoLoader;
			++loader.deliveredQuantity;

			// Once the delivered count meets the loader's target, driving controls go to the
			// transporter; otherwise the player returns to the loader's analog controls.
			if (loader.isTargetSatisfied == true)
			{
				world.Control(Dynamic.Vehicle.Type.CargoTransporter);
				world.uiManager.controlPanel.Show("Throttle", "Brake", "SteeringWheel", "Stabilize");
				world.uiManager.controlPanel.Hide("AnalogController[0]", "AnalogController[1]", "ShootLeft", "ShootRight");
			}
			else
			{
				world.Control(Dynamic.Vehicle.Type.CargoLoader);
				world.uiManager.controlPanel.Show("AnalogController[0]", "AnalogController[1]");
				world.uiManager.controlPanel.Hide("Throttle", "Brake", "SteeringWheel", "Stabilize", "ShootLeft", "ShootRight");
			}
		}

		private void OnTransitCargoToLoaderComplete()
		{
			phase = Phase.TaskCompleted;

			////1. Transit cargo from dolly to loader
			cargoLoader.platform.cargo = cargoDolly.cargo;
			cargoLoader.platform.cargo.transform.SetParent(cargoLoader.platform.transform, true);
			cargoDolly.cargo = null;

			////2. Transit dolly
			cargoDolly.sender.visible = false;			
			cargoDolly.Disconnect(receiver);

			////3. Renew cargo loader FSM
			foreach (Base minigame in cargoLoader.minigames)
			{
				world.trash.Add(minigame);
			}

			CargoLoader loader = cargoLoader.sender.receiver.minigame as CargoLoader;
			// Sends the loader back to ReceiveCargo for the next load.
			loader.phase = CargoLoader.Phase.ReceiveCargo;

			world.Control(Dynamic.Vehicle.Type.CargoLoader);
			world.uiManager.controlPanel.Show("AnalogController[0]", "AnalogController[1]");
			world.uiManager.controlPanel.Hide("Throttle", "Brake", "SteeringWheel", "Stabilize");
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
		}

		/*
		 * Methods (Callback from world)
		 */ 
		public override void TaskBegin()
		{
			Debug.Log("Task[CargoDolly] Begin");
			// Control is released for the length of the tween and handed back in the completion
			// callback.
			world.ReleaseControl();

			switch (operation.gate.purpose)
			{
				case Gate.Purpose.Arrival:
					phase = Phase.ReceiveCargo;
					// Arrival moves the platform cargo to 0.1 above the dolly's sender; departure
					// moves the dolly's cargo onto the platform.
					iTween.MoveTo(cargoLoader.platform.cargo.gameObject, iTween.Hash(
						"position", receiver.sender.position + new Vector3(0f, 0.1f, 0f),
						"time", 3f,
						"oncomplete", "OnTransitCargoToDollyComplete",
						"oncompletetarget", gameObject,
						"easetype", iTween.EaseType.linear
					));
					break;

				case Gate.Purpose.Departure:
					phase = Phase.DeliverCargo;
					iTween.MoveTo(cargoDolly.cargo.gameObject, iTween.Hash(
						"position", cargoLoader.platform.position,
						"time", 3f,
						"oncomplete", "OnTransitCargoToLoaderComplete",
						"oncompletetarget", gameObject,
						"easetype", iTween.EaseType.linear
					));
					break;
			}
		}

		/*
		 * InfoBox
		 */
		public void InfoBoxFixedUpdate()
		{
			string left = string.Empty;

			if (operation.gate.purpose == Gate.Purpose.Arrival)
			{
				// Arrival passes the gate id then its first character, departure the reverse; gate
				// B12 gives B12 and B.
				left = string.Format(XML.Manager.Global.localization["InfoBox_CargoTransporter_Arrival"], operation.gate.id, operation.gate.id.Substring(0, 1));
			}

			if (operation.gate.purpose == Gate.Purpose.Departure)
			{
				left = string.Format(XML.Manager.Global.localization["InfoBox_CargoTransporter_Departure"], operation.gate.id.Substring(0, 1), operation.gate.id);
			}

			world.uiManager.infoBoxes[0].infoBoxString = left;
			world.uiManager.infoBoxes[1].infoBoxString = string.Empty;
		}
	}
}
