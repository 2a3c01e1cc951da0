/*
 * Drives one car. Init wires up the world audio, body, machine, wipers, lamps, cameras and
 * rigidbody once, and then MainUpdate runs each frame. The car is in one of two states. In NORMAL,
 * player input toggles lamps, wiper, horn and camera and moves the car through CarBase. In
 * STABILIZE, CarMachine runs and the body is frozen. A stabilize click switches between the two
 * states, and each direction has its own enable flag. Subclasses hook in through MainAwake at the
 * end of Init and by overriding the virtual update and control-change methods.
 */
using UnityEngine;
using Airport2015.Gameplay.Audio;

namespace Airport2015.Gameplay
{
	public class CarDriver : MonoBehaviour {

		// define
		public enum State
		{
			NORMAL,
			STABILIZE,
		}
	
		// self
		public CarAwake m_CarAwake;
		public CarBase m_CarBase;
		public CarMachine m_CarMachine;
		/// <summary>
		/// Selects which update path MainUpdate runs and which enable flag EnableStabilizeEvent
		/// uses. Change it through ChangeCarState so that speed is zeroed and the input manager is
		/// told.
		/// </summary>
		public CarDriver.State m_CarState;
		
		//lamp
		public CarLamp m_LampHead;
		public CarLamp m_LampBack;
		public CarLamp_Indicate m_LampLeft;
		public CarLamp_Indicate m_LampRight;

		//wiper
		public CarWiper m_Wiper;
		/// <summary>
		/// Glass-wiping component that AddWiper adds to the child named "wiper". MainUpdate ticks
		/// it in both states, and WiperClicked toggles it.
		/// </summary>
		public AutoParts.Wiper wiper;
		public GameObject m_WiperGlassLeftObj;
		public GameObject m_WiperGlassRightObj;
	
		// camera
		public CameraInfo m_Normal = CarSetting.NormalCam;
		public CameraInfo m_FirstPerson = CarSetting.FirstCam;
		public CameraInfo m_MinigameCam;
		public bool m_IsFirstPerson;
		
		//event
		public bool m_EnableStabilize;
		public bool m_EnableDestabilize;

		//horn
		public AudioSource m_Horn;

		//other
		public World world;

		// for easy access
		public bool EnableStabilizeEvent
		{
			// Uses the flag for whichever transition is possible from the current state: the enter
			// flag in NORMAL and the leave flag in STABILIZE. Any other state reads false, and the
			// setter ignores writes in it.
			get
			{
				if (m_CarState == CarDriver.State.NORMAL)
				{
					return m_EnableStabilize;
				}
				else if (m_CarState == CarDriver.State.STABILIZE)
				{
					return m_EnableDestabilize;
				}
				return false;
			}
			set
			{
				if (m_CarState == CarDriver.State.NORMAL)
				{
					m_EnableStabilize = value;
				}
				else if (m_CarState == CarDriver.State.STABILIZE)
				{
					m_EnableDestabilize = value;
				}
			}
		}
		
		public bool isIdle
		{
			get
			{
				// This is an exact float comparison, so any tiny leftover speed counts as moving.
				return m_CarBase.Speed == 0f;
			}
		}

		public CameraInfo CurrCamera
		{
			get
			{
				// The minigame camera takes over only in STABILIZE and only when one is assigned.
				// Otherwise the first-person flag chooses between the two driving cameras.
				if (m_CarState == State.STABILIZE && m_MinigameCam != null)
				{
					return m_MinigameCam;
				}
				return m_IsFirstPerson ? m_FirstPerson : m_Normal;
			}
		}
		
		#region Init
		public void Init()
		{
			// the World whose audio manager the car plays through (a scene without the World game starts it here)
			world = World.Global;
			// Makes sure world.audioManager exists before PlayHorn, PlayEngine and PlayReversing
			// use it without a null check.
			if (world.audioManager == null)
			{
				world.AddAudioManager();
			}

			// find awake script
			m_CarAwake = transform.GetComponent<CarAwake>();
			// CarAwake is added if it is missing. CarBase and CarMachine are initialised only if
			// they are already present, but the camera setup below reads m_CarBase, so a CarBase
			// is required.
			if (m_CarAwake == null)
			{
				m_CarAwake = transform.gameObject.AddComponent<CarAwake>();
			}

			// car base awake
			m_CarBase = transform.GetComponent<CarBase>();
			if (m_CarBase)
			{
				m_CarBase.Init();
			}

			// car mechine
			m_CarMachine = transform.GetComponent<CarMachine>();
			if (m_CarMachine)
			{
				m_CarMachine.Init();
			}

			// car wiper
			m_Wiper = transform.GetComponentInChildren<CarWiper>();
			// Unlike the other lookups, this one also searches children. AddWiper then adds a
			// separate AutoParts.Wiper component for the glass.
			if (m_Wiper)
			{
				m_Wiper.Init();
			}
			AddWiper();

			InitLamps();
		
			// init camera
			m_Normal.Init();
			m_FirstPerson.Init();
			// set camera target
			if(m_Normal.m_LookTarget == null)
			{
				m_Normal.m_LookTarget = this.gameObject;
			}
			if(m_Normal.m_LookAt == null)
			{
				m_Normal.m_LookAt = m_CarBase.m_LookAtPoint;
			}
			if(m_FirstPerson.m_LookTarget == null)
			{
				m_FirstPerson.m_LookTarget = this.gameObject;
			}
			if(m_FirstPerson.m_LookAt == null)
			{
				m_FirstPerson.m_TargetPos = m_CarBase.m_FirstPersonCam;
			}
			
			// car physic
			if (this.rigidbody == null)
			{
				this.gameObject.AddComponent<Rigidbody>();
			}
			RigidbodyFreezeDriving();

			//glasses
			FindWiperGlasses();

			// car logic
			MainAwake();
		}
		
		/// <summary>
		/// Without a child named "wiper", the wiper field keeps its previous value, and the wiping
		/// steps in MainUpdate and CommonUpdate are skipped while it is null.
		/// </summary>
		void AddWiper()
		{
			Transform childWiper = this.transform.FindChild("wiper");
			if (childWiper == null)
			{
				return;
			}
			
			GameObject wiperGlass = childWiper.gameObject;
			wiper = wiperGlass.AddComponent<AutoParts.Wiper>();
			wiper.Init();
		}
		
		void InitLamps()
		{
			// Sorts every lamp under the car by type: white is the head lamp, red is the back
			// lamp, and yellow is an indicator split by side. If several lamps share a slot, the
			// last one found is kept. A yellow lamp must be a CarLamp_Indicate, or the cast
			// throws.
			CarLamp[] lights = transform.GetComponentsInChildren<CarLamp>();
			if (lights == null)
			{
				return;
			}
			
			foreach (CarLamp light in lights)
			{
				light.Init();
				switch (light.m_LampType)
				{
					case LampType.WHITE:
						m_LampHead = light;
						break;
					case LampType.RED:
						m_LampBack = light;
						break;
					case LampType.YELLOW:
						CarLamp_Indicate indicate = (CarLamp_Indicate)light;
						if (indicate.m_IndicateType == IndicateType.LEFT)
						{
							m_LampLeft = indicate;
						}
						if (indicate.m_IndicateType == IndicateType.RIGHT)
						{
							m_LampRight = indicate;
						}
						break;
				}
			}
		}
		
		/// <summary>
		/// Adds fresh lamp components to the Head, Back, Left and Right children of a "carlamp"
		/// child instead of using existing ones. A missing child leaves its field untouched.
		/// </summary>
		void FindLamps()
		{
			Transform lampTrans = transform.FindChild("carlamp");
			if (lampTrans == null)
			{
				return;
			}
			
			Transform lampHeadTrans = lampTrans.FindChild("Head");
			if (lampHeadTrans)
			{
				m_LampHead = lampHeadTrans.gameObject.AddComponent<CarLamp>();
			}
		
			Transform lampBackTrans = lampTrans.FindChild("Back");
			if (lampBackTrans)
			{
				m_LampBack = lampBackTrans.gameObject.AddComponent<CarLamp>();
			}
		
			Transform lampLeftTrans = lampTrans.FindChild("Left");
			if (lampLeftTrans)
			{
				m_LampLeft = lampLeftTrans.gameObject.AddComponent<CarLamp_Indicate>();
			}
		
			Transform lampRightTrans = lampTrans.FindChild("Right");
			if (lampRightTrans)
			{
				m_LampRight = lampRightTrans.gameObject.AddComponent<CarLamp_Indicate>();
			}
		}
		
		/// <summary>
		/// Adds a CarWiper to a child named "Wiper" with a capital W, unlike the "wiper" child that
		/// AddWiper uses.
		/// </summary>
		void FindWiper()
		{
			Transform wiperTrans = transform.FindChild("Wiper");
			if (wiperTrans)
			{
				m_Wiper = wiperTrans.gameObject.AddComponent<CarWiper>();
			}
		}

		/// <summary>
		/// Only direct children are searched, and a missing glass leaves its field unchanged.
		/// </summary>
		void FindWiperGlasses()
		{
			Transform wiperGlassLeft = transform.FindChild("wiperglasses1L");
			if (wiperGlassLeft != null)
			{
				m_WiperGlassLeftObj = wiperGlassLeft.gameObject;
			}
			
			Transform wiperGlassRight = transform.FindChild("wiperglasses1R");
			if (wiperGlassRight != null)
			{
				m_WiperGlassRightObj = wiperGlassRight.gameObject;
			}
		}
		#endregion
	
		#region main update
		/// <summary>
		/// Empty hook that Init calls at the very end, after the base, machine, wiper, lamps,
		/// cameras and rigidbody are set up. Subclasses such as the transporter build their dollies
		/// here.
		/// </summary>
		public virtual void MainAwake()
		{
		}
		
		/// <summary>
		/// Per-frame entry point. NORMAL runs input handling and then driving, STABILIZE runs only
		/// the machine path, and the glass wiper advances in either state.
		/// </summary>
		public virtual void MainUpdate()
		{
			// common
			if (m_CarState == State.NORMAL)
			{
				CommonUpdate();
				DrivingUpdate();
			}
			else if (m_CarState == State.STABILIZE)
			{
				MachineUpdate();
			}

			// wiper glass wipping
			if (wiper != null)
			{
				wiper.OnFixedUpdate();
			}
		}

		public virtual void CommonUpdate()
		{	
			// lamp
			if (InputBase.InputManager.LampClicked)
			{
				if (m_LampHead)
				{
					m_LampHead.SwitchLight();
				}
				if (m_LampBack)
				{
					m_LampBack.SwitchLight();
				}
			}

			// indicate
			if (InputBase.InputManager.IndicateLeftClicked)
			{
				if (m_LampLeft)
				{
					m_LampLeft.SwitchLight();
				}
			}
			if (InputBase.InputManager.IndicateRightClicked)
			{
				if (m_LampRight)
				{
					m_LampRight.SwitchLight();
				}
			}
			// When both indicators are flashing, the left lamp copies the right lamp's timer and
			// phase whenever the right timer is lower, so the pair blinks together. Each lamp's
			// MainUpdate then advances its own blink timer.
			if (m_LampLeft && m_LampRight && m_LampLeft.m_IndicateOn && m_LampRight.m_IndicateOn)
			{
				m_LampLeft.SyncWith(m_LampRight);
			}
			if (m_LampLeft)
			{
				m_LampLeft.MainUpdate();
			}
			if (m_LampRight)
			{
				m_LampRight.MainUpdate();
			}
			
			// wiper				
			if (InputBase.InputManager.WiperClicked)
			{
				if (wiper != null)
				{
					wiper.status = wiper.status == AutoParts.Wiper.Status.On ? AutoParts.Wiper.Status.Off : AutoParts.Wiper.Status.On;
				}
			}
			
			//horn
			if (InputBase.InputManager.HornActive)
			{
				PlayHorn(true);
			}
			else
			{
				PlayHorn(false);
			}
			
			// camera state
			if (m_IsFirstPerson && m_FirstPerson.m_CurrDistance > m_FirstPerson.m_MaxDisance)
			{
				SetFirstPersonCamera(false);
			}
			else if (m_Normal.m_CurrDistance < m_Normal.m_MinDisance)
			{
				SetFirstPersonCamera(true);
			}
			CurrCamera.SafeRange();
			
			// change state
			if (InputBase.InputManager.StabilizeClicked && m_CarMachine != null)
			{
				OnStabilizeClicked();
			}
		}
		
		/// <summary>
		/// attach for animator
		/// </summary>
		public void SwitchWiper()
		{
			// Plays the legacy Animation clip "wiper_ani" on the child named "wiper". Nothing
			// happens if that child is missing.
			Transform wiper = this.transform.FindChild("wiper");
			if (wiper == null)
			{
				return;
			}
			
			GameObject wiperGlass = wiper.gameObject;
			wiperGlass.animation.Play("wiper_ani");
		}
		
		public virtual void DrivingUpdate()
		{
			// Both axes go to CarBase for movement. Only the vertical axis feeds the engine pitch
			// and the reversing sound.
			float drivingVer = InputBase.InputManager.DrivingVertical;
			float drivingHor = InputBase.InputManager.DrivingHorizontal;
	
			// moving
			m_CarBase.DrivingUpdate(drivingVer, drivingHor);
			
			// audio
			PlayEngine(drivingVer);
			PlayReversing(drivingVer);
		}
		
		public virtual void FlipDrivingUpdate(float ratio = 1f)
		{
			// Both axes are negated, so a forward press moves the car the other way and turns on
			// the reversing sound.
			float drivingVer = -InputBase.InputManager.DrivingVertical;
			float drivingHor = -InputBase.InputManager.DrivingHorizontal;
			
			// moving
			m_CarBase.DrivingUpdate(drivingVer, drivingHor);
			
			// audio
			PlayEngine(drivingVer);
			PlayReversing(drivingVer);
		}
		
		/// <summary>
		/// From NORMAL a click needs m_EnableStabilize, and from STABILIZE it needs
		/// m_EnableDestabilize. A click is ignored when its flag is off.
		/// </summary>
		protected virtual void OnStabilizeClicked()
		{
			// normal
			if (m_CarState == State.NORMAL)
			{
				// enable control
				if (m_EnableStabilize)
				{
					MachineHaveControl();
				}
			}
			// machine
			else if (m_CarState == State.STABILIZE)
			{
				// enable control
				if (m_EnableDestabilize)
				{
					DriverHaveControl();
				}
			}
		}
		
		private void SetFirstPersonCamera(bool flag)
		{
			// Setting the first-person distance to zero means the exit check in CommonUpdate,
			// which needs that distance to exceed a non-negative maximum, cannot fire on the next
			// frame.
			m_IsFirstPerson = flag;
			m_FirstPerson.m_CurrDistance = 0f;
			m_FirstPerson.m_CurrAngleH = 0f;
			m_Normal.m_CurrDistance = m_Normal.CurrDistance;
		}
		
		/// <summary>
		/// The steps run in this order: the state change (which zeroes speed and notifies the input
		/// manager), then machine init, then a full rigidbody freeze so physics cannot move the car
		/// while the machine runs.
		/// </summary>
		public virtual void MachineHaveControl()
		{
			// change state
			ChangeCarState(State.STABILIZE);
			// car internal state
			m_CarMachine.MachineInit();
			// physic
			RigidbodyFreezeAll();
		}
		
		/// <summary>
		/// Undoes MachineHaveControl: the state goes back to NORMAL, the machine is released, and
		/// only X and Z rotation are locked again. If this car is the current driver, the camera
		/// returns to Normal mode and refocuses on the child named "LookAt", which must exist.
		/// </summary>
		public virtual void DriverHaveControl()
		{
			// change state
			ChangeCarState(State.NORMAL);
			// car internal state
			m_CarMachine.MachineRelease();
			// physic
			RigidbodyFreezeDriving();

			// camera focus on driver
			if (World.CurrDriver == this)
			{
				World.Global.b2Camera.mode = Capture.B2Camera.Mode.Normal;
				World.Global.b2Camera.Focus(this.transform.Find("LookAt").gameObject, true, true);
			}
		}

		public void PlayHorn(bool flag)
		{
			// Sounds are keyed by name and the car's root transform. Comparing with what is
			// already playing keeps a held button from restarting the horn every frame.
			bool alreadyPlay = world.audioManager.IsPlaying("car_horn", transform.root);
			if (flag == alreadyPlay)
			{
				return;
			}
			if (flag)
			{
				world.audioManager.Play("car_horn", transform.root, true);
			}
			else
			{
				world.audioManager.Stop("car_horn", transform.root);
			}
		}

		public void PlayEngine(float drivingVer)
		{
			Sound source = world.audioManager.GetVehicleIdle(transform.root);
			if (source == null)
			{
				return;
			}

			// Pitch rises with the size of the vertical input: 0 gives 1.0, and -0.6 gives 1 + 0.6
			// × 0.5 = 1.3, so reversing raises the pitch the same way as going forward. Without an
			// idle sound for this root, nothing happens.
			float pitch = 1f + Mathf.Abs(drivingVer) * 0.5f;
			world.audioManager.SetPitch(source, pitch);
		}

		public void PlayReversing(float drivingVer)
		{
			// Mathf.Sign returns 1 for zero, so only strictly negative input counts as reversing:
			// -0.2 starts the sound, and 0 stops it. Play or Stop is called only when this state
			// changes.
			bool next = Mathf.Sign(drivingVer) == -1f ? true : false;
			bool prev = world.audioManager.IsPlaying("car_reversing", transform.root);
			if (next == prev)
			{
				return;
			}
			if (next)
			{
				world.audioManager.Play("car_reversing", transform.root, true);
			}
			else
			{
				world.audioManager.Stop("car_reversing", transform.root);
			}
		}

		public virtual void MachineUpdate()
		{
			// Nothing runs without a machine. A stabilize click is handled first and ends the
			// call, so the machine does not update on a frame where control may switch back.
			if (m_CarMachine == null)
			{
				return;
			}
			
			if (InputBase.InputManager.StabilizeClicked)
			{
				OnStabilizeClicked();
				return;
			}

			m_CarMachine.MachineUpdate();
		}

		/// <summary>
		/// Stops the horn first so it does not keep sounding, then passes the loss of control to
		/// the machine. TakeControl only forwards to the machine.
		/// </summary>
		public virtual void LoseControl()
		{
			// horn
			PlayHorn(false);
			// machine
			m_CarMachine.LossControl();
		}
		
		public virtual void TakeControl()
		{
			m_CarMachine.TakeControl();
		}
		#endregion
		
		/// <summary>
		/// Only X and Z rotation are locked, so the car can move along every axis and turn about Y
		/// but cannot tip.
		/// </summary>
		public void RigidbodyFreezeDriving()
		{
			this.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX |
										RigidbodyConstraints.FreezeRotationZ;
		}
		
		/// <summary>
		/// Locks all three position axes and all three rotation axes. MachineHaveControl uses this
		/// while the machine has control.
		/// </summary>
		public void RigidbodyFreezeAll()
		{
			this.rigidbody.constraints = RigidbodyConstraints.FreezePositionX |
										RigidbodyConstraints.FreezePositionY |
										RigidbodyConstraints.FreezePositionZ |
										RigidbodyConstraints.FreezeRotationX |
										RigidbodyConstraints.FreezeRotationY |
										RigidbodyConstraints.FreezeRotationZ;
		}

		/// <summary>
		/// Every state change zeroes the CarBase speed and passes this driver to the input
		/// manager's ChangeCarState.
		/// </summary>
		public virtual void ChangeCarState(CarDriver.State state)
		{
			m_CarState = state;
			m_CarBase.m_Speed = 0f;
			
			InputBase.InputManager.ChangeCarState(this);
		}

		/// <summary>
		/// Same effect as RigidbodyFreezeAll, using the combined FreezeAll value.
		/// </summary>
		public virtual void Freeze()
		{
			this.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
		
		/// <summary>
		/// Unlike RigidbodyFreezeDriving, this also locks Y position, so the car keeps its current
		/// height.
		/// </summary>
		public virtual void Unfreeze()
		{
			this.rigidbody.constraints = RigidbodyConstraints.FreezePositionY |
										RigidbodyConstraints.FreezeRotationX |
										RigidbodyConstraints.FreezeRotationZ;
		}
	}
}
