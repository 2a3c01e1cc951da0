/*
 * Rotating broom attachment built on CarMachine_Snow. InitHead assembles the broom head, its
 * clearing areas, smoke and snow particles and two broom wheels, which are merged into the car's
 * front wheels. Each MachineUpdate, StabilizeClicked toggles the broom; the broom speed ramps by a
 * fixed step per call; the head, broom wheels and particles update; and the sound pitch follows
 * the speed. MachineClearSnow picks m_ReduceRatio from the snow plane, and BroomUpdate copies it
 * to the car base. When control is lost while the broom is off but still turning, Update winds the
 * speed down.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarMachine_Broom : CarMachine_Snow {

		public Transform m_Broom;
		public Transform[] m_BroomWheel;

		public bool m_BroomOn;

		public float m_BroomRotSpeed;
		public float m_BroomSmokeEmission;
		public float m_ReduceRatio;

		/// <summary>
		/// Falls from 1 toward 0.3 with broom speed: at 500 of 1000 it is 1 - 0.5 * 0.7 = 0.65.
		/// </summary>
		public float BroomReduceForce { get { return 1f - (m_BroomRotSpeed > 0f ? m_BroomRotSpeed / m_BroomRotMaxSpeed * 0.7f : 0f); } }

		/// <summary>
		/// Acc and Dec are added once per BroomUpdate call, not scaled by Time.deltaTime, so going
		/// from 0 to 1000 takes 1000 calls.
		/// </summary>
		public float m_BroomRotSpeedAcc = 1f;
		public float m_BroomRotSpeedDec = 1f;
		public float m_BroomRotMaxSpeed = 1000f;
		public float m_BroomSmokeMinEmission = 10f;
		public float m_BroomSmokeMaxEmission = 45f;
			
		/// <summary>
		/// The m_InitHead guard makes repeated calls do nothing. Clearing areas use initBroomPos,
		/// while initPos only places the snow particles.
		/// </summary>
		public override void InitHead() {
			if (m_InitHead) {
				return;
			}
			base.InitHead();

			CarAwake parsing = transform.GetComponent<CarAwake>();
			m_Head = parsing.FindChildAndAddLayer("Broom01");

			Transform phyB = m_Head.GetChild(0);
			m_HeadPhysicCollider = phyB.gameObject.AddComponent<BoxCollider>();

			m_Broom = parsing.FindChildAndAddLayer("Broom02", phyB);
			m_Broom.parent = m_Head;

			//雪花粒子计算用速度向量参考資料
			float[] smokeOffsetXPos = new float[] { 0.0f, -1.0f, 0.0f, 1.0f, 0f };
			// Parallel to smokeOffsetXPos and smokeParticlePos: the five smoke emitters get a
			// sideways x velocity of -1, 0 or 1, and the middle one the widest random spread, 4.
			float[] smokeOffsetXRnd = new float[] { 1f, 1f, 4f, 1f, 1f };

			//帚头前方粒子特效
			Vector3[] smokeParticlePos = new Vector3[]{	new Vector3(-1.003357f, -0.02249731f, 0.6350626f),
														new Vector3(-0.4640808f, -0.02249731f, 0.6350626f),
														new Vector3(0.2276611f, -0.02249731f, 0.6350626f), 
														new Vector3(0.6297302f, -0.02249731f, 0.6350626f), 
														new Vector3(1.081543f, -0.02249731f, 0.6350626f)};

			//帚頭前方殘雪
			Vector3[] initPos = new Vector3[5] {	new Vector3(-1.053619f, -0.2830231f, 0.3921579f),
													new Vector3(-0.6367188f, -0.2830231f, 0.3921579f),
													new Vector3(-0.1620178f, -0.2830231f, 0.3921579f),
													new Vector3(0.3282776f, -0.2830231f, 0.3921579f),
													new Vector3(0.8392029f, -0.2830231f, 0.3921579f)};

			//帚頭前方殘雪 用於control車更新
			Vector3[] initBroomPos = new Vector3[5] {	new Vector3(-1.006226f, 0f, -0.2907835f),
														new Vector3(-0.4710999f, 0f, -0.2907835f),
														new Vector3(0f, 0f, -0.2907835f),
														new Vector3(0.4624634f, 0f, -0.2907835f),
														new Vector3(1.045746f, 0f, -0.2907835f)};
			
			//帚头后方殘雪
			Vector3 initBackPos = new Vector3(-0.001041336f, 0f, 1.530704f);

			//控制雪面高度
			Vector3 areaChildPosition = new Vector3(0,0.09940368f, 0.389104843f);
			Vector3 areaChildScale = new Vector3(0.628125f, 0.739267f, 0.409687f);

			//控制雪面高度
			Vector3 backAreaChildPosition = new Vector3(0, 0.09940368f, -3.012955f);
			Vector3 backAreaChildScale = new Vector3(1.25625f, 0.739267f, 0.409687f);

			Transform trmClear = parsing.FindChild("BroomClear", m_Head);

			for (int i = 0; i < initBroomPos.Length; i++) {
				Transform trmArea = parsing.FindChild("FrontArea" + (i + 1), trmClear);
				trmArea.localPosition = initBroomPos[i];
				AddAreaChild(trmArea, "Down", areaChildPosition, areaChildScale);
				AddSnowCommunicator(trmArea, MoveDirection.FORWARD);
			}

			Transform trmBackArea = parsing.FindChild("BackArea");
			trmBackArea.localPosition = initBackPos;
			AddAreaChild(trmBackArea, "Down", backAreaChildPosition, backAreaChildScale);
			AddSnowCommunicator(trmBackArea, MoveDirection.BACKWARD);


			Transform trmPar = parsing.FindChild("Particle", m_Head);
			Transform trmSmoke = parsing.FindChild("Smoke", trmPar);
			Transform trmSnow = parsing.FindChild("Snow", trmPar);

			//嘗試生成粒子
			for (int i = 0; i < smokeParticlePos.Length; i++) {
				GameObject par = parsing.AddObjectByPrefab("Smoke_" + (i + 1), trmSmoke, PrefabsType.BROOM_SMOKE, smokeParticlePos[i]);

				ParticleEmitter emitter = par.GetComponent<ParticleEmitter>();
				// Sideways velocity and spread are set on the emitter of each spawned smoke
				// prefab.
				emitter.localVelocity = new Vector3(smokeOffsetXPos[i], 0f, 0f);
				emitter.rndVelocity = new Vector3(smokeOffsetXRnd[i], 0f, 0f);;
			}

			for (int i = 0; i < initPos.Length; i++) {
				parsing.AddObjectByPrefab("Snow_" + (i + 1), trmSnow, PrefabsType.BROOM_SNOW, initPos[i]);
			}

			Transform m_Wheel1, m_Wheel2;
			m_Wheel1 = parsing.FindChildAndAddLayer("Broom_wheelFL", phyB);
			m_Wheel2 = parsing.FindChildAndAddLayer("Broom_wheelFR", phyB);

			m_Wheel1.parent = m_Wheel2.parent = m_Head;

			Transform[] m_TrmBroomWheel = new Transform[2]{ m_Wheel1, m_Wheel2 };
			m_BroomWheel = m_TrmBroomWheel;

			System.Collections.Generic.List<Transform> m_allWheels = new System.Collections.Generic.List<Transform>();
			foreach (Transform element in m_CarBase.m_FrontWheels)
				m_allWheels.Add(element);

			foreach (Transform element in m_BroomWheel)
				m_allWheels.Add(element);

			// The broom wheels are appended to the car's front wheels and InitWheels runs again so
			// the combined list is used.
			m_CarBase.m_FrontWheels = m_allWheels.ToArray();

			m_CarBase.InitWheels();
		}

		/// <summary>
		/// Overridden with an empty body so the base version does not run for the broom.
		/// </summary>
		public override void InitBackParticle() {
		}

		/// <summary>
		/// ParticleUpdate runs once so the smoke emitters match the broom's starting on/off state.
		/// </summary>
		public override void Init() {
			base.Init();

			m_ReduceRatio = 1;
			SetSnowEmit(false);
			ParticleUpdate();
		}

		public override void MachineInit() {
		}

		/// <summary>
		/// When called from Update (enabled true), only the speed changes; the broom rotation and
		/// the ratio handoff happen only on the MachineUpdate path.
		/// </summary>
		private void BroomUpdate() {
			if (m_BroomOn) {
				m_BroomRotSpeed += m_BroomRotSpeedAcc;
				m_BroomRotSpeed = Mathf.Min(m_BroomRotMaxSpeed, m_BroomRotSpeed);
			} else {
				m_BroomRotSpeed -= m_BroomRotSpeedDec;
				m_BroomRotSpeed = Mathf.Max(0, m_BroomRotSpeed);
			}

            if (!enabled)
            {
                // Spins the broom about its local x axis by speed times frame time, in degrees.
                m_Broom.Rotate(m_BroomRotSpeed * Time.deltaTime, 0f, 0f);

                m_CarBase.m_ReduceForceRatio = m_ReduceRatio;
            }
		}

		private void WheelUpdate() {
			if (m_BroomWheel == null || m_BroomWheel.Length == 0)
				return;

			for (int i = 0; i < m_BroomWheel.Length; i++) {
				// Each call adds the negative of the head's local yaw to each broom wheel's local
				// yaw; a head yaw of 10 takes 10 off each wheel.
				m_BroomWheel[i].localEulerAngles += new Vector3(0, 1f, 0) * -m_Head.localEulerAngles.y;
			}
		}

		public override void ParticleUpdate() {
			for (int i = 0; i < m_SnowEmit.Length; i++) {
				if (m_ParticleTimer[i] > 0f || m_SnowEmit[i].emit) {
					m_ParticleTimer[i] -= Time.deltaTime;

					if (m_ParticleTimer[i] <= 0f) {
						m_ParticleTimer[i] = 0f;
						SetSnowEmit(false, i);
					}
				}
			}
			// Smoke runs whenever the broom is on or still turning, unlike the snow emitters,
			// which run on timers.
			for (int i = 0; i < m_SmokeEmit.Length; i++) {
				if (m_BroomOn || m_BroomRotSpeed > 0f)
					m_SmokeEmit[i].emit = true;
				else
					m_SmokeEmit[i].emit = false;
			}

		}

		/// <summary>
		/// Order: head, then broom speed and rotation, then wheels, then particles, then sound.
		/// </summary>
		public override void MachineUpdate() {
			if (InputBase.InputManager.StabilizeClicked)
				m_BroomOn = !m_BroomOn;

			HeadUpdate();
			BroomUpdate();
			WheelUpdate();
			ParticleUpdate();

			PlayBroom(m_BroomRotSpeed);
		}

		private void PlayBroom(float rotSpeed) {
			// The sound is only started or stopped when its state changes; pitch is speed / 1000,
			// so 1000 gives 1.0.
			bool onOff = rotSpeed == 0f ? false : true;
			if (onOff != world.audioManager.IsPlaying("10SS_work", transform.root)) {
				if (onOff)
					world.audioManager.Play("10SS_work", transform.root, true, 128);
				else
					world.audioManager.Stop("10SS_work", transform.root);
			}

			Airport2015.Gameplay.Audio.Sound sound = world.audioManager.Find("10SS_work", transform.root);
			if (sound == null) {
				return;
			}
			float pitch = rotSpeed / 1000;
			world.audioManager.SetPitch(sound, pitch);

		}

		/// <summary>
		/// Same as the blower: the nearest snow emitter is switched on, and it gets a 0.5 s timer
		/// when the point is above the car's origin and the car moves forward.
		/// </summary>
		public override void MachineClearSnow(Vector3 world) {
			if (m_BroomOn || m_BroomRotSpeed > 0f) {

				int idx = GetNearEmitterIndex(world);
				SetSnowEmit(true, idx);

				if (transform.InverseTransformPoint(world).y > 0f && m_CarBase.m_Speed > 0f) {
					m_ParticleTimer[idx] = 0.5f;
				}
			}

		}

		/// <summary>
		/// All communicators must get in, or the ratio is 0. A broom that is running gets 0.5 and
		/// sweeps each communicator's snow. A broom that is off gets 1 if it can pass, else 0.
		/// </summary>
		public override void MachineClearSnow(SnowPlane plane) {

			if (CanBroomGetIn(plane)) {
				if (m_BroomOn || m_BroomRotSpeed > 0) {
					m_ReduceRatio = 0.5f;

					foreach (var com in CurrSnowCom) {
						plane.BroomSnow(com.m_DownSnow);
						plane.m_AddingSpeed = m_CarBase.Speed;
					}
						
				} else {

					if (CanBroomPassThough(plane))
						m_ReduceRatio = 1f;
					else {
						m_ReduceRatio = 0f;
					}
				}

			} else {
				m_ReduceRatio = 0f;
			}
		}


		/// <summary>
		/// Both checks are true only when every communicator passes, and true for an empty
		/// CurrSnowCom.
		/// </summary>
		public bool CanBroomGetIn(SnowPlane plane) {
			foreach (var com in CurrSnowCom) {
				if (!plane.CanBroomGetIn(com.m_DownSnow))
					return false;
			}
			return true;
		}

		public bool CanBroomPassThough(SnowPlane plane) {
			foreach (var com in CurrSnowCom) {
				if (!plane.CanBroomPass(com.m_DownSnow))
					return false;
			}
			return true;
		}

		/// <summary>
		/// A negative idx recurses once per index; otherwise only the given snow emitter changes.
		/// </summary>
		private void SetSnowEmit(bool flag, int idx = -1) {
			if (idx < 0) {
				for (int i = 0; i < m_SmokeEmit.Length; i++) {
					SetSnowEmit(flag, i);
				}
			} else {
				m_SnowEmit[idx].emit = flag;
			}
		}

		/// <summary>
		/// Turns Update on so a broom switched off but still turning keeps winding down without a
		/// driver.
		/// </summary>
		public override void LossControl() {
			base.LossControl();
			if (!m_BroomOn && m_BroomRotSpeed > 0f)
				enabled = true;
		}

		public override void TakeControl() {
			base.TakeControl();
			enabled = false;
		}

		/// <summary>
		/// Runs only after LossControl; disables itself once the broom is switched on or has
		/// stopped.
		/// </summary>
		void Update() {
			if (!m_BroomOn && m_BroomRotSpeed > 0f) {
				BroomUpdate();
			} else {
				enabled = false;
			}
		}

		/// <summary>
		/// id 1 shows the broom percentage rounded to a whole number with "%"; other ids show the
		/// average height in cm.
		/// </summary>
		public override string GetMachineValue(int id)
		{
			if(m_Snowplane == null)
				return base.GetMachineValue(id);

			if(id == 1)
				return string.Format("{0:0}", m_Snowplane.BroomPercent) + "%";
			else
				return string.Format("{0:0}", m_Snowplane.AverageHeight) + "cm";

		}


		public override float GetMachinePercentage()
		{
			if(m_Snowplane == null)
				return base.GetMachinePercentage();
	
			// A BroomPercent of 40 gives 0.4.
			return m_Snowplane.BroomPercent / 100f;

		}

	}
}
