/*
 * A cart belonging to a Catering vehicle. It adds a trigger box collider in Init, exposes the
 * catering vehicle's container, and moves within a fixed local range.
 */
using UnityEngine;

using Airport2015;
using Airport2015.Gameplay;

namespace Airport2015.Gameplay.AutoParts
{
	public class Cart : B2Base
	{
		public Dynamic.Catering catering;
		public Container container {
			get {
				return catering.container;
			}
		}
		
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Init()
		{
			visible = true;
			base.Init();
			AddCollider();
		}
		
		public void AddCollider()
		{
			// As a trigger, this collider reports overlaps without pushing other bodies.
			BoxCollider childCollider = gameObject.AddComponent<BoxCollider>();			
			childCollider.isTrigger = true;
		}
		
		public void Move(Vector3 _velocity)
		{
			// The displacement is applied in world space and then clamped in the parent's local
			// space: local x stays within ±0.2 and local z within ±1.4. For example, a step that
			// leaves local z at 1.5 is pulled back to 1.4.
			position += _velocity * Time.fixedDeltaTime;
			localPosition = RestrictLocalPosition(localPosition);
		}
		
		public Vector3 RestrictLocalPosition(Vector3  _localPosition)
		{
			_localPosition.x = Mathf.Clamp(_localPosition.x, -0.2f, 0.2f);
			_localPosition.z = Mathf.Clamp(_localPosition.z, -1.4f, 1.4f);
			
			return _localPosition;
		}
	}
}
