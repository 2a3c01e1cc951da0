/*
 * A cargo item that slides on a vehicle. Init adds a collider and picks a movement rectangle from
 * type. Move integrates a velocity into the local position and clamps it to that rectangle. The
 * rectangle's x range limits local x, and its y range limits local z. The two ready flags report
 * whether the cargo sits at the near or the far z edge.
 */
using UnityEngine;
using System;

using Airport2015;
using Airport2015.Gameplay;

namespace Airport2015.Gameplay.AutoParts
{
	public class Cargo : B2Base
	{
		public enum Type
		{
			None			= -1,
			Small			= 0,
			Large			= 1
		}
		
		public Type									type					= new Type();
		public Rect									boundary				= new Rect();
		
		public Dynamic.Vehicle vehicle;
		public bool isDeliverReady {
			get {
				// Compares with <=, so this is true once the cargo has been clamped to the minimum
				// z edge.
				return localPosition.z <= boundary.yMin;
			}
		}
		
		public bool isReceiveReady {
			get {
				return localPosition.z >= boundary.yMax;
			}
		}
		
		public override void Awake()
		{
			base.Awake();
			// type starts as None. It must be set before Init, because only Small gets the first
			// rectangle and every other value, None included, gets the second.
			type = Type.None;
		}
		
		public override void Init()
		{
			visible = true;
			base.Init ();
			AddCollider();
			
			// Small allows x from -0.2 to 0.2 and z from -0.25 to 0.3. Any other type allows z
			// from -0.1 to 0.15 with the same x range.
			boundary = type == Type.Small ? Rect.MinMaxRect(-0.2f, -0.25f, 0.2f, 0.3f) : Rect.MinMaxRect(-0.2f, -0.1f, 0.2f, 0.15f);
		}
		
		public override void OnDraw()
		{
		}
		
		public override void OnFixedUpdate ()
		{
			if(!isVisible)
				return;
			
			base.OnFixedUpdate();
		}
		
		private void AddCollider()
		{
			BoxCollider childCollider = gameObject.AddComponent<BoxCollider>();
			// Both types use the same center and differ only in length along z.
			childCollider.center = type == Type.Small ? new Vector3(0, 0.34f, 0) : new Vector3(0, 0.34f, 0);
			childCollider.size = type == Type.Small ? new Vector3(0.58f, 0.68f, 0.75f) : new Vector3(0.57f, 0.68f, 1.2f);
		}
		
		public void Move(Vector3 velocity)
		{
			// Local y is never clamped. For example, a Small cargo at z 0 moving at (0,0,-1) with
			// fixedDeltaTime 0.02 reaches -0.02. It is later held at -0.25, where isDeliverReady
			// becomes true.
			localPosition += velocity * Time.fixedDeltaTime;
			localPosition = RestrictLocalPosition(localPosition);
		}
		
		public Vector3 RestrictLocalPosition(Vector3 localPosition)
		{
			localPosition.x = Mathf.Clamp(localPosition.x, boundary.xMin, boundary.xMax);
			localPosition.z = Mathf.Clamp(localPosition.z, boundary.yMin, boundary.yMax);
			
			return localPosition;
		}
	}
}
