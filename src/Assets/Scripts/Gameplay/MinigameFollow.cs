/*
 * Follow-me minigame: tips show for a FOLLOW_ME driver on a mission with a FollowMe task while
 * waiting to connect, and it finishes once the operation's FollowMe task is completed.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class MinigameFollow : MinigameBackup
    {
        public override void MainAwake()
        {

        }

        public override void Init()
        {
            m_Trigger.m_Target = TriggerPoint.Type.FOLLOW;
            base.Init();
        }

        public override void DisableUpdate()
        {
            if (!m_Trigger.enabled)
            {
                return;
            }

            // While the trigger is enabled, the status is reset to WAITING_CONNECT on every call.
            m_Status = MinigameStatus.WAITING_CONNECT;
        }

        public override bool IsEnableTips()
        {
            if (!World.CurrDriver)
            {
                return false;
            }

            CarType type = World.CurrDriver.m_CarBase.m_CarType;
            if (type != CarType.FOLLOW_ME)
            {
                return false;
            }

            if (mission == null || !mission.HasTask(Mission.Task.Type.FollowMe))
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
            return operation != null && operation.IsTaskCompleted(Mission.Task.Type.FollowMe);
        }

        protected override void CheckMinigameEnable()
        {
            if (!operation.HasTask(Mission.Task.Type.FollowMe))
            {
                base.CheckMinigameEnable();
            }
        }

        protected override void Disconnected()
        {
            // The trigger is switched off only after the task is complete, so an unfinished run
            // can connect again.
            if (IsMinigameFinished())
            {
                m_Trigger.SetEnable(false);
            }
        }
    }
}
