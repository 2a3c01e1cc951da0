/*
 * De-icing minigame on an airplane. Init collects the Ice pieces under the aircraft's ice root and
 * sets the target to their count, and each IceDetected call advances progress toward it. Finishing
 * stops the deicer, disables every de-ice trigger on that aircraft and slides the truck to SkinPos
 * before it backs away. Unlike the base, connecting does not switch to the fixed camera, and
 * release waits for both the machine and the slide.
 */
using UnityEngine;

using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay
{
    public class MinigameDeice : MinigameBackup
    {
        public float m_Value;
        public float m_TargetValue;

        public Ice[] m_Ice;

        public override void MainAwake()
        {

        }

        public override void Init()
        {
            // The root must carry an AirplaneBackup. With no ice root, m_TargetValue keeps its
            // current value; at zero, the game counts as finished as soon as it connects.
            AirplaneBackup ac = transform.root.GetComponent<AirplaneBackup>();
            if (ac.m_Ice)
            {
                m_Ice = ac.m_Ice.GetComponentsInChildren<Ice>();
                m_TargetValue = m_Ice.Length;
                foreach (Ice ice in m_Ice)
                {
                    ice.SetMinigame(transform.root);
                }
            }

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
            if (!World.CurrDriver)
            {
                return false;
            }

            CarType type = World.CurrDriver.m_CarBase.m_CarType;
            if (type != CarType.DEICE)
            {
                return false;
            }

            if (mission == null || !mission.HasTask(Mission.Task.Type.Deice))
            {
                return false;
            }

            // Tips are hidden once the current driver is already stabilized.
            if (World.CurrDriver.m_CarState == CarDriver.State.STABILIZE)
            {
                return false;
            }

            return true;
        }

        public override bool IsMinigameFinished()
        {
            return m_Value >= m_TargetValue;
        }

        public override void AddTips()
        {
        }

        public void IceDetected()
        {
            m_Value++;
            // Progress is a raw count clamped to [0, target]. With 5 pieces, three detections give
            // 3, and extra detections stay at 5. The count is written as the task's percentage, so
            // the operation must hold a Deice task.
            m_Value = Mathf.Clamp(m_Value, 0.0f, m_TargetValue);
            Mission.Task task = operation.FindTask(Mission.Task.Type.Deice);
            task.percentage = m_Value;
        }

        public override void ConnectedUpdate()
        {
            WaitingDisconnectUpdate();
            // Applies the same release result to the stabilize flag again after the disconnect
            // check.
            SetEnableStabilize(m_MinigameCar, IsEnableDestabilize());

            if (IsMinigameFinished())
            {
                CarMachine_Deice machine = m_MinigameCar.GetComponent<CarMachine_Deice>();
                // On finishing, the machine's rigidbody is removed, the state moves to
                // WAITING_DISCONNECT, all sibling triggers are shut and the slide starts. The
                // slide's callback then starts the autoback.
                machine.MachineRemoveRigidbody();
                m_Status = MinigameStatus.WAITING_DISCONNECT;
                DisableTigger();
                SkinToPos();
            }
        }

        public override bool IsEnableDestabilize()
        {
            CarMachine machine = m_MinigameCar.GetComponent<CarMachine>();
            // Holds the truck in place while a slide is running.
            return machine.CanReleaseMachine() && !m_SkinningPos;
        }

        protected override void OnSkinPosComplete()
        {
            CarMachine machine = m_MinigameCar.GetComponent<CarMachine>();
            machine.AutobackStart();

            m_SkinningPos = false;
        }

        void DisableTigger()
        {
            // Covers every MinigameDeice under the same root, this one included, so no other
            // de-ice spot can connect afterward.
            MinigameDeice[] dcs = transform.root.GetComponentsInChildren<MinigameDeice>();
            foreach (MinigameDeice mg in dcs)
            {
                mg.m_Trigger.SetEnable(false);
            }
        }

        protected override void CheckMinigameEnable()
        {
            if (!operation.HasTask(Mission.Task.Type.Deice))
            {
                base.CheckMinigameEnable();
            }
        }

        protected override void Connected()
        {
            m_Status = MinigameStatus.CONNECTED;
            GetDriver().m_CarMachine.SetMinigame(this);
            MinigameStart();
        }

        protected override void Disconnected()
        {
            // The task completes only if the game reached its target before the truck left.
            if (IsMinigameFinished())
            {
                operation.CompleteTask(Mission.Task.Type.Deice);
            }
        }
    }
}
