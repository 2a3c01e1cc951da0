/*
 * Holds the state of one wheel: its WheelCollider, graphic transforms, drive and steer flags, and
 * skidmark and emission tracking values.
 */
using UnityEngine;

namespace Airport2015.Gameplay.Backup
{
	public class Wheel
	{
		public WheelCollider collider;

		public Transform wheelGraphic;
        public Transform tireGraphic;

		public bool driveWheel, steerWheel;

		/// <summary>
		/// Starts at -1 before any skidmark is recorded.
		/// </summary>
		public int	   lastSkidmark      = -1;
		public Vector3 lastEmitPosition  = Vector3.zero;
		public float   lastEmitTime      = Time.time;
		public Vector3 wheelVelo         = Vector3.zero;
		public Vector3 groundSpeed       = Vector3.zero;
	}
}
