/*
 * Keeps one persistent record of player progress: career level and experience, coin and cash,
 * per-vehicle levels keyed by name, tutorial popup flags, and achievement records loaded through
 * the XML manager. Global creates a GameObject holding the component on first use, runs Init to
 * fill in defaults, and keeps it across scene loads; Awake also registers whichever instance wakes
 * as the global one. Setting exp raises careerLevel, and setting requiredCompletedCareerMission
 * unlocks vehicles through SetMachineLevel, so several setters also write achievement counts. The
 * availability queries read machineLevels, where a value above zero means the vehicle can be used.
 */
using Airport2015.Data.XML;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Properties;
using System;
using System.Collections.Generic;
using UnityEngine;
using Mission = Airport2015.Gameplay.Mission;
using Vehicle = Airport2015.Gameplay.Dynamic.Vehicle;

namespace Airport2015.Data
{
	public class Preferences : MonoBehaviour
	{

		/// <summary>
		/// Backing field for Global, written both by Global on first access and by Awake.
		/// </summary>
		private static Preferences g_Preferences;
		
		public string id;
		/// <summary>
		/// Indexed by careerLevel: entry i is the experience needed to leave level i. For example,
		/// exp 800 passes 100 and 700 but not 1950, so the level becomes 2. The final
		/// float.MaxValue stops the exp loop at level 6.
		/// </summary>
		public float[] nextLevelExp = new float[]{100,700,1950,4050,7250,11750,float.MaxValue};
		public int maxCareerLevel = 6;
		private int _careerLevel;

		/// <summary>
		/// Unlocks are cumulative: setting 10 applies every threshold up to 10, unlocking Catering,
		/// JetBridge, Refuel, SnowBroom, FollowMe and ElectricityTransporter. A vehicle is touched
		/// only while its level is -1 or 0, so repeated sets neither reset upgrades nor show the
		/// unlock box again. The dictionary indexer needs every key present, so Init must have run
		/// first.
		/// </summary>
		public int requiredCompletedCareerMission
		{
			get
			{
				return _requiredCompletedCareerMission;
			}
			set
			{
				_requiredCompletedCareerMission = value;
				
				// Any non-negative value unlocks Catering, and it is the only unlock here that
				// shows no unlock box.
				if (_requiredCompletedCareerMission >= 0)
				{
					if (machineLevels["Catering"] == -1 || machineLevels["Catering"] == 0)
					{
						SetMachineLevel("Catering", 1);
					}
				}
				if (_requiredCompletedCareerMission >= 1)
				{
					if (machineLevels["JetBridge"] == -1 || machineLevels["JetBridge"] == 0)
					{
						SetMachineLevel("JetBridge", 1);
						// The unlock notice goes through World.Global, so this setter needs the
						// world UI to exist whenever it unlocks something.
						World.Global.uiManager.AddUnlockBox(Vehicle.Type.JetBridge, null, string.Empty);
					}
				}
				if (_requiredCompletedCareerMission >= 4)
				{
					if (machineLevels["Refuel"] == -1 || machineLevels["Refuel"] == 0)
					{
						SetMachineLevel("Refuel", 1);
						World.Global.uiManager.AddUnlockBox(Vehicle.Type.Refuel, null, string.Empty);
					}
				}
				if (_requiredCompletedCareerMission >= 6)
				{
					if (machineLevels["SnowBroom"] == -1 || machineLevels["SnowBroom"] == 0)
					{
						SetMachineLevel("SnowBroom", 1);
						World.Global.uiManager.AddUnlockBox(Vehicle.Type.SnowBroom, null, string.Empty);
					}
				}
				if (_requiredCompletedCareerMission >= 8)
				{
					if (machineLevels["FollowMe"] == -1 || machineLevels["FollowMe"] == 0)
					{
						SetMachineLevel("FollowMe", 1);
						World.Global.uiManager.AddUnlockBox(Vehicle.Type.FollowMe, null, string.Empty);
					}
				}
				if (_requiredCompletedCareerMission >= 10)
				{
					if (machineLevels["ElectricityTransporter"] == -1 || machineLevels["ElectricityTransporter"] == 0)
					{
						SetMachineLevel("ElectricityTransporter", 1);
						World.Global.uiManager.AddUnlockBox(Vehicle.Type.ElectricityTransporter, null, string.Empty);
					}
				}
				if (_requiredCompletedCareerMission >= 11)
				{
					if (machineLevels["PassengerBus"] == -1 || machineLevels["PassengerBus"] == 0)
					{
						SetMachineLevel("PassengerBus", 1);
						World.Global.uiManager.AddUnlockBox(Vehicle.Type.PassengerBus, null, string.Empty);
					}
				}
				if (_requiredCompletedCareerMission >= 13)
				{
					if (machineLevels["PassengerStair"] == -1 || machineLevels["PassengerStair"] == 0)
					{
						SetMachineLevel("PassengerStair", 1);
						World.Global.uiManager.AddUnlockBox(Vehicle.Type.PassengerStair, null, string.Empty);
					}
				}
				if (_requiredCompletedCareerMission >= 15)
				{
					if (machineLevels["SnowBlower"] == -1 || machineLevels["SnowBlower"] == 0)
					{
						SetMachineLevel("SnowBlower", 1);
						World.Global.uiManager.AddUnlockBox(Vehicle.Type.SnowBlower, null, string.Empty);
					}
				}
				// CargoLoader and CargoTransporter share threshold 18; IsCargoAvailable needs both
				// of them.
				if(_requiredCompletedCareerMission >= 18)
				{
					if (machineLevels["CargoLoader"] == -1 || machineLevels["CargoLoader"] == 0)
					{
						SetMachineLevel("CargoLoader", 1);
						World.Global.uiManager.AddUnlockBox(Vehicle.Type.CargoLoader, null, string.Empty);
					}
				}
				if(_requiredCompletedCareerMission >= 18)
				{
					if (machineLevels["CargoTransporter"] == -1 || machineLevels["CargoTransporter"] == 0)
					{
						SetMachineLevel("CargoTransporter", 1);
						World.Global.uiManager.AddUnlockBox(Vehicle.Type.CargoTransporter, null, string.Empty);
					}
				}
				if (_requiredCompletedCareerMission >= 22)
				{
					if (machineLevels["Deice"] == -1 || machineLevels["Deice"] == 0)
					{
						SetMachineLevel("Deice", 1);
						World.Global.uiManager.AddUnlockBox(Vehicle.Type.Deice, null, string.Empty);
					}
				}
				if (_requiredCompletedCareerMission >= 26)
				{
					if (machineLevels["Pushback"] == -1 || machineLevels["Pushback"] == 0)
					{
						SetMachineLevel("Pushback", 1);
						World.Global.uiManager.AddUnlockBox(Vehicle.Type.Pushback, null, string.Empty);
					}
				}
				if (_requiredCompletedCareerMission >= 28)
				{
					if (machineLevels["SnowPlow"] == -1 || machineLevels["SnowPlow"] == 0)
					{
						SetMachineLevel("SnowPlow", 1);
						World.Global.uiManager.AddUnlockBox(Vehicle.Type.SnowPlow, null, string.Empty);
					}
				}
			}
		}
		
		/// <summary>
		/// A value above maxCareerLevel is rejected with a warning and leaves the level unchanged;
		/// the exp loop relies on this. Reaching the maximum while the summed vehicle level is
		/// under 16 sets the ACH_CARLV_MIN count to 1.
		/// </summary>
		public int careerLevel
		{
			get
			{
				return _careerLevel;
			}
			set
			{
				if(value > maxCareerLevel)
				{
					Debug.LogWarning("Already at max career level!");
					return;
				}
				
				_careerLevel = value;
				
				if(_careerLevel >= maxCareerLevel)
				{
					if(GetVehicleTotalLevel() < 16)
					{
						SetAchievementValues(Achievement.Type.ACH_CARLV_MIN, 1);
					}
					
				}
			}
		}

		public bool isLevelMax
		{
			get
			{
				return careerLevel == maxCareerLevel;
			}
		}

		private int _requiredCompletedCareerMission;
		public List<string> completedCareerMissions;

		private float _exp;
		/// <summary>
		/// Thresholds are cumulative totals, so exp is never reduced on level-up. The loop compares
		/// the assigned value with the threshold for the current level and keeps incrementing, so
		/// one large gain can raise several levels. Lowering exp never lowers the level.
		/// </summary>
		public float exp
		{
			get
			{
				return _exp;
			}
			set
			{
				_exp = value;
				while(value >= nextLevelExp[careerLevel])
				{
					careerLevel++;
				}
			}
		}

		private float _coin;
		/// <summary>
		/// Each assignment copies the truncated amount into all three money achievement counts;
		/// 1234.9 becomes 1234. This needs achievements to be loaded.
		/// </summary>
		public float coin
		{
			get
			{
				return _coin;
			}
			set
			{
					_coin = value;

					SetAchievementValues(Achievement.Type.ACH_MONEY_MIN, (int)_coin);
					SetAchievementValues(Achievement.Type.ACH_MONEY_MID, (int)_coin);
					SetAchievementValues(Achievement.Type.ACH_MONEY_MAX, (int)_coin);
			}
		}

		/// <summary>
		/// Unlike coin, cash has no side effects.
		/// </summary>
		public float cash;
		/// <summary>
		/// A value of -1 or 0 means locked, and a positive value is the unlocked level. The
		/// "Repair" entry is left out of the vehicle counts.
		/// </summary>
		public Dictionary<string, int> machineLevels;
		public List<Machine> machineData;
		public List<bool> showPopups;
		public List<Achievement> achievements;

		public bool hintEnabled;
		
		/// <summary>
		/// The popup enum's integer value is used as a list index, so the list needs an entry at
		/// that position; Init creates two.
		/// </summary>
		public bool GetShowPopup(TutorialPopup tutorialPopup)
		{
			return showPopups[(int)tutorialPopup];
		}
		
		public void SetShowPopup(TutorialPopup tutorialPopup, bool flag)
		{
			showPopups[(int)tutorialPopup] = flag;
		}

		/// <summary>
		/// Returns the first achievement whose id matches, or null if there is none.
		/// </summary>
		public Achievement FindAchievement(int _id)
		{
			return achievements.Find(delegate(Achievement achievement)
			                         {
				return achievement.id == _id;
			});
		}

		public Achievement FindAchievement(string _steamApiName)
		{
			return achievements.Find(delegate(Achievement achievement)
			                         {
				return achievement.steamApiName == _steamApiName;
			});
		}

		/// <summary>
		/// AddComponent runs Awake immediately, which registers the new instance. Init then
		/// replaces the empty collections that Awake created with the full defaults.
		/// </summary>
		public static Preferences Global
		{
			get
			{
				if (g_Preferences == null)
				{
					GameObject go = new GameObject("Preferences");
					g_Preferences = go.AddComponent<Preferences>();
					g_Preferences.Init();
					DontDestroyOnLoad(go);
				}	

				return g_Preferences;
			}
		}		

		/// <summary>
		/// Only creates empty containers. An instance that is not created through Global has no
		/// machine keys until Init is called on it.
		/// </summary>
		private void Awake()
		{
			machineLevels = new Dictionary<string, int>();
			showPopups = new List<bool>();
			hintEnabled = true;
			g_Preferences = this;
		}
		
		/// <summary>
		/// Achievements are loaded before coin is set because the coin setter writes achievement
		/// counts. exp is set to 0 while careerLevel is still 0, so the level loop does not run.
		/// The mission counter is written to its backing field so that no unlocks or UI calls
		/// happen.
		/// </summary>
		public void Init()
		{
			machineLevels = new Dictionary<string, int>() 
			{
				{"Pushback", -1},
				{"JetBridge", -1},
				{"CargoLoader", -1},
				{"CargoTransporter", -1},
				{"Refuel", -1},
				{"Catering", -1},
				{"Deice", -1},
				{"SnowPlow", -1},
				{"SnowBlower", -1},
				{"SnowBroom", -1},
				{"PassengerStair", -1},
				{"PassengerBus", -1},
				{"ElectricityTransporter", -1},
				{"FollowMe", -1},
				{"Repair", -1}
			};

			achievements = new List<Achievement>();
			// The list created on the line above is replaced by the loaded one.
			achievements = Airport2015.Data.XML.Manager.Global.ReadAchievements();

			machineData = new List<Machine>();
			machineData = Airport2015.Data.XML.Manager.Global.ReadAllPropertiesMachine();

			_requiredCompletedCareerMission = 0;
			completedCareerMissions = new List<string>();
			
			exp = 0;
			coin = 0;
			cash = 0;
			careerLevel = 0;
			showPopups = new List<bool>()
			{
				true,
				true
			};
		}

		/// <summary>
		/// Types without a case, such as Repair or the aircraft, return 0.
		/// </summary>
		public int GetRequiredCareerLevel(Vehicle.Type vehicleType)
		{
			int careerLevel = 0;
			
			switch(vehicleType)
			{
				case Vehicle.Type.Catering: careerLevel = 0; break;
				case Vehicle.Type.JetBridge: 
				case Vehicle.Type.Refuel: careerLevel = 1; break;
				case Vehicle.Type.SnowBroom: 
				case Vehicle.Type.ElectricityTransporter:
				case Vehicle.Type.FollowMe: careerLevel = 2; break;
				case Vehicle.Type.SnowBlower: 
				case Vehicle.Type.PassengerStair: 
				case Vehicle.Type.PassengerBus: careerLevel = 3; break;
				case Vehicle.Type.CargoLoader:
				case Vehicle.Type.CargoTransporter:
				case Vehicle.Type.Deice: careerLevel = 4; break;
				case Vehicle.Type.Pushback:
				case Vehicle.Type.SnowPlow: careerLevel = 5; break;
			}

			return careerLevel;
		}

		/// <summary>
		/// Builds the localization key from the level; level 3 looks up "CareerLevel_3_Name".
		/// </summary>
		public string GetCareerLevelName(int _level)
		{
			string careerLevelName = Manager.Global.localization["CareerLevel_"+_level+"_Name"];
			return careerLevelName;
		}

		public int GetVehicleCount()
		{
			int vehicleCount = 0;

			foreach(KeyValuePair<string,int> machine in machineLevels)
			{
				if(machine.Key == "Repair")
					continue;
				
				if(machine.Value > 0)
				{
					vehicleCount ++;
				}
			}

			return vehicleCount;
		}

		/// <summary>
		/// Locked entries (-1) are skipped so they do not subtract from the total. The careerLevel
		/// setter compares this sum with 16, and SetMachineLevel compares it with 70.
		/// </summary>
		public int GetVehicleTotalLevel()
		{
			int levelTotal = 0;

			foreach(KeyValuePair<string,int> machine in machineLevels)
			{
				if(machine.Key == "Repair")
					continue;
				
				if(machine.Value > 0)
				{
					levelTotal += machine.Value;
				}
			}

			return levelTotal;
		}

		/// <summary>
		/// A JetC550 passenger task needs only the bus, while other aircraft also need the stair.
		/// Task types without a case return false.
		/// </summary>
		public bool IsTaskAvailable(Mission.Task.Type _taskType, Vehicle.Type _vehicleType = Vehicle.Type.None)
		{
			switch(_taskType)
			{
			case Mission.Task.Type.Pushback: return IsPushbackAvailable();
			case Mission.Task.Type.JetBridge: return IsJetBridgeAvailable();

			case Mission.Task.Type.Cargo: return IsCargoAvailable();
			case Mission.Task.Type.Refuel: return IsRefuelAvailable(); 
			case Mission.Task.Type.Catering: return IsCateringAvailable();
			case Mission.Task.Type.Deice: return IsDeiceAvailable(); 
				
			case Mission.Task.Type.Snow: return IsSnowAvailable();
			case Mission.Task.Type.Passenger: return _vehicleType == Vehicle.Type.JetC550 ? IsPassengerAvailable(false) : IsPassengerAvailable(true);
			
			case Mission.Task.Type.Electricity: return IsElectricityAvailable();
			case Mission.Task.Type.FollowMe: return IsFollowMeAvailable();
			}
			return false;
		}

		public bool IsPushbackAvailable()
		{
			return machineLevels["Pushback"] > 0 ? true : false ;
		}
		
		public bool IsJetBridgeAvailable()
		{
			return machineLevels["JetBridge"] > 0 ? true : false ;
		}
		
		public bool IsCargoAvailable()
		{
			if(machineLevels["CargoLoader"] <= 0)
				return false;
			
			if(machineLevels["CargoTransporter"] <= 0)
				return false;
			
			return true;
		}
		
		public bool IsRefuelAvailable()
		{
			return machineLevels["Refuel"] > 0 ? true : false ;
		}

		public bool IsCateringAvailable()
		{
			return machineLevels["Catering"] > 0 ? true : false ;
		}
		
		public bool IsDeiceAvailable()
		{
			return machineLevels["Deice"] > 0 ? true : false ;
		}
		
		/// <summary>
		/// Only SnowBroom is checked; SnowBlower and SnowPlow are not consulted.
		/// </summary>
		public bool IsSnowAvailable()
		{
			if(machineLevels["SnowBroom"] <= 0)
				return false;
			
			return true;
		}
		
		/// <summary>
		/// Passing false skips the stair check, leaving only the bus requirement.
		/// </summary>
		public bool IsPassengerAvailable(bool topPlatform = true)
		{
			if(topPlatform && machineLevels["PassengerStair"] <= 0)
				return false;
			
			if(machineLevels["PassengerBus"] <= 0)
				return false;
			
			return true;
		}

		public bool IsElectricityAvailable()
		{
			return machineLevels["ElectricityTransporter"] > 0 ? true : false ;
		}
		
		public bool IsFollowMeAvailable()
		{
			return machineLevels["FollowMe"] > 0 ? true : false ;
		}

		/// <summary>
		/// Each aircraft type checks its own set of tasks in a fixed order. Snow is added after the
		/// switch for any type, including types without a case, which can therefore get only Snow.
		/// </summary>
		public List<Mission.Task.Type> GetAvailableTaskTypes(Vehicle.Type vehicleType)
		{
			List<Mission.Task.Type> availableTaskTypes = new List<Mission.Task.Type>();
			switch(vehicleType)
			{
			case Vehicle.Type.Jumbo747:
				if(IsPushbackAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Pushback);
				if(IsJetBridgeAvailable())
					availableTaskTypes.Add(Mission.Task.Type.JetBridge);					
				if(IsCargoAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Cargo);				
				if(IsRefuelAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Refuel);
				if(IsCateringAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Catering);
				if(IsDeiceAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Deice);			
				if(IsElectricityAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Electricity);				
				if(IsFollowMeAvailable())
					availableTaskTypes.Add(Mission.Task.Type.FollowMe);
				break;
				
			case Vehicle.Type.Jumbo737:
				if(IsPushbackAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Pushback);
				if(IsCateringAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Catering);
				if(IsDeiceAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Deice);
				if(IsPassengerAvailable(true))
					availableTaskTypes.Add(Mission.Task.Type.Passenger);
				if(IsFollowMeAvailable())
					availableTaskTypes.Add(Mission.Task.Type.FollowMe);
				break;

			case Vehicle.Type.JetC550:
				if(IsPushbackAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Pushback);
				if(IsCateringAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Catering);
				if(IsDeiceAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Deice);
				if(IsPassengerAvailable(false))
					availableTaskTypes.Add(Mission.Task.Type.Passenger);
				if(IsFollowMeAvailable())
					availableTaskTypes.Add(Mission.Task.Type.FollowMe);
				break;
			
			case Vehicle.Type.AirbusA380:
				if(IsPushbackAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Pushback);
				if(IsJetBridgeAvailable())
					availableTaskTypes.Add(Mission.Task.Type.JetBridge);					
				if(IsCargoAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Cargo);				
				if(IsRefuelAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Refuel);
				if(IsCateringAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Catering);
				if(IsDeiceAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Deice);
				if(IsElectricityAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Electricity);
				if(IsFollowMeAvailable())
					availableTaskTypes.Add(Mission.Task.Type.FollowMe);
				break;
			case Vehicle.Type.AirbusA380F:
				if(IsPushbackAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Pushback);
				if(IsCargoAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Cargo);				
				if(IsRefuelAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Refuel);
				if(IsDeiceAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Deice);
				if(IsElectricityAvailable())
					availableTaskTypes.Add(Mission.Task.Type.Electricity);
				if(IsFollowMeAvailable())
					availableTaskTypes.Add(Mission.Task.Type.FollowMe);
				break;
			}

			if(IsSnowAvailable())
				availableTaskTypes.Add(Mission.Task.Type.Snow);						

			return availableTaskTypes;
		}

		/// <summary>
		/// Aircraft that end up with no tasks are removed. At start, with only Catering unlocked,
		/// the A380F has no catering check, so it is dropped and the other four remain. Once
		/// SnowBroom is unlocked, every aircraft has Snow and none is removed.
		/// </summary>
		public List<Vehicle.Type> GetAvailableVehicleTypes()
		{
			List<Vehicle.Type> availableVehicleTypes = new List<Vehicle.Type>
			{
				Vehicle.Type.JetC550,
				Vehicle.Type.Jumbo737,
				Vehicle.Type.Jumbo747,
				Vehicle.Type.AirbusA380,
				Vehicle.Type.AirbusA380F
			};

			availableVehicleTypes.RemoveAll(delegate(Vehicle.Type type) {
				return GetAvailableTaskTypes(type).Count == 0;
			});

			return availableVehicleTypes;
		}

		/// <summary>
		/// Matches the enum name against Machine.id and returns null when nothing matches.
		/// </summary>
		public Machine FindMachineData(Vehicle.Type _type)
		{
			return machineData.Find(delegate(Machine machine) {
				return machine.id == _type.ToString();
			});
		}

		public bool IsVehicleAvailableUpgrade(Vehicle.Type _vehicleType)
		{
			return true;
		}
		
		/// <summary>
		/// The enum is cast to its integer to find the achievement by id. Returns false and changes
		/// nothing if no achievement has that id.
		/// </summary>
		public bool AddAchievementValues(Achievement.Type _type, float _increaseCount)
		{
			Debug.Log("Add achievement "+ _type.ToString()+" count: "+_increaseCount);

			Achievement achievement = FindAchievement((int)_type);
			if(achievement == null)
			{
				return false;
			}

			achievement.count += _increaseCount;

			return true;
		}

		/// <summary>
		/// Overwrites the count instead of adding to it; the setters use this to mirror current
		/// totals.
		/// </summary>
		public bool SetAchievementValues(Achievement.Type _type, int _count)
		{
			Achievement achievement = FindAchievement((int)_type);
			if(achievement == null)
			{
				return false;
			}

			achievement.count = _count;
			
			return true;
		}

		/// <summary>
		/// The dictionary indexer adds a missing key instead of throwing. The 70-level check runs
		/// on every call, so the ACH_CARLV_MAX count is set to 1 again on each later change.
		/// </summary>
		public void SetMachineLevel(string _key, int _value)
		{
			machineLevels[_key] = _value;

			if(GetVehicleTotalLevel() >= 70)
			{
				Debug.Log("All car upgraded!");
				Preferences.Global.SetAchievementValues(Achievement.Type.ACH_CARLV_MAX, 1);
			}

		}

		/// <summary>
		/// Counts only achievements whose active flag is set.
		/// </summary>
		public int GetAchievementCount()
		{
			int activeAchievementCount = 0;

			foreach(Achievement achievement in achievements)
			{
				if(achievement.active)
				{
					activeAchievementCount++;
				}
			}

			return activeAchievementCount;
		}
	}
}
