namespace Airport2015.Data
{
	// One trophy: read from Data/XML/achievement by XML.Manager.ReadAchievements, kept by Preferences
	public class Achievement
	{
		// the value is the achievement's ID in the data
		public enum Type
		{
			/// <summary>
			/// Values count up from 1, so ACH_SNOW_ZERO is 33. Inserting or reordering entries
			/// shifts every later ID except the pinned ACH_BREAKING_FIRST.
			/// </summary>
			ACH_MONEY_MIN = 1,
			ACH_MONEY_MID,
			ACH_MONEY_MAX,
			ACH_CARLV_MIN,
			ACH_CARLV_MAX,
			ACH_BRIDGE_BRONZE,
			ACH_BRIDGE_SILVER,
			ACH_BRIDGE_GOLD,
			ACH_CARGO_BRONZE,
			ACH_CARGO_SILVER,
			ACH_CARGO_GOLD,
			ACH_REFUEL_BRONZE,
			ACH_REFUEL_SILVER,
			ACH_REFUEL_GOLD,
			ACH_CATER_BRONZE,
			ACH_CATER_SILVER,
			ACH_CATER_GOLD,
			ACH_DEICE_BRONZE,
			ACH_DEICE_SILVER,
			ACH_DEICE_GOLD,
			ACH_STAIR_BRONZE,
			ACH_STAIR_SILVER,
			ACH_STAIR_GOLD,
			ACH_BUS_BRONZE,
			ACH_BUS_SILVER,
			ACH_BUS_GOLD,
			ACH_POWER_BRONZE,
			ACH_POWER_SILVER,
			ACH_POWER_GOLD,
			ACH_SNOW_BRONZE,
			ACH_SNOW_SILVER,
			ACH_SNOW_GOLD,
			ACH_SNOW_ZERO,
			ACH_BREAKING_FIRST = 42	// the trophy the tutorial (H1-H4) lets the player claim
		}

		// <Type> in the data: "Boolean" or a count
		public enum CountType
		{
			Boolean = 1,
			Count = 2
		}

		public int id;
		public string name;
		public CountType type;
		public string description;
		public float count;
		public int targetCount;
		public int reward;
		public bool getReward;
		public bool hidden;
		public bool isView;
		public string lockIcon;
		public string unlockIcon;
		public string androidName;
		public string iOSName;
		public string steamApiName;

		// unlocked once the count reaches its target
		public bool active
		{
			get
			{
				// count is a float, so a Boolean trophy set to 1 with target 1 is active. A target
				// of 0 makes it active from the start.
				return count >= targetCount;
			}
		}
	}
}
