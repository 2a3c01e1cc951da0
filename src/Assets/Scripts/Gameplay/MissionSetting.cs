/*
 * Builds a fixed table of eight career missions and serves lookups by mission ID through a lazily
 * created shared instance. The constructor assembles five TaskSet entries per mission and
 * allocates the MAX_MISSION array. It then appends each MissionData through SetMission in ID
 * order, so array slot n holds mission n+1. GetMissionData scans that array for a matching
 * m_MissionID, and the static GetMission reaches it through the MissionDatas accessor, so callers
 * never construct the table themselves.
 */
using System;
using UnityEngine;

namespace Airport2015.Gameplay
{
    using Airport2015.Gameplay.Mission;
    using Airport2015.Gameplay.Visuals;
    public class MissionSetting
    {
        /// <summary>
        /// Backing field for the shared instance; it stays null until MissionDatas is first read.
        /// </summary>
        private static MissionSetting g_MissionSetting;
        /// <summary>
        /// Filled slot by slot by SetMission; after construction all eight slots hold missions 1 to
        /// 8 in order.
        /// </summary>
        public MissionData[] m_MissionDatas;
        /// <summary>
        /// Caps both the array size and SetMission, so adding a mission means raising this constant
        /// as well as adding a SetMission call.
        /// </summary>
        public const int MAX_MISSION = 8;
        /// <summary>
        /// Next free slot in m_MissionDatas, which is also the number of missions stored so far.
        /// </summary>
        private int m_Count;

        /// <summary>
        /// Creates the table on first access and returns that same instance on every later access.
        /// </summary>
        public static MissionSetting MissionDatas
        {
            get
            {
                if (MissionSetting.g_MissionSetting == null)
                {
                    MissionSetting.g_MissionSetting = new MissionSetting();
                }
                return MissionSetting.g_MissionSetting;
            }
        }
    
        public MissionSetting()
        {
            // Each mission gets five TaskSet entries. Only the first entry names a target, except
            // in mission 5, whose second entry also names JUMBO_747; the rest use TargetType.NONE
            // with AirplaneStatus.NONE.
            TaskSet a1 = new TaskSet(TargetType.AIRPORT, "0000001000", AirplaneStatus.NONE);
            TaskSet b1 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet c1 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet d1 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet e1 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet[] taskSets1 = new TaskSet[] { a1, b1, c1, d1, e1 };
            
            TaskSet a2 = new TaskSet(TargetType.JUMBO_747, "0000010000", AirplaneStatus.NONE);
            TaskSet b2 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet c2 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet d2 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet e2 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet[] taskSets2 = new TaskSet[] { a2, b2, c2, d2, e2 };

            TaskSet a3 = new TaskSet(TargetType.JUMBO_747, "0010000000", AirplaneStatus.NONE);
            TaskSet b3 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet c3 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet d3 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet e3 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet[] taskSets3 = new TaskSet[] { a3, b3, c3, d3, e3 };

            TaskSet a4 = new TaskSet(TargetType.JUMBO_747, "0001000000", AirplaneStatus.NONE);
            TaskSet b4 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet c4 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet d4 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet e4 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet[] taskSets4 = new TaskSet[] { a4, b4, c4, d4, e4 };

            TaskSet a5 = new TaskSet(TargetType.JUMBO_737, "0000000100", AirplaneStatus.NONE);
            TaskSet b5 = new TaskSet(TargetType.JUMBO_747, "0000000000", AirplaneStatus.NONE);
            TaskSet c5 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet d5 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet e5 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet[] taskSets5 = new TaskSet[] { a5, b5, c5, d5, e5 };

            TaskSet a6 = new TaskSet(TargetType.JUMBO_747, "0000000001", AirplaneStatus.NONE);
            TaskSet b6 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet c6 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet d6 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet e6 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet[] taskSets6 = new TaskSet[] { a6, b6, c6, d6, e6 };

            TaskSet a7 = new TaskSet(TargetType.JUMBO_747, "1000000000", AirplaneStatus.NONE);
            TaskSet b7 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet c7 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet d7 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet e7 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet[] taskSets7 = new TaskSet[] { a7, b7, c7, d7, e7 };

            TaskSet a8 = new TaskSet(TargetType.JUMBO_747, "0000000010", AirplaneStatus.NONE);
            TaskSet b8 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet c8 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet d8 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet e8 = new TaskSet(TargetType.NONE, "0000000000", AirplaneStatus.NONE);
            TaskSet[] taskSets8 = new TaskSet[] { a8, b8, c8, d8, e8 };

            // The array must exist before the SetMission calls below, since SetMission writes into
            // it at m_Count.
            m_MissionDatas = new MissionData[MAX_MISSION];
            // The missions differ only in their ID, in the fifth argument, which runs 0 to 7
            // alongside IDs 1 to 8, and in their task sets; every other argument is the same for
            // all eight.
            SetMission(new MissionData(1, Type.Career, UnlockType.NONE, 0, 0, Weather.Type.None, 50f, 1, taskSets1));
            SetMission(new MissionData(2, Type.Career, UnlockType.NONE, 0, 1, Weather.Type.None, 50f, 1, taskSets2));
            SetMission(new MissionData(3, Type.Career, UnlockType.NONE, 0, 2, Weather.Type.None, 50f, 1, taskSets3));
            SetMission(new MissionData(4, Type.Career, UnlockType.NONE, 0, 3, Weather.Type.None, 50f, 1, taskSets4));
            SetMission(new MissionData(5, Type.Career, UnlockType.NONE, 0, 4, Weather.Type.None, 50f, 1, taskSets5));
            SetMission(new MissionData(6, Type.Career, UnlockType.NONE, 0, 5, Weather.Type.None, 50f, 1, taskSets6));
            SetMission(new MissionData(7, Type.Career, UnlockType.NONE, 0, 6, Weather.Type.None, 50f, 1, taskSets7));
            SetMission(new MissionData(8, Type.Career, UnlockType.NONE, 0, 7, Weather.Type.None, 50f, 1, taskSets8));
        }


        /// <summary>
        /// Appends at m_Count and advances it; once MAX_MISSION entries are stored, further calls
        /// are dropped without any warning.
        /// </summary>
        private void SetMission(MissionData data)
        {
            if (m_Count < MAX_MISSION)
            {
                m_MissionDatas[m_Count] = data;
                m_Count++;
            }
        }

        /// <summary>
        /// Linear search by m_MissionID in array order. An unknown ID does not throw but falls back
        /// to slot 0: GetMissionData(9) logs "Mission ID not found : 9" and returns mission 1.
        /// </summary>
        public MissionData GetMissionData(int id)
        {
            foreach (MissionData md in m_MissionDatas)
            {
                if (md.m_MissionID == id)
                    return md;
            }
            Debug.LogWarning("Mission ID not found : " + id);
            return m_MissionDatas[0];
        }

        /// <summary>
        /// Reading MissionDatas here builds the table if nothing has done so yet.
        /// </summary>
        public static MissionData GetMission(int id)
        {
            return MissionDatas.GetMissionData(id);
        }
    }
}
