/*
 * Running copy of a mission that counts its time limit down. The constructor copies the source
 * mission's data and starts remainingTime at the summed operation time limits. TimeFlow then
 * subtracts one fixed timestep per call, and pauses while the UI is hidden or the work is done.
 * When the time reaches zero it shows the machine menu and speedometer, abandons an interrupt
 * mission or shows the result box, and logs a failure event.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Airport2015.Gameplay.Mission {
	public class InProgress : Base {
		public float remainingTime;

		public InProgress(Base _source) {
			world = _source.world;
			id = _source.id;
			type = _source.type;
			weatherType = _source.weatherType;
			operations = new List<Operation>();
			// These Operation objects are shared with the source, and adding them after the
			// empty-list assignment leaves their mission link unchanged.
			operations.AddRange(_source.operations);
			exp = _source.exp;
			remainingTime = timeLimit;
		}

		public bool isTimesUp { get { return remainingTime == 0; } }
		public float score;
		public float compensation;

		public bool IsTaskFinished(Task.Type _type) {
			foreach (Operation operation in operations)
				if (operation.IsTaskCompleted(_type))
					return true;
			return false;
		}

		public bool isCompleted { get { return operations.TrueForAll(_operation => _operation.isCompleted); } }
		public void TimeFlow() {
			if (!world.uiManager.isVisible)
				return;

			//Already time's up
			if (remainingTime == 0)
				return;

			//Work is completed, no longer count the time.
			if (isCompleted)
				return;

			remainingTime -= Time.fixedDeltaTime;

			//tutorial don't count the part of timeout
			float _minTime = world.isTutorial ? 0.001f : 0;
			remainingTime = Mathf.Max(_minTime, remainingTime);

			if (remainingTime > 0)
				return;

			world.uiManager.machineMenu.visible = true;
			world.uiManager.speedometer.visible = true;

			switch (type) {
				case Type.Interrupt:
					world.AbandonMission(id);
					break;
				default:
					world.uiManager.AddResultBox();
					break;
			}

			//FlurryEvents
			switch (type) {
				case Type.Career:
				{
					if (world.apiManager.flurryManager != null)
						world.apiManager.flurryManager.LogEvent("CareerMissionFail", "ID", id);
					break;
				}
				case Type.Instance:
				{
					if (world.apiManager.flurryManager != null)
						world.apiManager.flurryManager.LogEvent("RandomMissionFail");
					break;
				}
			}
		}

		public void Init() {
		}
	}
}
