/*
 * Drives the main camera around a followed object or a fixed pose. Right-mouse or touch drags and
 * the camera keys change yaw and pitch, and zooming past the distance limits switches between
 * Normal and FirstPerson mode. Each trace places the camera on a sphere around the target at the
 * current yaw, pitch and distance, pulls it in front of colliders, and eases it toward that spot.
 * Normal and Fixed modes trace in the fixed step; FirstPerson traces every frame.
 */
namespace Airport2015.Gameplay.Capture
{
	using UnityEngine;

	using Airport2015.Gameplay.Tutorial;

	public class B2Camera : B2Base
	{
		public enum Mode
		{
			None = 0,
			Normal,
			FirstPerson,
			Fixed
		}

		public enum Status
		{
			None = 0,
			Up,
			Down,
			Drag
		}

		/// <summary>
		/// Created lazily by Global; other code reaches the camera through that property.
		/// </summary>
		private static B2Camera g_Camera;

		private Mode _mode;
		/// <summary>
		/// Pointer state machine: Up waits for a press, Down waits for movement or release, Drag
		/// turns the camera until release.
		/// </summary>
		public Status status;

		public GameObject target;
		public B2Transform targetTransform;

		public Vector3 targetRotation;

		public B2Range distanceRange;
		private float _distance;

		public float speed;
		public B2Range yawRange;

		public float yawSpeed;
		public float yaw;

		public B2Range pitchRange;
		public float pitch;

		public bool isObstacleAvoidance;
		public bool isTweening;

		public RelativeDirection direction;

		private bool _isDofEnabled;
		public DepthOfFieldScatter depthOfFieldScatter;

		/// <summary>
		/// Touch whose press moved the state to Down; OnDown and OnDrag follow only this finger.
		/// </summary>
		public int fingerId;
		public Vector2 lastInputPosition;

		/// <summary>
		/// The first access adds the component to Camera.main's GameObject and runs Init, so
		/// Camera.main must exist at that point.
		/// </summary>
		public static B2Camera Global
		{
			get
			{
				if (g_Camera == null)
				{
	                var gameObject = Camera.main.gameObject;
					g_Camera = gameObject.AddComponent<B2Camera>();
					g_Camera.Init();
				}

				return g_Camera;
			}
		}

		public Mode mode
		{
			get
			{
				return _mode;
			}

			set
			{
				// The backing field is set before the presets run, so the distance setter below
				// clamps against the new mode.
				_mode = value;

				// None only stores the value. Fixed has zero ranges and zero distance, so the
				// camera sits exactly on the target pose.
				switch (mode)
				{
					case Mode.Normal:
	                    // yaw
	                    yawRange = new B2Range(float.NaN, float.NaN);
	                    yaw = 0;

	                    // pitch
	                    pitchRange = new B2Range(10, 80);
	                    pitch = 25;

	                    // distance
	                    distanceRange = new B2Range(1.5f, 10);
	                    distance = 5;

	                    // direction
	                    direction = RelativeDirection.Forward;

	                    isDofEnabled = true;
						break;

					case Mode.FirstPerson:
	                    // yaw
	                    yawRange = new B2Range(-45, 45);
	                    yaw = 0;

	                    // pitch
	                    pitchRange = new B2Range(-45, 45);
	                    pitch = 0;

	                    // distance
						distanceRange = new B2Range(0, 0);
						distance = 0;

	                    // direction
	                    direction = RelativeDirection.Forward;

	                    isDofEnabled = false;
						break;

					case Mode.Fixed:
	                    // yaw
	                    yawRange = new B2Range(0, 0);
	                    yaw = 0;

	                    // pitch
	                    pitchRange = new B2Range(0, 0);
	                    pitch = 0;

	                    // distance
						distanceRange = new B2Range(0, 0);
						distance = 0;

	                    // direction
	                    direction = RelativeDirection.Forward;

	                    isDofEnabled = true;
						break;
				}
			}
		}

		public bool IsTarget(GameObject obj)
		{
			return target != null && target.transform.root == obj.transform.root;
		}

		public float distance
		{
			get
			{
				return _distance;
			}

			set
			{
				// Zooming in below Normal's minimum turns it into FirstPerson. For example, a
				// value of 1.0 against a minimum of 1.5 switches mode, which resets distance to 0,
				// and focuses the first-person anchor without avoidance or easing. Zooming out
				// past FirstPerson's maximum of 0 returns to Normal at the look-at anchor, and the
				// value is then clamped: 0.5 becomes 1.5.
				switch (mode)
				{
					case B2Camera.Mode.Normal:
						if (value < distanceRange.min)
						{
							mode = B2Camera.Mode.FirstPerson;
							Focus(world.vehicle.firstPersonAnchor.gameObject, false, false);
						}

						_distance = Mathf.Clamp(value, distanceRange.min, distanceRange.max);

						break;
					case B2Camera.Mode.FirstPerson:
						if (value > distanceRange.max)
						{
							mode = B2Camera.Mode.Normal;
							Focus(world.vehicle.lookAtAnchor.gameObject, true, true);
						}

						_distance = Mathf.Clamp(value, distanceRange.min, distanceRange.max);

						break;
					case B2Camera.Mode.Fixed:
						_distance = Mathf.Clamp(value, distanceRange.min, distanceRange.max);

						break;
				}
			}
		}

		public void Yaw(float degree)
		{
			// Returning early on zero keeps idle frames from marking the tutorial step complete.
			if (degree == 0)
			{
				return;
			}

			yaw += degree;
			if (!yawRange.isUnlimited)
			{
				yaw = Mathf.Clamp(yaw, yawRange.min, yawRange.max);
			}

			world.tutorialManager.Complete(Step.Type.Camera_Panning);
		}

		public void Pitch(float degree)
		{
			if (degree == 0)
			{
				return;
			}

			pitch += degree;
			if (!pitchRange.isUnlimited)
			{
				pitch = Mathf.Clamp(pitch, pitchRange.min, pitchRange.max);
			}

			world.tutorialManager.Complete(Step.Type.Camera_Panning);
		}

		public bool isDofEnabled
		{
			get
			{
				return _isDofEnabled;
			}

			set
			{
				// The flag is stored even when no depth-of-field component exists yet.
				_isDofEnabled = value;

				if (depthOfFieldScatter != null)
				{
					depthOfFieldScatter.enabled = isDofEnabled;
				}
			}
		}

		public override void Awake()
		{
		}

		public override void Init()
		{
	        mode = Mode.Normal;
	        status = Status.Up;

			target = null;
			targetTransform = new B2Transform();
			targetTransform.NaN();

			// yaw
			yawRange = new B2Range(float.NaN, float.NaN);
			yaw = 0;
			yawSpeed = 20;

			// pitch
			pitchRange = new B2Range(10, 80);
			pitch = 25;

			// distance
			distanceRange = new B2Range(1, 10);
			distance = 5;

			speed = 5;
			isObstacleAvoidance = true;
			isTweening = true;

			// direction
			direction = RelativeDirection.Forward;

			isDofEnabled = true;
		}

		void OnDrawGizmos()
	    {
	    }

		public override void OnFixedUpdate()
		{
			var platform = world.platform;
			switch (platform)
			{
				case Platform.Mobile:
					// On mobile, fog begins at the camera's orbit distance and ends at half the
					// far clip plane.
					RenderSettings.fogStartDistance = distance;
					RenderSettings.fogEndDistance = Camera.main.farClipPlane / 2;
	                break;
			}

			switch (mode)
			{
				case Mode.Normal:
				case Mode.Fixed:
					Tracing();

					break;

				default:
	                break;
			}

	        Rotate();
		}

	    protected void Rotate()
		{
	        float degree = 0;

	        // Only Forward and Backward read the camera keys; any other direction leaves degree at
	        // 0, so Yaw does nothing.
	        switch (direction)
	        {
				case RelativeDirection.Forward:
				case RelativeDirection.Backward:
	                degree = world.b2Input.values[Key.Right_Camera] - world.b2Input.values[Key.Left_Camera];
	                break;
	        }

	        // With the right key held alone, yawSpeed 20 and a 0.02 s step give 1 × 20 × 0.02 =
	        // 0.4 degrees per step.
	        Yaw(degree * yawSpeed * Time.fixedDeltaTime);
		}

		public override void OnUpdate()
		{
			switch (mode)
			{
				case Mode.FirstPerson:
					Tracing();

					break;

				default:
	                break;
			}

			switch (status)
			{
				case Status.Up:
					OnUp();

					break;
				case Status.Down:
					OnDown();

					break;
				case Status.Drag:
					OnDrag();

					break;
			}
		}

		public void OnUp()
		{
			if (world.b2Input.hasFocus)
			{
				return;
			}

			// A 1920×1080 reference rectangle is passed through MultipleScreens.Rescale; only
			// presses inside the result start a drag.
			Rect rect = Rect.MinMaxRect(0, 0, 1920, 1080);
			rect = MultipleScreens.Rescale(rect, false);

			// Stays (-1,-1) when nothing was pressed this frame.
			Vector2 point = new Vector2(-1, -1);
			switch (world.platform)
			{
				case Platform.PC:
					if (world.b2Input.GetMouseButtonDown(1))
					{
						point = world.b2Input.mousePosition;
						// reverse y
						point.y = Screen.height - point.y;
	                }

					break;

				case Platform.Mobile:
					Touch touch;
					if (world.b2Input.GetTouchBegan(out fingerId))
					{
						touch = world.b2Input.FindTouch(fingerId);
						point = touch.position;
						// reverse y
						point.y = Screen.height - point.y;
	                }

					break;
			}

			if (rect.Contains(point))
			{
				status = Status.Down;
				lastInputPosition = point;
			}
		}

		public void OnDown()
		{
			bool isUp = false;

			Rect rect = Rect.MinMaxRect(0, 0, 1920, 1080);
			rect = MultipleScreens.Rescale(rect, false);

			Vector2 point = new Vector2(-1, -1);
			switch (world.platform)
			{
				case Platform.PC:
					point = world.b2Input.mousePosition;
					// reverse y
					point.y = Screen.height - point.y;

					isUp = world.b2Input.GetMouseButtonUp(1);

					break;

				case Platform.Mobile:
					Touch touch = world.b2Input.FindTouch(fingerId);
					point = touch.position;
					// reverse y
					point.y = Screen.height - point.y;

					isUp = world.b2Input.GetTouchEnded(fingerId);

					break;
			}

			float distance = Vector3.Distance(point, lastInputPosition);
			// Movement of 2 pixels or more from the press point turns the press into a drag. The
			// release check comes after it, so a release in the same frame still ends in Up.
			if (distance >= 2)
			{
				status = Status.Drag;
			}

			if (isUp)
			{
				status = Status.Up;
				lastInputPosition = new Vector3(float.NaN, float.NaN, float.NaN);
			}
		}

		public void OnDrag()
		{
			bool isUp = false;

			Rect rect = Rect.MinMaxRect(0, 0, 1920, 1080);
			rect = MultipleScreens.Rescale(rect, false);

			Vector2 point = new Vector2(-1, -1);
			switch (world.platform)
			{
				case Platform.PC:
					point = world.b2Input.mousePosition;
					// reverse y
					point.y = Screen.height - point.y;

					isUp = world.b2Input.GetMouseButtonUp(1);

					break;

				case Platform.Mobile:
					Touch touch = world.b2Input.FindTouch(fingerId);
					point = touch.position;
					// reverse y
					point.y = Screen.height - point.y;

					isUp = world.b2Input.GetTouchEnded(fingerId);

					break;
			}

			// lastInputPosition is replaced every call, so delta is movement since the previous
			// frame. Each pixel becomes 0.1 degree: dragging 30 pixels right adds 3 degrees of
			// yaw. Because y is flipped, dragging downward raises pitch.
			var delta = point - lastInputPosition;

			Pitch(delta.y * 0.1f);
			Yaw(delta.x * 0.1f);

			lastInputPosition = point;

			if (isUp)
			{
				status = Status.Up;
				lastInputPosition = new Vector3(float.NaN, float.NaN, float.NaN);
			}
		}

		public virtual void Tracing()
		{
			if (target != null)
			{
				// A followed object refreshes the pose every trace; with no target, the pose from
				// Focus(Vector3, …) is used, and a NaN pose leaves the camera where it is.
				targetTransform = new B2Transform(target.transform.position, target.transform.eulerAngles, Vector3.one);
			}

			if (targetTransform.isNaN)
			{
				return;
			}

			// This local hides the field of the same name. Roll keeps the camera's current z
			// rotation.
			Vector3 targetRotation = new Vector3(targetTransform.rotation.x + pitch, targetTransform.rotation.y + yaw, rotation.z);

			float angle;
			float adjust, height, horizontalDistance;
			float currentDistance = distance;
			Vector3 targetPosition = targetTransform.position;

			// Spherical offset: with pitch 25 and distance 5, height = 5·sin25° ≈ 2.11 and
			// horizontal ≈ 4.53. With yaw 0 the angle is 270°, so x gets cos = 0 and z gets sin =
			// −1, and the camera ends 4.53 behind the target along −z.
			angle = Mathf.Deg2Rad * targetRotation.x;
			height = Mathf.Sin(angle) * currentDistance;
			targetPosition.y += height;
			horizontalDistance = Mathf.Cos(angle) * currentDistance;

			angle = Mathf.Deg2Rad * (360 - targetRotation.y - 90);
			targetPosition.x += Mathf.Cos(angle) * horizontalDistance;

			targetPosition.z += Mathf.Sin(angle) * horizontalDistance;

			// trace check

			bool isHit = false;

			// Avoid reads target.transform, so this path needs a followed object.
			if (isObstacleAvoidance)
			{
				Vector3 tracedPostion = Avoid(targetPosition);
				isHit = tracedPostion != targetPosition;

				targetPosition = tracedPostion;
			}

			targetRotation.y = direction == RelativeDirection.Backward ? targetRotation.y + 180 : targetRotation.y;

			var deltaRotation = DeltaRotation(rotation, targetRotation);
			var deltaPosition = targetPosition - position;

			// Each trace covers fixedDeltaTime × speed of the remaining gap, for example 0.02 × 5
			// = 10 percent. FirstPerson also uses fixedDeltaTime even though it traces per frame.
			deltaRotation *= Time.fixedDeltaTime * speed;
			deltaPosition *= Time.fixedDeltaTime * speed;

			// After an obstacle hit, easing is skipped and the camera jumps straight to the
			// pulled-in point.
			targetRotation = isTweening && !isHit ? rotation + deltaRotation : targetRotation;
			targetPosition = isTweening && !isHit ? position + deltaPosition : targetPosition;

			rotation = targetRotation;
			position = targetPosition;

			if (depthOfFieldScatter == null)
			{
				return;
			}

			if (isDofEnabled)
			{
				depthOfFieldScatter.focalLength = distance;
			}
		}

		public Vector3 DeltaRotation(Vector3 current, Vector3 target)
		{
			Vector3 result = Vector3.zero;

			// Mathf.DeltaAngle gives the shortest signed difference, so going from 350 to 10
			// yields +20 instead of −340.
			result.x = Mathf.DeltaAngle(current.x, target.x);
			result.y = Mathf.DeltaAngle(current.y, target.y);
			result.z = Mathf.DeltaAngle(current.z, target.z);

			return result;
		}

		private Vector3 Avoid( Vector3 point )
		{
	        // ray
	        var origin = target.transform.position;
	        var direction = point - origin;
	        var distance = Vector3.Distance(point, origin);
			// Casts from the target toward the desired camera point, only as far as that point.
			var hits = Physics.RaycastAll(origin, direction, distance);
			if (hits.Length == 0)
			{
				return point ;
			}

	        var result = point;
	        var nearDistance = float.MaxValue;

			var hit = false;

			foreach (var raycastHit in hits)
	        {
				// Hits on the followed object's own hierarchy and trigger colliders are ignored.
				if (raycastHit.transform.root == target.transform.root)
				{
					continue;
				}

				if (raycastHit.collider.isTrigger)
				{
					continue;
				}

				// Keeps the nearest remaining hit that also passes a 0.5-radius sphere overlap at
				// its point.
				if (raycastHit.distance < nearDistance)
	            {
					if (Physics.CheckSphere(raycastHit.point, 0.5f))
					{
						result = raycastHit.point;
						nearDistance = raycastHit.distance;

						hit = true;
					}
	            }
	        }

			// A hit point is moved 0.1 units back toward the target along the ray.
			return hit ? result - direction.normalized * 0.1f : result;
		}

		public void AddDepthOfFieldScatter()
		{
			depthOfFieldScatter = gameObject.AddComponent<DepthOfFieldScatter>();
			// Tracing overwrites focalLength with the orbit distance on each trace while depth of
			// field is enabled.
			depthOfFieldScatter.focalSize = 1;
			depthOfFieldScatter.aperture = 15;
		}

		public void Focus(GameObject obj, bool isObstacleAvoidance = true, bool isTweening = true)
		{
			target = obj;
			// Clearing the pose keeps a stale fixed pose from being used if obj is null.
			targetTransform.NaN();

	        this.isObstacleAvoidance = isObstacleAvoidance;
	        this.isTweening = isTweening;
		}

		/// <summary>
		/// Holds the camera at a given pose with no target; obstacle avoidance is turned off
		/// because Avoid needs a target.
		/// </summary>
		public void Focus(Vector3 position, Vector3 rotation, bool isTweening = true)
		{
			target = null;
			targetTransform = new B2Transform(position, rotation, Vector3.one);

	        isObstacleAvoidance = false;
			this.isTweening = isTweening;
		}
	} // class B2Camera
} // namespace Airport2015.Gameplay.Capture
