/*
 * Serializable record of one mission: its type, unlock rule, weather, time limit, capacity and
 * task sets, all set by a single constructor.
 */
using System;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Visuals;

namespace Airport2015.Gameplay {
    [Serializable]
	public class MissionData {

		public int m_MissionID;
		public Airport2015.Gameplay.Mission.Type m_MissionType;
		public UnlockType m_UnlockType;
		public int m_UnlockSubject;
		public int m_UnlockValue;
		public Weather.Type m_WeatherType;
		public float m_TimeLimit;
		public int m_Capacity;
		public TaskSet[] m_TaskSet;
		
		public MissionData(int id, Airport2015.Gameplay.Mission.Type missionType, UnlockType unlockType, int unlockSubject, int unlockVal, Weather.Type weatherType, float time, int capacity, TaskSet[] sets)
		{
			m_MissionID = id;
			m_MissionType = missionType;
			m_UnlockType = unlockType;
			m_UnlockSubject = unlockSubject;
			m_UnlockValue = unlockVal;
			m_WeatherType = weatherType;
			m_TimeLimit = time;
			m_Capacity = capacity;
			m_TaskSet = sets;
		}

		/// <summary>
		/// Only the unlock type decides. NONE means unlocked, and any other type reads as locked,
		/// whatever the unlock subject and value hold.
		/// </summary>
		public bool Unlocked
		{
			get 
			{
				if (m_UnlockType == UnlockType.NONE) {
				
					return true;

				} else {

					return false;
				}
			}

		}
	
	}

}
