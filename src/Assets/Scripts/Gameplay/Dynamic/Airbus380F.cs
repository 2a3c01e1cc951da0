/*
 * Configures a freighter variant of Airplane with the same engine clip, door mapping and FollowMe
 * rule as the passenger model. It places only pushback, cargo loader, refuel, deice and
 * electricity minigames, plus FollowMe when that task exists, all at offsets local to the plane's
 * "Minigames" child. Jet bridge and catering tasks are not given a minigame on this model.
 * OpenDoor still animates their doors when the plane arrives without a FollowMe task.
 */
using UnityEngine;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay.Dynamic
{
	/// <summary>
	/// A380-800F 货机
	/// </summary>
	public class Airbus380F : Airplane
	{
		public override void Awake()
		{
			base.Awake();
		}

		public override void Init()
		{
			base.Init();

			// A model without an "engine" clip returns here, so the weight line below never
			// indexes a missing clip.
			if(animation["engine"] == null) return;

			animation.Play("engine");
			animation["engine"].weight = 0.25f;
		}

		public override void OnDraw()
		{
		}

		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
		}

		public override void AddMinigames()
		{
			base.AddMinigames();

			//minigame
			if(operation.HasTask(Task.Type.Pushback)) AddPushback(new Vector3(0.0f, 0.0f, 11.35f), Vector3.zero);
			if(operation.HasTask(Task.Type.Cargo)) AddCargoLoader(new Vector3(2.8f, 0.0f, 5.87f), new Vector3(0.0f, -90.0f, 0.0f));
			if(operation.HasTask(Task.Type.Refuel)) AddRefuel(new Vector3(-7.5f, 0.0f, -4.0f), new Vector3(0.0f, 0.0f, 0.0f));
			if(operation.HasTask(Task.Type.Deice)) AddDeice(new Vector3(0.0f, 0.0f, -5.0f), Vector3.zero);
			if(operation.HasTask(Task.Type.Electricity)) AddElectricityTransporter(new Vector3(3f, 0, 8), Vector3.zero);

			// With a FollowMe task, the FollowMe minigame is added and the doors stay closed.
			// Otherwise each task's door opens immediately, and types without a door clip are
			// ignored by OpenDoor.
			if(operation.HasTask(Task.Type.FollowMe))
				AddFollowMe(new Vector3(0f, 0, 12.5f), Vector3.zero);
			else
			{
				foreach(Task task in operation.tasks)
				{
					operation.airplane.OpenDoor(task.type);
				}
			}
		}

		public override void OpenDoor(Task.Type type)
		{
			string name = string.Empty;
			int layer = -1;

			// Cargo, catering and passenger doors run on layers 1, 2 and 3 so they animate
			// independently; JetBridge and Passenger both drive the passenger clip.
			switch (type)
			{
                case Task.Type.Cargo:
                    name = "cargo"; layer = 1;
                    break;
                case Task.Type.Catering:
                    name = "catering"; layer = 2;
                    break;
                case Task.Type.JetBridge:
                case Task.Type.Passenger:
                    name = "passenger"; layer = 3;
                    break;
                default: return;
			}

			animation[name].layer = layer;
			animation[name].weight = 0.25f;
			animation[name].normalizedTime = 0.0f;
			animation[name].speed = 1.0f;
			animation.Play(name);
		}

		public override void CloseDoor(Task.Type _type)
		{
			string name = string.Empty;
			int layer = -1;

			switch (_type)
			{
                case Task.Type.Cargo:
                    name = "cargo"; layer = 1;
                    break;
                case Task.Type.Catering:
                    name = "catering"; layer = 2;
                    break;
                case Task.Type.JetBridge:
                case Task.Type.Passenger:
                    name = "passenger"; layer = 3;
                    break;
                default: return;
			}

			animation[name].layer = layer;
			animation[name].weight = 0.25f;
			// Running from normalizedTime 1 at speed -1 closes the door with the opening clip
			// played in reverse.
			animation[name].normalizedTime = 1.0f;
			animation[name].speed = -1.0f;
			animation.Play(name);
		}
	}
}
