/*
 * Turns keyboard and mouse-wheel state into the values declared by InputBase. Each frame
 * MainUpdate advances one KeyValue per KeyType, ramping its value between 0 and 1. The axis
 * properties subtract opposing ramps. The click properties read this frame's key release and also
 * accept flags from the GuiCarDashboard added in MainAwake. Every override except CargoLoad and
 * CargoUnload first checks its InputBase lock and returns 0 or false when locked.
 */
using UnityEngine;
using Airport2015.Gameplay;


namespace Airport2015.Gameplay
{
    public class InputKeyboard : InputBase
    {
        /// <summary>
        /// Assigned in MainAwake rather than lazily, so it stays null until a keyboard component
        /// has woken, for example through InputBase.Global on a standalone platform.
        /// </summary>
        private static InputKeyboard g_InputKeyboard;
        public static InputKeyboard Global
        {
            get
            {
                return g_InputKeyboard;
            }
        }

        public KeyValue[] m_KeyValue;
        public GuiCarDashboard m_CarDashboard;

        public override void MainAwake()
        {
            base.MainAwake();
            g_InputKeyboard = this;

            // Creates one entry per KeyType, 21 in all, each stored at the index equal to its enum
            // value so GetKeyValue can index directly; ResetInputAll relies on the same count.
            m_KeyValue = new KeyValue[21];
            for (int i = 0; i < 21; ++i)
            {
                m_KeyValue[i] = new KeyValue(((KeyType)i));
            }


            // Added to this same GameObject. It supplies the LightClick, WiperClick, LeftClick,
            // RightClick and HornActive flags merged in below, and it receives driver changes
            // through ChangeControl.
            m_CarDashboard = gameObject.AddComponent<GuiCarDashboard>();
        }

        public override void MainStart()
        {
        }

        public override void MainUpdate()
        {
            // Runs on every frame that Update lets through, locked or not, because locks only mask
            // the properties, so ramps keep moving during a lock.
            foreach (KeyValue key in m_KeyValue)
            {
                key.Update();
            }
        }

        public override void ChangeControl(CarDriver driver)
        {
            m_CarDashboard.ChangeControl(driver);
        }

        private KeyValue GetKeyValue(KeyType type)
        {
            return m_KeyValue[(int)type];
        }

        private float GetValue(KeyType type)
        {
            return GetKeyValue(type)._value;
        }

        private bool GetKeyActive(KeyType type)
        {
            return GetKeyValue(type).KeyActive;
        }

	    private bool GetKeyUp(KeyType type)
        {
            return GetKeyValue(type).KeyUp;
        }

        private bool GetKeyDown(KeyType type)
        {
            return GetKeyValue(type).KeyDown;
        }

        public void SetKeyValue(KeyType type, float val)
        {
            m_KeyValue[(int)type]._value = val;
        }

        public void ResetKeyValue(KeyType type)
        {
            SetKeyValue(type, 0);
        }

        //================================================================
		public override float DrivingVertical
        {
            get
            {
                if (IsLockControl(InputType.DIRVING_VER))
                    return 0;

                // Both ramps lie in 0..1, so the result lies in -1..1. For example, forward ramped
                // to 1 and backward ramped to 0.2 give 0.8. MachineVertical1 reads the same two
                // keys.
                return GetValue(KeyType.FORWARD) - GetValue(KeyType.BACKWARD);
            }
        }

        public override float DrivingHorizontal
        {
            get
            {
                if (IsLockControl(InputType.DRIVING_HOR))
                    return 0;

                return GetValue(KeyType.TURN_RIGHT) - GetValue(KeyType.TURN_LEFT);
            }
        }

        //================================================================
        public override float CameraRotation
        {
            get
            {
                if (IsLockControl(InputType.CAMERA_ROTATION))
                    return 0;

                // Multiplies the ramp difference by 20 and divides by the frame time. A difference
                // of 0.5 at 0.02 s per frame gives 0.5 * 20 / 0.02 = 500, so shorter frames give
                // larger values.
                return (GetValue(KeyType.CAM_ROT_RIGHT) - GetValue(KeyType.CAM_ROT_LEFT))
                    *20f / Time.deltaTime;
            }
        }

        public override float CameraZoom
        {
            get {
                if (IsLockControl(InputType.CAMERA_ZOOM))
                    return 0;

                // Any wheel movement this frame takes priority over the keyboard zoom keys.
                if (CameraZoomMouseWheel != 0)
                    return CameraZoomMouseWheel;

                return CameraZoomKeyboard;
            }
        }

        public virtual float CameraZoomKeyboard
        {
            get
            {
                // Uses the raw held state, not the ramp, so the result is at once 1, -1 or 0, with
                // 0 when both keys are held. Zooming out is positive.
                float zoomOut = GetKeyActive(KeyType.CAM_ZOOM_OUT) ? 1 : 0;
                float zoomIn = GetKeyActive(KeyType.CAM_ZOOM_IN) ? 1 : 0;
                return zoomOut - zoomIn;
            }
        }

        public virtual float CameraZoomMouseWheel
        {
            get
            {
                float axisWheel = Input.GetAxis("Mouse ScrollWheel");

                // Only the sign of the wheel axis counts: a positive axis gives -10 and a negative
                // one gives +10. This matches the keyboard sign, where zooming in is negative.
                return axisWheel > 0 ? -10 :
                       axisWheel < 0 ? 10 : 0;
            }
        }

        //================================================================
        public override float MachineVertical2
        {
            get
            {
                if (IsLockControl(InputType.MACHINE_VER_2))
                    return 0;

                // The arrow keys drive the second machine axes, while the first axes reuse the
                // driving keys.
                return GetValue(KeyType.ARROW_UP) - GetValue(KeyType.ARROW_DOWN);
            }
        }

        public override float MachineVertical1
        {
            get {
                if (IsLockControl(InputType.MACHINE_VER_1))
                    return 0;

                return GetValue(KeyType.FORWARD) - GetValue(KeyType.BACKWARD);
            }
        }

        public override float MachineHorizontal2
        {
            get {
                if (IsLockControl(InputType.MACHINE_HOR_2))
                    return 0;

                return GetValue(KeyType.ARROW_RIGHT) - GetValue(KeyType.ARROW_LEFT);
            }
        }

        public override float MachineHorizontal1
        {
            get {
                if (IsLockControl(InputType.MACHINE_HOR_1))
                    return 0;

                return GetValue(KeyType.TURN_RIGHT) - GetValue(KeyType.TURN_LEFT);
            }
        }

        public override bool FireActive
        {
            get {
                if (IsLockControl(InputType.FIRE_ACTIVE))
                    return false;

                // Reports true while either fire key is held, using raw key state with no ramp.
                return GetKeyActive(KeyType.FIRE_1) || GetKeyActive(KeyType.FIRE_2);
            }
        }

        public override bool LampClicked
        {
            get {
                if (IsLockControl(InputType.LAMP_CLICKED))
                    return false;

                // GetKeyUp is true only on the frame the key is released, so holding the key does
                // nothing until it is let go.
                return GetKeyUp(KeyType.LAMP) || m_CarDashboard.LightClick;
            }
        }

        public override bool WiperClicked
        {
            get {
                if (IsLockControl(InputType.WIPER_CLICKED))
                    return false;

                return GetKeyUp(KeyType.WIPER) || m_CarDashboard.WiperClick;
            }
        }

        public override bool IndicateLeftClicked
        {
            get {
                if (IsLockControl(InputType.INDICATE_CLICKED_L))
                    return false;

                return GetKeyUp(KeyType.INDICATOR_LEFT) || m_CarDashboard.LeftClick;
            }
        }

        public override bool IndicateRightClicked
        {
            get {
                if (IsLockControl(InputType.INDICATE_CLICKED_R))
                    return false;

                return GetKeyUp(KeyType.INDICATOR_RIGHT) || m_CarDashboard.RightClick;
            }
        }
        
        public override bool HornActive
        {
            get {
                if (IsLockControl(InputType.HORN_ACTIVE))
                    return false;

                return GetKeyActive(KeyType.HORN) || m_CarDashboard.HornActive;
            }
        }

        public override bool StabilizeClicked
        {
            get
            {
                if (IsLockControl(InputType.STABILIZE_CLICKED))
                    return false;

                // Stabilize has no dashboard flag and responds only to the space key's release.
                return GetKeyUp(KeyType.SPACE);
            }
        }

        public override bool CargoLoad
        {
            get {
                // Triggers on the release of either the arrow key or the driving key. No lock is
                // checked, so this still reports during LockInputAll.
                return GetKeyUp(KeyType.ARROW_UP) || GetKeyUp(KeyType.FORWARD);
            }
        }

        public override bool CargoUnload
        {
            get {
                return GetKeyUp(KeyType.ARROW_DOWN) || GetKeyUp(KeyType.BACKWARD);
            }
        }

        public override void ResetSnowControl()
        {
            // Zeroes only the four arrow ramps behind MachineVertical2 and MachineHorizontal2; the
            // driving keys keep their values.
            ResetKeyValue(KeyType.ARROW_DOWN);
            ResetKeyValue(KeyType.ARROW_UP);
            ResetKeyValue(KeyType.ARROW_LEFT);
            ResetKeyValue(KeyType.ARROW_RIGHT);
        }

        public override void ResetInputAll()
        {
            // Walks the same 21 KeyType values created in MainAwake and clears only the ramp
            // values.
            for (int i = 0; i < 21; ++i)
            {
                ResetKeyValue((KeyType)i);
            }
        }
        //================================================================
    }
}
