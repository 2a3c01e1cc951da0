/*
 * Sets up a passenger-stair vehicle. MainAwake tags the car type once and then defers to the base
 * setup. The physic-collider hook adds two box colliders for the stair and a STAIR trigger point
 * on the body. The minigame setup builds the same Minigame, FixCam, SkinPos and Trigger nodes as
 * other vehicles, but with zero camera and skin offsets.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarAwakeStair : CarAwake
	{
		public override void MainAwake ()
		{
			// Once inited, a repeat call does nothing.
			if (inited) {
				return;
			}
			
			m_CarType = CarType.PASSENGER_STAIR;
			
			base.MainAwake ();
		}

		private void SetupMinigame()
		{
			Vector3 parentPos = new Vector3 (0.0f, 0.0f, -1.4f);
			Vector3 parentEuler = new Vector3 (0.0f, 0.0f, 0.0f);
			
			Vector3 camPos = new Vector3 (0.0f, 0.0f, 0.0f);
			Vector3 camEuler = new Vector3 (0.0f, 0.0f, 0.0f);
			
			Vector3 skinPos = new Vector3 (0.0f, 0.0f, 0.0f);
			
			Transform miniTrm = AddChild ("Minigame", transform, parentPos, parentEuler);
			AddChild ("FixCam", miniTrm, camPos, camEuler);
			AddChild ("SkinPos", miniTrm, skinPos);

			Transform triggerTrm = AddChild ("Trigger", miniTrm, Vector3.zero, Vector3.zero, Vector3.one * 0.5f);
			Collider col = triggerTrm.gameObject.AddComponent<BoxCollider> ();
			col.isTrigger = true;
		}

		protected override void FindPhysicCollider ()
		{
			base.FindPhysicCollider ();

			// stair A
			Vector3 boxPos = new Vector3 (0f, 1f, -0.3f);
			// 324 degrees about x tilts StairA by 36 degrees, while StairB below is left level.
			Vector3 boxEuler = new Vector3 (324f, 0f, 0f);
			Vector3 boxSize = new Vector3 (0.7f, 0.5f, 1.6f);

			Transform boxTrm = AddChild ("StairA", m_PhysicCollider, boxPos, boxEuler, boxSize);
			boxTrm.gameObject.AddComponent<BoxCollider> ();

			// stair B
			boxPos = new Vector3 (0f, 1.35f, 0.75f);
			boxEuler = new Vector3 (0f, 0f, 0f);
			boxSize = new Vector3 (0.7f, 0.7f, 1.1f);
			
			boxTrm = AddChild ("StairB", m_PhysicCollider, boxPos, boxEuler, boxSize);
			boxTrm.gameObject.AddComponent<BoxCollider> ();

			// add trigerrPoint
			TriggerPoint triggerPoint = m_Body.gameObject.AddComponent<TriggerPoint> ();
			triggerPoint.m_PointType = TriggerPoint.Type.STAIR;
		}
	}
}
