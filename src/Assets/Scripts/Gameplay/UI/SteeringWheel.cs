/*
 * Turns a drag around an on-screen wheel into an accumulated rotation in degrees, then publishes
 * that rotation as Left/Right input strengths. Pressing claims input focus and stores the
 * pointer's starting screen point. OnFixedDown adds the angle swept around the wheel's center
 * since the stored point, clamps the total and stores the new point. Releasing resets rotation to
 * zero, gives up focus and clears the stored point to NaN. OnFixedUpdate maps rotation to the Left
 * and Right key values.
 */
namespace Airport2015.Gameplay.UI
{
    using UnityEngine;

    public class SteeringWheel : RepeatButton
    {
        /// <summary>
        /// Limits rotation, in degrees. Init sets it to -355..355, and OnFixedUpdate divides by its
        /// ends to get 0..1 strengths.
        /// </summary>
        public B2Range angularRange;

        public override Button.Status status
        {
            get
            {
                return _status;
            }
            set
            {
                // Writing the same status again returns early, so focus and the stored point are
                // not reset on repeated writes.
                if (value == _status)
                    // Return if the status is same.
                    return;

                _status = value;
                switch (value)
                {
                    #region Up

                    case Status.Up:
                        Debug.Log("Status.Up (" + name + ")");

                        if (world.b2Input.focuses.Contains(this))
                            world.b2Input.focuses.Remove(this);

                        rotation = 0;
                        // NaN marks that no drag start point is stored.
                        lastScreenPoint = new Vector3(float.NaN, float.NaN, float.NaN);
                        break;

                    #endregion

                    #region Down

                    case Status.Down:
                        Debug.Log("Status.Down (" + name + ")");

                        if (!world.b2Input.focuses.Contains(this))
                            world.b2Input.focuses.Add(this);

                        // Stays (-1, -1) if the platform is neither PC nor Mobile.
                        Vector2 v1 = new Vector2(-1, -1);
                        switch (world.platform)
                        {
                            case Platform.PC:
                                // Find mosuePosition in screen coordinate.
                                v1 = world.b2Input.mousePosition;
                                // y is flipped with Screen.height so that it counts from the top
                                // of the screen.
                                v1.y = Screen.height - v1.y;
                                break;

                            case Platform.Mobile:
                                // Find Touch position in screen coordinate.
                                Touch touch = world.b2Input.FindTouch(fingerId);
                                v1 = touch.position;
                                v1.y = Screen.height - v1.y;
                                break;
                        }

                        lastScreenPoint = v1;
                        break;

                    #endregion
                }
            }
        }

        #region Functions

        public override void Awake()
        {
            base.Awake();
        }

        public override void Init()
        {
            base.Init();

            angularRange = new B2Range(-355, 355);
        }

        public override void OnDraw()
        {
            base.OnDraw();
        }

        public override void OnFixedUpdate()
        {
            if (!isVisible)
                return;

            base.OnFixedUpdate();

            // Example: rotation -177.5 gives Left = -177.5 / -355 = 0.5 and Right = 0. Rotation
            // 355 gives Right = 1. At zero both values are 0.
            world.b2Input.values[Key.Left] = (rotation < 0) ? rotation / angularRange.min : 0;
            world.b2Input.values[Key.Right] = (rotation > 0) ? rotation / angularRange.max : 0;
        }

        protected override void OnFixedDown()
        {
            Vector2 v1 = Vector2.zero;
            // Wheel center in rescaled screen coordinates; both angles below are measured around
            // it.
            Vector2 v2 = MultipleScreens.Rescale(center);

            v1.x = lastScreenPoint.x - v2.x;
            v1.y = lastScreenPoint.y - v2.y;

            // Screen y grows downward, so negating Atan2 makes counterclockwise motion positive.
            float radian = Mathf.Atan2(v1.y, v1.x);
            float degree = 180.0f / Mathf.PI * (-radian);

            Vector2 v3 = new Vector2(-1, -1);
            switch (world.platform)
            {
                case Platform.PC:
                    // Find mosuePosition in screen coordinate.
                    v3 = world.b2Input.mousePosition;
                    v3.y = Screen.height - v3.y;
                    break;

                case Platform.Mobile:
                    // Find Touch position in screen coordinate.
                    Touch touch = world.b2Input.FindTouch(fingerId);
                    v3 = touch.position;
                    v3.y = Screen.height - v3.y;
                    break;
            }

            v1.x = v3.x - v2.x;
            v1.y = v3.y - v2.y;

            float radian2 = Mathf.Atan2(v1.y, v1.x);
            float degree2 = 180.0f / Mathf.PI * (-radian2);

            // DeltaAngle returns the shortest signed difference in -180..180, so crossing the ±180
            // line counts as a small step rather than a 360 jump. For example, 170 to -170 gives
            // 20. Counterclockwise drags are positive and lower rotation toward Left.
            float delta = Mathf.DeltaAngle(degree, degree2);
            rotation -= delta;

            rotation = Mathf.Clamp(rotation, angularRange.min, angularRange.max);

            // Stored so that the next step measures only new motion.
            lastScreenPoint = v3;
        }

        public override void OnUpdate()
        {
            if (!isVisible)
                return;

            base.OnUpdate();
        }

        protected override void OnUp()
        {
            base.OnUp();
        }

        protected override void OnDown()
        {
            base.OnDown();
        }

        #endregion
    }
}
