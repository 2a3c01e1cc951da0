/*
 * Snow blower attachment built on CarMachine_Snow. InitHead assembles the blower head from named
 * children, adds particle prefabs and adds the front and back clearing areas with snow
 * communicators. Each MachineUpdate, StabilizeClicked toggles the blower, the impeller speed ramps
 * toward or away from m_BlowerMaxSpeed, the impellers spin, particles and sound follow the speed,
 * and m_ReduceRatio (set by MachineClearSnow) is copied to the car base. When another script takes
 * over while the blower is off but still spinning, the component enables itself so Update can spin
 * it down.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarMachine_Blower : CarMachine_Snow {

		public Transform m_ImpellerA;
		public Transform m_ImpellerB;
		public Transform m_ImpellerC;

		public bool m_BlowerOn;
		public float m_BlowerRotSpeed;
		public float m_BlowerMaxSpeed;

		public float m_Damping;
		public float m_ReduceRatio;

		public ParticleEmitter m_ParticleEmi;
		public ParticleAnimator m_ParticleAni;

		/// <summary>
		/// The m_InitHead guard makes repeated calls do nothing; base.InitHead runs first, and
		/// these offsets are local positions for this head model.
		/// </summary>
		public override void InitHead() {
			if (m_InitHead) {
				return;
			}
			base.InitHead();

			//鼓風機的前方殘雪
			Vector3[] initPos = new Vector3[3] {	new Vector3(-0.4289246f, 0.2707413f, 1.504879f),
													new Vector3(0.04217529f, 0.2707413f, 1.504879f),
													new Vector3(0.5046387f, 0.2707413f, 1.504879f)};

			//鼓風機的後方殘雪
			Vector3 initBackPos = new Vector3(0.001464844f, 0.270741f, -1.867317f);

			Vector3 areaChildPosition = new Vector3(0.000000000f, 0.09940368f, 0.389104843f);
			Vector3 areaChildScale = new Vector3(0.625f, 0.739267f, 0.409687f);

			//粒子特效
			Vector3 snowParOffset = new Vector3(-0.1766357f, 0.5894863f, 0.08227432f);

			Vector3 smokeParOffsetBig = new Vector3(-0.1394958f, -0.0224973f, 2.388317f);

			Vector3[] snowParOffsetSmall = new Vector3[3]{	new Vector3(-0.4042053f, 0.6198955f, 1.934048f),
															new Vector3(-0.03005981f, 0.5745692f, 1.899479f),
															new Vector3(0.3457031f, 0.6238112f, 1.898743f)};
			Vector3 smokeParOffsetSmall = new Vector3(-0.1394958f, -0.022497f, -1.822216f);

			Vector3 backParOffset = new Vector3(0.008636475f, 0.1424687f, -1.661343f);

			// All child lookups and prefab spawns go through the CarAwake component on this
			// object.
			CarAwake parsing = transform.GetComponent<CarAwake>();
			m_Head = parsing.FindChild("Blower");
			m_ImpellerA = parsing.FindChildAndAddLayer("impellerA");
			m_ImpellerB = parsing.FindChildAndAddLayer("impellerB");
			m_ImpellerC = parsing.FindChildAndAddLayer("impellerC");
			// Reparenting the impellers to the head makes them move with it.
			m_ImpellerA.parent = m_Head;
			m_ImpellerB.parent = m_Head;
			m_ImpellerC.parent = m_Head;

			// The head's physics collider goes on the first child of impellerC.
			Transform phyB = m_ImpellerC.GetChild(0);
			m_HeadPhysicCollider = phyB.gameObject.AddComponent<BoxCollider>();

			parsing.AddObjectByPrefab("particle", m_ImpellerC, PrefabsType.BLOWER_BIGSNOW, snowParOffset);

			//add FrontLight
			Transform trm09sb01 = parsing.FindChild("09SB_a");
			trm09sb01.parent = m_Head;
			trm09sb01.gameObject.AddComponent<BoxCollider>();

			Transform trmPar = parsing.FindChild("Particle", m_Head);

			Transform trmSmoke = parsing.FindChild("Smoke", trmPar);
			Transform trmSnow = parsing.FindChild("Snow", trmPar);

			parsing.AddObjectByPrefab("Smoke_1", trmSmoke, PrefabsType.BLOWER_BIGSMOKE,smokeParOffsetBig);

			parsing.AddObjectByPrefab("Smoke_2", trmSmoke, PrefabsType.BLOWER_SMALLSMOKE, smokeParOffsetSmall);

			for (int i = 0; i < snowParOffsetSmall.Length; i++) {
				parsing.AddObjectByPrefab("Snow_" + (i + 1), trmSnow, PrefabsType.BLOWER_SMALLSNOW, snowParOffsetSmall[i]);
			}

			// The back snow particle is numbered after the three small front ones, giving Snow_4.
			parsing.AddObjectByPrefab("Snow_" + (snowParOffsetSmall.Length + 1), trmSnow, PrefabsType.BLOWER_BACKSNOW, backParOffset);

			Transform trmClear = parsing.FindChild("BlowerClear", m_Head);
			
			// Each of the three front areas gets a "Down" child and a forward-facing communicator;
			// the back area below uses the same child but with x scale 1.
			for (int i = 0; i < initPos.Length; i++) {
				Transform trmArea = parsing.FindChild("FrontArea" + (i + 1), trmClear);
				trmArea.localPosition = initPos[i];
				AddAreaChild(trmArea, "Down", areaChildPosition, areaChildScale);
				AddSnowCommunicator(trmArea, MoveDirection.FORWARD);
			}

			Transform trmBackArea = parsing.FindChild("BackArea", trmClear);
			trmBackArea.localPosition = initBackPos;
			AddAreaChild(trmBackArea, "Down", areaChildPosition, new Vector3(1f, areaChildScale.y, areaChildScale.z));
			AddSnowCommunicator(trmBackArea, MoveDirection.BACKWARD);


		}

		/// <summary>
		/// base.Init must run first so the head and its particles exist before the emitters are
		/// fetched from impellerC.
		/// </summary>
		public override void Init() {

			base.Init();

			m_ParticleEmi = m_ImpellerC.GetComponentInChildren<ParticleEmitter>();
			m_ParticleAni = m_ImpellerC.GetComponentInChildren<ParticleAnimator>();

			m_ReduceRatio = 1;
			m_BlowerMaxSpeed = 1000f;
			m_Damping = 0.1f;

			SetSnowEmit(false);
			m_ParticleEmi.emit = false;

			foreach (ParticleEmitter element in m_SmokeEmit) {
				element.emit = false;
			}

			// Disabled so Update only runs after LossControl turns it back on.
			enabled = false;
		}

		/// <summary>
		/// Used only while no one controls the machine: it spins the impellers down and disables
		/// itself once the speed reaches 0 or the blower is switched on.
		/// </summary>
		void Update() {
			if (m_BlowerRotSpeed > 0f && !m_BlowerOn) {
				RotSpeedReduce();
			} else {
				enabled = false;
			}
		}

		/// <summary>
		/// Ramps up or down by 100 per second depending on m_BlowerOn, clamped to [0,
		/// m_BlowerMaxSpeed]; from 0 to the 1000 maximum takes 10 seconds.
		/// </summary>
		private void RotSpeedReduce() {
			m_BlowerRotSpeed += 100f * Time.deltaTime * (m_BlowerOn ? 1 : -1);
			m_BlowerRotSpeed = Mathf.Clamp(m_BlowerRotSpeed, 0f, m_BlowerMaxSpeed);
		}

		public override void MachineInit() {
		}

		public override void MachineUpdate() {

			if (InputBase.InputManager.StabilizeClicked)
				m_BlowerOn = !m_BlowerOn;

			// Vertical input moves the particle damping by half a unit per second per unit of
			// input, kept within [0.1, 1].
			float springDir = InputBase.InputManager.MachineVertical2 * Time.deltaTime * 0.5f;

			m_Damping += springDir;
			m_Damping = Mathf.Clamp(m_Damping, 0.1f, 1f);

			RotSpeedReduce();
			
			// Speed is in degrees per second: A spins about its local x axis and B about z.
			m_ImpellerA.Rotate(Vector3.right * (m_BlowerRotSpeed * Time.deltaTime));
			m_ImpellerB.Rotate(Vector3.forward * (m_BlowerRotSpeed * Time.deltaTime));

			ParticleUpdate();

			// m_ReduceRatio was set by MachineClearSnow and is handed to the car base here.
			m_CarBase.m_ReduceForceRatio = m_ReduceRatio;

			PlayBlower(m_BlowerRotSpeed);
		}

		private void PlayBlower(float rotSpeed) {
			bool onOff = rotSpeed == 0f ? false : true;
			// The sound is only started or stopped when its state differs from the wanted one, so
			// it isn't restarted every frame.
			if (onOff != world.audioManager.IsPlaying("09SB_work", transform.root)) {
				if (onOff)
					world.audioManager.Play("09SB_work", transform.root, true, 128);
				else
					world.audioManager.Stop("09SB_work", transform.root);
			}

			Airport2015.Gameplay.Audio.Sound sound = world.audioManager.Find("09SB_work", transform.root);
			if (sound == null) {
				return;
			}

			// Pitch follows speed: 1000 gives 1.0 and 500 gives 0.5.
			float pitch = rotSpeed / 1000;
			world.audioManager.SetPitch(sound, pitch);

		}

		public override void MachineRelease() {
		
		}

		/// <summary>
		/// The parameter shadows the world field. The nearest snow emitter is switched on, and when
		/// the point is above the car's origin and the car moves forward it keeps emitting for 0.5
		/// s.
		/// </summary>
		public override void MachineClearSnow(Vector3 world) {
			if (m_BlowerOn || m_BlowerRotSpeed > 0f) {

				int idx = GetNearEmitterIndex(world);
				SetSnowEmit(true, idx);

				if (transform.InverseTransformPoint(world).y > 0f && m_CarBase.m_Speed > 0f)
					m_ParticleTimer[idx] = 0.5f;
			}

		}

		public override void MachineClearSnow(SnowPlane plane) {

			//清雪<先判断是否进入车头>

			if (CanBlowerGetIn(plane)) {
				//清雪--<启动效果>
				if (m_BlowerOn || m_BlowerRotSpeed > 0) {
					// While the blower runs, the ratio is 0.5 and every communicator's snow is
					// blown on the plane.
					m_ReduceRatio = 0.5f;
					if (!m_BlowerOn && m_BlowerRotSpeed <= 0f)
						return;

					// plane.m_AddingSpeed is set to the car speed once per communicator.
					foreach (var com in CurrSnowCom) {
						plane.BlowerSnow(com.m_DownSnow);
						plane.m_AddingSpeed = m_CarBase.Speed;

					}
						
				} else {
					//清雪--<未启动>
					if (CanBlowerPass(plane))
						m_ReduceRatio = 1f;
					else {
						// A blower that is off and can't pass gets ratio 0; one that can pass gets
						// 1, and one that can't get in at all also gets 0.
						m_ReduceRatio = 0f;
					}
				}

			} else {
				m_ReduceRatio = 0f;
			}
		}

		/// <summary>
		/// True only if the plane accepts every communicator; an empty CurrSnowCom gives true.
		/// </summary>
		public bool CanBlowerGetIn(SnowPlane plane) {
			foreach (var com in CurrSnowCom) {
				if (!plane.CanBlowerGetIn(com.m_DownSnow))
					return false;

			}
			return true;
		}

		public bool CanBlowerPass(SnowPlane plane) {

			foreach (var com in CurrSnowCom) {
				if (!plane.CanBlowerPass(com.m_DownSnow))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Each snow emitter that is on or still timed counts down. One switched on without a timer
		/// is stopped on the next call, because its timer drops to 0 or below.
		/// </summary>
		public override void ParticleUpdate() {
			bool flag = false;

			for (int i = 0; i < m_SnowEmit.Length; i++) {
				if (m_ParticleTimer[i] > 0f || m_SnowEmit[i].emit) {
					m_ParticleTimer[i] -= Time.deltaTime;

					if (m_ParticleTimer[i] <= 0f) {
						m_ParticleTimer[i] = 0f;
						SetSnowEmit(false, i);
					} else {
						flag = true;
					}
				}
			}

			// The main emitter and all smoke emitters stay on while any snow emitter's timer is
			// still running.
			m_ParticleEmi.emit = flag;
			m_ParticleAni.damping = m_Damping;

			foreach (ParticleEmitter element in m_SmokeEmit) {
				element.emit = flag;
			}

		}

		private void SetSnowEmit(bool flag, int idx = -1) {
			if (idx < 0) {
				for (int i = 0; i < m_SnowEmit.Length; i++) {
					SetSnowEmit(flag, i);
				}
			} else {
				m_SnowEmit[idx].emit = flag;
			}
		}

		/// <summary>
		/// If the blower is off but still spinning, Update is enabled to finish the spin-down.
		/// </summary>
		public override void LossControl() {
			base.LossControl();
			if (!m_BlowerOn && m_BlowerRotSpeed > 0f)
				enabled = true;
			m_ParticleEmi.emit = false;
		}

		/// <summary>
		/// Update stays disabled while someone has control, since MachineUpdate drives the ramp.
		/// </summary>
		public override void TakeControl() {
			base.TakeControl();
			enabled = false;
		}

		public override string GetMachineValue(int id)
		{
			if (m_Snowplane == null)
				return base.GetMachineValue(id);

			// id 1 gives the blower percentage rounded to a whole number (42.6 becomes "43%"); any
			// other id gives the average height in cm.
			if(id == 1)
				return string.Format("{0:0}", m_Snowplane.BlowerPercent) + "%";
			else
				return string.Format("{0:0}", m_Snowplane.AverageHeight) + "cm";

		}


		public override float GetMachinePercentage()
		{
			if(m_Snowplane == null)
				return base.GetMachinePercentage();

			// A BlowerPercent of 75 gives 0.75.
			return m_Snowplane.BlowerPercent / 100f;

		}
	}
}
