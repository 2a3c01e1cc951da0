/*
 * Bus boarding or drop-off minigame. Tips show only during a mission, for a passenger bus, when
 * the mission has a passenger task, and they further depend on the linked BusStop's kind.
 * Connecting and disconnecting are forwarded to that stop. The stop's m_Destabilize flag alone
 * decides when the bus is released, so without a stop it is never released.
 */
using UnityEngine;

using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay
{
    public class MinigameBus : MinigameBackup
    {
        public BusStop m_BusStop;

        /// <summary>
        /// Null unless the current driver is a passenger bus; otherwise the gate held by its bus
        /// machine.
        /// </summary>
        public Mission.Operation m_BusOperation
        {
            get
            {
                CarType type = World.CurrDriver.m_CarBase.m_CarType;
               if(type != CarType.PASSENGER_BUS)
                    return null;
                CarMachine_Bus bus = (CarMachine_Bus)World.CurrDriver.m_CarMachine;
                return bus.m_CurrentGate;
            }
        }

        public override void MainAwake()
        {
        }

        public override void Init()
        {
            base.Init();
        }

        public override void DisableUpdate()
        {
            if (!m_Trigger.enabled)
            {
                return;
            }

            m_Status = MinigameStatus.WAITING_CONNECT;
        }

        public override bool IsEnableTips()
        {
            // The gates are checked in order, and the first one that fails hides the tips.
            if (World.Global.phase != World.Phase.Mission)
            {
                return false;
            }

            if (!World.CurrDriver)
            {
                return false;
            }

            CarType type = World.CurrDriver.m_CarBase.m_CarType;
            if (type != CarType.PASSENGER_BUS)
            {
                return false;
            }

            if (mission == null || !mission.HasTask(Mission.Task.Type.Passenger))
            {
                return false;
            }

            if (!StairEnableTips())
            {
                return false;
            }

            if (!BusStationEnableTips())
            {
                return false;
            }

            return true;
        }

        public bool StairEnableTips()
        {
            return true;
        }

        public bool BusStationEnableTips()
        {
            // No linked stop, or a stair stop, never blocks tips. A boarding stop needs an
            // operation at the stop, a drop-off stop needs a gate on the bus, and any other kind
            // passes.
            if (m_BusStop == null)
            {
                return true;
            }

            if (m_BusStop.m_BusStopType == BusStopType.STAIR)
            {
                return true;
            }
            else if (m_BusStop.m_BusStopType == BusStopType.BOARDING)
            {
                if (m_BusStop.CurrentOperation == null)
                {
                    return false;
                }
            }
            else if (m_BusStop.m_BusStopType == BusStopType.DROP_OFF)
            {
                if (m_BusOperation == null)
                {
                    return false;
                }
            }

            return true;
        }

        public override void MinigameStart()
        {
        }

        public override void WaitingConnectUpdate()
        {
            // With the trigger on, this re-sets WAITING_CONNECT before the base step; with it off,
            // the base step drops to DISABLE.
            DisableUpdate();

            base.WaitingConnectUpdate();
        }

        public override void MinigameEnd()
        {
            // Ending sets the state directly, since CONNECTED's finish check never fires here:
            // IsMinigameFinished stays false.
            m_Status = MinigameStatus.WAITING_DISCONNECT;
        }

        protected override void CheckMinigameEnable()
        {
            // Calls the empty base check only when the operation lacks a passenger task.
            if (!operation.HasTask(Mission.Task.Type.Passenger))
            {
                base.CheckMinigameEnable();
            }
        }

        protected override void Disconnected()
        {
            if (m_BusStop != null)
            {
                m_BusStop.OnDisconnected();
                // The operation is cleared only when a stop was linked.
                operation = null;
            }
        }

        public override bool IsEnableDestabilize()
        {
            return m_BusStop != null && m_BusStop.m_Destabilize;
        }

        public void SetBusStop(BusStop bs)
        {
            m_BusStop = bs;
        }

        protected override void Connected()
        {
            // The base connection (status, machine registration, fixed camera) happens before the
            // stop is told.
            base.Connected();
            if (m_BusStop != null)
            {
                m_BusStop.OnConnected();
            }
        }
    }
}
