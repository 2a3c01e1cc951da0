/*
 * Requirement data for a mission: career level, completed career missions, a list of vehicle
 * levels, a trophy id and coins.
 */
using System.Collections.Generic;

namespace Airport2015.Gameplay.Mission {
	public class Criteria {
		public int careerLevel;
		public int requiredCompletedCareerMission;
		public List<int> vehicleLevels;
		public int trophyId;
		public int coins;

		public Criteria() {
			careerLevel = 0;
			requiredCompletedCareerMission = 0;
			// Starts with fourteen zero entries.
			vehicleLevels = new List<int>(new int[14]);
			trophyId = 0;
			coins = 0;
		}

		/// <summary>
		/// Keeps the caller's vehicleLevels list itself, so later changes to that list show up
		/// here.
		/// </summary>
		public Criteria(int careerLevel, int requiredCompletedCareerMission, List<int> vehicleLevels, int trophyId, int coins) {
			this.careerLevel = careerLevel;
			this.requiredCompletedCareerMission = requiredCompletedCareerMission;
			this.vehicleLevels = vehicleLevels;
			this.trophyId = trophyId;
			this.coins = coins;
		}
	}
}
