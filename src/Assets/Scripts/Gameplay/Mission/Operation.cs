/*
 * Groups the tasks that one airplane needs within a mission and answers questions about them as a
 * whole. State, reward, bonus, maxBonus and timeLimit are recomputed from the task list on every
 * read, so they follow changes in task percentages at once. CompleteTask is the write path: it
 * sets one task to 100 percent, saves preferences, plays sounds and hands the operation to its
 * mission once every task is done.
 */
using UnityEngine;
using System.Collections.Generic;

using Airport2015.Data;
using Airport2015.Data.XML;
using XmlManager = Airport2015.Data.XML.Manager;

using Airport2015.Gameplay.Dynamic;

namespace Airport2015.Gameplay.Mission
{
	public class Operation 
	{
		public enum Location
		{
			None,
			Terminal,
			Airport
		}

		public Airport2015.Gameplay.Mission.Operation.Location location;
		public Vehicle.Type vehicleType;
		public List<Task> tasks;
		public Gate gate;
		public Airport2015.Gameplay.Mission.Base mission;
		public Airplane airplane;

		public Task FindTask(Task.Type _type)
		{
			return tasks.Find(_task => _task.type == _type);
		}

		public Operation()
		{
			tasks = new List<Task> ();
			gate = null;
		}

		#region [Infomation]
		public World world
		{
			get
			{
				return mission.world;
			}
		}
		#endregion
		#region [State]
		/// <summary>
		/// With no tasks this reads true, while inProgress reads false.
		/// </summary>
		public bool isCompleted
		{
			get
			{
				return tasks.TrueForAll (_task => _task.isCompleted);
			}
		}
		public bool inProgress
		{
			get
			{
				return tasks.Exists (_task => _task.inProgress);
			}
		}
		#endregion
		#region [Is Specific Task]
		public bool HasTask(Task.Type _type)
		{
			return tasks.Exists(_task => _task.type == _type);
		}

		public bool IsTaskInProgress(Task.Type _type)
		{
			Task task_ = tasks.Find (_task => _task.type == _type);
			return (task_ == null) ? false : task_.inProgress;
		}

		public bool IsTaskCompleted(Task.Type _type)
		{
			Task task_ = tasks.Find (_task => _task.type == _type);
			return (task_ == null) ? false : task_.isCompleted;
		}
		#endregion
		#region [Is Gate Purpose]
		/// <summary>
		/// These read gate, which the constructor sets to null, so a gate must be assigned before
		/// they are used.
		/// </summary>
		public bool IsArrival
		{
			get
			{
				return gate.purpose == Gate.Purpose.Arrival;
			}
		}
		public bool IsDeparture
		{
			get
			{
				return gate.purpose == Gate.Purpose.Departure;
			}
		}
		public bool IsNone
		{
			get
			{
				return gate.purpose == Gate.Purpose.None;
			}
		}
		#endregion
		#region [Reward, Bonus, MaxBonus, TimeLimit]
		public float reward
		{
			get
			{
				float reward_ = 0.0f;
				foreach(Task task_ in tasks)
					reward_ += task_.reward;
				return reward_;
			}
		}

		public float bonus
		{
			get
			{
				float bonus_ = 0.0f;
				foreach(Task task_ in tasks)
					bonus_ += task_.bonus;
				return bonus_;
			}
		}

		public float maxBonus
		{
			get
			{
				float maxBonus_ = 0.0f;
				foreach(Task task_ in tasks)
					maxBonus_ += task_.maxBonus;
				return maxBonus_;
			}
		}

		public float timeLimit
		{
			get
			{
				float timeLimit_ = 0.0f;
				foreach(Task task_ in tasks)
					timeLimit_ += task_.timeLimit;
				return timeLimit_;
			}
		}
		#endregion
		#region [Actions]
		public void CompleteTask(Task.Type _type)
		{
			// Once the mission has timed out, no task can be completed and nothing is saved.
			if (world.mission.isTimesUp)
			{
				Debug.LogWarning ("Mission[" + world.mission.id + "] is already times up!");
				return;
			}

			Debug.Log ("CompleteTask (" + _type.ToString() + ")");
			Task task_ = tasks.Find (_task => _task.type == _type);
			if(task_ == null)
			{
				Debug.LogWarning ("Task[" + _type + "] is not existed!");
				return;
			}
			// Progress is set straight to 100 whatever it was, so a repeat call for the same type
			// reruns the save, the sounds and the mission notification.
			task_.percentage = 100.0f;

			XmlManager.Global.WritePreferences (Preferences.Global.id);

			// mission finish sound, play before operation complete (avoid response destroyed)
			if(world.mission.isCompleted)
			{
				world.audioManager.Play ("ui_taskfinish");
			}

			if(isCompleted)
			{
				mission.CompleteOperation (this);
			}

			world.audioManager.Play ("task_compd");
		}

		public float GetTaskPercentage(Task.Type _type)
		{
			foreach(Task task_ in tasks)
			{
				if(task_.type == _type)
				{
					return task_.percentage;
				}
			}
			// NaN when the type is absent; every comparison with NaN is false, so callers must
			// test it with float.IsNaN.
			return float.NaN;
		}
		#endregion
		#region [Add Tasks]
		public void AddTasks(params Task.Type[] _types)
		{
			foreach(Task.Type type in _types)
			{
				AddTask(type);
			}
		}

		public void AddTask(Task.Type _type)
		{
			Task task_ = new Task();
			task_.type = _type;
			task_.operation = this;

			// Taken before any insert: FollowMe always goes first, and when a Pushback task exists
			// other tasks go in front of the current last task. For example, [FollowMe, Cargo,
			// Pushback] plus Refuel gives [FollowMe, Cargo, Refuel, Pushback]. Duplicate types are
			// not rejected, and lookups return the first match.
			int sub1_ = tasks.Count - 1;
			switch(_type)
			{
			case Task.Type.FollowMe:
				tasks.Insert(0, task_);
				break;
			default:
				if(HasTask(Task.Type.Pushback))
				{
					tasks.Insert(sub1_, task_);
				}
				else
				{
					tasks.Add(task_);
				}
				break;
			}
		}
		#endregion
		#region [Function]
		public bool IsAllTasksAvailable()
		{
			// Also true for an empty task list.
			return tasks.TrueForAll (_task => Preferences.Global.IsTaskAvailable (_task.type, vehicleType));
		}
		#endregion
	}
}
