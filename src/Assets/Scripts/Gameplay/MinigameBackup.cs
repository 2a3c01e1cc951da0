/*
 * Base for a parked-vehicle minigame, run as a four-state machine from Update. DISABLE waits for
 * the trigger to be enabled. WAITING_CONNECT tracks the car the trigger reports and connects once
 * its driver is stabilized. CONNECTED runs until IsMinigameFinished, and WAITING_DISCONNECT waits
 * for the car to return to normal driving. Awake finds or creates the child trigger and marker
 * transforms and builds a fixed camera from them, which Connected hands to the driver. Subclasses
 * plug in through virtual hooks and may override GetDriver to reach a different car.
 */
using UnityEngine;

using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay
{
    public class MinigameBackup : B2Base
    {
        /// <summary>
        /// Current state; MainUpdate dispatches on it every frame.
        /// </summary>
        public MinigameStatus m_Status;
        public MinigameTrigger m_Trigger;
        public CameraInfo m_CameraInfo;
        /// <summary>
        /// True while a SkinToPos tween runs. Only the completion of a tween started with a
        /// callback clears it.
        /// </summary>
        public bool m_SkinningPos;

        public Transform m_FixCam;
        public Transform m_LookAt;
        public Transform m_SkinPos;
        public Transform m_TipsPos;
        /// <summary>
        /// The car the trigger currently reports, or null when there is none.
        /// </summary>
        public Transform m_MinigameCar;

        public Tips m_Tips;

        public AirplaneBackup airplane;
        
        public Mission.Operation operation;

        public Mission.InProgress mission
        {
            get
            {
                return world.mission;
            }
        }

		private void Awake()
        {
            // The trigger and child transforms are set up before InitCameraInfo, which reads
            // m_FixCam and m_LookAt.
            m_Trigger = InitTrigger();
            m_FixCam = InitTransform("FixCam");
            m_SkinPos = InitTransform("SkinPos");
            m_TipsPos = InitTransform("TipsPos");
            m_LookAt = InitTransform("LookAt");

            InitCameraInfo();
		}
		
		public virtual void Init()
        {
            AddTips();
		}

        public virtual void InitCameraInfo()
        {
            m_CameraInfo = new CameraInfo();
            m_CameraInfo.m_CameraType = CameraType.FIXED;
            m_CameraInfo.m_TargetPos = m_FixCam;
            m_CameraInfo.m_LookAt = m_LookAt;
            m_CameraInfo.m_LookTarget = gameObject;
            // Minimum and maximum distance are both the current distance to FixCam, and every
            // angle limit is zero, so the camera can neither orbit nor zoom.
            m_CameraInfo.m_MinDisance = m_FixCam ? Vector3.Distance(transform.position, m_FixCam.position) : 0.0f;
            m_CameraInfo.m_MaxDisance = m_FixCam ? Vector3.Distance(transform.position, m_FixCam.position) : 0.0f;
            m_CameraInfo.m_MinAngleV = 0.0f;
            m_CameraInfo.m_MaxAngleV = 0.0f;
            m_CameraInfo.m_MinAngleH = 0.0f;
            m_CameraInfo.m_MaxAngleH = 0.0f;
            m_CameraInfo.m_FlyTo = true;
        }

        public virtual bool IsEnableTips()
        {
            return false;
        }

        MinigameTrigger InitTrigger()
        {
            // Reuses a MinigameTrigger already on this object or a child; otherwise adds one to a
            // "Trigger" child.
            MinigameTrigger t = transform.GetComponentInChildren<MinigameTrigger>();
            if (t == null)
            {
                Transform trm = InitTransform("Trigger");
                t = trm.gameObject.AddComponent<MinigameTrigger>();
            }
            return t;
        }

        Transform InitTransform(string name)
        {
            // Searches direct children by name only. A missing child is created at local zero
            // under this transform.
            Transform trm = transform.FindChild(name);
            if (!trm)
            {
                trm = new GameObject(name){transform = {
                    parent = transform,
                    localPosition = Vector3.zero
                }}.transform;
            }
            return trm;
        }

        public virtual void AddTips()
        {
        }

        public virtual void Update()
        {
            MainUpdate();
        }

        public virtual void MainAwake()
        {

        }

        public virtual void MainUpdate()
        {
            switch (m_Status)
            {
                case MinigameStatus.DISABLE:
                    DisableUpdate();
                    break;

                case MinigameStatus.WAITING_CONNECT:
                    WaitingConnectUpdate();
                    break;

                case MinigameStatus.CONNECTED:
                    ConnectedUpdate();
                    break;

                case MinigameStatus.WAITING_DISCONNECT:
                    WaitingDisconnectUpdate();
                    break;
            }
        }

        public virtual void DisableUpdate()
        {
            if (m_Trigger.enabled)
            {
                m_Status = MinigameStatus.WAITING_CONNECT;
            }
        }

        public virtual void WaitingConnectUpdate()
        {
            if (!m_Trigger.enabled)
            {
                // If the trigger is switched off while waiting, the tracked car is released and
                // forgotten, and the state falls back to DISABLE.
                SetEnableStabilize(m_MinigameCar, false);
                m_Status = MinigameStatus.DISABLE;
                m_MinigameCar = null;
                return;
            }

            // Keeps the stabilize flag on whichever car the trigger currently reports.
            m_MinigameCar = UpdateStabilize(m_MinigameCar);
            if (m_MinigameCar)
            {
                CarDriver driver = GetDriver();
                // Connects only once the driver has actually entered STABILIZE, not when the car
                // merely arrives.
                if (driver.m_CarState == CarDriver.State.STABILIZE)
                {
                    Connected();
                }
            }
        }

        public virtual void ConnectedUpdate()
        {
            // The release check runs first, so a car back in NORMAL mid-game drops the state to
            // WAITING_CONNECT. If the game also finished that frame, the check below runs second
            // and WAITING_DISCONNECT wins.
            WaitingDisconnectUpdate();
            if (IsMinigameFinished())
            {
                m_Status = MinigameStatus.WAITING_DISCONNECT;
            }
        }

        public virtual void WaitingDisconnectUpdate()
        {
            bool destabilize = IsEnableDestabilize();
            // The release test's result is passed straight through as the driver's
            // EnableStabilizeEvent flag.
            SetEnableStabilize(m_MinigameCar, destabilize);
            if (destabilize)
            {
                CarDriver driver = GetDriver();
                if (driver.m_CarState == CarDriver.State.NORMAL)
                {
                    m_Status = MinigameStatus.WAITING_CONNECT;
                    // The minigame camera handed over in SetFixCam is withdrawn before
                    // Disconnected runs.
                    driver.m_MinigameCam = null;
                    Disconnected();
                }
            }
        }

        protected virtual void Connected()
        {
            m_Status = MinigameStatus.CONNECTED;
            // Registers this minigame with the car's machine before the start hook and the camera
            // switch.
            GetDriver().m_CarMachine.SetMinigame(this);
            MinigameStart();
            SetFixCam();
        }

        protected virtual void Disconnected()
        {
        }

        protected virtual void SetEnableStabilize(Transform trm, bool flag)
        {
            if (trm)
            {
                CarDriver driver = GetDriver(trm);
                if (driver != null)
                {
                    driver.EnableStabilizeEvent = flag;
                }
            }
        }

        public virtual Transform UpdateStabilize(Transform prev)
        {
            // Four cases. A new car gets stabilize turned on, and a changed car has it moved from
            // the old car to the new one. A lost car has it turned off and null is returned; with
            // neither, the result is null.
            Transform collider = m_Trigger.ParkCorrectTransform;
            if (!prev && collider)
            {
                SetEnableStabilize(collider, true);
                return collider;
            }
            else if (prev && collider)
            {
                if (prev != collider)
                {
                    SetEnableStabilize(prev, false);
                    SetEnableStabilize(collider, true);
                }
                return collider;
            }
            else if (prev && !collider)
            {
                SetEnableStabilize(prev, false);
                return null;
            }
            else
            {
                return null;
            }
        }

        public virtual bool IsEnableDestabilize()
        {
            return true;
        }

        public virtual bool IsMinigameFinished()
        {
            return false;
        }

        public virtual void MinigameStart()
        {

        }

        public virtual void MinigameEnd()
        {
        }

        public virtual void SetFixCam()
        {
            World.Global.b2Camera.mode = Capture.B2Camera.Mode.Fixed;
            World.Global.b2Camera.Focus(m_FixCam.gameObject, false, true);
            CarDriver driver = GetDriver();
            driver.m_MinigameCam = m_CameraInfo;
        }

        public virtual void SkinToPos()
        {
            if (m_SkinPos && m_MinigameCar)
            {
                Vector3 pos = m_SkinPos.position;
                Vector3 rot = m_SkinPos.eulerAngles;
                // Height is forced to zero, so only SkinPos's placement on the ground plane is
                // used.
                pos.y = 0.0f;
                SkinToPos(m_MinigameCar.gameObject, pos, rot, true);
            }
        }

        public virtual void SkinToPos(GameObject go, Vector3 pos, Vector3 rot, bool callback=false)
        {
            m_SkinningPos = true;
            if (callback)
            {
                // After one second, iTween calls OnSkinPosComplete on this object, clearing
                // m_SkinningPos. The rotation tween below runs alongside over the same second.
                iTween.MoveTo(go, iTween.Hash("position", pos, "time", 1, "oncomplete", "OnSkinPosComplete", "oncompletetarget", this.gameObject));
            }
            else
            {
                iTween.MoveTo(go, iTween.Hash("position", pos, "time", 1));
            }
            iTween.RotateTo(go, iTween.Hash("rotation", rot, "time", 1));
        }

        protected virtual void OnSkinPosComplete()
        {
            m_SkinningPos = false;
        }

        public virtual void SetGate(Mission.Operation gate)
        {
            // A null gate leaves the stored operation alone and skips the enable check.
            if (gate == null)
            {
                return;
            }

            operation = gate;
            CheckMinigameEnable();
        }

        protected virtual void CheckMinigameEnable()
        {
        }

        protected virtual CarDriver GetDriver()
        {
            return GetDriver(m_MinigameCar);
        }

        protected virtual CarDriver GetDriver(Transform trm)
        {
            // Returns null when there is no car; a car without a CarDriver also gives null.
            if (trm == null)
            {
                return null;
            }
            CarDriver driver = trm.GetComponent<CarDriver>();
            return driver;
        }

        public void Close()
        {
            // Disables the trigger before deactivating the object.
            m_Trigger.SetEnable(false);
            gameObject.active = false;
        }
    }
}
