/*
 * Electric version of the dolly-towing transporter. MainAwake makes the car itself dolly 0 with an
 * electric dolly component, then adds a drop-off point and a body trigger. It chains one electric
 * dolly from a prefab behind the car and hands the list to the electric machine. Freeze and
 * Unfreeze apply the same constraints to the car and to every dolly in the chain.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015.Gameplay
{
	public class CarDriver_EleTransporter : CarDriver_Transporter
	{
		public Transform dropOff
		{
			// Looked up by name on every access. The point exists once AddDropOff has run in
			// MainAwake; if it is missing, the property logs a message and returns null.
			get
			{
				Transform dropOff = transform.FindChild("DropOff");
				if (dropOff == null)
				{
					Debug.Log("Drop Off Point is not existed!");
					return null;
				}
				return dropOff;
			}
		}
		public override void MainAwake()
		{
			// configure dolly 0
			dolly = gameObject.AddComponent<CarEleDolly>();
			dolly.AddAnchors();
			// The car's own back anchor sits 0.40 behind its origin, and the first towed dolly
			// hooks on there.
			dolly.SetBackAnchorPosition(new Vector3(+0.00f,
											0.00f,
											-0.40f));
			dollies = new List<CarDolly>();
			dollies.Add(dolly);

			AddDropOff();

			// add trigger
			AddTriggerPoint();

			// add dollies
			AddDollies(1);
		}

		private void AddDropOff()
		{
			GameObject dropOff = new GameObject();
			dropOff.name = "DropOff";
			dropOff.transform.parent = transform;
			// The point sits one unit to the car's left (-X) and 0.65 up, turned 45 degrees about
			// Y.
			dropOff.transform.localPosition = new Vector3(-1.00f, 0.65f, 0f);
			dropOff.transform.localEulerAngles = new Vector3(0, 45, 0);
		}

		protected override void AddTriggerPoint()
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
			trigger.m_PointType = TriggerPoint.Type.ELECTRICITY_TRANSPORTER;
		}
		
		protected override void AddDollies(int length)
		{
			for (int i = 0; i < length; i++)
			{
				AddDolly();
			}

			// The cast requires the car's machine to be a CarMachine_EleTransporter. Unlike the
			// base transporter, this hands over the list itself rather than an array copy.
			CarMachine_EleTransporter machine = (CarMachine_EleTransporter)m_CarMachine;
			machine.SetDollies(dollies);
		}
		
		protected override void AddDolly()
		{
			GameObject pref = ResourcesManager.GetPrefab(PrefabsType.ELECTRICITY_DOLLY);
			GameObject obj = (GameObject)Instantiate(pref);

			CarDolly dolly = obj.AddComponent<CarEleDolly>();
			dolly.Init();

			dolly.SetDriver(this.transform);
			dolly.SetFrontAnchorPosition(new Vector3(+0.00f,
											0.00f,
											1.00f));
			dolly.SetBackAnchorPosition(new Vector3(+0.00f,
											0.00f,
											-0.65f));

			// add rigidbody
			obj.AddComponent<Rigidbody>();
			// Electric dollies get their own rigidbody with height and tipping locked, matching
			// Unfreeze.
			obj.rigidbody.constraints = RigidbodyConstraints.FreezePositionY |
										RigidbodyConstraints.FreezeRotationX |
										RigidbodyConstraints.FreezeRotationZ;

			// connect this obj to the last dolly
			CarDolly lastDolly = dollies[dollies.Count - 1];
			// The tail is read before the new dolly is added, so each dolly hooks onto the
			// previous last one, and ResetPos runs after the link exists.
			lastDolly.ConnectBackAnchor(dolly.transform);

			dolly.ResetPos();
			dollies.Add(dolly);
		}
		
		public override void Freeze()
		{
			this.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			// dollies[0] is the car's own dolly component, so the car's rigidbody gets the same
			// value twice.
			foreach (CarDolly dolly in dollies)
			{
				dolly.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			}
		}
		
		public override void Unfreeze()
		{
			this.rigidbody.constraints = RigidbodyConstraints.FreezePositionY |
										RigidbodyConstraints.FreezeRotationX |
										RigidbodyConstraints.FreezeRotationZ;
			foreach (CarDolly dolly in dollies)
			{
				dolly.rigidbody.constraints = RigidbodyConstraints.FreezePositionY |
										RigidbodyConstraints.FreezeRotationX |
										RigidbodyConstraints.FreezeRotationZ;
			}
		}
	}
}
