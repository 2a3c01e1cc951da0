/*
 * Base class for snow vehicles. It holds a rotatable head with yaw and pitch limits, emitter
 * arrays sorted by name, per-emitter timers, and lists of forward and backward SnowCommunicators.
 * Init creates the lists, finds CarBase, calls the virtual InitHead so a subclass can build its
 * geometry, and then collects the emitters under Head/Particle. HeadUpdate rotates the head from
 * the second machine input axis within the limits, slides the forward AddSnow points sideways to
 * follow the yaw, and toggles the move sound; the clearing and particle hooks are left for
 * subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015.Gameplay
{
	public class CarMachine_Snow : CarMachine
	{
		public Transform m_Head;
		public float m_MaxAngleH = 30f;
		public float m_MinAngleH = -30f;
		public float m_RotSpeedH = 10f;
		public float m_MaxAngleV;
		public float m_MinAngleV = -10f;
		public float m_RotSpeedV = 10f;

		public SnowPlane m_Snowplane;

		public ParticleEmitter[] m_SnowEmit;
		public ParticleEmitter[] m_SmokeEmit;

		public float[] m_ParticleTimer;

		protected bool m_InitHead;

		public List<SnowCommunicator> m_ForwardCommunicator;

		public List<SnowCommunicator> m_BackwardCommunicator;

		public Collider m_HeadPhysicCollider;

		public CarBase m_CarBase;

		/// <summary>
		/// Returns a new array copied from the list for the current direction, or an empty array
		/// for any other direction, so callers clear nothing in that case.
		/// </summary>
		public SnowCommunicator[] CurrSnowCom
		{
			get
			{
				if (m_CarBase.m_MovingDirection == MoveDirection.BACKWARD)
				{
					return m_BackwardCommunicator.ToArray();
				}
				else if (m_CarBase.m_MovingDirection == MoveDirection.FORWARD)
				{
					return m_ForwardCommunicator.ToArray();
				}
				return new SnowCommunicator[0];
			}
		}

		private ParticleEmitter[] InitParticle(Transform particle, string name)
		{
			if (particle)
			{
				Transform t = particle.FindChild(name);

				if (t)
				{
					// The double loop swaps whenever name i compares below name j; over all pairs
					// this leaves the emitters in ascending name order, so "Particle_Snow_1" to
					// "_5" line up with their indices.
					ParticleEmitter[] pe_list = t.GetComponentsInChildren<ParticleEmitter>();

					for (int i = 0; i < pe_list.Length; i++)
					{
						for (int j = 0; j < pe_list.Length; j++)
						{
							if (i == j)
							{
								continue;
							}

							if (string.Compare(pe_list[i].name, pe_list[j].name) < 0)
							{
								ParticleEmitter temp = pe_list[i];
								pe_list[i] = pe_list[j];
								pe_list[j] = temp;
							}
						}
					}
					return pe_list;
				}
			}
			// A missing Particle transform or named child gives an empty array rather than null.
			return new ParticleEmitter[]{ };
		}

		public void SetSnowPlane(SnowPlane plane)
		{
			m_Snowplane = plane;
		}

		public virtual void InitHead()
		{
			m_InitHead = true;
		}

		/// <summary>
		/// With more than one emitter, the last one of each kind is moved from the head to the car
		/// so it does not turn with the head.
		/// </summary>
		public virtual void InitBackParticle()
		{
			if (m_SnowEmit.Length > 1)
			{
				m_SnowEmit[m_SnowEmit.Length - 1].transform.parent = transform;
			}
			if (m_SmokeEmit.Length > 1)
			{
				m_SmokeEmit[m_SmokeEmit.Length - 1].transform.parent = transform;
			}
		}

		public override void Init()
		{
			base.Init();
			m_ForwardCommunicator = new List<SnowCommunicator>();
			m_BackwardCommunicator = new List<SnowCommunicator>();
			m_CarBase = transform.GetComponent<CarBase>();
			InitHead();

			if (m_Head)
			{
				Transform particle = m_Head.FindChild("Particle");
				m_SnowEmit = InitParticle(particle, "Snow");
				m_SmokeEmit = InitParticle(particle, "Smoke");
				InitBackParticle();
			}
			// Timers are sized to the snow emitters, and subclasses index m_SmokeEmit with the
			// same index, so the smoke array needs at least as many entries.
			m_ParticleTimer = new float[m_SnowEmit.Length];
		}

		protected virtual void AddAreaChild(Transform parent, string name, Vector3 pos, Vector3 scale)
		{
			CarAwake caw = transform.GetComponent<CarAwake>();
			Transform child = caw.FindChild(name, parent);
			child.localPosition = pos;
			child.localScale = scale;
			AddTriggerCollider(child);
		}

		protected virtual void AddTriggerCollider(Transform trm)
		{
			BoxCollider bc = trm.gameObject.AddComponent<BoxCollider>();
			bc.isTrigger = true;
		}

		/// <summary>
		/// A direction other than FORWARD or BACKWARD still adds the component but registers it in
		/// neither list.
		/// </summary>
		protected virtual void AddSnowCommunicator(Transform area, MoveDirection dir, bool zero = false)
		{
			SnowCommunicator sc = area.gameObject.AddComponent<SnowCommunicator>();
			sc.m_BreakDirection = dir;
			sc.m_Zero = zero;
			if (dir == MoveDirection.FORWARD)
			{
				m_ForwardCommunicator.Add(sc);
			}
			else if (dir == MoveDirection.BACKWARD)
			{
				m_BackwardCommunicator.Add(sc);
			}
		}

		public override void MachineInit()
		{
			
		}

		public override void MachineUpdate()
		{
			
		}

		public override void MachineRelease()
		{
			
		}

		public virtual void HeadUpdate()
		{
			float v = InputBase.InputManager.MachineVertical2;
			float h = InputBase.InputManager.MachineHorizontal2;

			if (m_Head)
			{
				// Euler angles read from a transform are 0 to 360, so they are converted to a
				// signed range before being clamped against limits like -30..30 (350 becomes -10).
				float angleV = myMaths.ConvertAngleTo180(m_Head.localEulerAngles.x);
				float angleH = myMaths.ConvertAngleTo180(m_Head.localEulerAngles.y);

				// Input is scaled by frame time and speed: h = 1, speed 10 and a 0.02 s frame turn
				// the head 0.2 degrees. Vertical input is negated.
				angleV += -v * Time.deltaTime * m_RotSpeedV;
				angleH += h * Time.deltaTime * m_RotSpeedH;

				angleV = myMaths.SafeRange(angleV, m_MaxAngleV, m_MinAngleV);
				angleH = myMaths.SafeRange(angleH, m_MaxAngleH, m_MinAngleH);

				m_Head.localEulerAngles = new Vector3(angleV, angleH, m_Head.localEulerAngles.z);

				// Yaw is mapped from its limits to -0.5..0.5: with ±30 limits, angleH 15 gives
				// currH 45, ratio 0.75 and snowPosH 0.25.
				float currH = angleH + m_MinAngleH * -1f;
				float totalH = m_MaxAngleH - m_MinAngleH;
				float ratioH = currH == 0 ? 0f : currH / totalH;
				float snowPosH = -0.5f + ratioH * 1f;

				foreach (SnowCommunicator addSnow in m_ForwardCommunicator)
				{
					if (addSnow.m_AddSnow)
					{
						Vector3 v3 = addSnow.m_AddSnow.transform.localPosition;
						v3 = new Vector3(snowPosH, v3.y, v3.z);
						addSnow.m_AddSnow.transform.localPosition = v3;
					}
				}
			}
			PlayVehicleMove(h, v);
		}

		private void PlayVehicleMove(float machineHor, float machineVer)
		{
			// The sound only starts or stops when the wanted state differs from what is playing,
			// so it is not restarted every frame.
			bool b = (machineVer == 0 && machineHor == 0) ? false : true;
			if (b == world.audioManager.IsPlaying("vehicle_move_l", transform.root))
			{
				return;
			}
			if (b)
			{
				world.audioManager.Play("vehicle_move_l", transform.root, true, 128);
			}
			else
			{
				world.audioManager.Stop("vehicle_move_l", transform.root);
			}
		}

		public virtual void ParticleUpdate()
		{
			
		}

		public virtual int GetNearEmitterIndex(Vector3 world)
		{
			int idx = 0;
			// Needs at least one snow emitter; ties keep the lower index.
			float distance = Vector3.Distance(world, m_SnowEmit[0].transform.position);
			for (int i = 1; i < m_SnowEmit.Length; i++)
			{
				float d = Vector3.Distance(world, m_SnowEmit[i].transform.position);
				if (d < distance)
				{
					idx = i;
					distance = d;
				}
			}
			return idx;
		}

		public virtual void MachineClearSnow(SnowPlane plane)
		{
			
		}

		public virtual void MachineClearSnow(Vector3 world)
		{

		}

		public override void LossControl()
		{
			// Losing control switches off every smoke and snow emitter.
			foreach (ParticleEmitter pe in m_SmokeEmit)
			{
				pe.emit = false;
			}
			foreach (ParticleEmitter pe in m_SnowEmit)
			{
				pe.emit = false;
			}
		}

		public override void TakeControl()
		{
			
		}
	}
}
