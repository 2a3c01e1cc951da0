#region

using UnityEngine;

#endregion

namespace Airport2015.Gameplay.Dynamic
{
    /// <summary>
    /// Drives a vehicle: the player's throttle and steering (B2Input) move its rigidbody forward and turn it,
    /// up to the top speed and within the engine power and wheel turns of its properties (vehicles.xml, Driver).
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class Driver : B2Base
    {
        #region Public Variables

        public Vehicle vehicle;

        public float throttle;          // -1 (backward) .. 1 (forward)
        public float steer;             // -1 (left) .. 1 (right)
        public bool handbrake;

        public float baseTopSpeed;      // miles per hour, as the properties give it
        public float topSpeed;          // metres per second
        public float wheelMaximumTurn;  // degrees the wheels turn at a standstill
        public float wheelMinimumTurn;  // degrees the wheels turn at top speed
        public float rotateAroundTime;  // seconds to turn all the way round at full lock
        public float enginePower;       // metres per second gained each second at full throttle

        public bool isEngineOn;

        private bool reversing;

        #endregion // Public Variables

        #region Properties

        /// <summary>
        /// Only the exact FreezeAll combination counts as frozen.
        /// </summary>
        public bool isFrozen { get { return rigidbody.constraints == RigidbodyConstraints.FreezeAll; } }
        protected virtual float power { get { return enginePower; } }

        #endregion //Properties

        #region Basic Methods

        public override void Init()
        {
            base.Init();
            isEngineOn = false;
            Unfreeze();
        }

        public virtual void SetProperties(Properties.Driver _propsDriver)
        {
            baseTopSpeed = _propsDriver.topSpeed;
            // baseTopSpeed keeps the mph figure, while topSpeed holds metres per second, e.g. 30
            // mph becomes 13.41 m/s.
            SetTopSpeed(baseTopSpeed);
            wheelMaximumTurn = _propsDriver.wheelMaximumTurn;
            wheelMinimumTurn = _propsDriver.wheelMinimumTurn;
            rotateAroundTime = _propsDriver.rotateAroundTime;
            enginePower = _propsDriver.enginePower;

            rigidbody.mass = _propsDriver.mass;
            rigidbody.drag = _propsDriver.drag;
            rigidbody.angularDrag = _propsDriver.angularDrag;
            SetupCenterOfMass();
            // Skid width and physic material belong to wheels and skid marks, which are not simulated.
        }

        public override void OnUpdate()
        {
            // NPCs and unselected vehicles keep whatever throttle and steer they already have.
            if (vehicle.isNpc || !vehicle.isSelected) return;

            ReadInput();
            // A frozen vehicle stays put until the player drives it again (or it is unfrozen).
            if (isFrozen && (world.b2Input.GetKeyDown(Key.Up) || world.b2Input.GetKeyDown(Key.Down)))
                Unfreeze();
            PlayReversing();
        }

        public override void OnFixedUpdate()
        {
            // A kinematic or frozen body is left alone; writing its velocity would fight the
            // constraints.
            if (rigidbody.isKinematic || isFrozen) return;

            // Only the forward part of the velocity counts; any sideways drift is dropped when the
            // velocity is written back below.
            float speed = transform.InverseTransformDirection(rigidbody.velocity).z;
            if (isEngineOn && !handbrake)
                speed = Mathf.Clamp(speed + throttle * power * Time.fixedDeltaTime, -topSpeed, topSpeed);
            else
                speed = Mathf.MoveTowards(speed, 0f, power * Time.fixedDeltaTime);
            // The tyres hold it on its course: no sliding sideways.
            rigidbody.velocity = transform.forward * speed;

            // It turns only while rolling (fully from 1 m/s on), backward the other way round.
            float turnRate = (wheelMaximumTurn > 0f && rotateAroundTime > 0f) ? 360f / rotateAroundTime * EvaluateSpeedToTurn(Mathf.Abs(speed)) / wheelMaximumTurn : 0f;
            // Clamping speed to -1..1 scales the turn up to 1 m/s and flips it in reverse; Deg2Rad
            // converts it to the radians per second the rigidbody expects. E.g. max 40°, min 10°,
            // top 20 m/s, at 10 m/s with a 6 s round: 360/6*25/40 = 37.5°/s.
            rigidbody.angularVelocity = transform.up * (steer * turnRate * Mathf.Clamp(speed, -1f, 1f) * Mathf.Deg2Rad);
        }

        #endregion //Basic Methods

        #region Core Methods

        protected virtual void ReadInput()
        {
            B2Input input = world.b2Input;
            // An open popup drops all input, so the vehicle coasts to a stop.
            if (world.uiManager.hasPopup)
            {
                throttle = steer = 0f;
                handbrake = false;
                return;
            }
            switch (world.platform)
            {
                case Platform.Mobile:
                    // Keys are on or off here, so throttle is -1, 0 or 1, and both keys together
                    // cancel out.
                    throttle = (input.GetKey(Key.Up) ? 1f : 0f) - (input.GetKey(Key.Down) ? 1f : 0f);
                    break;
                default:
                    throttle = input.values[Key.Up] - input.values[Key.Down];
                    break;
            }
            steer = input.values[Key.Right] - input.values[Key.Left];
            handbrake = input.GetKey(Key.Brake);
        }

        protected void PlayReversing()
        {
            // The small negative margin keeps a slight backward drift from counting as reversing.
            bool _reversing = isEngineOn && transform.InverseTransformDirection(rigidbody.velocity).z < -0.1f;
            // The sound is started or stopped only when the state changes, so the looping clip is
            // not restarted every frame.
            if (_reversing == reversing) return;
            reversing = _reversing;
            if (reversing)
                world.audioManager.Play("car_reversing", null, true);
            else if (world.audioManager.IsPlaying("car_reversing"))
                world.audioManager.Stop("car_reversing");
        }

        // Degrees the wheels turn at this speed: the most at a standstill, the least at top speed.
        protected float EvaluateSpeedToTurn(float _speed)
        {
            // 1 at a standstill, 0 at or above top speed; a zero top speed counts as a standstill
            // rather than dividing by zero.
            float speedIndex = topSpeed > 0f ? 1f - Mathf.Clamp01(_speed / topSpeed) : 1f;
            return wheelMinimumTurn + speedIndex * (wheelMaximumTurn - wheelMinimumTurn);
        }

        public void SetTopSpeed(float _milesPerHour)
        {
            topSpeed = Convert_Miles_Per_Hour_To_Meters_Per_Second(_milesPerHour);
        }

        public void SetupCenterOfMass()
        {
            if (vehicle.centerOfMass != null)
                rigidbody.centerOfMass = vehicle.centerOfMass.localPosition;
        }

        public void TurnOnEngine()
        {
            isEngineOn = true;
        }

        public void TurnOffEngine()
        {
            isEngineOn = false;
            // Clears stale input, so turning the engine back on does not lurch before the next
            // read.
            throttle = steer = 0f;
        }

        public void Freeze()
        {
            // Motion is cleared first, so the vehicle starts from rest once it is unfrozen.
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        }

        public void Unfreeze()
        {
            // Keeps the vehicle on the ground plane: no vertical movement and no pitch or roll,
            // only yaw.
            rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }

        public float Convert_Meters_Per_Second_To_Miles_Per_Hour(float _metersPerSecond)
        {
            return _metersPerSecond * 2.23693629f;
        }

        protected float Convert_Miles_Per_Hour_To_Meters_Per_Second(float _milesPerHour)
        {
            // One mile per hour is exactly 0.44704 m/s; the factor above is its reciprocal.
            return _milesPerHour * 0.44704f;
        }

        #endregion //Core Methods
    }
}
