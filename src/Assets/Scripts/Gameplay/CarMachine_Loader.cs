/*
 * Drives the loader vehicle's platform and cargo tray. Init finds the minigame child, the arrow
 * animation transform and the cargo attach points. MachineInit then starts an automatic raise,
 * which Update runs until animation state 0 finishes, and that finish enables the dolly trigger.
 * Each MachineUpdate does one of two things: when the dolly is connected and the platform is at
 * its lowest, it hands load or unload input to MinigameDolly; otherwise it drives the platform
 * animation and slides the cargo along local z. The Start*Cargo methods pass the cargo transform
 * between dolly, loader and airplane by reparenting it, and each one sets m_CargoMoving, which
 * stops MachineUpdate from acting while it is true.
 */
using UnityEngine;
using Airport2015.Gameplay.Audio;

namespace Airport2015.Gameplay
{
    public class CarMachine_Loader : CarMachine
    {
        /// <summary>
        /// Created in Init only when a "Minigame" child exists. MachineUpdate, AutoRaiseFinish,
        /// MachineRelease and CanReleaseMachine use it without a null check, so they expect that
        /// child to be present.
        /// </summary>
        private MinigameDolly m_MinigameDolly;
        /// <summary>
        /// Set to FRONT_NORMAL by MachineInit and to NONE by MachineRelease, so that a second
        /// release does not start autoback again.
        /// </summary>
        private MachineStateLoader m_State;

        /// <summary>
        /// Cargo the tray currently holds, or null when the tray is empty. The Can* checks and
        /// CanReleaseMachine read it.
        /// </summary>
        public Transform m_Cargo;
        public Transform m_CargoParent;
        public Transform m_OnBoardPoint;
        public bool m_AutoRaise;
        /// <summary>
        /// Set to true by every Start*Cargo call. While it is true, MachineUpdate returns at once,
        /// so neither the platform nor the dolly gets input.
        /// </summary>
        public bool m_CargoMoving;

    
        public override void Init()
        {
            // Two clips; the code below reads the animation states at indices 0 and 1.
            m_ClipsNames = new string[]
            {
                "start",
                "arrow"
            };

            var dollyTrm = transform.FindChild("Minigame");
            if (dollyTrm)
            {
                m_MinigameDolly = dollyTrm.gameObject.AddComponent<MinigameDolly>();
                // The dolly trigger stays off until the automatic raise finishes; AutoRaiseFinish
                // turns it back on.
                m_MinigameDolly.m_Trigger.SetEnable(false);

                m_MinigameDolly.Init();
            }

            var arrowTrm = transform.FindChild("03CL");
            var parentTrm = arrowTrm.FindChild("03CL line02");

            if (arrowTrm != null)
            { 
                m_AnimateTrm = arrowTrm;
            }

            // The first child of "03CL line02" becomes the cargo parent, and that child's first
            // child becomes the on-board point. Both are left unset when the line has no children.
            if (parentTrm != null && parentTrm.childCount != 0)
            {
                m_CargoParent = parentTrm.GetChild(0);
                m_OnBoardPoint = m_CargoParent.GetChild(0);
            }

            base.Init();
            // Update stays off until AutobackStart or AutoRaiseStart enables the component.
            this.enabled = false;
        }

        public override void MachineInit()
        {
            m_State = MachineStateLoader.FRONT_NORMAL;
            // While m_AutoRaise is set, UpdatePlatform skips AnimationHandle, so the player cannot
            // move the platform during the raise.
            AutoRaiseStart();

            world.audioManager.Play("vehicle_move_l", transform.root, true);
            Sound sound = world.audioManager.Find("vehicle_move_l", transform.root);
            // The move loop starts at pitch 0, so it is silent until PlayVehicleMove sets the
            // pitch from the stick.
            world.audioManager.SetPitch(sound, 0f);
        }
        
        public override void MachineUpdate()
        {
            if (m_CargoMoving)
            {
                return;
            }

            // Load and unload are possible only when the dolly is connected and the platform is
            // lowest. In every other case the input drives the platform.
            if (m_MinigameDolly.m_Status == MinigameStatus.CONNECTED && PlatformLowest())
            {
                if (InputBase.InputManager.CargoLoad)
                {
                    m_MinigameDolly.LoadCargo();
                }
                else if (InputBase.InputManager.CargoUnload)
                {
                    m_MinigameDolly.UnloadCargo();
                }
                else
                {
                    UpdatePlatform();
                }
            }
            else
            {
                UpdatePlatform();
            }
        }

        private void UpdatePlatform()
        {
            if (m_Cargo != null)
            { 
                // While the cargo sits deeper than the first limit, only the cargo moves. Example:
                // small cargo at z = -0.9 is below -0.7, so the platform is not animated.
                if (m_Cargo.localPosition.z < GetCargoMin1())
                {
                    UpdateCargo();
                    return;
                }
            }
			
            float machineVer = 0;
            if (!m_Autoback && !m_AutoRaise)
            {
                // Stick input counts once a later clip is active or clip 0 has finished. While
                // clip 0 is still playing, it is pushed forward at rate 1.
                if (m_CurrAniIdx > 0 || m_MachineAniState[0] == MachineAniState.ANI_FINISHED)
                {
                    machineVer = InputBase.InputManager.MachineVertical2;
                    PlayVehicleMove(machineVer);
                }
                else if (m_MachineAniState[0] == MachineAniState.ANI_PLAYING)
                {
                    machineVer = 1f;
                }
				
                AnimationHandle(machineVer);
            }
            UpdateCargo();
        }

        public void PlayVehicleMove(float machineVer)
        {
            Sound sound = world.audioManager.Find("vehicle_move_l", transform.root);
            // The pitch follows the size of the input: -0.5 and 0.5 both give 0.5.
            float pitch = Mathf.Abs(machineVer) * 1f;
            world.audioManager.SetPitch(sound, pitch);
        }

        /// <summary>
        /// Shallow cargo limit: -0.7 for small cargo, -0.4 for other types, and -0.7 when there is
        /// no cargo.
        /// </summary>
        private float GetCargoMin1()
        {
            if (m_Cargo)
            {
                Cargo cargo = m_Cargo.GetComponent<Cargo>();
                return cargo.m_CargoType == CargoType.SMALL ? -0.700f : -0.400f;
            }
            return -0.700f;
        }

        /// <summary>
        /// Deep cargo limit: -1.6 for small cargo and -1.3 for other types. UpdateCargo allows it
        /// only when clip 1 has finished.
        /// </summary>
        private float GetCargoMin2()
        {
            if (m_Cargo)
            {
                Cargo cargo = m_Cargo.GetComponent<Cargo>();
                return cargo.m_CargoType == CargoType.SMALL ? -1.600f : -1.300f;
            }
            return -1.600f;
        }

        private void UpdateCargo()
        {
            if(m_Cargo == null)
            {
                return;
            }
		    // The input is negated, so a positive value after negation pushes the cargo toward +z,
		    // up to 0.25.
		    float cargoVer = -InputBase.InputManager.MachineVertical1;
		    float cargoMax = 0.2500f;
		    float cargoMin = GetCargoMin1();
		    float cargoMinTarget = GetCargoMin2();
		    float cargoTarget = cargoMin;
		    if (m_MachineAniState[1] == MachineAniState.ANI_FINISHED)
		    {
			    cargoTarget = cargoMinTarget;
		    }
		    Vector3 cargoLocalPosition = m_Cargo.localPosition;
		    cargoLocalPosition.z += cargoVer * Time.deltaTime;
		    // Example: z = 0.2, cargoVer = 1 and deltaTime = 0.1 give 0.3, which is clamped to
		    // 0.25. The lower bound is the shallow limit unless clip 1 has finished.
		    cargoLocalPosition.z = Mathf.Clamp(cargoLocalPosition.z, cargoTarget, cargoMax);
			m_Cargo.localPosition = cargoLocalPosition;
            // The cargo sound plays whenever there is input, even when the clamp keeps the cargo
            // still.
            if (cargoVer != 0)
            {
                PlayCargo(true);
            }
            else
            {
                PlayCargo(false);
            }
        }

        public void PlayCargo(bool flag)
        {
            // Play or Stop is called only when the wanted state differs from the current one, so
            // the loop is not restarted every frame.
            if(flag == world.audioManager.IsPlaying("03CL_cargo", transform.root))
            {
                return;
            }
            else if (flag)
            {
                world.audioManager.Play("03CL_cargo", transform.root, true);
            }
            else
            {
                world.audioManager.Stop("03CL_cargo", transform.root);
            }
        }

        void Update()
        {
            // Autoback takes priority over auto-raise. When neither is active, the component
            // disables itself.
            if(m_Autoback)
            {
                AutobackUpdate();
            }
            else if(m_AutoRaise)
            {
                AutoRaiseUpdate();
            }
            else
            {
                this.enabled = false;
            }
        }

        public override void AutobackStart()
        {
            this.enabled = true;
            base.AutobackStart();
            // Starting autoback cancels any auto-raise still in progress.
            m_AutoRaise = false;
        }

        public override void AutobackFinish()
        {
            this.enabled = false;
            base.AutobackFinish();
            CarDriver_Loader carDriver = transform.GetComponent<CarDriver_Loader>();
            // Needs a CarDriver_Loader on the same object, which is told that the release is
            // complete.
            carDriver.OnMachineReleaseComplete();
        }

        private void AutoRaiseStart()
        {
            m_AutoRaise = true;
            this.enabled = true;
        }

        private void AutoRaiseUpdate()
        {
            // Drives clip 0 forward at full rate each frame until it reports finished.
            if(m_MachineAniState[0] == MachineAniState.ANI_FINISHED)
            {
                AutoRaiseFinish();
            }
            else
            {
                AnimationHandle(1.0f);
            }
        }

        private void AutoRaiseFinish()
        {
            m_AutoRaise = false;
            m_MinigameDolly.m_Trigger.SetEnable(true);
        }
            
        public override void MachineRelease()
        {
            // Autoback starts only on the first release after MachineInit, because the state stays
            // NONE after that.
            if(m_State != MachineStateLoader.NONE)
            {
                AutobackStart();
                m_MinigameDolly.m_Trigger.SetEnable(false);
            }
            m_State = MachineStateLoader.NONE;
        }


        public override bool CanReleaseMachine()
        {
            // The machine can be released only when no car is attached to the dolly minigame and
            // the tray is empty.
            return m_MinigameDolly.m_MinigameCar == null && m_Cargo == null;
        }

        public void StartLoadCargo(CarDolly dolly)
        {
            // A null dolly is ignored. Otherwise the cargo moves from the dolly to the loader's
            // cargo parent.
            if (dolly != null)
            {
                m_Cargo = dolly.m_Cargo;
                dolly.m_Cargo.parent = m_CargoParent;
                dolly.m_Cargo = null;
                m_CargoMoving = true;
            }
        }

        public void StartUnloadCargo(CarDolly dolly)
        {
            // Expects m_Cargo to be non-null, which CanUnloadCargo checks.
            dolly.m_Cargo = m_Cargo;
            m_Cargo.parent = dolly.transform;
            m_Cargo = null;
            m_CargoMoving = true;
        }

        public void StartLoadCargo(AirplaneBackup airplane)
        {
            // Hands the cargo to the airplane and parents it under the airplane's transform, which
            // leaves the tray empty.
            airplane.m_Cargo = m_Cargo;
            m_Cargo.parent = airplane.transform;
            m_Cargo = null;
            m_CargoMoving = true;
        }

        public void StartUnloadCargo(AirplaneBackup airplane)
        {
            // Takes the airplane's cargo and parents it under the loader's cargo parent.
            m_Cargo = airplane.m_Cargo;
            m_Cargo.parent = m_CargoParent;
            airplane.m_Cargo = null;
            m_CargoMoving = true;
        }

        /// <summary>
        /// Accepts any clip-0 state ordered at or below ANI_FINISHED, together with clip 1 at rest.
        /// </summary>
        public bool PlatformLowest()
        {
            // is lowest
            return m_MachineAniState[0] <= MachineAniState.ANI_FINISHED && m_MachineAniState[1] == MachineAniState.ANI_NORMAL;
        }

        public bool PlatformHighest()
        {
            // is highest
            return m_MachineAniState[1] == MachineAniState.ANI_FINISHED;
        }

        public bool CanLoadCargo()
        {
            return m_Cargo == null && PlatformLowest();
        }

        public bool CanUnloadCargo()
        {
            return m_Cargo != null && PlatformLowest();
        }

        public bool CanLoadCargoToAirplane()
        {
            // Also requires the cargo to be pushed to the deep limit. Example: small cargo needs z
            // at or below -1.6.
            return m_Cargo != null && PlatformHighest() && m_Cargo.localPosition.z <= GetCargoMin2();
        }

        public bool CanUnloadCargoFromAirplane()
        {
            return m_Cargo == null && PlatformHighest();
        }
    }
}
