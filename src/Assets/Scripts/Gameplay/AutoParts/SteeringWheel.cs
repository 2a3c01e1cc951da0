/*
 * Turns the wheel mesh to match the driver's steering. Each fixed step resets the local rotation
 * captured at Init and then rotates about local y by steer times 450 degrees. For example, a steer
 * of 0.5 gives 225 degrees.
 */
using UnityEngine;

using Airport2015;
using Airport2015.Gameplay;

namespace Airport2015.Gameplay.AutoParts
{
	public class SteeringWheel : B2Base
	{
		private Vector3									originalRotation		= new Vector3();
		public Dynamic.Vehicle vehicle;
		
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Init()
		{
			base.Init ();
			originalRotation = localRotation;
			visible = true;
		}
		
		public override void OnDraw()
		{
		}
		
		public override void OnFixedUpdate ()
		{
			base.OnFixedUpdate();
			
			if(!isVisible)
				return;
			
			// Restoring the original rotation first keeps the turn from adding up over successive
			// steps.
			localRotation = originalRotation;
			transform.Rotate(new Vector3(0, vehicle.driver.steer * 450, 0), Space.Self);
		}
		
		public override void OnUpdate ()
		{
			base.OnUpdate();
			
			if(!isVisible)
				return;
		}
	}
}
