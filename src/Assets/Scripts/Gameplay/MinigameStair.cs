/*
 * Runs the passenger stair minigame. The stair car connects at a STAIR trigger and the airplane's
 * passenger door opens. Once m_Finished is true, the car starts its automatic return and the
 * trigger is disabled. On disconnect the door closes, and the Passenger task completes only for a
 * finished departure.
 */
using UnityEngine;

using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay
{
	public class MinigameStair : MinigameBackup
	{
		public bool m_Finished;

		public override void MainAwake()
		{

		}

		public override void Init()
		{
			m_Trigger.enabled = true;
			m_Trigger.m_Target = TriggerPoint.Type.STAIR;
			base.Init();
		}

		public override void DisableUpdate()
		{
			if (!m_Trigger.enabled) { return; }
			m_Status = MinigameStatus.WAITING_CONNECT;
			return;
		}

		public override bool IsEnableTips()
		{
			if (!World.CurrDriver)
			{
				return false;
			}
			
			CarType type = World.CurrDriver.m_CarBase.m_CarType;
			if (type != CarType.PASSENGER_STAIR)
			{
				return false;
			}
			
			if (!this.mission.HasTask(Task.Type.Passenger))
			{
				return false;
			}
			// Besides the car type and task checks, tips show only while the minigame is waiting
			// to connect.
			if (this.m_Status != MinigameStatus.WAITING_CONNECT)
			{
				return false;
			}
			return true;
		}

		public override bool IsEnableDestabilize()
		{
			if (m_MinigameCar)
			{
				// Release is allowed only when the car has a CarMachine that permits it.
				CarMachine machine = m_MinigameCar.GetComponent<CarMachine>();
				if (machine)
				{
					return machine.CanReleaseMachine();
				}
			}
			return false;
		}

		protected override void CheckMinigameEnable()
		{
			if (!this.operation.HasTask(Task.Type.Passenger))
			{ 
				base.CheckMinigameEnable();
			}
		}

		public override void ConnectedUpdate()
		{
			WaitingDisconnectUpdate();
			// m_Finished is only read in this class; once it is true, the machine's autoback
			// starts and the status moves to WAITING_DISCONNECT.
			if (IsMinigameFinished())
			{
				CarMachine machine = m_MinigameCar.GetComponent<CarMachine>();
				machine.AutobackStart();
				m_Status = MinigameStatus.WAITING_DISCONNECT;
				m_Trigger.SetEnable(false);
			}
		}

		public override bool IsMinigameFinished()
		{
			return m_Finished;
		}

		protected override void Connected()
		{
			base.Connected();
			this.airplane.OpenDoor(AirplaneAniType.PASSENGER);
		}

		protected override void Disconnected()
		{
			// At non-departure gates the Passenger task is not completed here, but the door closes
			// in every case.
			if (this.IsMinigameFinished() && this.operation.gate.purpose == Gate.Purpose.Departure)
			{
				this.operation.CompleteTask(Task.Type.Passenger);
			}
			this.airplane.CloseDoor(AirplaneAniType.PASSENGER);
		}
	}
}
