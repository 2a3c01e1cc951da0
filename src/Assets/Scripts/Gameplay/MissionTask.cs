/*
 * Tracks one airplane's service progress from a TaskSet: which task types are enabled, how far
 * each has progressed and which are done. The constructor takes status, target and the enable
 * array from the TaskSet, zeroes progress and marks disabled tasks as already finished, so the
 * all-finished check only waits on enabled ones. The Is* properties pair an enabled task with the
 * target type to decide which services apply. FinishTask sets the finished flags and releases
 * world capacity once everything is done.
 */
using System;
using UnityEngine;

namespace Airport2015.Gameplay
{
    using Airport2015.Gameplay.Mission;

    [Serializable]
    public class MissionTask
    {
        public AirplaneStatus m_AirplaneStatus;
        public TargetType m_TargetType;

        public int[] m_TaskTypes;
        public float[] m_TasksPercentage;
        public bool[] m_TasksFinished;

        public bool m_AllFinished;
        public bool m_Landing;

        public bool m_HasLanded;
        public int m_GateID;

        public MissionTask(TaskSet data)
        {
            // With a null TaskSet the constructor stops here, leaving every array null and every
            // flag false.
            if (data == null) return;
            this.m_AirplaneStatus = data.m_AirplaneStatus;
            this.m_TargetType = data.m_Target;

            this.m_TaskTypes = data.m_TaskEnable;
            this.m_TasksPercentage = new float[this.m_TaskTypes.Length];
            for (int i = 0; i < this.m_TasksPercentage.Length; i++)
            {
                this.m_TasksPercentage[i] = 0f;
            }

            this.m_TasksFinished = new bool[this.m_TaskTypes.Length];
            for (int i = 0; i < this.m_TasksFinished.Length; i++)
            {
                // Task.Type values serve as indices, so position i in each array belongs to the
                // task type with value i; disabled tasks start finished.
                this.m_TasksFinished[i] = !this.TaskEnable((Task.Type)i);
            }

            // If no task is enabled, the instance is all-finished from the start and FinishTask
            // never reaches CapacityRelease.
            this.m_AllFinished = this.CheckAllFinished();
        }

        #region is airplane status
        public bool IsPushback
        {
            get { return this.TaskEnable(Task.Type.Pushback) && !(this.m_TargetType == TargetType.AIRPORT); }
        }
        public bool IsFollow
        {
            get { return this.TaskEnable(Task.Type.FollowMe) && !(this.m_TargetType == TargetType.AIRPORT); }
        }
        public bool IsSnow
        {
            get { return this.TaskEnable(Task.Type.Snow) && (this.m_TargetType == TargetType.AIRPORT); }
        }
        public bool IsDeice
        {
            get { return this.TaskEnable(Task.Type.Deice) && !(this.m_TargetType == TargetType.AIRPORT); }
        }
        public bool IsStair
        {
            // A JET_C550 with Passenger enabled reports both IsStair and IsBus, while a JUMBO_737
            // reports only IsStair.
            get { return this.TaskEnable(Task.Type.Passenger) && (this.m_TargetType == TargetType.JUMBO_737 || this.m_TargetType == TargetType.JET_C550); }
        }
        public bool IsOil
        {
            get { return this.TaskEnable(Task.Type.Refuel) && (this.m_TargetType == TargetType.JUMBO_747); }
        }
        public bool IsElectricity
        {
            get { return this.TaskEnable(Task.Type.Electricity) && (this.m_TargetType == TargetType.JUMBO_747); }
        }
        public bool IsBus
        {
            get { return this.TaskEnable(Task.Type.Passenger) && this.m_TargetType == TargetType.JET_C550; }
        }
        public bool IsLoad
        {
            get { return IsDeparture; }
        }
        public bool IsUnload
        {
            get { return IsArrival; }
        }
        #endregion
        public bool IsDeparture
        {
            get { return this.m_AirplaneStatus == AirplaneStatus.DEPARTURE; }
        }
        public bool IsArrival
        {
            get { return this.m_AirplaneStatus == AirplaneStatus.ARRIVAL; }
        }
        public bool IsNone
        {
            get { return this.m_AirplaneStatus == AirplaneStatus.NONE && this.m_TargetType == TargetType.NONE; }
        }

        public bool TaskEnable(Task.Type type)
        {
            // A count of 1 or more enables the task; 0 or below disables it.
            return (this.m_TaskTypes[(int)type] >= 1);
        }
        public bool TaskInProcess(Task.Type type)
        {
            // Both ends are excluded: 0 means not started, and 100 or more is no longer in
            // process.
            return (this.m_TasksPercentage[(int)type] > 0f && this.m_TasksPercentage[(int)type] < 100f);
        }
        public bool TaskFinished(Task.Type type)
        {
            return this.m_TasksFinished[(int)type];
        }
        public void FinishTask(Task.Type type)
        {
            // Repeat calls for a finished task return here, so the release below happens only on
            // the call that marks the last unfinished task.
            if (this.TaskFinished(type)) return;
            this.m_TasksFinished[(int)type] = true;
            this.m_AllFinished = this.CheckAllFinished();
            // Tasks targeting AIRPORT finish without releasing capacity.
            if (this.m_AllFinished && m_TargetType != TargetType.AIRPORT)
            {
				World.Global.CapacityRelease();
            }
        }

        public bool CheckAllFinished()
        {
            for (int i = 0; i < this.m_TasksFinished.Length; i++)
            {
                if (!this.m_TasksFinished[i])
                    return false;
            }
            return true;
        }
    }
}
