/*
 * Builds and runs a snow plow vehicle. InitHead inserts a "Head" pivot between the car and its
 * "Plow" mesh, spawns five smoke and five snow emitters, and places trigger areas, each with a
 * SnowCommunicator registered in the base forward or backward lists. Each frame MachineUpdate
 * steers the head through HeadUpdate, then ParticleUpdate turns on each emitter whose timer is
 * still positive and slows the car while any is on. MachineClearSnow(Vector3) re-arms the timer of
 * the nearest emitter, and MachineClearSnow(SnowPlane) uses the communicators for the current
 * driving direction to lower, clear or push snow on the plane.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarMachine_Plow : CarMachine_Snow
	{
		public override void Init()
		{
			// base.Init calls InitHead and then builds the emitter arrays and m_ParticleTimer, so
			// ParticleUpdate can only run after it.
			base.Init();
			ParticleUpdate();
		}

		public override void InitHead()
		{
			// The base InitHead sets m_InitHead, so the geometry below is built at most once even
			// if InitHead is called again.
			if (m_InitHead)
			{
				return;
			}
			base.InitHead();

			Transform plow = transform.Find("Plow");

			// The head is first placed at the plow's origin, then moved under the car while
			// keeping its world pose, and then the plow is hung under it, so turning the head
			// swings the plow about its own origin.
			GameObject head = new GameObject("Head");
			head.transform.parent = plow;
			head.transform.localPosition = Vector3.zero;
			head.transform.parent = transform;
			plow.parent = head.transform;
			m_Head = head.transform;

			m_HeadPhysicCollider = plow.gameObject.AddComponent<BoxCollider>();

			CarAwake car_awake = transform.GetComponent<CarAwake>();
			Transform particle = car_awake.FindChild("Particle", m_Head);
			particle.localPosition = new Vector3(0f, 0f, 0f);

			Vector3[] smoke_pos = new Vector3[5];
			for (int i = 0; i < 5; i++)
			{
				smoke_pos[i] = Vector3.zero;
				// (i - 2) * 0.6 gives x offsets of -1.2, -0.6, 0, 0.6 and 1.2, a row of five
				// centred on the head.
				smoke_pos[i].x = (i - 2) * 0.6f;
				smoke_pos[i].y = -0.1f;
				smoke_pos[i].z = 0.4f;
			}
			Vector3[] snow_pos = new Vector3[5];
			for (int i = 0; i < 5; i++)
			{
				snow_pos[i] = Vector3.zero;
				snow_pos[i].x = (i - 2) * 0.5f;
				snow_pos[i].y = -0.1f;
				snow_pos[i].z = 0.4f;
			}
			Vector3[] collider_pos = new Vector3[5];
			for (int i = 0; i < 5; i++)
			{
				collider_pos[i] = Vector3.zero;
				// Collider areas use a 0.5 spacing from -1.0 to 1.0 and keep y and z at zero.
				collider_pos[i].x = (i - 2) * 0.5f;
			}

			Vector3 front_up_pos = new Vector3(0f, 0.1f, 0.8f);
			Vector3 front_up_scl = new Vector3(1f, 0.75f, 0.8f);
			Vector3 front_down_pos = new Vector3(0f, 0.1f, 0.2f);
			Vector3 front_down_scl = new Vector3(0.5f, 0.75f, 0.4f);

			Vector3[] back_pos = 
			{
                new Vector3(0, 0, -2.901983f),
				new Vector3(-2.06762e-07f, 0, 0.5696354f),
			};
			Vector3 back_down_pos = new Vector3(-0.01147461f, 0.1190629f, -0.3781128f);
			Vector3 back_down_scl = new Vector3(2.5125f, 0.739267f, 0.409687f);

			Vector3 zero_down_pos = new Vector3(0f, 0.1190629f, -0.1559515f);
			Vector3 zero_down_scl = new Vector3(2.5125f, 0.739267f, 0.8f);

			GameObject smoke_resource = ResourcesManager.GetPrefab(PrefabsType.PLOW_PARTICLE_SMOKE);
			GameObject snow_resource = ResourcesManager.GetPrefab(PrefabsType.PLOW_PARTICLE_SNOW);

			Transform smoke = car_awake.FindChild("Smoke", particle);
			for (int i = 0; i < smoke_pos.Length; i++)
			{
				GameObject obj = (GameObject)Instantiate(smoke_resource);
				obj.name = "Particle_Smoke_" + (i + 1);
				obj.transform.parent = smoke;
				obj.transform.localPosition = smoke_pos[i];
			}
			Transform snow = car_awake.FindChild("Snow", particle);
			for (int i = 0; i < snow_pos.Length; i++)
			{
				GameObject obj = (GameObject)Instantiate(snow_resource);
				obj.name = "Particle_Snow_" + (i + 1);
				obj.transform.parent = snow;
				obj.transform.localPosition = snow_pos[i];
			}

			Transform area = car_awake.FindChild("TriggerCollider", m_Head);

			for (int i = 0; i < collider_pos.Length; i++)
			{
				Transform front = car_awake.FindChild("FrontArea" + (i + 1), area);
				front.localPosition = collider_pos[i];
				// Only the first, third and fifth front areas get an "Up" trigger, but every front
				// area gets a "Down" trigger and a forward communicator.
				if (i % 2 == 0)
				{
					AddAreaChild(front, "Up", front_up_pos, front_up_scl);
				}
				AddAreaChild(front, "Down", front_down_pos, front_down_scl);

				AddSnowCommunicator(front, MoveDirection.FORWARD);
			}

			Transform front_zero = car_awake.FindChild("FrontZero", area);
			AddAreaChild(front_zero, "Down", zero_down_pos, zero_down_scl);

			// The FrontZero communicator is flagged zero, so MachineClearSnow(SnowPlane) lowers
			// snow under it by a random height instead of clearing it.
			AddSnowCommunicator(front_zero, MoveDirection.FORWARD, true);

			for (int i = 0; i < back_pos.Length; i++)
			{
				Transform back = car_awake.FindChild("BackArea" + (i + 1), area);
				back.localPosition = back_pos[i];
				AddAreaChild(back, "Down", back_down_pos, back_down_scl);

				AddSnowCommunicator(back, MoveDirection.BACKWARD);
				// The first back area is moved under the car so it no longer turns with the head,
				// while the second stays under the head.
				if (i == 0)
				{
					back.parent = transform;
				}
			}
		}

		public override void MachineInit()
		{
			
		}

		public override void MachineUpdate()
		{
			HeadUpdate();
			ParticleUpdate();
		}

		public override void ParticleUpdate()
		{
			int particle_count = 0;
			for (int i = 0; i < m_ParticleTimer.Length; i++)
			{
				if (m_ParticleTimer[i] > 0)
				{
					m_SnowEmit[i].emit = true;
					m_SmokeEmit[i].emit = true;
					particle_count++;
				}
				else
				{
					m_SnowEmit[i].emit = false;
					m_SmokeEmit[i].emit = false;
				}

				// Set on every pass, so after the loop the ratio is 0.3 if any emitter was on and
				// 1 otherwise.
				m_CarBase.m_ReduceForceRatio = (particle_count > 0) ? 0.3f : 1f;
				// Timers fall by the frame time and are clamped at zero, so a 0.1 set by
				// MachineClearSnow keeps an emitter on for about 0.1 s unless it is re-armed.
				m_ParticleTimer[i] -= Time.deltaTime;
				m_ParticleTimer[i] = Mathf.Max(0, m_ParticleTimer[i]);
			}
		}
		public override void MachineRelease()
		{
			
		}

		public override void MachineClearSnow(Vector3 world)
		{
			Vector3 localSpace = transform.InverseTransformPoint(world);

			int idx = GetNearEmitterIndex(world);
			// The emitter is only armed when the point lies above the car's origin in local space
			// and the car's speed is positive.
			if (localSpace.y > 0 && m_CarBase.m_Speed > 0)
			{
				m_ParticleTimer[idx] = 0.1f;
			}
		}
		public override void MachineClearSnow(SnowPlane plane)
		{
			foreach (SnowCommunicator sc in CurrSnowCom)
			{
				if (sc.m_Zero)
				{
                    // The int overload returns 0 to 99, so values 51 to 99 (49 in 100) force a
                    // height of 0; otherwise the height is random between 0 and
                    // plane.m_PlowHeight.
                    float percent = UnityEngine.Random.Range(0, 100);
                    float height = UnityEngine.Random.Range(0f, plane.m_PlowHeight);
                    if (percent > 50)
                    {
                        height = 0;
                    }
					plane.DownSnow(sc.m_DownSnow, height);
				}
				else
				{
					// Normal communicators clear the snow under their Down area and add it at
					// their AddSnow point, passing the car's speed to the plane.
					plane.ClearSnow(sc.m_DownSnow);
					plane.AddSnow(sc.m_AddSnow, sc.m_DownSnow);
					plane.m_AddingSpeed = m_CarBase.Speed;
				}
			}
		}

		public override string GetMachineValue(int id)
		{
			if (m_Snowplane == null)
			{
				return base.GetMachineValue(id);
			}
			switch (id)
			{
				// Id 1 shows the plow percentage with no decimals, for example 42.6 becomes "43%";
				// any other id shows the average height in cm.
				case 1: return string.Format("{0:0}", m_Snowplane.PlowPercent) + "%";
				default: return string.Format("{0:0}", m_Snowplane.AverageHeight) + "cm";
			}
		}

		public override float GetMachinePercentage()
		{
			if (m_Snowplane == null)
			{
				return base.GetMachinePercentage();
			}
			// PlowPercent is on a 0 to 100 scale, so 75 returns 0.75.
			return m_Snowplane.PlowPercent / 100f;
		}
	}
}
