/*
 * Holds one mission's data and its operations, and derives reward, bonus, max bonus and time limit
 * by summing over those operations on every read. Assigning the operations list links each
 * operation back to this mission. CountDown runs a refresh timer that uses -1 to mean expired.
 * CompleteOperation removes the finished operation's tab, and once every operation reports
 * completion it hands the mission to World or shows the result box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Airport2015;
using Airport2015.Data.XML;

namespace Airport2015.Gameplay.Mission {
	public class Base {
		public int index;
		public string id;
		public Type type;
		public Criteria criteria;
		public Visuals.Weather.Type weatherType;
		public float exp;
		private List<Operation> _operations;

		/// <summary>
		/// Refresh timer in the units passed to CountDown. A value of -1 marks it expired and stops
		/// all further counting. If it is left at the default 0, the first CountDown call expires
		/// it at once.
		/// </summary>
		public float counter = 0;

		public float reward { get { return operations.Sum(operation => operation.reward); } }
		public float bonus { get { return operations.Sum(operation => operation.bonus); } }
		public float maxBonus { get { return operations.Sum(operation => operation.maxBonus); } }
		public float timeLimit { get { return operations.Sum(operation => operation.timeLimit); } }
		public List<Operation> operations {
			get { return _operations; }
			// Only assignment runs this linking. Items added later with Add or AddRange keep
			// whatever mission they already pointed to.
			set {
				_operations = value;
				foreach (var operation in operations)
					operation.mission = this;
			}
		}

		public World world;

		public Operation FindOperation(Operation.Location _location) {
			return operations.Find(_operation => _operation.location == _location);
		}
		public bool HasOperation(Operation.Location _location) {
			return operations.Exists(_operation => _operation.location == _location);
		}
		public bool HasOperation(Operation operation) {
			return operations.Contains(operation);
		}
		public bool HasTask(Task.Type _type) {
			return operations.Exists(operation => operation.HasTask(_type));
		}

		public void CountDown(float _time) {
			if (counter == -1)
				return;
			// The clamp at 0 makes overshoot still reach the expiry check: 0.5 left with _time 0.8
			// gives 0, not -0.3.
			counter = Mathf.Max(counter - _time, 0);
			
			if (counter == 0) {
				counter = -1;

				//適用條件:移到主畫面且挑戰任務沒有其他倒數
				if (world.phase == World.Phase.LevelMap) {
					// The prompt is offered only when every mission is an Instance mission whose
					// timer is also at -1, so it appears when the last one expires.
					if (world.missionManager.missions.TrueForAll(_mission => _mission.type == Type.Instance && _mission.counter == -1)) {
						world.uiManager.AddPopupBox(PopupBox.Type.YesNo, Data.XML.Manager.Global.localization["Refresh_Title"],
							                             new GUIContent(Data.XML.Manager.Global.localization["Refresh_Content"]), new string[] {
								Data.XML.Manager.Global.localization["Popup_Cancel"], Data.XML.Manager.Global.localization["Popup_Confirm"]
							}, world.gameObject, "OnRefreshPopupClick");
					}
				}
			}
		}

		public bool isCompleted { get { return operations.TrueForAll(operation => operation.isCompleted); } }
		public bool inProgress { get { return operations.Exists(operation => operation.inProgress); } }

		public void CompleteOperation(Operation operation) {
			world.uiManager.FindOperationTab(operation).Eliminate();

			// An Interrupt mission completes directly through World, while any other type waits
			// for the player at the result box.
			if (isCompleted)
				switch (type) {
					case Type.Interrupt:
						world.CompleteMission(id);
						break;
					default:
						world.uiManager.AddResultBox();
						break;
				}
		}

		public Base Clone() {
			Base clone = new Base();
			clone.id = id;
			clone.type = type;
			clone.weatherType = weatherType;
			clone.exp = exp;
			// The setter sees this empty list, so the Operation objects added next are shared with
			// the source and keep their existing mission link.
			clone.operations = new List<Operation>();
			clone.operations.AddRange(operations);
			return clone;
		}

		public bool IsAllOperationAvailable() {
			return operations.TrueForAll(operation => {
				return operation.IsAllTasksAvailable();
			});
		}

		public bool unlocked { get { return true; } }
		/// <summary>
		/// Interrupt missions are hidden, and every other type is shown.
		/// </summary>
		public bool isHide { get { return type == Type.Interrupt; } }
	}
}
