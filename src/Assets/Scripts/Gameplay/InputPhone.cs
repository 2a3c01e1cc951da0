/*
 * Turns on-screen touch controls into the driving, camera and machine input values that InputBase
 * exposes. MainAwake builds all the controls under this object and hides them. ChangeControl and
 * ChangeCarState then show the set that fits the current vehicle type and state, and
 * DefineStabilizeEnable keeps the stabilize toggle in step with the driver. Each frame, MainUpdate
 * runs a small state machine that routes touches to the GUI controls or, when no control holds a
 * touch, to camera drag and pinch. The overridden properties read the controls' values and states,
 * and return zero or false when the matching input is locked or not enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Airport2015.Gameplay
{
    public class InputPhone : InputBase
    {

        /// <summary>
        /// Current routing of touches: NONE is idle, CAMERA means a drag or pinch owns the touches,
        /// and DRIVING means a GUI control holds a touch. Like every field here it is static, so
        /// all instances share one state and one set of controls.
        /// </summary>
        private static InputState m_InputState;

        // ***
        // Camera Control
        // ***
        //
        private static DragForce m_CamRotForce;
        /// <summary>
        /// Pinch scanner. While its gesture is active it takes precedence over the rotation drag
        /// (see CameraInputUpdate).
        /// </summary>
        private static MultiTouchScan m_CamZoom;

        #region GUI ELEMENTS
        /// <summary>
        /// Every control created in GuiInit, in creation order. This order is also the update order
        /// in GuiUpdate and the draw order in OnGUI.
        /// </summary>
        private static List<MTGuiElement> m_GuiElements;
        private static GuiControlPanel m_ControlPanel;
        private static GuiCircleToggle m_Stabilize;

        private static GuiAccelerator m_Accelerator;
        private static GuiDecelerator m_Decelerator;
        /// <summary>
        /// Index 0 is the left stick and feeds the Machine*1 properties; index 1 is the right stick
        /// and feeds Machine*2.
        /// </summary>
        private static GuiAnalogStick[] m_AnalogSticks;
        private static GuiHorizontalBar[] m_HorizontalBars;
        /// <summary>
        /// A left and a right button; FireActive is true while either one is held.
        /// </summary>
        private static GuiCircleButton[] m_SnowFire;
        #endregion

        #region SYSTEM

        /// <summary>
        /// Sets both the enable and the visible flag of each argument. An argument may be a single
        /// element or an array of elements; typed arrays such as GuiAnalogStick[] pass the
        /// MTGuiElement[] cast through array covariance. An argument of any other type throws
        /// InvalidCastException, and a null argument throws on GetType. An MTGuiElement[] passed
        /// alone, such as m_GuiElements.ToArray(), binds as the params array itself, so its items
        /// arrive one by one through the single-element branch.
        /// </summary>
        void SetEnable(bool val, params object[] args)
        {
            foreach (var param in args)
            {
                if (param.GetType().IsArray)
                {
                    MTGuiElement[] array = (MTGuiElement[])param;
                    foreach (var ele in array)
                    {
                        ele.m_Enable = val;
                        ele.m_Visible = val;
                    }
                }
                else
                {
                    MTGuiElement ele = (MTGuiElement)param;
                    ele.m_Enable = val;
                    ele.m_Visible = val;
                }
            }
        }

        public override void MainAwake()
        {
            base.MainAwake();

            // Camera
            m_CamRotForce = new DragForce(); 
            // Rotation follows only horizontal finger movement.
            m_CamRotForce.m_DragAxis = DragAxis.ONLY_X;
            m_CamZoom = new MultiTouchScan();

            GuiInit();
            // All controls start disabled and hidden. ChangeControl later enables the set that
            // fits the current vehicle.
            SetEnable(false, m_GuiElements.ToArray());
        }

        /// <summary>
        /// Creates each control as a child object of this one, anchors it to a screen corner or
        /// edge with a pixel offset, and registers it in m_GuiElements. It must run before any
        /// update, draw or property read, because all of them dereference these fields.
        /// </summary>
        void GuiInit()
        {
            m_GuiElements = new List<MTGuiElement>();

            // Control Panel
            GameObject PanelObj = MTGui.CreateObject(gameObject, "Control Panel");
            m_ControlPanel = PanelObj.AddComponent<GuiControlPanel>();
            m_ControlPanel.GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_RIGHT);
            m_ControlPanel.GuiTransform.SetOffset(0, 0);
            m_ControlPanel.GuiTransform.SetSize(500f, 500f);
            m_GuiElements.Add(m_ControlPanel);

            // Accerelator
            GameObject accObj = MTGui.CreateObject(gameObject, "Accerelator");
            m_Accelerator = accObj.AddComponent<GuiAccelerator>();
            m_Accelerator.GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_LEFT);
            m_Accelerator.GuiTransform.SetOffset(260, -50);
            m_GuiElements.Add(m_Accelerator);

            // Decerelator
            GameObject decObj = MTGui.CreateObject(gameObject, "Decerelator");
            m_Decelerator = decObj.AddComponent<GuiDecelerator>();
            m_Decelerator.GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_LEFT);
            m_Decelerator.GuiTransform.SetOffset(50, -50);
            m_GuiElements.Add(m_Decelerator);

            // MainHorizontalBars
            m_HorizontalBars = new GuiHorizontalBar[2];
            for (int i = 0; i < 2; i++)
            {
                float hei = 110;
                GameObject bar = MTGui.CreateObject(gameObject, "Horizontal Bar "+i);
                m_HorizontalBars[i] = bar.AddComponent<GuiHorizontalBar>();
                m_HorizontalBars[i].GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_CENTER);
                // Bar 0 sits at y offset -70 and bar 1 at -70 - 110 = -180, both centred at the
                // bottom.
                m_HorizontalBars[i].GuiTransform.SetOffset(0, -70 - (hei*i));
                m_GuiElements.Add(m_HorizontalBars[i]);
            }

            // SnowFire
            m_SnowFire = new GuiCircleButton[2];
            for (int i = 0; i < 2; i++)
            {
                // i = 0 gives dir -1, so the left button is offset x = 75 from the bottom-left
                // corner. i = 1 gives dir 1 and x = -75 from the bottom-right corner, mirroring
                // the pair.
                float dir = i < 1 ? -1 : 1;
                MTGuiAlignment align = i < 1 ? MTGuiAlignment.BOTTOM_LEFT : MTGuiAlignment.BOTTOM_RIGHT;
                GameObject snowFireObj = MTGui.CreateObject(gameObject, "Snow Fire " + (i + 1));
                m_SnowFire[i] = snowFireObj.AddComponent<GuiCircleButton>();
                m_SnowFire[i].SetIcon(CircleIconType.FIRE);
                m_SnowFire[i].GuiTransform.SetAlignment(align);
                m_SnowFire[i].GuiTransform.SetOffset(-dir * 75, -75);
                m_GuiElements.Add(m_SnowFire[i]);
            }
            m_SnowFire[0].GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_LEFT);
            m_SnowFire[1].GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_RIGHT);

            // AnalogSticks
            m_AnalogSticks = new GuiAnalogStick[2];
            for (int i = 0; i < 2; i++)
            {
                float dir = i < 1 ? -1 : 1;
                MTGuiAlignment align = i < 1 ? MTGuiAlignment.MIDDLE_LEFT : MTGuiAlignment.MIDDLE_RIGHT;

                GameObject stickObj = MTGui.CreateObject(gameObject, "Analog Stick");
                m_AnalogSticks[i] = stickObj.AddComponent<GuiAnalogStick>();
                m_AnalogSticks[i].GuiTransform.SetAlignment(align);
                // The sticks mirror the same way: stick 0 sits at x = 50 from the middle-left and
                // stick 1 at x = -50 from the middle-right, both 50 lower and 377 square. Both
                // objects share the name "Analog Stick".
                m_AnalogSticks[i].GuiTransform.SetOffset(-dir * 50, -50);
                m_AnalogSticks[i].GuiTransform.SetSize(377, 377);
                m_GuiElements.Add(m_AnalogSticks[i]);
            }

            // Stabilize
            GameObject stabilizeObj = MTGui.CreateObject(gameObject, "Stabilize");
            m_Stabilize = stabilizeObj.AddComponent<GuiCircleToggle>();
            m_Stabilize.SetIcon(CircleIconType.LOCK);
            m_Stabilize.GuiTransform.SetAlignment(MTGuiAlignment.MIDDLE_RIGHT);
            m_Stabilize.GuiTransform.SetOffset(-40, 160);
            m_GuiElements.Add(m_Stabilize);

            // Reset
            foreach (var ele in m_GuiElements)
            {
                // Deactivating the objects stops Unity's own callbacks on them. The elements are
                // then updated and drawn from this class, through MainUpdate in GuiUpdate and
                // GuiRender in OnGUI.
                ele.gameObject.active = false;
            }
        }

        #endregion
        #region MAIN LOOP

        public override void MainStart()
        {
        }

        public override void MainUpdate()
        {
            // All per-frame input work goes through the touch state machine.
            SmartPhoneUpdate();
        }

        #endregion

        #region INPUT

        public override float DrivingVertical
        {
            get
            {
                // Accelerator minus decelerator: for example, 0.8 and 0.3 yield 0.5. The result is
                // zero whenever vertical driving is locked.
                return IsLockControl(InputType.DIRVING_VER) ? 0 :  m_Accelerator.Value - m_Decelerator.Value;
            }
        }

        public override float DrivingHorizontal
        {
            get
            {
                // Steering comes from the control panel's wheel axis.
                return IsLockControl(InputType.DRIVING_HOR) ? 0 : m_ControlPanel.m_WheelController.Axis;
            }
        }

        public override float CameraRotation
        {
            get
            {
                // The drag value's sign is flipped before it is reported.
                return IsLockControl(InputType.CAMERA_ROTATION) ? 0 : -m_CamRotForce.GetMoveValue();
            }
        }

        public override float CameraZoom
        {
            get
            {
                // The sign of the pinch distance change is flipped before it is reported.
                return IsLockControl(InputType.CAMERA_ZOOM) ? 0 : -m_CamZoom.GetDeltaDistance();
            }
        }

        public override float MachineVertical1
        {
            get
            {
                // Each stick gives the vertical and horizontal values of one machine channel:
                // stick 0 for channel 1 and stick 1 for channel 2.
                return IsLockControl(InputType.MACHINE_VER_1) ? 0 : m_AnalogSticks[0].GetVerValue();
            }
        }

        public override float MachineVertical2
        {
            get
            {
                return IsLockControl(InputType.MACHINE_VER_2) ? 0 :  m_AnalogSticks[1].GetVerValue();
            }
        }

        public override float MachineHorizontal1
        {
            get
            {
                return IsLockControl(InputType.MACHINE_HOR_1) ? 0 : m_AnalogSticks[0].GetHorValue();
            }
        }

        public override float MachineHorizontal2
        {
            get
            {
                return IsLockControl(InputType.MACHINE_HOR_2) ? 0 : m_AnalogSticks[1].GetHorValue();
            }
        }

        public override bool FireActive
        {
            get
            {
                // The bool properties use IsEnableControl, so they read false unless the input is
                // enabled; the float properties instead read zero when the input is locked. Fire
                // is a hold input (ONTOUCH) on either button.
                return IsEnableControl(InputType.FIRE_ACTIVE) && (m_SnowFire[0].State == MTGuiState.ONTOUCH || m_SnowFire[1].State == MTGuiState.ONTOUCH);
            }
        }

        public override bool LampClicked
        {
            get
            {
                // Lamp, wiper, indicators and stabilize report a click (ONCLICK), while horn and
                // fire report holding (ONTOUCH).
                return IsEnableControl(InputType.LAMP_CLICKED) && m_ControlPanel.m_Lamp.State == MTGuiState.ONCLICK;
            }
        }

        public override bool WiperClicked
        {
            get
            {
                return IsEnableControl(InputType.WIPER_CLICKED) && m_ControlPanel.m_Wiper.State == MTGuiState.ONCLICK;
            }
        }

        public override bool IndicateLeftClicked
        {
            get
            {
                return IsEnableControl(InputType.INDICATE_CLICKED_L) && m_ControlPanel.m_IndicateLeft.State == MTGuiState.ONCLICK;
            }
        }

        public override bool IndicateRightClicked
        {
            get
            {
                return IsEnableControl(InputType.INDICATE_CLICKED_R) && m_ControlPanel.m_IndicateRight.State == MTGuiState.ONCLICK;
            }
        }

        public override bool HornActive
        {
            get
            {
                return IsEnableControl(InputType.HORN_ACTIVE) && m_ControlPanel.m_Horn.State == MTGuiState.ONTOUCH;
            }
        }

        public override bool StabilizeClicked
        {
            get
            {
                return IsEnableControl(InputType.STABILIZE_CLICKED) && m_Stabilize.State == MTGuiState.ONCLICK;
            }
        }

        bool HasGuiDrivingInput()
        {
            // UsedTouchID is static on MTGuiElement, so a touch held by any control counts, not
            // only by the driving controls.
            return MTGuiElement.UsedTouchID.Count > 0;
        }

        public void GuiUpdate()
        {
            // Returns early if GuiInit has not yet built the list.
            if(m_GuiElements == null)
            {
                return;
            }
            // MonoGui
            for (int i = 0; i < m_GuiElements.Count; i++)
            {
                m_GuiElements[i].MainUpdate();
            }
            // Runs after every element has updated, so the stabilize toggle is corrected within
            // the same frame.
            DefineStabilizeEnable();
        }

        public void SmartPhoneUpdate()
        {
            switch (m_InputState)
            {
                // Idle: the GUI gets the first chance at touches, and camera gestures are scanned
                // only when no control holds a touch.
                case InputState.NONE:
                    GuiUpdate();
                    // Gui Input
                    if (HasGuiDrivingInput())
                    {
                        SetInputState(InputState.DRIVING);

                        // Reset Camera
                        m_CamRotForce.ResetForce();
                    }
                    else
                    {
                        // Camera Input
                        m_CamZoom.Update();
                        m_CamRotForce.Update();

                        if (m_CamRotForce.m_Active || m_CamZoom.m_Active)
                        {
                            // Raised for the whole camera gesture and lowered only when
                            // CameraInputUpdate returns to NONE.
                            MTGuiElement.CameraInputLock = true;
                            SetInputState(InputState.CAMERA);
                        }
                    }
                    break;

                case InputState.CAMERA:
                    // The GUI is not updated while in CAMERA, so the controls keep their last
                    // state until the gesture ends.
                    CameraInputUpdate();
                    break;

                case InputState.DRIVING:
                    GuiUpdate();
                    // Stays in DRIVING until the controls release every touch. Camera gestures are
                    // not scanned in the meantime.
                    if(!HasGuiDrivingInput())
                    {
                        SetInputState(InputState.NONE);
                    }
                    break;
            }
        }

        void SetInputState(InputState state)
        {
            m_InputState = state;
        }

        void CameraInputUpdate()
        {
            if (m_CamZoom.m_Active)
            {
                // Zoom Input, Other input Force to Sleep(Because Unity Cannot Detect Two Finger Single Finger at the same time)
                m_CamZoom.Update();
                m_CamRotForce.Reset();
            }
            else if (m_CamRotForce.m_Active)
            {
                m_CamRotForce.Update();
            }
            else
            {
                // Both gestures have finished: lift the lock set on entering CAMERA and return to
                // idle.
                MTGuiElement.CameraInputLock = false;
                SetInputState(InputState.NONE);
            }
        }

        void SetMachinePos(int i, MTGuiElement ele, bool snow = false)
        {
            float dir = i < 2 ? -1 : 1;
            float m = i % 2;

            float width = ele.GuiTransform.Width * m* dir; // counter unit
            float value = (10 * (m + 1) + (snow ? 500 : 0))*dir;

            var align = i < 2 ? MTGuiAlignment.BOTTOM_RIGHT : MTGuiAlignment.BOTTOM_LEFT;
            ele.GuiTransform.SetAlignment(align);
            ele.GuiTransform.SetOffsetX(width, true);
            ele.GuiTransform.AppendOffsetX(value);
            ele.GuiTransform.SetOffsetY(-10);
        }

        // Control Display
        public override void ChangeControl(CarDriver driver)
        {
            // Chooses the driving set for each vehicle type. Most types show only the panel and
            // pedals. The snow vehicles also show the right stick, with a per-type stick mode and
            // icon, and the stabilize toggle. The passenger bus adds the horizontal bars. Unlisted
            // types hide every control. Cases that do not list m_Stabilize leave it to
            // DefineStabilizeEnable.
            switch (driver.m_CarBase.m_CarType)
            {
                case CarType.CARGO_LOADER:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator);
                    SetEnable(false, m_AnalogSticks, m_HorizontalBars, m_SnowFire);
                    break;

                case CarType.CARGO_TRANSPORTER:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator);
                    SetEnable(false, m_AnalogSticks, m_HorizontalBars, m_SnowFire);
                    break;

                case CarType.REFUEL:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator);
                    SetEnable(false, m_AnalogSticks, m_HorizontalBars, m_SnowFire);
                    break;

                case CarType.DEICE:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator);
                    SetEnable(false, m_AnalogSticks, m_HorizontalBars, m_SnowFire);
                    break;

                case CarType.FOLLOW_ME:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator);
                    SetEnable(false, m_AnalogSticks, m_HorizontalBars, m_SnowFire);
                    break;

                case CarType.SNOW_PLOW:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator, m_AnalogSticks[1], m_Stabilize);
                    SetEnable(false, m_AnalogSticks[0], m_HorizontalBars, m_SnowFire);
                    m_AnalogSticks[1].type = AnalogStickType.FourDirectional;
                    m_AnalogSticks[1].SetStickIcon((Texture2D)Resources.Load("GUI/AnalogStick/icons/08SP"));
                    break;

                case CarType.SNOW_BLOWER:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator, m_AnalogSticks[1], m_Stabilize);
                    SetEnable(false, m_AnalogSticks[0], m_HorizontalBars, m_SnowFire);
                    // The blower's stick moves in two directions; the plow and broom use four.
                    m_AnalogSticks[1].type = AnalogStickType.TwoDirectional; 
                    m_AnalogSticks[1].SetStickIcon((Texture2D)Resources.Load("GUI/AnalogStick/icons/09SB"));
                    break;

                case CarType.SNOW_BROOM:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator, m_AnalogSticks[1], m_Stabilize);
                    SetEnable(false, m_AnalogSticks[0], m_HorizontalBars, m_SnowFire);
                    m_AnalogSticks[1].type = AnalogStickType.FourDirectional;
                    m_AnalogSticks[1].SetStickIcon((Texture2D)Resources.Load("GUI/AnalogStick/icons/10SS"));
                    break;

                case CarType.PASSENGER_STAIR:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator);
                    SetEnable(false, m_AnalogSticks, m_HorizontalBars, m_SnowFire);
                    break;

                case CarType.PASSENGER_BUS:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator, m_HorizontalBars);
                    SetEnable(false, m_AnalogSticks, m_SnowFire);
                    break;

                case CarType.PUSHBACK:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator);
                    SetEnable(false, m_AnalogSticks, m_HorizontalBars, m_SnowFire);
                    break;
                case CarType.ELECTRICITY_TRANSPORTER:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator);
                    SetEnable(false, m_AnalogSticks, m_HorizontalBars, m_SnowFire);
                    break;
                default :
                    SetEnable(false, m_GuiElements.ToArray());
                    break;
            }
            // After every switch, the toggle states are resynced with the car.
            ResetGUI();
        }

        // Control Display
        public override void ChangeCarState(CarDriver driver)
        {
            // In NORMAL state the visible set stays as ChangeControl left it, and only the toggles
            // are resynced. Other states replace it with the vehicle's machine controls. Types
            // without a case here, such as the snow vehicles, hide all controls.
            if(driver.m_CarState == CarDriver.State.NORMAL)
            {
                ResetGUI();
                return;
            }
            switch (driver.m_CarBase.m_CarType)
            {
                case CarType.CARGO_LOADER:
                    SetEnable(true, m_AnalogSticks[1], m_Stabilize);
                    SetEnable(false, m_ControlPanel, m_Accelerator, m_Decelerator, m_AnalogSticks[0], m_HorizontalBars, m_SnowFire);
                    m_AnalogSticks[1].type = AnalogStickType.TwoDirectional;
                    m_AnalogSticks[1].SetStickIcon((Texture2D)Resources.Load("GUI/AnalogStick/icons/03CL_height"));
                    break;

                case CarType.CARGO_TRANSPORTER:
                    SetEnable(true, m_HorizontalBars, m_Stabilize);
                    SetEnable(false, m_ControlPanel, m_Accelerator, m_Decelerator, m_AnalogSticks, m_SnowFire);
                    break;

                case CarType.REFUEL:
                    SetEnable(true, m_AnalogSticks[1], m_Stabilize);

                    SetEnable(false, m_ControlPanel, m_Accelerator, m_Decelerator, m_AnalogSticks[0], m_HorizontalBars, m_SnowFire);
                    m_AnalogSticks[1].type = AnalogStickType.TwoDirectional;

                    m_AnalogSticks[1].SetStickIcon((Texture2D)Resources.Load("GUI/AnalogStick/icons/05OIL_height"));
                    break;

                case CarType.DEICE:
                    // De-icing uses both sticks (left four-direction, right two-direction), the
                    // fire buttons and stabilize.
                    SetEnable(true, m_AnalogSticks, m_SnowFire, m_Stabilize);

                    SetEnable(false, m_ControlPanel, m_Accelerator, m_Decelerator, m_HorizontalBars);
                    m_AnalogSticks[0].type = AnalogStickType.FourDirectional;
                    m_AnalogSticks[1].type = AnalogStickType.TwoDirectional;

                    m_AnalogSticks[0].SetStickIcon((Texture2D)Resources.Load("GUI/AnalogStick/icons/07DI_platform"));
                    m_AnalogSticks[1].SetStickIcon((Texture2D)Resources.Load("GUI/AnalogStick/icons/07DI_extent"));
                
                    break;

                case CarType.FOLLOW_ME:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator);
                    SetEnable(false, m_AnalogSticks, m_HorizontalBars, m_SnowFire);
                    break;

                case CarType.PASSENGER_STAIR:
                    SetEnable(true, m_AnalogSticks[1]);
                    SetEnable(false, m_ControlPanel, m_Accelerator, m_Decelerator, m_AnalogSticks[0], m_HorizontalBars, m_SnowFire, m_Stabilize);
                    m_AnalogSticks[1].SetStickIcon((Texture2D)Resources.Load("GUI/AnalogStick/icons/11PS_terminal"));
                    break;

                case CarType.PASSENGER_BUS:
                    // In any non-normal state the bus hides every control.
                    SetEnable(false, m_ControlPanel, m_Accelerator, m_Decelerator, m_AnalogSticks, m_HorizontalBars, m_SnowFire, m_Stabilize);
                    break;

                case CarType.PUSHBACK:
                    SetEnable(true, m_ControlPanel, m_Accelerator, m_Decelerator);
                    SetEnable(false, m_AnalogSticks, m_HorizontalBars, m_SnowFire);
                    break;

                default:
                    SetEnable(false, m_GuiElements.ToArray());
                    break;
            }
        }

        public override void ResetGUI()
        {
            // Does nothing until a driver exists.
            if(World.CurrDriver == null)
            {
                return;
            }
            var driver = World.CurrDriver;
            m_Stabilize.State = MTGuiState.NONE;
            // State is cleared to NONE just before, so SetToggle always receives false and the
            // toggle is shown off.
            m_Stabilize.SetToggle(m_Stabilize.State == MTGuiState.ONTOUCH);

            // The panel toggles mirror the car's actual left indicator, wiper, headlamp and right
            // indicator.
            m_ControlPanel.m_IndicateLeft.SetToggle(driver.m_LampLeft.GetLightOn());
            m_ControlPanel.m_Wiper.SetToggle(driver.m_Wiper.IsWiperOn());
            m_ControlPanel.m_Lamp.SetToggle(driver.m_LampHead.GetLightOn());
            m_ControlPanel.m_IndicateRight.SetToggle(driver.m_LampRight.GetLightOn());
        }

        public override void ResetInputAll()
        {
            // Zeros the pedals and recentres the sticks and wheel. Button states are left as they
            // are.
            m_Accelerator.Value = 0;
            m_Decelerator.Value = 0;

            foreach (var stick in m_AnalogSticks)
            {
                stick.Reset();
            }
            m_ControlPanel.m_WheelController.Reset();
        }

        #endregion

        public override void ChangeSpecialGUI(CarType type)
        {
            // Only REFUEL acts, and it hides every control; other types leave the GUI unchanged.
            switch(type)
            {
                case CarType.REFUEL :
                    SetEnable(true);
                    SetEnable(false, m_ControlPanel, m_Accelerator, m_Decelerator, m_AnalogSticks, m_HorizontalBars, m_SnowFire, m_Stabilize);
            
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Called from every GuiUpdate. It matches the toggle's enable flag to
        /// driver.m_EnableStabilize, but leaves it unchanged when there is no driver, when the two
        /// already agree, while the car is in STABILIZE state, and for the snow blower and broom,
        /// whose toggle ChangeControl manages.
        /// </summary>
        public void DefineStabilizeEnable()
        {
            if(World.CurrDriver == null)
            {
                return;
            }
            var driver = World.CurrDriver;

            if(m_Stabilize.m_Enable == driver.m_EnableStabilize)
            {
                return;
            }
            if(driver.m_CarState == CarDriver.State.STABILIZE)
            {
                return;
            }
            CarType type = driver.m_CarBase.m_CarType;
            switch(type)
            {
                case CarType.SNOW_BLOWER:
                case CarType.SNOW_BROOM:
                    return;
            }
            if (World.CurrDriver.m_EnableStabilize)
            {
                SetEnable(true, m_Stabilize);
            }
            else
            {
                SetEnable(false, m_Stabilize);
            }
        }

        void OnGUI()
        {
			// While a popup is open, IMGUI interaction is disabled for everything drawn after
			// this, and the controls then render in list order.
			GUI.enabled = !PopupManager.HasPopup;
            for (int i = 0; i < m_GuiElements.Count; i++)
            {
                m_GuiElements[i].GuiRender();
            }
        }

        void UpdateHorizontalBar()
        {
            if (World.CurrDriver == null)
            {
                return;
            }
            var driver = World.CurrDriver;
            var carBase = driver.m_CarBase;
            var machine = driver.m_CarMachine;

            for (int i = 0; i < m_HorizontalBars.Length; i++)
            {
                if (!m_HorizontalBars[i].m_Enable)
                {
                    continue;
                }
            }
        }
    }

}
