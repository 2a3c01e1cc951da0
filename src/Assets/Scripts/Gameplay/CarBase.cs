/*
 * Runs a simple arcade car from outside input. Each DrivingUpdate takes vertical and horizontal
 * input and then, in a fixed order, steers the front wheels, runs a direction and gear state
 * machine, changes speed, turns the car, moves it and spins the wheels. Speed stays non-negative:
 * the direction field gives the sign, and the gear picks the speed cap from m_MaxSpeed. Init must
 * run before driving, so that wheels, camera points, speed limits and the flash light are found as
 * child nodes by name. Collisions with other cars set per-direction locks that stop acceleration
 * toward the obstacle until any collision exit clears them.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarBase : MonoBehaviour
	{
		/// <summary>
		/// Acceleration multiplies the gear's speed cap by this value; 1 leaves the cap unchanged.
		/// </summary>
		public float m_ReduceForceRatio = 1f;
		public CarType m_CarType;
		public MoveDirection m_MovingDirection;
		public Gear m_Gear;
		public EngineType m_EngineType;

		public float m_Acceleration;
		public float m_Deceleration;
		public float m_BreakDeceleration;
		public float m_Speed;
		/// <summary>
		/// Acceleration indexes this array by the integer value of m_Gear, while MaxSpeed always
		/// reports index 1.
		/// </summary>
		public float[] m_MaxSpeed;
		public float m_InputVertical;
		public float m_InputHorizontal;
		public float m_DefaultMaxWheelAngle;
		public float m_MaxWheelAngle;

		public bool m_IsBreaking;
		public bool m_CollisionLock_Forward;
		public bool m_CollisionLock_Backward;

		public Transform[] m_Wheels;
		public Transform[] m_FrontWheels;
		public Transform[] m_RearWheels;

		public Transform m_LookAtPoint;
		public Transform m_FirstPersonCam;
		public Transform m_PhysicCollider;
		public Transform m_FlashLight;
		
		public Vector3 m_PrevPos;
		/// <summary>
		/// This is the distance the car's origin moved during the last pivot turn; UpdatePosition
		/// subtracts it from m_Speed.
		/// </summary>
		public float m_MoveReduce;

		/// <summary>
		/// Holds the world positions of m_Wheels from the previous update, in the same length and
		/// order, so that each wheel's rolled distance can be measured.
		/// </summary>
		private Vector3[] m_PrevWheelsPos;

		public float Speed
		{
			get {
				return m_Speed;
			}
		}

		public float MaxSpeed
		{
			get {
				return m_MaxSpeed[1];
			}
		}

		private static float[] m_DefaultMaxSpeed
		{
			// The getter builds a new array on every read, so each car gets its own copy in
			// InitMaxSpeed.
			get { float[] speed = { 0, 12.5f, 7.5f }; return speed; }
		}
		
		public virtual void Init ()
		{
			InitWheels ();
			InitCam ();
			InitMaxSpeed ();
			InitFlash ();
		}

		protected virtual void InitMaxSpeed ()
		{
			m_MaxSpeed = m_DefaultMaxSpeed;
			m_MaxWheelAngle = 35f;
			m_DefaultMaxWheelAngle = 35f;
			// With these values, going from rest to 12.5 takes 500 accelerating calls; coasting
			// loses 0.05 per call and braking loses 0.1.
			m_Acceleration = 0.025f;
			m_Deceleration = 0.05f;
			m_BreakDeceleration = 0.1f;
		}

		public void UnfreezeWheelAngle()
		{
			m_MaxWheelAngle = m_DefaultMaxWheelAngle;
		}
		
		public void FreezeWheelAngle()
		{
			// A zero angle straightens the front wheels in WheelsRotating and makes every turn in
			// UpdateRotation zero, so steering input has no effect until UnfreezeWheelAngle runs.
			m_MaxWheelAngle = 0;
		}

		protected void InitCam ()
		{
			m_PhysicCollider = transform.Find ("PhysicCollider");

			if (m_FirstPersonCam == null) {
				m_FirstPersonCam = transform.Find("FPCam");
			}
			
			// LookAt is found by name or else built from the body collider; building it needs
			// m_PhysicCollider, which is why that is looked up first.
			if (m_LookAtPoint == null) {
				m_LookAtPoint = transform.Find("LookAt");
				
				// Create LookAt
				if (m_LookAtPoint == null) {
					CreateLookAt();
				}
			}
		}

		private void FindPhysicCollider ()
		{
			Transform trm = transform.FindChild ("PhysicCollider");

			if (!trm) {
				return;
			}

			m_PhysicCollider = trm;
		}

		private Transform[] GetWheels (Transform trm)
		{
			// Every direct child of the group counts as a wheel; a missing group gives an empty
			// array rather than null.
			if (trm) {
				Transform[] wheels = new Transform[trm.childCount];
				for (int i = 0; i < trm.childCount; i++) {
					wheels [i] = trm.GetChild (i);
				}
				return wheels;
			} else {
				return new Transform[0];
			}
		}

		private void FindWheels ()
		{
			m_FrontWheels = GetWheels (transform.FindChild("WheelFront"));
			m_RearWheels = GetWheels (transform.FindChild ("WheelRear"));
		}

		private void InitFlash ()
		{
			m_FlashLight = transform.Find ("FlashLight");
		}

		private void CreateLookAt () {
			if( m_PhysicCollider == null ) return;
			
			Transform bodyCol = m_PhysicCollider.Find("Body");
			
			if( bodyCol == null ) return;
			
			BoxCollider body = (BoxCollider)bodyCol.collider;
			
			if( body == null ) return;
			
			Vector3 pos = body.center;
			
			GameObject lookAt = new GameObject("LookAt");
			
			// The look-at point is the box collider's centre converted to world space and then
			// parented to the car.
			lookAt.transform.position = bodyCol.TransformPoint(pos);
			lookAt.transform.parent = transform;
			m_LookAtPoint = lookAt.transform;
		}

		private bool HasWheels()
		{
			// Returns false when neither array has entries; InitWheels then searches the
			// WheelFront and WheelRear groups.
			if ((m_FrontWheels == null && m_RearWheels == null)) {
				return false;
			}
			else {
				if (m_FrontWheels.Length == 0 && m_RearWheels.Length == 0) {
					return false;
				}
				return true;
			}
		}


		public void InitWheels ()
		{
			// JET_BIRGE vehicles skip all wheel setup, which leaves m_Wheels null, so rolling and
			// saving do nothing.
			if (m_CarType != CarType.JET_BIRGE) {
				if (!HasWheels ()) {
					FindWheels ();
				
					if (!HasWheels ()) {
						Debug.LogWarning (gameObject.name + " missing wheels");
						return;
					}
				}
			
				// Front wheels come first and rear wheels follow, so a rear wheel's index is
				// shifted by the front count.
				m_Wheels = new Transform[m_FrontWheels.Length + m_RearWheels.Length];
				
				for (int i = 0; i< m_FrontWheels.Length; i++) {
					m_Wheels [i] = m_FrontWheels [i];
				}
				
				for (int i = 0; i< m_RearWheels.Length; i++) {
					m_Wheels [i + m_FrontWheels.Length] = m_RearWheels [i];
				}
				
				m_PrevWheelsPos = new Vector3[m_Wheels.Length];
				
				// Seeding the previous positions here keeps the first roll from being measured
				// against zero vectors.
				SaveWheelPosition();
			}
		}

		public virtual void DrivingUpdate (float v, float h, Transform trm = null)
		{
			if (trm == null) {
				// Without an explicit target, the car's root transform is the one turned and
				// moved.
				trm = transform.root;
			}

			m_InputVertical = v;
			m_InputHorizontal = h;

			// Front wheels are steered first because UpdateRotation reads their world yaw.
			WheelsRotating ();

			UpdateDirection ();
			UpdateSpeed ();

			// Rotation runs before position because it sets m_MoveReduce, which UpdatePosition
			// then uses.
			UpdateRotation (trm);
			UpdatePosition (trm);

			// Rolling compares against positions saved on the previous update, so the save must
			// come after it.
			WheelsRolling ();
			SaveWheelPosition ();
			
			m_PrevPos = transform.position;
		}

		protected virtual void ResetSpeed ()
		{
			m_Speed = 0f;
			rigidbody.velocity = Vector3.zero;
		}
		
		public virtual void UpdateRotation (Transform trm)
		{
			// A car without front wheels, or one moved through another transform, just yaws trm in
			// proportion to steering and speed.
			if (m_FrontWheels == null || m_FrontWheels.Length <= 0 || trm != transform) {
				
				float wanted = m_MaxWheelAngle * m_InputHorizontal * (int)m_MovingDirection;
				trm.Rotate (0, wanted * m_Speed * Time.deltaTime * 0.5f, 0);
				m_MoveReduce = 0f;
				return;
			}
			
			Vector3 front0Look = myMaths.GetLook (m_FrontWheels [0].eulerAngles.y);
			Vector3 dir = m_Speed * (int)m_MovingDirection * Time.deltaTime * front0Look;
			Vector3 next0Pos = m_FrontWheels [0].position + dir;
			
			int checkDir = m_InputHorizontal > 0 ? 1 : m_InputHorizontal < 0 ? -1 : 0;
			
			Vector3 myLook = myMaths.GetLook (transform.eulerAngles.y) * (int)m_MovingDirection;
			// next0Pos minus the wheel position is dir itself, so this is the front wheel's
			// heading scaled by the direction; its angle from the car's heading is then signed by
			// the steering input.
			Vector3 nextDirection = Vector3.Normalize (next0Pos - m_FrontWheels [0].position);
			float angle = Vector3.Angle (myLook, nextDirection) * checkDir * (int)m_MovingDirection;
			
			if (angle == 0) {
				return;
			}

			Vector3 prevPos = transform.position;
			
			Vector3 centerPos = transform.position;
			
			// The pivot is the midpoint of the first two rear wheels; with fewer than two, the car
			// turns about its own origin.
			if (m_RearWheels != null && m_RearWheels.Length >= 2) {
				centerPos = transform.TransformPoint ((m_RearWheels [0].localPosition + m_RearWheels [1].localPosition) * 0.5f);
			}

			Vector3 localUp = transform.TransformDirection (Vector3.up);
			// Example: a 35-degree wheel angle at speed 10 with deltaTime 0.02 turns the car 35 *
			// 10 * 0.5 * 0.02 = 3.5 degrees about the pivot.
			transform.RotateAround (centerPos, localUp, angle * m_Speed * 0.5f * Time.deltaTime);
			
			m_MoveReduce = Vector3.Distance(transform.position, prevPos);

		}

		public virtual void UpdatePosition (Transform trm)
		{
			Vector3 look = myMaths.GetLook (trm.eulerAngles.y);
			Vector3 movePos = (m_Speed - m_MoveReduce) * (int)m_MovingDirection * Time.deltaTime * look;
			trm.position += movePos;
		}
		
		protected virtual void UpdateSpeed ()
		{
			// Input in the travel direction accelerates unless a collision lock blocks it; any
			// other nonzero input, including pushing into a lock, brakes; no input coasts. A
			// STOPPED car's speed is left unchanged.
			switch (m_MovingDirection) {
			case MoveDirection.BACKWARD:
				
				if (m_InputVertical < 0 && !m_CollisionLock_Backward) {
					Acceleration ();
				} else if (m_InputVertical != 0) {
					Deceleration (true);
				} else {
					Deceleration ();
				}
				
				break;

			case MoveDirection.FORWARD:
				
				if (m_InputVertical > 0 && !m_CollisionLock_Forward) {
					Acceleration ();
				} else if (m_InputVertical != 0) {
					Deceleration (true);
				} else {
					Deceleration ();
				}
				
				break;
			}
		}

		protected virtual void UpdateDirection ()
		{
			// A STOPPED car leaves that state only on nonzero vertical input, and a moving car
			// returns to STOPPED and gear P once speed reaches zero, so reversing needs a full
			// stop first.
			switch (m_MovingDirection) {
			case MoveDirection.STOPPED:
				
				if (m_InputVertical != 0) {
					if (m_InputVertical > 0) {
						m_MovingDirection = MoveDirection.FORWARD;
						ChangeGear (Gear.D1);
					} else if (m_InputVertical < 0) {
						m_MovingDirection = MoveDirection.BACKWARD;
						ChangeGear (Gear.R);
					}
				}
				
				break;
				
			case MoveDirection.BACKWARD:
			case MoveDirection.FORWARD:
				
				if (m_Speed <= 0) {
					m_MovingDirection = MoveDirection.STOPPED;
					ChangeGear (Gear.P);
				}
				
				break;
			}
		}

		public virtual void SaveWheelPosition ()
		{
			if (m_Wheels == null) {
				return;
			}
			
			for (int i = 0; i < m_Wheels.Length; i++) {
				m_PrevWheelsPos [i] = m_Wheels [i].position;
			}
		}
		
		public virtual void WheelsRolling ()
		{
			if (m_Wheels == null) {
				return;
			}
			
			for (int i = 0; i < m_Wheels.Length; i++) {
				Transform wheel = m_Wheels [i];
				Transform me = wheel.GetChild(0);

				// On a B747, each child of a front wheel's first child is spun using that wheel's
				// movement.
				if (m_CarType == CarType.B747 && IsFrontWheel(wheel)) {
					Transform[] mes = myMaths.GetChilds(me);

					for (int j = 0; j < mes.Length; j++) {
						WheelRoll(i, mes[j]);
					}

				} else {
					WheelRoll(i, me);
				}
			}
		}

		protected virtual void WheelRoll (int motherIdx, Transform me)
		{
			if (m_Wheels == null) {
				return;
			}
			
			int direction = 1;
			
			// detect backward
			Vector3 look = myMaths.GetLook (m_Wheels [motherIdx].eulerAngles.y);
			Vector3 wheelVector = Vector3.Normalize (m_Wheels [motherIdx].position - m_PrevWheelsPos [motherIdx]);
			float dist = Vector3.Distance (m_Wheels [motherIdx].position, m_PrevWheelsPos [motherIdx]);
			
			if (dist <= 0) {
				return;
			}
			
			float angle = Vector3.Angle (look, wheelVector);
			
			// Movement more than 90 degrees away from the wheel's heading means the wheel is
			// rolling backward.
			if (angle > 90f) {
				direction = -1;
			}
			
			MeshFilter mesh = me.GetComponent<MeshFilter> ();
			
			if (mesh == null) {
				mesh = me.GetComponentInChildren<MeshFilter> ();
			}
			
			if (mesh == null) {
				return;
			}
			
			Mesh wheelMesh = mesh.mesh;
			
			Vector3 meshMin = wheelMesh.bounds.min;
			Vector3 meshMax = wheelMesh.bounds.max;
			
			// The diameter is the mesh's z extent times the car transform's z scale. Example: a
			// diameter of 1 gives a circumference of 3.14, so moving 0.2 is 0.064 turns, which the
			// 0.5 factor turns into about 11.5 degrees.
			float localWheelDiameter = (meshMax.z - meshMin.z) * Mathf.Abs (transform.localScale.z);
			float localWheelCirc = localWheelDiameter * Mathf.PI;
			float oneRound = dist / localWheelCirc;
			float rotationAngle = oneRound * 360 * 0.5f;
			
			me.Rotate (rotationAngle * direction, 0, 0);
		}

		public virtual void WheelsRotating ()
		{
			if (m_FrontWheels == null) {
				return;
			}
			
			for (int i = 0; i < m_FrontWheels.Length; i++) {
				// The steer angle is set outright from input on every update; for example, input
				// 0.5 with a 35-degree limit gives 17.5 degrees of yaw.
				m_FrontWheels [i].localEulerAngles = new Vector3 (0, m_MaxWheelAngle * m_InputHorizontal, 0);
			}
		}
		
		public virtual Transform GetLookAt ()
		{
			return m_LookAtPoint;
		}

		void OnCollisionEnter (Collision collision)
		{
			// Contacts with the car's own parts and with terrain are ignored entirely, so they
			// neither zero the speed nor set locks.
			if (collision.transform.root == transform) {
				return;
			}

			if (collision.transform.GetComponent<Terrain> () != null) {
				return;
			}

			if (collision.transform.root.GetComponent<CarBase> ()) {
				Vector3 normal = Vector3.Normalize (collision.contacts [0].point - transform.position);
				Vector3 look = myMaths.GetLook (transform.eulerAngles.y) * (int)m_MovingDirection;								
				float angle = Vector3.Angle (normal, look);
				
				// The contact lies ahead in the direction of travel when it is under 90 degrees
				// from the heading; only then is that direction locked.
				if (angle < 90f) {
					if (m_MovingDirection == MoveDirection.FORWARD) {
						m_CollisionLock_Forward = true;
					} else if (m_MovingDirection == MoveDirection.BACKWARD) {
						m_CollisionLock_Backward = true;
					}
				}
			}
			
			// Any other collision, whether with a car or not, stops the car.
			m_Speed = 0f;
		}
		
		void OnCollisionExit (Collision collision)
		{
			// Any exit clears both locks, even while another contact is still touching.
			m_CollisionLock_Forward = false;
			m_CollisionLock_Backward = false;
		}

		protected virtual void ChangeGear (Gear gear)
		{
			m_Gear = gear;
		}
		
		protected virtual void Acceleration ()
		{
			m_Speed += m_Acceleration;
			m_Speed = Mathf.Min (m_Speed, m_MaxSpeed [(int)m_Gear] * m_ReduceForceRatio);
		}
		
		protected virtual void Deceleration (bool isBreak = false)
		{
			if (isBreak) {
				m_Speed -= m_BreakDeceleration;
			} else {
				m_Speed -= m_Deceleration;
			}
			
			// Speed never drops below zero, and UpdateDirection then switches to STOPPED.
			m_Speed = Mathf.Max (m_Speed, 0f);
		}

		protected virtual bool IsFrontWheel (Transform trm)
		{
			if (m_FrontWheels == null) {
				return false;
			}

			for (int i = 0; i < m_FrontWheels.Length; i++) {
				if (m_FrontWheels [i] == trm) {
					return true;
				}
			}

			return false;
		}
	}
}
