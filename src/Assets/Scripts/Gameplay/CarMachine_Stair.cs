/*
 * Runs a boarding stair truck. Init sets a single placeholder clip name, builds a "Minigame"
 * subtree with a fixed camera, a BUS trigger with an angle check and a BusStopStair, and then
 * disables the component so Update runs only during autoback. MachineUpdate steps a three-state
 * stair animation from input and enables the minigame trigger only in READY. During autoback the
 * animation is driven back to NORMAL, and then the component disables itself again.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarMachine_Stair : CarMachine
	{
		public override void Init()
		{
			m_ClipsNames = new string[1];
			m_ClipsNames[0] = "temp";
			base.Init();
			CreateMinigame();
			// Disabled until AutobackStart enables it, so the Update loop below is idle in normal
			// play.
			this.enabled = false;
		}

		public MachineStairStatus m_Status;

		public MinigameBus m_MinigameBus;

		private void CreateMinigame()
		{
			GameObject gameRoot = new GameObject("Minigame");
			gameRoot.transform.parent = transform;
			gameRoot.transform.localPosition = new Vector3(0, 0, -1.4f);
			gameRoot.transform.localEulerAngles = new Vector3(0, -90, 0);
			gameRoot.transform.localScale = Vector3.one;

			GameObject cam = new GameObject("FixCam");
			cam.transform.parent = gameRoot.transform;
			cam.transform.localPosition = new Vector3(3, 3, 8);
			cam.transform.localEulerAngles = new Vector3(15, 210, 0);
			cam.transform.localScale = Vector3.one;

			GameObject trigger = new GameObject("Trigger");
			trigger.transform.parent = gameRoot.transform;
			trigger.transform.localPosition = Vector3.zero;
			trigger.transform.localEulerAngles = new Vector3(0, 0, 0);
			trigger.transform.localScale = Vector3.one * 0.5f;
			// The trigger reacts to BUS points and only accepts them when the angle is within 20
			// degrees of 0.
			MinigameTrigger bc = trigger.AddComponent<MinigameTrigger>();
			bc.m_Target = TriggerPoint.Type.BUS;
			bc.m_CheckAngle = true;
			bc.m_MeetAngle = 0;
			bc.m_MeetAngleRange = 20;
			bc.MainAwake();

			BusStopStair bss = gameRoot.AddComponent<BusStopStair>();
			m_MinigameBus = bss.m_Minigame;

			// The trigger starts off and is turned on by MachineUpdate only when the stair is
			// READY.
			m_MinigameBus.m_Trigger.SetEnable(false);
		}

		private void Update()
		{
			if (m_Autoback)
			{
				AutobackUpdate();
			}
		}

		public override void MachineInit()
		{
			m_Status = MachineStairStatus.WAITING;
		}

		public override void MachineUpdate()
		{
			// Input is ignored once the bus minigame is CONNECTED or at any later status, and
			// during autoback.
			if (m_MinigameBus.m_Status >= MinigameStatus.CONNECTED || m_Autoback)
			{
				return;
			}

			// After autoback the status stays AUTOBACK_FINISH, so the trigger stays off until the
			// status changes elsewhere.
			if (m_Status != MachineStairStatus.AUTOBACK_FINISH)
			{
				float x = InputBase.InputManager.MachineVertical2;
				AnimationHandle(x);
				if (m_MachineAniState[0] == MachineAniState.ANI_FINISHED)
				{
					// The stair status mirrors the first animation state: FINISHED gives READY,
					// PLAYING gives MOVING, and anything else gives NONE.
					m_Status = MachineStairStatus.READY;
				}
				else if (m_MachineAniState[0] == MachineAniState.ANI_PLAYING)
				{
					m_Status = MachineStairStatus.MOVING;
				}
				else
				{
					m_Status = MachineStairStatus.NONE;
				}
			}

			m_MinigameBus.m_Trigger.SetEnable(m_Status == MachineStairStatus.READY);
		}

		public override void AutobackStart()
		{
			this.enabled = true;
			m_Status = MachineStairStatus.AUTOBACK;
			base.AutobackStart();
		}

		public override void AutobackUpdate()
		{
			// A constant -1 steps back once per frame: FINISHED to PLAYING to NORMAL, and reaching
			// NORMAL finishes the autoback.
			AnimationHandle(-1);
			if (m_MachineAniState[0] == MachineAniState.ANI_NORMAL)
			{
				AutobackFinish();
			}
		}

		public override void AutobackFinish()
		{
			this.enabled = false;
			m_Status = MachineStairStatus.AUTOBACK_FINISH;
			base.AutobackFinish();
		}

		public override void MachineRelease()
		{
			m_Status = MachineStairStatus.NONE;
			m_MinigameBus.m_Trigger.SetEnable(false);
			m_MinigameBus.m_Status = MinigameStatus.DISABLE;
		}

		public override void Reset()
		{
			base.Reset();
		}

		/// <summary>
		/// Release is allowed only when the minigame exists, is DISABLE or WAITING_CONNECT, and the
		/// stair is NONE or AUTOBACK_FINISH.
		/// </summary>
		public override bool CanReleaseMachine()
		{
			if (m_MinigameBus)
			{
				if (m_MinigameBus.m_Status == MinigameStatus.DISABLE
					|| m_MinigameBus.m_Status == MinigameStatus.WAITING_CONNECT)
				{
					if (m_Status == MachineStairStatus.NONE
						|| m_Status == MachineStairStatus.AUTOBACK_FINISH)
					{
						return true;
					}
				}
			}
			return false;
		}

		public override void SetMinigame(MinigameBackup game)
		{
			base.SetMinigame(game);
			m_MinigameBus.SetGate(m_PlayingMinigame.operation);
			// The trigger is turned on regardless of stair status; the next MachineUpdate sets it
			// again from the status.
			m_MinigameBus.m_Trigger.SetEnable(true);
		}

		public override void PlayAnimation(int idx, float dir)
		{
			
		}

		public override void AnimationHandle(float speed)
		{
			// Each call moves at most one step: positive speed goes NORMAL to PLAYING to FINISHED,
			// negative speed goes back, and zero changes nothing.
			switch (m_MachineAniState[m_CurrAniIdx])
			{
				case MachineAniState.ANI_NORMAL:
					if (speed > 0)
					{
						ChangeMachineAniState(MachineAniState.ANI_PLAYING);
					}
					break;

				case MachineAniState.ANI_PLAYING:
					if (speed > 0)
					{
						ChangeMachineAniState(MachineAniState.ANI_FINISHED);
					}
					else if (speed < 0)
					{
						ChangeMachineAniState(MachineAniState.ANI_NORMAL);
					}
					break;

				case MachineAniState.ANI_FINISHED:
					if (speed < 0)
					{
						ChangeMachineAniState(MachineAniState.ANI_PLAYING);
					}
					break;

				default: break;
			}
		}
	}
}
