/*
 * Driver for a car towing a chain of dollies. MainAwake makes the car dolly 0, with a back anchor
 * 0.40 behind it, and marks its body with a cargo trigger. It instantiates four cargo dollies from
 * a prefab, links each one to the previous tail, and passes the chain as an array to the
 * transporter machine. While driving, every dolly is updated in chain order each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Gameplay.Audio;

namespace Airport2015.Gameplay
{
	public class CarDriver_Transporter : CarDriver 
	{
		public int dollyLength;
		public CarDolly dolly;
		public List<CarDolly> dollies;

		public override void MainAwake()
		{
			// configure dolly 0
			dolly = gameObject.AddComponent<CarDolly>();
			dolly.AddAnchors();
			dolly.SetBackAnchorPosition(new Vector3(+0.00f,
											0.00f,
											-0.40f));
			dollies = new List<CarDolly>();
			dollies.Add(dolly);

			// add trigger
			AddTriggerPoint();

			// add dollies
			AddDollies(4);
		}

		/// <summary>
		/// The cast requires a CarMachine_Transporter. ToArray makes a copy, so the machine does
		/// not see dollies added later.
		/// </summary>
		protected virtual void AddDollies(int length)
		{
			for (int i = 0; i < length; i++)
			{
				AddDolly();
			}

			CarMachine_Transporter machine = (CarMachine_Transporter)m_CarMachine;
			machine.SetDollies(dollies.ToArray());
		}

		protected virtual void AddTriggerPoint()
		{
			Transform PhysicCollider = transform.FindChild("PhysicCollider");
			if (PhysicCollider == null)
			{
				Debug.LogError("Physic Collider not found!");
				return;
			}
			Transform Body = PhysicCollider.FindChild("Body");
			if (Body == null)
			{
				Debug.LogError("Body not found!");
				return;
			}
			
			TriggerPoint trigger = Body.gameObject.AddComponent<TriggerPoint>();
			trigger.m_PointType = TriggerPoint.Type.CARGO_TRANSPORTER;
		}
		
		protected virtual void AddDolly()
		{
			GameObject pref = ResourcesManager.GetPrefab(PrefabsType.CARGO_DOLLY);
			GameObject obj = (GameObject)Instantiate(pref);

			CarDolly dolly = obj.AddComponent<CarDolly>();
			dolly.Init();

			dolly.SetDriver(this.transform);
			dolly.SetFrontAnchorPosition(new Vector3(+0.00f,
											0.00f,
											1.00f));
			dolly.SetBackAnchorPosition(new Vector3(+0.00f,
											0.00f,
											-0.65f));

			// connect this obj to the last dolly
			CarDolly lastDolly = dollies[dollies.Count - 1];
			// The tail is read before the new dolly is added, so each dolly links behind the
			// previous one. With the four from MainAwake, the list holds five entries including
			// the car.
			lastDolly.ConnectBackAnchor(dolly.transform);

			dolly.ResetPos();
			dollies.Add(dolly);
		}
		
		public override void DrivingUpdate()
		{
			float drivingVer = InputBase.InputManager.DrivingVertical;
			float drivingHor = InputBase.InputManager.DrivingHorizontal;
			// When reversing, the tail dolly is passed to CarBase, and dollies update from tail to
			// head (indices 4 down to 0 with four dollies). Otherwise they update from head to
			// tail. No driving sounds are played here.
			if (m_CarBase.m_MovingDirection == MoveDirection.BACKWARD)
			{
				m_CarBase.DrivingUpdate(drivingVer, drivingHor, dollies[dollies.Count - 1].transform);
				for (int i = dollies.Count - 1; i >= 0; i--)
				{
					dollies[i].UpdateBackward();
				}
			}
			else
			{
				m_CarBase.DrivingUpdate(drivingVer, drivingHor);
				for (int i = 0; i < dollies.Count; i++)
				{
					dollies[i].UpdateForward();
				}
			}
		}
	}
}
