/*
 * A platform that keeps a fixed offset from the "03CL line02" child of its cargoLoader. Init
 * records the offset between the two local positions, and each fixed step reapplies it so the
 * platform follows that child's movement. cargoLoader must be assigned before Init.
 */
using UnityEngine;

using Airport2015;
using Airport2015.Gameplay;

namespace Airport2015.Gameplay.AutoParts
{
	public class CargoPlatform : B2Base
	{
		public Vector3								relativePosition		= new Vector3();
		public Cargo								cargo					= null;
		public Dynamic.CargoLoader cargoLoader;
		
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Init()
		{
			visible = true;
			base.Init ();
			
			AddCollider();
			
			GameObject child = cargoLoader.transform.Find("03CL line02").gameObject;
			// The offset is captured only once, so later changes to the platform's own local
			// position are overwritten on the next fixed step.
			relativePosition = localPosition - child.transform.localPosition;
		}
		
		public override void OnDraw()
		{
		}
		
		public override void OnFixedUpdate()
		{
			if(!isVisible)
				return;
			
			base.OnFixedUpdate();
			
			GameObject child = cargoLoader.transform.Find("03CL line02").gameObject;
			// Only position is followed; the child's rotation is not copied.
			localPosition = child.transform.localPosition + relativePosition;
		}
		
		private void AddCollider()
		{
			BoxCollider childCollider = gameObject.AddComponent<BoxCollider>();
			// A thin 1.0 x 0.1 x 1.6 slab at the collider's default center.
			childCollider.size = new Vector3(1.0f, 0.1f, 1.6f);
		}
	}
}
