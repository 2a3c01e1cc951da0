/*
 * A container box that keeps a fixed offset from the "06FD box" child of its catering vehicle.
 * Init records the offset between the two local positions, and each fixed step reapplies it.
 * catering must be assigned before Init.
 */
using UnityEngine;

using Airport2015;
using Airport2015.Gameplay;

namespace Airport2015.Gameplay.AutoParts
{
	public class Container : B2Base
	{
		public Vector3								relativePosition		= new Vector3();
		public Dynamic.Catering catering;
		public Bounds bounds {
			get {
				// World-space axis-aligned bounds of the object's collider, which after Init
				// includes the 1.0 x 0.8 x 3.3 box added there.
				return collider.bounds;
			}
		}
		
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Init()
		{
			visible = true;
			base.Init ();
			AddCollider();
			
			GameObject child = catering.transform.Find("06FD box").gameObject;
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
			
			GameObject child = catering.transform.Find("06FD box").gameObject;
			// Only position is followed; the child's rotation is not copied.
			localPosition = child.transform.localPosition + relativePosition;
		}
		
		private void AddCollider()
		{
			BoxCollider childCollider = gameObject.AddComponent<BoxCollider>();
			childCollider.size = new Vector3(1.0f, 0.8f, 3.3f);
		}
	}
}
