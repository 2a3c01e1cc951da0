/*
 * Describes one unit of work inside an operation, with progress held as a percentage from 0 to
 * 100. The state properties classify that percentage. Reward, bonus, maxBonus and timeLimit
 * recompute their value on each read from several inputs: the task type, the global career level
 * and platform, the mission type, the operation's vehicle type, the player's machine levels and
 * the machine properties read through the XML manager. Reward always reads through operation, and
 * some branches of the others do too, so operation must be set before these are read.
 */
using UnityEngine;

using Airport2015.Data;
using Airport2015.Data.XML;
using XmlManager = Airport2015.Data.XML.Manager;

using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay.Mission
{
	public class Task
	{
		public enum Type
		{
			/// <summary>
			/// Starting at -1 gives Pushback the value 0 and each later member the next value.
			/// </summary>
			None = -1,
			Pushback,
			JetBridge,
			Cargo,
			Refuel,
			Catering,
			Deice,
			Snow,
			Passenger,
			Electricity,
			FollowMe,
			Repair
		}
		public Type type;
		public float percentage;
		#region [Data]
		public Operation operation { get; set; }
		public Airplane airplane
		{
			get
			{
				return operation.airplane;
			}
		}
		#endregion
		#region [Initialize]
		public Task()
		{
			type = Type.None;
			percentage = 0.0f;
		}
		#endregion
		#region [States]
		/// <summary>
		/// A percentage at or above 100 counts as complete and exactly 0 as idle; a negative value
		/// would match none of the three states.
		/// </summary>
		public bool isCompleted
		{
			get
			{
				return percentage >= 100.0f;
			}
		}
		
		public bool inProgress
		{
			get
			{
				return percentage > 0.0f && percentage < 100.0f;
			}
		}

		public bool isIdle
		{
			get
			{
				return percentage == 0.0f;
			}
		}
		#endregion
		#region [Reward, Bouns, MaxBonus, TimeLimit]
		/// <summary>
		/// Takes a base amount per type, with None and any unlisted value getting 350. It scales
		/// that by career level and platform, then by mission type. For example, Cargo at career
		/// level 2 on Mobile gives 875 × 0.7 = 612.5, and in an Interrupt mission 612.5 × 1.3 =
		/// 796.25.
		/// </summary>
		public float reward
		{
			get
			{
				float reward_ = 0.0f;
				switch(type)
				{
				case Task.Type.Pushback:
					reward_ = 525.0f;
					break;
				case Task.Type.JetBridge:
					reward_ = 175.0f;
					break;
				case Task.Type.Cargo:
					reward_ = 875.0f;
					break;
				case Task.Type.Refuel:
					reward_ = 350.0f;
					break;
				case Task.Type.Catering:
					reward_ = 525.0f;
					break;
				case Task.Type.Deice:
					reward_ = 525.0f;
					break;
				case Task.Type.Snow:
					reward_ = 350.0f;
					break;
				case Task.Type.Passenger:
					reward_ = 350.0f;
					break;
				case Task.Type.Electricity:
					reward_ = 350.0f;
					break;
				case Task.Type.FollowMe:
					reward_ = 525.0f;
					break;
				case Task.Type.Repair:
					reward_ = 0.0f;
					break;
				default:
					reward_ = 350.0f;
					break;
				}

				// A career level outside 0 to 6, or a platform other than PC or Mobile, leaves the
				// base amount unscaled; at most one check in each pair can match.
				switch(Preferences.Global.careerLevel)
				{
				case 0:
					if(World.Global.platform == Platform.PC) reward_ *= 1.3334f;
					if(World.Global.platform == Platform.Mobile) reward_ *= 1.3334f;
					break;
				case 1:
					if(World.Global.platform == Platform.PC) reward_ *= 0.65f;
					if(World.Global.platform == Platform.Mobile) reward_ *= 0.65f;
					break;
				case 2:
					if(World.Global.platform == Platform.PC) reward_ *= 0.8f;
					if(World.Global.platform == Platform.Mobile) reward_ *= 0.7f;
					break;
				case 3:
					if(World.Global.platform == Platform.PC) reward_ *= 1.0f;
					if(World.Global.platform == Platform.Mobile) reward_ *= 0.76f;
					break;
				case 4:
					if(World.Global.platform == Platform.PC) reward_ *= 1.2f;
					if(World.Global.platform == Platform.Mobile) reward_ *= 0.83f;
					break;
				case 5:
					if(World.Global.platform == Platform.PC) reward_ *= 1.5f;
					if(World.Global.platform == Platform.Mobile) reward_ *= 0.91f;
					break;
				case 6:
					if(World.Global.platform == Platform.PC) reward_ *= 1.9f;
					if(World.Global.platform == Platform.Mobile) reward_ *= 1.0f;
					break;
				}
				
				// Interrupt and Instance missions raise the reward by 30 and 20 percent
				// respectively.
				if(operation.mission.type == Airport2015.Gameplay.Mission.Type.Interrupt)
					reward_ *= 1.3f;
				if(operation.mission.type == Airport2015.Gameplay.Mission.Type.Instance)
					reward_ *= 1.2f;
				
				return reward_;
			}
		}

		/// <summary>
		/// For each machine the task uses, adds the bonus at the player's level for that machine.
		/// Levels are 1-based, so level n reads bonuses[n - 1] and must be at least 1. Cargo sums
		/// the loader and the transporter, while Repair and None add nothing.
		/// </summary>
		public float bonus
		{
			get
			{
				Airport2015.Properties.Machine machineProperties_;
				int level_;

				float bonus_ = 0.0f;
				switch(type)
				{
				case Task.Type.Pushback:
					level_ = Preferences.Global.machineLevels["Pushback"];
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("Pushback");
					bonus_ += machineProperties_.bonuses[level_ - 1];
					break;
				case Task.Type.JetBridge:
					level_ = Preferences.Global.machineLevels["JetBridge"];
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("JetBridge");
					bonus_ += machineProperties_.bonuses[level_ - 1];
					break;
				case Task.Type.Cargo:
					level_ = Preferences.Global.machineLevels["CargoLoader"];
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("CargoLoader");
					bonus_ += machineProperties_.bonuses[level_ - 1];
					level_ = Preferences.Global.machineLevels["CargoTransporter"];
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("CargoTransporter");
					bonus_ += machineProperties_.bonuses[level_ - 1];
					break;
				case Task.Type.Refuel:
					level_ = Preferences.Global.machineLevels["Refuel"];
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("Refuel");
					bonus_ += machineProperties_.bonuses[level_ - 1];
					break;
				case Task.Type.Catering:
					level_ = Preferences.Global.machineLevels["Catering"];
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("Catering");
					bonus_ += machineProperties_.bonuses[level_ - 1];
					break;
				case Task.Type.Deice:
					level_ = Preferences.Global.machineLevels["Deice"];
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("Deice");
					bonus_ += machineProperties_.bonuses[level_ - 1];
					break;
				case Task.Type.Snow:
					level_ = Preferences.Global.machineLevels["SnowPlow"];
					// The plow bonus counts only when the minigame's averageStart exceeds
					// snowDepths[1], and the blower only when it exceeds snowDepths[2]; the broom
					// always counts. This needs a Snow minigame found through World.Global.
					Airport2015.Gameplay.Minigame.Snow snow = World.Global.FindMinigame(Task.Type.Snow) as Airport2015.Gameplay.Minigame.Snow;
					if(snow.averageStart > snow.snowDepths[1])
					{
						machineProperties_ = XmlManager.Global.ReadPropertiesMachine("SnowPlow");
						bonus_ += machineProperties_.bonuses[level_ - 1];
					}
					if(snow.averageStart > snow.snowDepths[2])
					{
						level_ = Preferences.Global.machineLevels["SnowBlower"];
						machineProperties_ = XmlManager.Global.ReadPropertiesMachine("SnowBlower");
						bonus_ += machineProperties_.bonuses[level_ - 1];
					}
					level_ = Preferences.Global.machineLevels["SnowBroom"];
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("SnowBroom");
					bonus_ += machineProperties_.bonuses[level_ - 1];
					break;
				case Task.Type.Passenger:
					// Only JetC550 (bus) and Jumbo737 (stair plus bus) add a passenger bonus; any
					// other vehicle type gets 0.
					if(operation.vehicleType == Airport2015.Gameplay.Dynamic.Vehicle.Type.JetC550)
					{
						level_ = Preferences.Global.machineLevels["PassengerBus"];
						machineProperties_ = XmlManager.Global.ReadPropertiesMachine("PassengerBus");
						bonus_ += machineProperties_.bonuses[level_ - 1];
					}
					if(operation.vehicleType == Airport2015.Gameplay.Dynamic.Vehicle.Type.Jumbo737)
					{
						level_ = Preferences.Global.machineLevels["PassengerStair"];
						machineProperties_ = XmlManager.Global.ReadPropertiesMachine("PassengerStair");
						bonus_ += machineProperties_.bonuses[level_ - 1];
						level_ = Preferences.Global.machineLevels["PassengerBus"];
						machineProperties_ = XmlManager.Global.ReadPropertiesMachine("PassengerBus");
						bonus_ += machineProperties_.bonuses[level_ - 1];
					}
					break;
				case Task.Type.Electricity:
					level_ = Preferences.Global.machineLevels["ElectricityTransporter"];
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("ElectricityTransporter");
					bonus_ += machineProperties_.bonuses[level_ - 1];
					break;
				case Task.Type.FollowMe:
					level_ = Preferences.Global.machineLevels["FollowMe"];
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("FollowMe");
					bonus_ += machineProperties_.bonuses[level_ - 1];
					break;
				case Task.Type.Repair:
					break;
				}

				return bonus_;
			}
		}

		/// <summary>
		/// Chooses machines exactly as bonus does but always reads bonuses[4], the entry bonus
		/// reads at level 5, so each machine's list needs at least five entries.
		/// </summary>
		public float maxBonus
		{
			get
			{
				Airport2015.Properties.Machine machineProperties_;
				int level_ = 4;
				
				float maxBonus_ = 0.0f;
				switch(type)
				{
				case Task.Type.Pushback:
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("Pushback");
					maxBonus_ += machineProperties_.bonuses[level_];
					break;
				case Task.Type.JetBridge:
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("JetBridge");
					maxBonus_ += machineProperties_.bonuses[level_];
					break;
				case Task.Type.Cargo:
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("CargoLoader");
					maxBonus_ += machineProperties_.bonuses[level_];
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("CargoTransporter");
					maxBonus_ += machineProperties_.bonuses[level_];
					break;
				case Task.Type.Refuel:
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("Refuel");
					maxBonus_ += machineProperties_.bonuses[level_];
					break;
				case Task.Type.Catering:
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("Catering");
					maxBonus_ += machineProperties_.bonuses[level_];
					break;
				case Task.Type.Deice:
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("Deice");
					maxBonus_ += machineProperties_.bonuses[level_];
					break;
				case Task.Type.Snow:
					Airport2015.Gameplay.Minigame.Snow snow = World.Global.FindMinigame(Task.Type.Snow) as Airport2015.Gameplay.Minigame.Snow;
					if(snow.averageStart > snow.snowDepths[1])
					{
						machineProperties_ = XmlManager.Global.ReadPropertiesMachine("SnowPlow");
						maxBonus_ += machineProperties_.bonuses[level_];
					}
					if(snow.averageStart > snow.snowDepths[2])
					{
						machineProperties_ = XmlManager.Global.ReadPropertiesMachine("SnowBlower");
						maxBonus_ += machineProperties_.bonuses[level_];
					}
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("SnowBroom");
					maxBonus_ += machineProperties_.bonuses[level_];
					break;
				case Task.Type.Passenger:
					if(operation.vehicleType == Airport2015.Gameplay.Dynamic.Vehicle.Type.JetC550)
					{
						machineProperties_ = XmlManager.Global.ReadPropertiesMachine("PassengerBus");
						maxBonus_ += machineProperties_.bonuses[level_];
					}
					if(operation.vehicleType == Airport2015.Gameplay.Dynamic.Vehicle.Type.Jumbo737)
					{
						machineProperties_ = XmlManager.Global.ReadPropertiesMachine("PassengerStair");
						maxBonus_ += machineProperties_.bonuses[level_];
						machineProperties_ = XmlManager.Global.ReadPropertiesMachine("PassengerBus");
						maxBonus_ += machineProperties_.bonuses[level_];
					}
					break;
				case Task.Type.Electricity:
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("ElectricityTransporter");
					maxBonus_ += machineProperties_.bonuses[level_];
					break;
				case Task.Type.FollowMe:
					machineProperties_ = XmlManager.Global.ReadPropertiesMachine("FollowMe");
					maxBonus_ += machineProperties_.bonuses[level_];
					break;
				case Task.Type.Repair:
					break;
				}
				
				return maxBonus_;
			}
		}

		/// <summary>
		/// Takes a base limit per type, with vehicle-specific values for Deice and Passenger and
		/// 1000 for None, then scales it by career level.
		/// </summary>
		public float timeLimit
		{
			get
			{
				float timeLimit_ = 0.0f;
				switch(type)
				{
				case Task.Type.Pushback:
					timeLimit_ = 250.0f;
					break;
				case Task.Type.JetBridge:
					timeLimit_ = 60.0f;
					break;
				case Task.Type.Cargo:
					timeLimit_ = 500.0f;
					break;
				case Task.Type.Refuel:
					timeLimit_ = 150.0f;
					break;
				case Task.Type.Catering:
					timeLimit_ = 300.0f;
					break;
				case Task.Type.Deice:
					timeLimit_ = 400.0f;
					// Deice starts at 400, and vehicle type overrides it: 275 for JetC550, 550 for
					// Jumbo737 and 825 for the three larger types.
					if(operation.vehicleType == Airport2015.Gameplay.Dynamic.Vehicle.Type.JetC550)
						timeLimit_ = 275.0f;
					if(operation.vehicleType == Airport2015.Gameplay.Dynamic.Vehicle.Type.Jumbo737)
						timeLimit_ = 550.0f;
					if(operation.vehicleType == Airport2015.Gameplay.Dynamic.Vehicle.Type.Jumbo747)
						timeLimit_ = 825.0f;
					if(operation.vehicleType == Airport2015.Gameplay.Dynamic.Vehicle.Type.AirbusA380)
						timeLimit_ = 825.0f;
					if(operation.vehicleType == Airport2015.Gameplay.Dynamic.Vehicle.Type.AirbusA380F)
						timeLimit_ = 825.0f;
					break;
				case Task.Type.Snow:
					timeLimit_ = 400.0f;
					break;
				case Task.Type.Passenger:
					timeLimit_ = 300.0f;
					if(operation.vehicleType == Airport2015.Gameplay.Dynamic.Vehicle.Type.JetC550)
					{
						timeLimit_ = 150.0f;
					}
					// Jumbo737 sets the same 300 as the default, so only JetC550 changes the
					// passenger limit.
					if(operation.vehicleType == Airport2015.Gameplay.Dynamic.Vehicle.Type.Jumbo737)
					{
						timeLimit_ = 300.0f;
					}
					break;
				case Task.Type.Electricity:
					timeLimit_ = 150.0f;
					break;
				case Task.Type.FollowMe:
					timeLimit_ = 250.0f;
					break;
				case Task.Type.Repair:
					timeLimit_ = 300.0f;
					break;
				default:
					timeLimit_ = 1000.0f;
					break;
				}

				// Lower career levels give more time. Deice on a Jumbo747 gives 825 × 0.65 =
				// 536.25 at level 4 and 825 × 2 = 1650 at level 0; levels outside 0 to 6 leave the
				// limit unscaled.
				switch(Preferences.Global.careerLevel)
				{
				case 0:
					timeLimit_ *= 2.0f;
					break;
				case 1:
					timeLimit_ *= 1.55f;
					break;
				case 2:
					timeLimit_ *= 1.2f;
					break;
				case 3:
					timeLimit_ *= 0.9f;
					break;
				case 4:
					timeLimit_ *= 0.65f;
					break;
				case 5:
					timeLimit_ *= 0.5f;
					break;
				case 6:
					timeLimit_ *= 0.35f;
					break;
				}

				return timeLimit_;
			}
		}
		#endregion
	}
}
