/*
 * Drives a deicing boom built from four nested transforms: a yaw arm, a pitch arm, a telescoping
 * section, and a front sub-arm that carries the particle emitter and the camera anchors. Init
 * builds that chain with colliders and detectors, adds the camera anchors and emitter, then
 * disables the component. MachineInit and MachineRelease add and remove rigidbodies and switch the
 * camera. Each update either applies player input, gated by collision checks, or, during autoback,
 * retracts, yaws to zero and pitches back in sequence. ChangeState merges moving and firing into
 * one combined state.
 */
using UnityEngine;
using Airport2015.Gameplay.Capture;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay
{
	public class CarMachine_Deice : CarMachine
	{
		public B2Camera camera { get { return World.Global.b2Camera; } }

		/// <summary>
		/// Written only through ChangeState, except MachineInit and MachineRelease, which assign
		/// READY and NONE directly.
		/// </summary>
		public DeiceMachineState m_MachineState;
	
		/// <summary>
		/// Limits on the local y of m_MainArmExtend; autoback drives it to m_MaxExtend, so that end
		/// is the home position.
		/// </summary>
		public float m_MinExtend;
		public float m_MaxExtend;

		/// <summary>
		/// Bounds for m_CurrVerAngle in degrees; autoback pitches back until the angle reaches 0,
		/// the upper bound.
		/// </summary>
		public float m_MinVerticalAngle;
		public float m_MaxVerticalAngle;
		
		public float m_RotHorizontalSpeed;
		public float m_RotVerticalSpeed;
		
		public float m_ExtendSpeed;

		public float m_TargetValue;
		public float m_Value;
		
		public Transform m_MainArmHor;
		public Transform m_MainArmVer;
		public Transform m_MainArmExtend;
		public Transform m_SubArm;
		/// <summary>
		/// Pivot for horizontal rotation; InitMainArm points it at the yaw arm itself, so the arm
		/// spins in place about world up.
		/// </summary>
		public Transform m_MainArmRotateAround;
		
		public Transform m_CameraLookAt;
		public Transform m_CameraPos;
		
		public float m_AngleLimit;
		public float m_DistanceLimit;
		
		public CollisionDetector m_MainArmHorDetector;
		public CollisionDetector m_MainArmVerDetector;
		public CollisionDetector m_MainArmExtendDetector;
		public CollisionDetector m_SubArmDetector;
		
		public DeiceEmitter m_Emitter;
		
		public CameraInfo m_MachineCamera;
		
		/// <summary>
		/// Accumulated pitch in degrees, kept here instead of read back from the transform, so the
		/// limits compare against a value that does not wrap.
		/// </summary>
		public float m_CurrVerAngle;
		
		/// <summary>
		/// Not assigned in this class, but both PlayVehicleMove overloads need its audioManager
		/// before any input update.
		/// </summary>
		public World world;

		public override void Init()
		{
			base.Init();

			// InitMainArm must run first, because InitCamera and InitParticle both parent objects
			// onto m_SubArm.
			InitMainArm();
			InitCamera();
			InitParticle();
			
			// Speeds are applied once per update at full input: extension moves 0.01 units, so the
			// 1.7-unit travel from -2.2 to -0.5 takes 170 updates.
			m_MinExtend = -2.2f;
			m_MaxExtend = -0.5f;
			m_MaxVerticalAngle = 0;
			m_MinVerticalAngle = -63.0f;
			m_RotHorizontalSpeed = 0.25f;
			m_RotVerticalSpeed = 0.25f;
			m_ExtendSpeed = 0.01f; 
			m_AngleLimit = 360;
			m_DistanceLimit = 3;
			
			m_MachineCamera = new CameraInfo();
			m_MachineCamera.Init();
			m_MachineCamera.m_CameraType = CameraType.LIMITED;
			m_MachineCamera.m_FlyTo = true;
			m_MachineCamera.LookAt = m_CameraLookAt;
			m_MachineCamera.m_TargetPos = m_CameraPos;
			m_MachineCamera.m_MaxAngleH = 0;
			m_MachineCamera.m_MaxDisance = m_DistanceLimit;
			m_MachineCamera.m_MaxAngleV = 45.0f;
			
			if(m_Emitter){
				m_Emitter.Init();
			}
			
			// Marks the physics collider's "Body" child as a DEICE trigger point, so CarBase and
			// that child must exist.
			CarBase base_ = transform.GetComponent<CarBase>();
			Transform colliderModel = base_.m_PhysicCollider.FindChild("Body");
			TriggerPoint pt_ = colliderModel.gameObject.AddComponent<TriggerPoint>();
			pt_.m_PointType = TriggerPoint.Type.DEICE;
			
			// Keeps Unity's Update from running until AutobackStart enables the component.
			this.enabled = false;
		}
		
		private void InitMainArm()
		{
			// The chain is mainArm > mainArm1 > mainArm2 > frontArm, and each link gets a box
			// collider and a detector whose contact lists gate later motion.
			m_MainArmHor = transform.FindChild("mainArm");
			m_MainArmHor.gameObject.AddComponent<BoxCollider>();
			m_MainArmHorDetector = m_MainArmHor.gameObject.AddComponent<CollisionDetector>();
			m_MainArmHorDetector.Init();
			
			m_MainArmVer = m_MainArmHor.transform.FindChild("mainArm1");
			m_MainArmVer.gameObject.AddComponent<BoxCollider>();
			m_MainArmVerDetector = m_MainArmVer.gameObject.AddComponent<CollisionDetector>();
			m_MainArmVerDetector.Init();
			
			m_MainArmExtend = m_MainArmVer.transform.FindChild("mainArm2");
			m_MainArmExtend.gameObject.AddComponent<BoxCollider>();
			m_MainArmExtendDetector = m_MainArmExtend.gameObject.AddComponent<CollisionDetector>();
			m_MainArmExtendDetector.Init();
			
			m_SubArm = m_MainArmExtend.transform.FindChild("frontArm");
			m_SubArm.gameObject.AddComponent<BoxCollider>();
			m_SubArmDetector = m_SubArm.gameObject.AddComponent<CollisionDetector>();
			m_SubArmDetector.Init();
			
			m_MainArmRotateAround = m_MainArmHor;
		}
		
		private void InitParticle(){
			GameObject prefab = ResourcesManager.GetPrefab(PrefabsType.DEICE_PARTICLE_EMITTER);
			// The emitter is parented to the sub-arm with the prefab's own local pose, so it
			// follows the nozzle as the boom moves.
			GameObject emitterObj = (GameObject)Object.Instantiate(prefab);
			emitterObj.transform.parent = m_SubArm;
			emitterObj.transform.localPosition = prefab.transform.localPosition;
			emitterObj.transform.localRotation = prefab.transform.localRotation;
			
			m_Emitter = emitterObj.GetComponentInChildren<DeiceEmitter>();
		}
		
		private void InitCamera()
		{
			CarAwake awake = transform.GetComponent<CarAwake>();
		
			// The first pair places the look-at anchor and the second the camera anchor, both
			// local to m_SubArm.
			Vector3 cam_pos = new Vector3(-1.856513e-07f, -0.8107944f, -0.5081863f);
			Vector3 cam_ang = new Vector3(50.00003f, -180f, -180f);
			Vector3 trg_pos = new Vector3(0, -0.3228827f, -0.09878175f);
			Vector3 trg_ang = new Vector3(50f, -180f, -180f);
			
			m_CameraLookAt = awake.AddChild("CameraLookAt", m_SubArm, cam_pos, cam_ang);
			m_CameraPos = awake.AddChild("CameraPos", m_SubArm, trg_pos, trg_ang);
			
		}
		
		public void AddRigidbody(Transform trm)
		{
			if(!trm.rigidbody) trm.gameObject.AddComponent<Rigidbody>();
			// Rotation and X/Z position are frozen so the body only carries collision events for
			// the detectors and does not tip the arm.
			trm.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		}
		
		public void RemoveRigidbody(Transform trm)
		{
			if(trm.rigidbody) 
			{
				GameObject.Destroy(trm.rigidbody);
			}
		}

		public override void MachineUpdate()
		{	
			// Autoback takes priority and forces the emitter off; once it finishes, WAITFORRELEASE
			// keeps input ignored until the machine is released.
			if(m_Autoback)
			{
				AutobackUpdate();
				SetEmitterOn(false);
			}
			else if(m_MachineState != DeiceMachineState.STATE_WAITFORRELEASE)
			{
				InputUpdate();
			}
		}
		
		public void InputUpdate()
		{ 
			// Resetting to READY each update means MOVING and FIRE reflect only this update's
			// input; firing is set after the moves so the two merge into MOVEANDFIRE.
			ChangeState(DeiceMachineState.STATE_READY);
			
			float machineHor1 = InputBase.InputManager.MachineHorizontal1;
			float machineVer1 = InputBase.InputManager.MachineVertical1;
			float machineVer2 = InputBase.InputManager.MachineVertical2;
			
			bool fireActive = InputBase.InputManager.FireActive;
			
			RotateMainArmHorizontal(machineHor1);
			RotateMainArmVertical(machineVer1);
			ExtendMainArm(machineVer2);
			SetEmitterOn(fireActive);
				
			PlayVehicleMove(machineHor1, machineVer1);
			PlayVehicleMove(machineVer2);
		}
		
		private void RotateMainArmHorizontal(float v)
		{
			if(!EnableMainArmRotate(v)) return;
			
			if(m_MainArmHor)
			{
				if(v!=0 && !m_Autoback)
				{
					ChangeState(DeiceMachineState.STATE_MOVING);
				}
				
				// Full input of 1 turns the arm 0.25 degrees per update.
				m_MainArmHor.RotateAround(m_MainArmRotateAround.position, Vector3.up, m_RotHorizontalSpeed * v);
			}
		}

		private void RotateMainArmVertical(float v)
		{
			if(!EnablePitch(v)) return;
			
			if(m_MainArmVer)
			{
				// Positive input lowers the angle; a step past a limit snaps the angle to that
				// limit and zeroes v, so neither arm rotates this update.
				m_CurrVerAngle += -v * m_RotVerticalSpeed;
				if(m_CurrVerAngle < m_MinVerticalAngle)
				{
					v = 0;
					m_CurrVerAngle = m_MinVerticalAngle;
				}
				else if(m_CurrVerAngle > m_MaxVerticalAngle)
				{
					v = 0;
					m_CurrVerAngle = m_MaxVerticalAngle;
				}
				
				if(v!=0 && !m_Autoback)
				{
					ChangeState(DeiceMachineState.STATE_MOVING);
				}
			
				m_MainArmVer.Rotate(m_RotVerticalSpeed * -v, 0, 0, Space.Self);
			}
			
			if(m_SubArm)
			{
				// Turning opposite to the pitch arm cancels the pitch the sub-arm inherits as its
				// child.
				m_SubArm.Rotate(m_RotVerticalSpeed * v, 0, 0, Space.Self);
			}
		}
		
		private void PlayVehicleMove(float machineHor, float machineVer){
			bool flag = machineVer == 0 && machineHor == 0 ? false : true;
			
			// At either pitch limit the sound is off, even while yawing.
			if(m_CurrVerAngle == m_MinVerticalAngle || m_CurrVerAngle == m_MaxVerticalAngle)
				flag = false;
			
			// Play or Stop is called only when the wanted state differs from the current one, so
			// the looping sound is not restarted every update.
			if(flag != world.audioManager.IsPlaying("vehicle_move_m", transform.root)){
				if(flag){
					world.audioManager.Play("vehicle_move_m", transform.root, true, 128);
				}else{
					world.audioManager.Stop("vehicle_move_m", transform.root);
				}
			}
		}
		
		private bool EnableExtend(float v)
		{
			
			// With the sub-arm in contact, only negative input passes; that input raises y toward
			// m_MaxExtend, the direction autoback uses.
			if(m_SubArmDetector.m_CollisionObject.Count == 0) return true;
			
			if(v<0)
			{
				return true;
			}
			return false;
		}
		
		private void ExtendMainArm(float v)
		{
			if(!EnableExtend(v)) return;
			
			if(m_MainArmExtend)
			{
				Vector3 lPos = m_MainArmExtend.localPosition;
				float newExtend = lPos.y;
				
				// Example: y = -0.505 with v = -1 gives -0.495, which is clamped to -0.5.
				newExtend += (m_ExtendSpeed * -v);
				newExtend = Mathf.Max(newExtend, m_MinExtend);
				newExtend = Mathf.Min(newExtend, m_MaxExtend);
				
				if(v!=0 && !m_Autoback)
				{
					ChangeState(DeiceMachineState.STATE_MOVING);
				}
				
				m_MainArmExtend.localPosition = new Vector3(lPos.x, newExtend, lPos.z);
			}
		}
		
		private void PlayVehicleMove(float machineVer){
			bool flag = machineVer == 0 ? false : true;
			
			float currentExtend = m_MainArmExtend.localPosition.y;
			// Exact float comparison works here because the clamp assigns the limit value itself.
			if(currentExtend == m_MinExtend || currentExtend == m_MaxExtend)
				flag = false;
			
			if(flag != world.audioManager.IsPlaying("vehicle_move_s", transform.root)){
				if(flag){
					world.audioManager.Play("vehicle_move_s", transform.root, true, 128);
				}else{
					world.audioManager.Stop("vehicle_move_s", transform.root);
				}
			}
		}
		
		private bool EnableMainArmRotate(float h)
		{
			// Pitch-arm contacts are left out; only the yaw, extension and sub-arm detectors block
			// yaw.
			if(m_MainArmHorDetector.m_CollisionObject.Count == 0 && m_MainArmExtendDetector.m_CollisionObject.Count == 0 && m_SubArmDetector.m_CollisionObject.Count == 0) return true;
			
			CollisionDetector[] detector = new CollisionDetector[3];
			detector[0] = m_MainArmHorDetector;
			detector[1] = m_MainArmExtendDetector;
			detector[2] = m_SubArmDetector;
			
			//取得手臂旋轉軸的方向
			Vector3 dir01 = Vector3.Normalize(m_MainArmExtend.position - m_MainArmVer.position);
			Debug.DrawLine(m_MainArmVer.position, m_MainArmVer.position + dir01 * 10, Color.red);
			
			for(int i=0;i<3;i++)
			{
				//與碰撞到各物件Contact的角度
				foreach(Collision collision in detector[i].m_Collision)
				{
					Vector3 dir02 = Vector3.Normalize(collision.contacts[0].point - m_MainArmVer.position);
					Debug.DrawLine(m_MainArmVer.position, m_MainArmVer.position + dir02 * 10, Color.blue);
					
					// The sign of the cross product's y tells which side of the arm the contact
					// lies on, and yaw toward that side is refused; only each collision's first
					// contact is used.
					Vector3 croV = Vector3.Cross(dir01, dir02);
					//如果成負角度 且往正角度旋轉,則不能旋轉
					if(croV.y > 0 && h>0)
					{
						return false;
					}
					//如果成正角度 且往負角度旋轉, 則不能旋轉
					if(croV.y < 0 && h<0)
					{
						return false;
					}
				}
			}
			
			return true;
		}
		
		//用orix做平面,大於0的在上面,小於0在下面
		//m_MainArmHorDetector, m_MainArmExtendDetector, m_SubArmDetector
		private bool EnablePitch(float v)
		{
			if(m_MainArmHorDetector.m_CollisionObject.Count == 0 && m_MainArmExtendDetector.m_CollisionObject.Count == 0
				&& m_SubArmDetector.m_CollisionObject.Count == 0) return true;
			
			CollisionDetector[] detector = new CollisionDetector[3];
			detector[0] = m_MainArmHorDetector;
			detector[1] = m_MainArmExtendDetector;
			detector[2] = m_SubArmDetector;
			
			for(int i=0;i<3;i++)
			{
				foreach(Collision collision in detector[i].m_Collision)
				{
					Vector3 pt = collision.contacts[0].point;
					// The direction is taken from the detector's own transform, and its y sign
					// decides which input sign is refused.
					Vector3 dir = Vector3.Normalize(pt - detector[i].transform.position);
					//dir呈負度代表碰撞方向在x軸下方
					if(dir.y<0 && v<0 )
					{
						return false;
					}
					if(dir.y>0 && v>0)
					{
						return false;
					}
				}
			}
			return true;
		}
		
		public override void Reset()
		{
			m_TargetValue = 0;
			m_Value = 0;
			base.Reset();
		}
		
		public override void AutobackUpdate()
		{
			// Each stage advances only when its exact target is reached: extension at m_MaxExtend,
			// yaw at 0 (which MainArmAutoYaw snaps to), and pitch when the clamp lands at 0.
			if(m_MachineState == DeiceMachineState.STATE_AUTOBACK_EXTEND)
			{
				ExtendMainArm(-1);
				if(m_MainArmExtend.localPosition.y == m_MaxExtend)
				{
					ChangeState(DeiceMachineState.STATE_AUTOBACK_YAW);
				}
			}
			else if(m_MachineState == DeiceMachineState.STATE_AUTOBACK_YAW)
			{
				MainArmAutoYaw();
				if(m_MainArmHor.localEulerAngles.y == 0)
				{
					ChangeState(DeiceMachineState.STATE_AUTOBACK_PITCH);
				}
			}
			else if(m_MachineState == DeiceMachineState.STATE_AUTOBACK_PITCH)
			{
				RotateMainArmVertical(-1f);
				if(m_CurrVerAngle == 0)
				{
					ChangeState(DeiceMachineState.STATE_AUTOBACK_FINISH);
				}
			}
			else
			{
				// FINISH, or any state outside the three stages, ends autoback.
				AutobackFinish();
			}
		}
		
		private void MainArmAutoYaw()
		{
			float rot = myMaths.ConvertAngleTo180(m_MainArmHor.localEulerAngles.y);
			// The sign of the mapped yaw picks the direction toward zero; at exactly 0 the step is
			// 0 and nothing moves.
			float sgn = (rot > 0) ? -1 : ((rot < 0) ? 1 : 0);
			RotateMainArmHorizontal(sgn);
			
			rot = myMaths.ConvertAngleTo180(m_MainArmHor.localEulerAngles.y);
			// An overshoot past zero snaps yaw to exactly 0. Example: 0.1 stepped by -0.25 gives
			// -0.15, then rot<0 and sgn<0 set y to 0.
			if(rot>0 && sgn>0)
			{
				m_MainArmHor.localEulerAngles = new Vector3(m_MainArmHor.localEulerAngles.x, 0, m_MainArmHor.localEulerAngles.z);
			}
			
			if(rot<0 && sgn<0)
			{
				m_MainArmHor.localEulerAngles = new Vector3(m_MainArmHor.localEulerAngles.x, 0, m_MainArmHor.localEulerAngles.z);
			}
		}
		
		public override void MachineInit()
		{
			// Rigidbodies are added here so the arm detectors receive collisions only while the
			// machine is in use.
			MachineAddRigidbody();
			m_MachineState = DeiceMachineState.STATE_READY;
			
			CarDriver driver = transform.GetComponent<CarDriver>();
			driver.m_MinigameCam = m_MachineCamera;
			// The camera is fixed on the boom's camera anchor, with yaw limited to ±45 and pitch
			// to -45..0 degrees.
			camera.mode = B2Camera.Mode.Fixed;
			camera.yawRange = new B2Range(-45f, 45f);
			camera.pitchRange = new B2Range(-45f, 0f);
			camera.Focus(m_CameraPos.gameObject, false, true);
		}
		
		public override void SetMinigame(MinigameBackup game)
		{
			base.SetMinigame(game);
			if (m_PlayingMinigame != null) {
				m_PlayingMinigame.m_CameraInfo = m_MachineCamera;
			}
		}
		
		public override void MachineRelease()
		{
			MachineRemoveRigidbody();
			m_MachineState = DeiceMachineState.STATE_NONE;
		
			CarDriver driver = transform.GetComponent<CarDriver>();
			driver.m_MinigameCam = null;
			camera.mode = B2Camera.Mode.Normal;
			// Returns the camera to the driver's "LookAt" child.
			camera.Focus(driver.transform.Find("LookAt").gameObject, true, true);
		}
		
		public void MachineAddRigidbody()
		{
			AddRigidbody(m_MainArmHor);
			AddRigidbody(m_MainArmVer);
			AddRigidbody(m_MainArmExtend);
			AddRigidbody(m_SubArm);
		}
		
		public void MachineRemoveRigidbody()
		{
			RemoveRigidbody(m_MainArmHor);
			RemoveRigidbody(m_MainArmVer);
			RemoveRigidbody(m_MainArmExtend);
			RemoveRigidbody(m_SubArm);
			// Detectors are cleared once the rigidbodies are gone.
			m_MainArmHorDetector.Clear();
			m_MainArmVerDetector.Clear();
			m_MainArmExtendDetector.Clear();
			m_SubArmDetector.Clear();
		}
		
		public void SetEmitterOn(bool flag)
		{
			if(m_Emitter)
			{
				// Firing also marks FIRE, which ChangeState merges with MOVING.
				if(flag) ChangeState(DeiceMachineState.STATE_FIRE);
				m_Emitter.SwitchEmit(flag);
			}
		}
		
		public override bool CanReleaseMachine()
		{
			if(!m_Autoback) return true;
			return false;
		}
		
		public void ChangeState(DeiceMachineState state)
		{
			if(state == DeiceMachineState.STATE_FIRE)
			{
				// Example: MOVING followed by FIRE becomes MOVEANDFIRE, and FIRE followed by
				// MOVING does the same.
				if(m_MachineState == DeiceMachineState.STATE_MOVING) state = DeiceMachineState.STATE_MOVEANDFIRE;
			}
			else if(state == DeiceMachineState.STATE_MOVING)
			{
				if(m_MachineState == DeiceMachineState.STATE_FIRE) state = DeiceMachineState.STATE_MOVEANDFIRE;
			}
			else if(state == DeiceMachineState.STATE_AUTOBACK_EXTEND)
			{
				// Entering the first autoback stage is what sets m_Autoback; nothing in this class
				// clears it.
				m_Autoback = true;
			}
			
			m_MachineState = state;
		}
		
		public void KillParticles()
		{
			if(m_Emitter) m_Emitter.SetAllDead();
		}
		
		public override void AutobackStart()
		{
			// Enabling the component lets Unity's Update drive autoback even when MachineUpdate is
			// not called.
			enabled = true;
			ChangeState(DeiceMachineState.STATE_AUTOBACK_EXTEND);
			base.AutobackStart();
		}
		
		public override void AutobackFinish()
		{
			enabled = false;
			// WAITFORRELEASE makes MachineUpdate skip input until MachineRelease resets the state.
			ChangeState(DeiceMachineState.STATE_WAITFORRELEASE);
			base.AutobackFinish();
		}
		
		void Update()
		{
			if(m_Autoback)
			{
				AutobackUpdate();
				SetEmitterOn(false);
			}
		}
		
		public override string GetMachineValue(int id)
		{
			if(!m_PlayingMinigame){
				return base.GetMachineValue (id);
			}else{
				if(id==1){
					float percentage = m_PlayingMinigame.operation.GetTaskPercentage(Task.Type.Deice);
					// "{0:0}" rounds to a whole number, so 42.6 becomes "43%"; ids other than 1
					// fall through to the name-and-id string.
					return string.Format("{0:0}", percentage) + "%";
				}
			}
			return transform.name + " " + id;
		}
		
		public override float GetMachinePercentage()
		{
			if(!m_PlayingMinigame){
				return base.GetMachinePercentage ();
			}else{
				// The cast requires a MinigameDeice. Example: 3/4 gives 0.75; a zero target gives
				// Infinity or NaN under float division.
				MinigameDeice game = (MinigameDeice)m_PlayingMinigame;
				float per = game.m_Value/game.m_TargetValue;
				return per;
			}
		}
	}
}
