/*
 * Defines the 747 airplane: it adds a looping engine animation and the ground-service minigames
 * for this model, placed at fixed offsets. During Init, the "engine" clip plays at weight 0.25 if
 * that clip exists. AddMinigames adds one minigame for each task type the operation holds. If
 * there is no FollowMe task, the doors for every task open right away. OpenDoor and CloseDoor play
 * the same door clip on its own layer, forward or in reverse.
 */
using UnityEngine;

namespace Airport2015.Gameplay.Dynamic
{
    public class Jumbo747 : Airplane
	{
		public override void Awake()
		{
			base.Awake();
		}

		public override void Init()
		{
			base.Init();

			// Indexing a missing clip returns null, so Init stops here and never plays the engine
			// animation.
			if (animation["engine"] == null)
			{
				return;
			}

			//Layers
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

			//Add Pushback
			if (operation.HasTask(Mission.Task.Type.Pushback))
			{
				// Each Add call receives two vectors tuned to this model; a zero second vector
				// means no turn.
				AddPushback(new Vector3(0.0f, 0.0f, 7.65f), Vector3.zero);
			}

			//Add Jetbridge
			if (operation.HasTask(Mission.Task.Type.JetBridge))
			{
				AddJetBridge(new Vector3(-2.65f, 2.0f, 3.35f), new Vector3(0.0f, 90.0f, 0.0f));
			}

			//Add Cargo
			if (operation.HasTask(Mission.Task.Type.Cargo))
			{
				AddCargoLoader(new Vector3(2.8f, 0.0f, 1.85f), new Vector3(0.0f, -90.0f, 0.0f));

			}

			//Add Refuel
			if (operation.HasTask(Mission.Task.Type.Refuel))
			{
				AddRefuel(new Vector3(6.3f, 0.0f, -8.0f), new Vector3(0.0f, 40.0f, 0.0f));
			}

			//Add Catering
			if (operation.HasTask(Mission.Task.Type.Catering))
			{
				AddCatering(new Vector3(3.3f, 0.0f, 3.35f), new Vector3(0.0f, -90.0f, 0.0f));
			}

			//Add De-Ice
			if (operation.HasTask(Mission.Task.Type.Deice))
			{
				AddDeice(new Vector3(0.0f, 0.0f, -5.0f), Vector3.zero);
			}

			//Add ElectricityTransporter
			if (operation.HasTask(Mission.Task.Type.Electricity))
			{
				AddElectricityTransporter(new Vector3(3.0f, 0.0f, 4.0f), Vector3.zero);
			}

			//Add FollowMe
			if (operation.HasTask(Mission.Task.Type.FollowMe))
			{
				AddFollowMe(new Vector3(0.0f, 0.0f, 10.5f), Vector3.zero);
			}
			else
			{
				//No FollowMe -> Open Doors
				foreach (Mission.Task task in operation.tasks)
				{
					// Goes through operation.airplane, not this. Task types without a door are
					// skipped inside OpenDoor, which returns early.
					operation.airplane.OpenDoor(task.type);
				}
			}
		}

		public override void OpenDoor(Mission.Task.Type _type)
		{
			string animationName = string.Empty;
			int layer = -1;

			// Chooses a clip and layer for each task type. Passenger and JetBridge share the
			// "passenger" clip on layer 3, and any other type returns without touching the
			// animation.
			switch (_type)
			{
				case Mission.Task.Type.Cargo:
					animationName = "cargo";
					layer = 1;
				break;

				case Mission.Task.Type.Catering:
					animationName = "catering";
					layer = 2;
				break;

				case Mission.Task.Type.Passenger:
				case Mission.Task.Type.JetBridge:
					animationName = "passenger";
					layer = 3;
				break;

				default:
					return;
			}

			//Setup Animation
			animation[animationName].layer = layer;
			animation[animationName].weight = 0.25f;
			// Rewinds to the start at normal speed, so the clip always plays the opening from
			// frame zero.
			animation[animationName].normalizedTime = 0.0f;
			animation[animationName].speed = 1.0f;

			animation.Play(animationName);
		}

		public override void CloseDoor(Mission.Task.Type _type)
		{
			string animationName = string.Empty;
			int layer = -1;
			
			switch (_type)
			{
				case Mission.Task.Type.Cargo:
					animationName = "cargo";
					layer = 1;
				break;
				
				case Mission.Task.Type.Catering:
					animationName = "catering";
					layer = 2;
				break;
				
				case Mission.Task.Type.Passenger:
				case Mission.Task.Type.JetBridge:
					animationName = "passenger";
					layer = 3;
				break;
				
				default:
					return;
			}
			
			//Setup Animation
			animation[animationName].layer = layer;
			animation[animationName].weight = 0.25f;
			// Mirrors OpenDoor, but starts at the end (normalizedTime 1) with speed -1, so the
			// same clip plays backwards as the door closes.
			animation[animationName].normalizedTime = 1.0f;
			animation[animationName].speed = -1.0f;
			
			animation.Play(animationName);
		}
	}
}
