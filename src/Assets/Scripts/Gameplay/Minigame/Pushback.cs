/*
 * Runs the pushback minigame. A receiver sized for the pushback vehicle waits at the airplane;
 * TaskBegin closes the airplane's doors, blocks a fixed set of traffic spots, gives the vehicle a
 * sender box sized for the airplane type, and places a trigger bound behind the gate as the
 * target. Each fixed step updates the receiver on standby; once connected, it refreshes two info
 * boxes (distance to the bound and a capacity meter) and updates the sender and the bound. The
 * phase setter shows hints and blocks or reopens the spots. SetFrontWheelGroup must fill the nose
 * gear fields before the fixed update can turn them to the airplane's heading.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Data;
using Airport2015.Data.XML;
using Manager = Airport2015.Data.XML.Manager;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.UI.Dialog;
using Airport2015.Gameplay.UI.Minimap;

namespace Airport2015.Gameplay.Minigame
{
	public class Pushback : Base
	{
		/// <summary>
		/// Phase decides the spot handling: entering TaskBegin blocks the spot list, TaskCompleted
		/// reopens it, and None does neither.
		/// </summary>
		public enum Phase
		{
			None = 0,
			TaskBegin = 1,
			TaskCompleted = 2
		}

		public TaxiwayBound taxiwayBound;

		private Phase _phase;
		public Phase phase 
		{
			get
			{
				return _phase;
			}
			set
			{
				// Every assignment logs. With hints enabled it also shows the hint keyed by
				// vehicle type and phase, for example "Pushback_TaskBegin".
				Debug.Log("Phase[" + value + "] (" + name + ")");
				_phase = value;
				
				if (Preferences.Global.hintEnabled)
				{
					string key = Vehicle.Type.Pushback.ToString() + "_" + _phase.ToString();
					world.uiManager.AddDialogBox(Box.Alignment.Right, Manager.Global.ReadHint(key));
				}	
				
				// The switch reads the value just stored, so assigning the same phase again blocks
				// or opens the spots again.
				switch (phase)
				{
					case Phase.TaskBegin:
					{
						// The same list appears in TaskCompleted and in Terminate; all three must
						// stay identical, or some spots are never reopened.
						Traffic.Manager.Global.BlockSpots(new string[] {"024", "052", "056", "058", "059", "060", "061", "062", "063", "065", "121"});
					
						break;
					}
					
					case Phase.TaskCompleted:
					{
						Traffic.Manager.Global.OpenSpots(new string[] {"024", "052", "056", "058", "059", "060", "061", "062", "063", "065", "121"});
						
						break;
					}
					
					default:
					
						break;
				}
			}
		}

		/// <summary>
		/// Impact meter that accumulates in InfoBoxFixedUpdate, clamped between 0 and the
		/// level-dependent maximum. Nothing in this class resets it.
		/// </summary>
		private float capacity;
		
		public override bool visible 
			{ get { return _visible; }
			  set
				{
					// Showing is refused while an assigned airplane is not ready for departure: a
					// five-second timed popup appears and false is stored instead. Hiding is
					// always accepted.
					if (value)
					{
						if (airplane != null && !airplane.readyForDeparture)
						{
							Message message = new Message(Message.Emotion.Gentle, Manager.Global.localization["Popup_Pushback"], 5f, Message.EventType.Timer);
							world.uiManager.AddDialogBox(Box.Alignment.Center, new List<Message> { message });
							
							value = false;  // Do Not Show
						}
					}
					
					_visible = value;
				}
			}
		
		public override bool isVisible 
		{
			get
			{
				// Active only when shown and the player's current vehicle is a pushback;
				// OnFixedUpdate does nothing otherwise.
				if (!visible) return false;
				
				if (world.vehicle == null) return false;
				if (world.vehicle.type != Vehicle.Type.Pushback) return false;
				
				return true;
			}
		}
		
		protected Dynamic.Pushback pushback
		{
			get
			{
				// Looked up from the world on every access rather than cached.
				return world.FindVehicle(Vehicle.Type.Pushback) as Dynamic.Pushback;
			}
		}
		
		/// <summary>
		/// Nose gear parts filled by SetFrontWheelGroup. Any of them can stay null, and the rotate
		/// and reset methods skip null ones.
		/// </summary>
		public Transform leg1;
		public Transform leg2;
		public Transform wheel1;
		public Transform wheel2;

		public override void Awake()
		{
			base.Awake();
			
			// Writing the backing field bypasses the phase setter, so startup shows no hint and
			// changes no spots.
			_phase = Phase.None;
		}
		
		public override void Init()
		{
			base.Init();

			// The third vector works out to 2.4 x 1.2 x 4.8 after the 1.5 factor.
			AddReceiver(new Vector3(0, 0.4f, 0), Vector3.zero, new Vector3(1.6f, 0.8f, 3.2f) * 1.5f, Vehicle.Type.Pushback, new B2Range(-15, 15), false, null);

			AddFixedAnchor(new Vector3(6.2f, 2.7f, -7.2f), new Vector3(14, 320, 0));
			AddAdjustAnchor(new Vector3(0, 0, 0), new Vector3(0, 0, 0));
			
			// Hiding skips the readiness check, so this never triggers the popup.
			visible = false;
		}
		
		public override void OnDraw()
		{
		}
		
		public override void OnFixedUpdate()
		{
			if (!isVisible) return;
			
			// 테스트: 맨 앞 바퀴는 기체에 종속하도록.
			Airplane airplane = body as Airplane;
			// Turns the nose gear to the airplane's yaw every step. It has no effect until
			// SetFrontWheelGroup has filled the fields.
			if (airplane != null)
			{
				SetFrontWheelGroupRotation (airplane.transform.eulerAngles);
			}
			
			// Only Standby and Connected do work; any other status only keeps the wheels turned.
			switch (status)
			{
				case Status.Standby:  // Detect Receivers
				{
					if (receiver != null) receiver.OnFixedUpdate();
					
					break;
				}
				
				case Status.Connected:
				{
					OnFixedConnected();
				
					if (vehicle.sender        != null) vehicle.sender.OnFixedUpdate();
					// taxiwayBound stays null until TaskBegin creates it, hence the check.
					if (taxiwayBound != null) taxiwayBound.OnFixedUpdate();
					
					break;
				}
			}
		}
		
		protected override void OnFixedConnected()
		{
			InfoBoxFixedUpdate();
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
		}
	
		public override void TaskBegin()
		{
			// Doors are closed for every task type before the base call. The phase is set after
			// it, which is when the spot list gets blocked.
			foreach (Task task in operation.tasks)
			{
				operation.airplane.CloseDoor(task.type);
			}
			
			base.TaskBegin();
		
			phase = Phase.TaskBegin;
			
			// The connection sound plays only if it is not already playing on the pushback's root.
			if (!world.audioManager.IsPlaying("connected", pushback.transform.root))
				world.audioManager.Play("connected", pushback.transform.root, false, 128);
			
			world.uiManager.machineMenu.visible = false;
						
			// Defaults for airplane types not listed below: a unit box at the vehicle origin.
			Vector3 position = Vector3.zero;
			Vector3 scale    = Vector3.one;

			Airplane airplane = body as Airplane;
			// Sender offset and size per airplane type; A380 and A380F share one entry.
			switch (airplane.type)
			{
				case Vehicle.Type.Jumbo747:
				{
					position = new Vector3(0f, 1.5f, -7.2f);
					scale    = new Vector3(22, 3, 28);
					
					break;
				}
				
				case Vehicle.Type.Jumbo737:
				{
					position = new Vector3(0f, 1.5f, -1);
					scale    = new Vector3(11, 3, 13);	

					break;			
				}
				
				case Vehicle.Type.JetC550:
				{
					position = new Vector3(0f, 1.5f, 0);
					scale    = new Vector3(8, 3, 7);					
					
					break;
				}
								
				case Vehicle.Type.AirbusA380:
				case Vehicle.Type.AirbusA380F:
				{
					position = new Vector3(0f, 1.5f, -4.5f);
					scale    = new Vector3(32, 3, 30);					
					
					break;
				}
			}

			vehicle.AddSender(position, Vector3.zero, scale, vehicle.type);
			
			BoxCollider boundsCollider = vehicle.sender.collider as BoxCollider;

			// The bound sits 46.8 units behind the gate along z, turned -90 degrees in yaw, and is
			// 1.5 times the sender collider's size.
			AddTaxiwayBound(operation.gate.position + new Vector3(0f, 1.5f, -46.8f), new Vector3(0f, -90f, 0f), boundsCollider.size * 1.5f, vehicle.type);
		}
		
		/// <summary>
		/// Fills info box 0 with the distance to the bound and info box 1 with the capacity meter;
		/// it needs taxiwayBound to exist.
		/// </summary>
		public void InfoBoxFixedUpdate()
		{
			// "목표 거리"
			int distance = Mathf.CeilToInt(Vector2.Distance(new Vector2(taxiwayBound.position.x, taxiwayBound.position.z), new Vector2(body.position.x, body.position.z)));
			world.uiManager.infoBoxes[0].infoBoxString = Manager.Global.localization["InfoBox_Pushback_TargetDistance"] + "\n" + string.Format("{0:0000}", distance);
			
			// "충격량"
			Vector3 relativeVelocity = pushback.transform.InverseTransformDirection(pushback.driver.rigidbody.velocity);
			
			// 최대 충격량, 기본:279, 3단계:320
			float maxCapacity = 279f;
			int machineLevel = Preferences.Global.machineLevels[Vehicle.Type.Pushback.ToString()];
			if (machineLevel >= 3) maxCapacity = 320f;
			
			// Forward or backward speed in the pushback's own frame raises the meter by speed
			// times step time, so 2 units/s for one second adds 2. Below 0.1 the meter drains at
			// 20 per second.
			if (Mathf.Abs(relativeVelocity.z) > 0.1f)
			{
				capacity += Time.fixedDeltaTime * Mathf.Abs(relativeVelocity.z);
			}
			else
			{
				capacity -= Time.fixedDeltaTime * 20f;			
			}
			
			capacity = Mathf.Clamp(capacity, 0f, maxCapacity);
			world.uiManager.infoBoxes[1].infoBoxString = Manager.Global.localization["InfoBox_Pushback_Capacity"] + "\n" + Mathf.CeilToInt(capacity);
		}
		
		/// <summary>
		/// Creates an unparented object with a trigger box at unit scale, so the collider size
		/// alone sets its extent. It is wired to this minigame and the body with a ±15 degree
		/// range, and Init runs before it is shown.
		/// </summary>
		protected void AddTaxiwayBound(Vector3 _position, Vector3 _rotation, Vector3 _scale, Vehicle.Type _type)
		{
			GameObject child = new GameObject();
			child.name = "TaxiwayBound[" + _type + "] (" + child.GetHashCode() + ")";
			child.transform.position    = _position;
			child.transform.eulerAngles = _rotation;
			child.transform.localScale  = Vector3.one;
			
			BoxCollider boundsCollider = child.AddComponent<BoxCollider>();
			boundsCollider.isTrigger   = true;
			boundsCollider.center      = Vector3.zero;
			boundsCollider.size        = _scale;
			
			taxiwayBound = child.AddComponent<TaxiwayBound>();
			taxiwayBound.world           = world;
			taxiwayBound.body            = body;
			taxiwayBound.minigame        = this;
			taxiwayBound.angularRange    = new B2Range(-15, 15);
			taxiwayBound.type            = _type;
			
			taxiwayBound.Init();
			taxiwayBound.visible = true;
		}
		
		protected void RemoveTaxiwayBound()
		{
			// The bound is terminated before its component and object are destroyed. Clearing the
			// field makes the null check in OnFixedUpdate skip it afterwards.
			taxiwayBound.Terminate();
			
			GameObject gameObject = taxiwayBound.gameObject;
			Destroy(taxiwayBound); taxiwayBound = null;
			Destroy(gameObject);
		}
		
		/// <summary>
		/// Finds nose gear children by name for each airplane type, using Transform lookups that
		/// match direct children by name. The 737 and 747 have one leg, so leg2 is cleared; the
		/// C550 sets only wheel1 and leaves the other fields as they were. A body that is not an
		/// Airplane changes nothing.
		/// </summary>
		public void SetFrontWheelGroup()
		{
			// 테스트: 맨 앞 바퀴는 기체에 종속하도록.
			Airplane airplane = body as Airplane;
			
			// 어떤 Airplane이든 전부 Jumbo 747 A380 737800의 전체 트랜스폼 구조는 비슷하다.
			if (airplane == null)
			{
				return;
			}
			
			switch (airplane.type)
			{
				case Vehicle.Type.AirbusA380:
				case Vehicle.Type.AirbusA380F:
				{
					leg1 = airplane.transform.FindChild ("leg1");
					leg2 = airplane.transform.FindChild ("leg2");
					wheel1 = airplane.transform.FindChild ("wheelFL");
					wheel2 = airplane.transform.FindChild ("wheelFR");					
					
					break;
				}
				case Vehicle.Type.Jumbo737:
				case Vehicle.Type.Jumbo747:
				{
					leg1 = airplane.transform.FindChild ("wheel Roof F");
					leg2 = null;
					wheel1 = airplane.transform.FindChild ("wheelFL");
					wheel2 = airplane.transform.FindChild ("wheelFR");				

					break;
				}
				case Vehicle.Type.JetC550:
				{
					wheel1 = airplane.transform.FindChild ("wheelF");
					break;
				}
			}
		}
		
		/// <summary>
		/// Replaces only the world yaw with the given y angle; each part keeps its own x and z
		/// rotation.
		/// </summary>
		public void SetFrontWheelGroupRotation(Vector3 _rot)
		{
			if (leg1 != null)
			{
				leg1.transform.eulerAngles = new Vector3(leg1.transform.eulerAngles.x, _rot.y, leg1.transform.eulerAngles.z);
			}
			
			if (leg2 != null)
			{
				leg2.transform.eulerAngles = new Vector3(leg2.transform.eulerAngles.x, _rot.y, leg2.transform.eulerAngles.z);
			}
			
			if (wheel1 != null)
			{
				wheel1.transform.eulerAngles = new Vector3(wheel1.transform.eulerAngles.x, _rot.y, wheel1.transform.eulerAngles.z);

			}
			if (wheel2 != null)
			{
				wheel2.transform.eulerAngles = new Vector3(wheel2.transform.eulerAngles.x, _rot.y, wheel2.transform.eulerAngles.z);
			}
		}
		
		/// <summary>
		/// Zeroes local rotation, returning each part to its rest pose relative to its parent.
		/// </summary>
		public void ResetFrontWheelGroupRotation()
		{
			if (leg1 != null)
			{
				leg1.transform.localEulerAngles = Vector3.zero;
			}
			
			if (leg2 != null)
			{
				leg2.transform.localEulerAngles = Vector3.zero;
			}
			
			if (wheel1 != null)
			{
				wheel1.transform.localEulerAngles = Vector3.zero;
			}
			if (wheel2 != null)
			{
				wheel2.transform.localEulerAngles = Vector3.zero;
			}
		}
		
		public override void Terminate()
		{
			// Spots are reopened and the bound removed only while the phase is still TaskBegin. In
			// TaskCompleted the setter has already reopened the spots.
			switch (phase)
			{
				case Phase.TaskBegin:
				{
					Traffic.Manager.Global.OpenSpots(new string[] {"024", "052", "056", "058", "059", "060", "061", "062", "063", "065", "121"});
					RemoveTaxiwayBound();
					
					break;
				}
				default: break;
			}
			
			base.Terminate();
		}
	}
}
