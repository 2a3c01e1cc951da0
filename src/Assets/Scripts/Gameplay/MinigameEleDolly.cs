/*
 * Electricity minigame: an electricity transporter's dolly connects at a trigger, and a Human is
 * then spawned at the driver's drop-off point. That Human is stepped every fixed update until
 * disconnecting destroys it. Tips show only for the current driver of that car type, on a mission
 * with an Electricity task, while waiting to connect. The minigame counts as finished once the
 * operation's Electricity task is completed.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class MinigameEleDolly : MinigameBackup
    {
        public Human m_Human;

        public override void MainAwake()
        {

        }

        public override void Init()
        {
            // The target is set first so it is already in place when base.Init runs.
            m_Trigger.m_Target = TriggerPoint.Type.ELECTRICITY_DOLLY;
            base.Init();
        }

        public override void DisableUpdate()
        {
            // A disabled trigger leaves the status unchanged; otherwise the status is forced back
            // to WAITING_CONNECT on every call.
            if (!m_Trigger.enabled)
            {
                return;
            }

            m_Status = MinigameStatus.WAITING_CONNECT;
        }

        public override bool IsEnableTips()
        {
            if (!World.CurrDriver)
            {
                return false;
            }

            CarType type = World.CurrDriver.m_CarBase.m_CarType;
            if (type != CarType.ELECTRICITY_TRANSPORTER)
            {
                return false;
            }

            if (mission == null || !mission.HasTask(Mission.Task.Type.Electricity))
            {
                return false;
            }

            if (m_Status != MinigameStatus.WAITING_CONNECT)
            {
                return false;
            }

            return true;
        }

        public override bool IsMinigameFinished()
        {
            return operation != null && operation.IsTaskCompleted(Mission.Task.Type.Electricity);
        }

        protected override CarDriver GetDriver(Transform trm)
        {
            // The transform must carry a CarDolly, and the driver is taken from the car the dolly
            // belongs to. A null transform gives null.
            if (trm)
            {
                CarDolly dolly = trm.GetComponent<CarDolly>();
                return dolly.m_Car.GetComponent<CarDriver>();
            }

            return null;
        }

        protected override void CheckMinigameEnable()
        {
            // When the operation has an Electricity task, the base check is skipped entirely.
            if (!operation.HasTask(Mission.Task.Type.Electricity))
            {
                base.CheckMinigameEnable();
            }
        }

        protected override void Connected()
        {
            base.Connected();
            AddHuman();
        }

        protected override void Disconnected()
        {
            // Does not call the base; it only destroys the spawned human, if there is one.
            if (m_Human)
            {
                Destroy(m_Human.gameObject);
                m_Human = null;
            }
        }

        // 司機下車, 去拿電纜插頭
        void AddHuman()
        {
            // The cast needs the connected driver to be a CarDriver_EleTransporter. carBase and
            // airplane are assigned before Init, and the action after it.
            CarDriver_EleTransporter driver = (CarDriver_EleTransporter)GetDriver();
            Transform dropOff = driver.dropOff;

            GameObject humanObj = new GameObject("Human");
            humanObj.transform.position = dropOff.position;
            humanObj.transform.eulerAngles = dropOff.eulerAngles;

            m_Human = humanObj.AddComponent<Human>();
            m_Human.carBase = driver.m_CarBase;
            m_Human.airplane = airplane;
            m_Human.Init();
            m_Human.action = Human.Action.ElectricityPickup;
        }

        void FixedUpdate()
        {
            // The human is stepped only while connected, and Disconnected clears m_Human, so
            // stepping stops there.
            if (m_Status == MinigameStatus.CONNECTED && m_Human)
            {
                m_Human.OnFixedUpdate();
            }
        }
    }
}
