/*
 * Turns a cargo-loader model into a drivable car by rebuilding its imported hierarchy under the
 * "03CL" node before the base setup runs. The lamp and the six wheel nodes are moved to sit
 * directly under the car, the four extra front wheels are renamed as rear wheels, and empty marker
 * nodes are created for cargo and for a minigame camera. Both MainAwake and Init do this rebuild
 * first and then hand over to the base class. The physic-collider hook adds a driver box and a
 * LOADER trigger point.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarAwakeLoader : CarAwake
	{
		public override void MainAwake ()
		{
			// Once inited, a second call returns before the hierarchy is rebuilt or the base setup
			// repeats.
			if (inited) {
				return;
			}

			m_CarType = CarType.CARGO_LOADER;

			InitTransform ();

			base.MainAwake ();
		}

		public override void Init ()
		{
			InitTransform ();

			base.Init ();
		}

		private void InitTransform()
		{
			// Every Find below expects its child under "03CL"; if "03CL" is absent, root is null
			// and the Find calls on it throw.
			Transform root = transform.Find ("03CL");
			
			Transform lamp = root.Find ("carLamp");
			
			Transform wheelFL = root.Find ("wheelFL");
			Transform wheelFL1 = root.Find ("wheelFL1");
			Transform wheelFL2 = root.Find ("wheelFL2");
			
			Transform wheelFR = root.Find ("wheelFR");
			Transform wheelFR1 = root.Find ("wheelFR1");
			Transform wheelFR2 = root.Find ("wheelFR2");
			
			Transform platform = root.Find ("03CL line02");
			
			// set parent
			SetParent (lamp, wheelFL, wheelFL1, wheelFL2, wheelFR, wheelFR1, wheelFR2);
			
			//change name front to rear
			ChangeWheelName (wheelFL1, wheelFL2, wheelFR1, wheelFR2);
			
			SetupPlatform (platform);

			SetupMinigame();
		}
		
		private void SetParent(params Transform[] args)
		{
			for (int i = 0; i < args.Length; i++) {
				// Reparenting lifts each node out of the model group so that it sits directly
				// under the car.
				args[i].parent = this.transform;
			}
		}
		
		//change name front to rear
		private void ChangeWheelName(params Transform[] args)
		{
			for (int i = 0; i < args.Length; i++) {
				// Only the first 'F' is swapped, so "wheelFL1" becomes "wheelRL1"; a name without
				// an 'F' gives -1, and Substring throws.
				int idx = args [i].name.IndexOf ('F');
				string prefix = args[i].name.Substring (0, idx);
				string postfix = args[i].name.Substring (idx + 1);
				args[i].name = prefix + "R" + postfix;
			}
		}

		private void SetupPlatform(Transform platform)
		{
			Vector3 platformPos = new Vector3(2.221204E-07f, -1.284644E-07f, 0.07763693f);
			Vector3 platformEuler = new Vector3(90.00f, 0.00f, 0.00f); 
			Vector3 onBoardPointPos = new Vector3(0f, 0f, 0.25f);
			
			// OnBoardPoint sits 0.25 along z inside CargoParent, and CargoParent is turned 90
			// degrees about x under the platform.
			Transform cargoParentTrm = AddChild("CargoParent", platform, platformPos, platformEuler);
			AddChild("OnBoardPoint", cargoParentTrm, onBoardPointPos);
		}

		private void SetupMinigame()
		{
			Vector3 parentPos = new Vector3(0.0f	, 0.2403212f, -1.651361f);
			Vector3 parentEuler = new Vector3(0.0f, 90.0f, 0.0f); 
			
			Vector3 camPos = new Vector3(1.891044f, 2.092959f, -3.418702f);
			Vector3 camEuler = new Vector3(23.92777f, 323.8353f, 359.998f); 
			
			Vector3 skinPos = new Vector3(0.3804541f, -0.2294092f, 0.004027412f);
			
			Transform miniTrm = AddChild("Minigame", transform, parentPos, parentEuler);
			AddChild("FixCam", miniTrm, camPos, camEuler);
			AddChild("SkinPos", miniTrm, skinPos);

			Transform triggerTrm = AddChild ("Trigger", miniTrm, Vector3.zero, Vector3.zero, Vector3.one * 0.5f);
			Collider col = triggerTrm.gameObject.AddComponent<BoxCollider> ();
			// As a trigger, the box reports overlaps without blocking bodies.
			col.isTrigger = true;
		}

		protected override void FindPhysicCollider ()
		{
			base.FindPhysicCollider ();

			Vector3 driverPos = new Vector3 (0.6999361f, 0.629387f, 0.9500504f);
			Vector3 driverSize = new Vector3 (0.3784884f, 1.266555f, 0.8978035f);

			// m_PhysicCollider is read only after the base call has run.
			Transform driverTrm = AddChild ("Driver", m_PhysicCollider, driverPos, Vector3.zero, driverSize);
			driverTrm.gameObject.AddComponent<BoxCollider> ();

			TriggerPoint triggerPoint = m_Body.gameObject.AddComponent<TriggerPoint> ();
			triggerPoint.m_PointType = TriggerPoint.Type.LOADER;
		}
	}
}
