/*
 * Builds the airport's scene content: gates grouped by zone with their jet bridges, boundary walls
 * with inner trigger strips, collision boxes per gate, snow spots, the terrain collider, service
 * vehicles, a worker and exhibits. The platform decides the layout: PC gets gates B01–B15, a
 * terminal blocker and wider walls, while mobile gets only B08–B15 and tighter walls. Vehicles go
 * through AddVehicle, which registers each one in vehicles and then moves it to the nearest free
 * parking lot inside the platform's bounds. RemoveVehicle and RespawnVehicle undo and repeat that
 * path. AddGates recreates the three zone lists, so it must run before anything reads them.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.UI.Minimap;

namespace Airport2015.Gameplay
{
	public partial class World : B2Base
	{
		public void AddGates()
		{
			// Each call replaces the zone lists, so gates from an earlier call drop out of them
			// while their GameObjects remain in the scene.
			zoneAGates = new List<Gate>();
			zoneBGates = new List<Gate>();
			zoneCGates = new List<Gate>();
			
			GameObject gatesObj = new GameObject("Gates");
            gatesObj.tag = "Decoration";

			Vector3 position, rotation = Vector3.zero, scale = Vector3.one;

			#region ZoneB 15Gates

			GameObject zoneB = new GameObject("ZoneB");
			zoneB.transform.parent = gatesObj.transform;
			
			rotation.y = 0f;
			// Gates B01–B07 exist only on PC. Mobile starts zone B at B08.
			if (platform == Platform.PC)
			{
				for (int i = 0; i < 7; i++)
				{
					position = new Vector3(-72f, 0, 183f);
					// Gates sit 17.3 units apart along x. For example, i = 1 gives x = -72 + 17.3
					// = -54.7 for B02.
					position.x += 17.3f * i;
					
					// Even-numbered gates in this run are closed and odd ones open: B02, B04 and
					// B06 close, while B01, B03, B05 and B07 open.
					if ((i + 1) % 2 == 0)
					{
						string id = "B" + (i + 1).ToString("00");
						AddGate(id, position, rotation, zoneB, Gate.Status.Close);
					}
					else
					{
						string id = "B" + (i + 1).ToString("00");
						AddGate(id, position, rotation, zoneB, Gate.Status.Open);
					}
				}
			}
			

			for (int i = 0; i < 8; i++)
			{
				position = new Vector3(66.5f, 0, 183f);
				// i = 0 gives B08 at x = 66.5, and i = 7 gives B15 at x = 66.5 + 121.1 = 187.6.
				position.x += 17.3f * i;

				// Here the rule flips: odd ids B09, B11, B13 and B15 close, and B08, B10, B12 and
				// B14 open.
				if ((i + 8) % 2 == 1)
				{
					string id = "B" + (i + 8).ToString("00");
					AddGate(id, position, rotation, zoneB, Gate.Status.Close);
				}
				else
				{
					string id = "B" + (i + 8).ToString("00");
					AddGate(id, position, rotation, zoneB, Gate.Status.Open);
				}
			}

			#endregion

			#region ZoneC 6Gates
			
			GameObject zoneC = new GameObject("ZoneC");
			zoneC.transform.parent = gatesObj.transform;
			
			// Zone C faces along z with a 270° yaw. C01 sits at z = 238 and C06 at z = 238 + 86.5
			// = 324.5, and all six start closed.
			rotation.y = 270f;
			for (int i = 0; i < 6; i++)
			{
				position = new Vector3(211f, 0, 238f);
				position.z += 17.3f * i;
				string id = "C" + (i + 1).ToString("00");
				AddGate(id, position, rotation, zoneC, Gate.Status.Close);
			}

			#endregion
		}

		/// <summary>
		/// Creates one gate under the given zone object, files it in a zone list and, depending on
		/// platform, gives it a jet bridge. Gate.Init runs before position, rotation, id and status
		/// are assigned.
		/// </summary>
		public void AddGate(string _id, Vector3 _position, Vector3 _rotation, GameObject _parentObj, Gate.Status _status)
		{
			GameObject gateObj = new GameObject(_id);
			gateObj.transform.parent = _parentObj.transform;
			
			Gate gate = gateObj.AddComponent<Gate>();
			gate.Init();
			gate.position = _position;
			gate.rotation = _rotation;
			gate.id = _id;
			gate.status = _status;

			// The list is chosen by the parent's name, so a parent not named ZoneA, ZoneB or ZoneC
			// leaves the gate in no zone list.
			switch (_parentObj.name)
			{
				case "ZoneA":
					zoneAGates.Add(gate);
					break;
				case "ZoneB":
					zoneBGates.Add(gate);
					break;
				case "ZoneC":
					zoneCGates.Add(gate);
					break;
			}
			
			// On PC every gate gets a jet bridge. On mobile only B08–B15 do, so zone C gates have
			// none there.
			switch (platform)
			{
				case Platform.PC:
					AddJetBridge(gate);
					break;
				case Platform.Mobile:
					List<string> mobileGates = new List<string>()
					{
						"B08",
						"B09",
						"B10",
						"B11",
						"B12",
						"B13",
						"B14",
						"B15",
					};
					if (mobileGates.Contains(_id))
					{
						AddJetBridge(gate);
					}
					break;
			}
		}

		/// <summary>
		/// Spawns the jet bridge prefab as a child of the gate and links the gate and bridge to
		/// each other. The bridge is placed in the gate's local space, 4.6 units left and 11 units
		/// forward, turned 180°.
		/// </summary>
		public void AddJetBridge(Gate _gate)
		{
			Airport2015.Properties.Vehicle propertiesVehicle = Data.XML.Manager.Global.ReadPropertiesVehicle(Vehicle.Type.JetBridge.ToString());
			
			string jetBridgePath = this.directory + "02JB";
			GameObject jetBridgeObj = (GameObject)GameObject.Instantiate(Resources.Load(jetBridgePath));
			
			// Instantiate appends "(Clone)" to the name, and cutting at that index restores the
			// prefab's name.
			jetBridgeObj.name = jetBridgeObj.name.Substring(0, jetBridgeObj.name.IndexOf("(Clone)"));
			
			jetBridgeObj.transform.parent = _gate.transform;
			
			JetBridge jetBridge = jetBridgeObj.AddComponent<JetBridge>();
			jetBridge.world = this;
			jetBridge.type = Vehicle.Type.JetBridge;
			// world and type are set before Init, and properties are applied only after it.
			jetBridge.Init();
			jetBridge.SetProperties(propertiesVehicle);
			
			_gate.jetBridge = jetBridge;
			jetBridge.gate = _gate;
			
			jetBridge.localPosition = new Vector3(-4.6f, 0f, 11f);
			jetBridge.localRotation = new Vector3(0f, 180f, 0f);
			
			this.jetBridges.Add(jetBridge);
		}

		/// <summary>
		/// Creates the KeepOut component on a new root object, with its world link set before Init.
		/// </summary>
		public void AddKeepOut()
		{
			GameObject keepOutObj = new GameObject();
			keepOutObj.name = "KeepOut";

			keepOut = keepOutObj.AddComponent<KeepOut>();
			keepOut.world = this;
			keepOut.Init();
		}

		/// <summary>
		/// Creates solid boundary walls, thin trigger strips just inside them, and two collision
		/// boxes per gate under the "Build" object. The walls and strips are collected in boundObjs
		/// and nearBoundObjs.
		/// </summary>
		public void AddColliders()
		{
			GameObject build = GameObject.Find("Build");
			
			GameObject colliders = new GameObject("Colliders");
			colliders.tag = "Bound";
			
			GameObject left = new GameObject("Left");
			left.transform.parent = colliders.transform;
			left.AddComponent<BoxCollider>();
			boundObjs.Add(left);
			
			GameObject right = new GameObject("Right");
			right.transform.parent = colliders.transform;
			right.AddComponent<BoxCollider>();
			boundObjs.Add(right);
			
			GameObject top = new GameObject("Top");
			top.transform.parent = colliders.transform;
			top.AddComponent<BoxCollider>();
			boundObjs.Add(top);
			
			GameObject bottom = new GameObject("Bottom");
			bottom.transform.parent = colliders.transform;
			bottom.AddComponent<BoxCollider>();
			boundObjs.Add(bottom);
			
			GameObject terminal = new GameObject("Terminal");
			terminal.transform.parent = colliders.transform;
			terminal.AddComponent<BoxCollider>();
			// The terminal box is always created, but only on PC is it listed in boundObjs.
			if (platform == Platform.PC)
			{
				boundObjs.Add(terminal);
			}

			
			// Left and right walls are yawed 90°, so their 530-unit x scale runs along z. Mobile
			// moves the left wall from x = -96 to x = 15, and the right wall from x = 360 to x =
			// 350.
			left.transform.localPosition = new Vector3(-96f, 2.5f, 250f);
			if (platform == Platform.Mobile)
			{
				left.transform.localPosition = new Vector3(15f, 2.5f, 250f);
				
			}
			left.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
			left.transform.localScale = new Vector3(530f, 5f, 1f);
			
			right.transform.localPosition = new Vector3(360f, 2.5f, 250f);
			if (platform == Platform.Mobile)
			{
				right.transform.localPosition = new Vector3(350f, 2.5f, 250f);
			}
			right.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
			right.transform.localScale = new Vector3(530f, 5f, 1f);
			
			top.transform.localPosition = new Vector3(15f, 2.5f, 371f);
			if (platform == Platform.Mobile)
			{
				// On mobile the top wall comes in from z = 371 to z = 208, matching the smaller
				// gate layout.
				top.transform.localPosition = new Vector3(15f, 2.5f, 208f);
			}
			top.transform.localEulerAngles = new Vector3(0f, 0, 0f);
			top.transform.localScale = new Vector3(700f, 5f, 1f);
			
			bottom.transform.localPosition = new Vector3(15f, 2.5f, 32f);
			bottom.transform.localEulerAngles = new Vector3(0f, 0, 0f);
			bottom.transform.localScale = new Vector3(700f, 5f, 1f);

			terminal.transform.localPosition = new Vector3(-8f, 2.5f, 300f);
			terminal.transform.localEulerAngles = new Vector3(0f, 0, 0f);
			terminal.transform.localScale = new Vector3(402f, 5f, 191f);


			
			GameObject nearLeft = new GameObject("NearLeft");
			nearLeft.transform.parent = colliders.transform;
			nearLeft.AddComponent<BoxCollider>();
			// These near strips are triggers, not solid walls, and are tagged NearBound so
			// contacts near a wall can be told apart from a wall hit.
			nearLeft.collider.isTrigger = true;
			nearLeft.tag = "NearBound";
			nearBoundObjs.Add(nearLeft);
			
			GameObject nearRight = new GameObject("NearRight");
			nearRight.transform.parent = colliders.transform;
			nearRight.AddComponent<BoxCollider>();
			nearRight.collider.isTrigger = true;
			nearRight.tag = "NearBound";
			nearBoundObjs.Add(nearRight);
			
			GameObject nearTop = new GameObject("NearTop");
			nearTop.transform.parent = colliders.transform;
			nearTop.AddComponent<BoxCollider>();
			nearTop.collider.isTrigger = true;
			nearTop.tag = "NearBound";
			nearBoundObjs.Add(nearTop);
			
			GameObject nearBottom = new GameObject("NearBottom");
			nearBottom.transform.parent = colliders.transform;
			nearBottom.AddComponent<BoxCollider>();
			nearBottom.collider.isTrigger = true;
			nearBottom.tag = "NearBound";
			nearBoundObjs.Add(nearBottom);
			
			
			// Each strip is 10 units deep and centred half that depth inside its wall, so it
			// covers the band from the wall's inner face up to 10 units inward.
			float boundDepth = 10f;
			
			// The strip copies the wall's final position, so the mobile overrides above carry
			// over. On PC the left strip is centred at x = -96 + 5 = -91, and on mobile at x = 20.
			nearLeft.transform.localPosition = new Vector3(left.transform.localPosition.x + boundDepth / 2, left.transform.localPosition.y, left.transform.localPosition.z);
			nearLeft.transform.localEulerAngles = left.transform.localEulerAngles;
			nearLeft.transform.localScale = new Vector3(left.transform.localScale.x, left.transform.localScale.y, boundDepth);
			
			nearRight.transform.localPosition = new Vector3(right.transform.localPosition.x - boundDepth / 2, right.transform.localPosition.y, right.transform.localPosition.z);
			nearRight.transform.localEulerAngles = right.transform.localEulerAngles;
			nearRight.transform.localScale = new Vector3(right.transform.localScale.x, right.transform.localScale.y, boundDepth);
			
			// The top strip sits 5 units below the top wall (z = 366 on PC, 203 on mobile), and
			// the bottom strip 5 units above z = 32, at 37.
			nearTop.transform.localPosition = new Vector3(top.transform.localPosition.x, top.transform.localPosition.y, top.transform.localPosition.z - boundDepth / 2);
			nearTop.transform.localEulerAngles = top.transform.localEulerAngles;
			nearTop.transform.localScale = new Vector3(top.transform.localScale.x, top.transform.localScale.y, boundDepth);

			nearBottom.transform.localPosition = new Vector3(bottom.transform.localPosition.x, bottom.transform.localPosition.y, bottom.transform.localPosition.z + boundDepth / 2);
			nearBottom.transform.localEulerAngles = bottom.transform.localEulerAngles;
			nearBottom.transform.localScale = new Vector3(bottom.transform.localScale.x, bottom.transform.localScale.y, boundDepth);

			if (platform == Platform.PC)
			{
				GameObject nearTerminal = new GameObject("NearTerminal");
				nearTerminal.transform.parent = colliders.transform;
				nearTerminal.AddComponent<BoxCollider>();
				nearTerminal.collider.isTrigger = true;
				nearTerminal.tag = "NearBound";
				nearBoundObjs.Add(nearTerminal);

				// This strip is placed by its own fixed coordinates rather than derived from the
				// terminal box.
				nearTerminal.transform.localPosition = new Vector3(-88f, 2.5f, 205f);
				nearTerminal.transform.localEulerAngles = terminal.transform.localEulerAngles;
				nearTerminal.transform.localScale = new Vector3(15f, 5f, boundDepth);
			}
			
			
			Vector3 position = Vector3.zero;
			Vector3 rotation = Vector3.zero;

			// Gate collision sets use the same 17.3-unit spacing as the gates but their own
			// offsets, in the local space of "Build".
			if (platform == Platform.PC)
			{
				for (int i = 0; i < 7; i++)
				{
					string gateId = "B" + (i + 1).ToString("00");
					position = new Vector3(-78.6f, 4.2f, 198.3f);
					position.x += 17.3f * i;
					rotation = Vector3.zero;
					AddGateCollider(gateId, position, rotation, build);
				}
			}

			for (int i = 0; i < 8; i++)
			{
				string gateId = "B" + (i + 8).ToString("00");
				position = new Vector3(60f, 4.2f, 198.3f);
				position.x += 17.3f * i;
				rotation = Vector3.zero;
				AddGateCollider(gateId, position, rotation, build);
			}
			
			// Zone C gets nine collision sets, C01–C09, stepping along z from 231.5 and yawed
			// -90°.
			for (int i = 0; i < 9; i++)
			{
				string gateId = "C" + (i + 1).ToString("00");
				position = new Vector3(195.3f, 4.2f, 231.5f);
				position.z += 17.3f * i;
				rotation = new Vector3(0f, -90f, 0f);
				AddGateCollider(gateId, position, rotation, build);
			}

			// The layer is set on the "Colliders" root after every wall and strip has been created
			// under it.
			ObjectManager.SetLayer(colliders.transform, "Bound");
		}

		/// <summary>
		/// Places an empty parent at the gate's spot under parentObj and adds two box colliders in
		/// its local space: a tall 2.2 × 5 × 13 block, and a smaller 1.9 × 1.8 × 3 block lower down
		/// and 5 units back.
		/// </summary>
		private void AddGateCollider(string gateId, Vector3 position, Vector3 rotation, GameObject parentObj)
		{
			GameObject bounds = new GameObject();
			bounds.name = gateId;
			bounds.transform.parent = parentObj.transform;
			bounds.transform.localPosition = position;
			bounds.transform.localEulerAngles = rotation;
			bounds.transform.localScale = Vector3.one;
			GameObject colliderA = new GameObject("ColliderA");
			colliderA.transform.parent = bounds.transform;
			colliderA.transform.localPosition = new Vector3(-0.05f, 0.15f, -0.1f);
			colliderA.transform.localEulerAngles = Vector3.zero;
			colliderA.transform.localScale = new Vector3(2.2f, 5, 13);
			colliderA.AddComponent<BoxCollider>();
			GameObject colliderB = new GameObject("ColliderB");
			colliderB.transform.parent = bounds.transform;
			colliderB.transform.localPosition = new Vector3(0, -3.3f, -5);
			colliderB.transform.localEulerAngles = Vector3.zero;
			colliderB.transform.localScale = new Vector3(1.9f, 1.8f, 3);
			colliderB.AddComponent<BoxCollider>();
		}
		
		public void AddSnowTransforms() //4 Transforms for Snow
		{
			// The four spots are plain B2Transform values, not scene objects. All share zero
			// rotation and a 1.5 scale, and sit at y = -0.1.
			snowTransforms = new List<B2Transform>();
			Vector3 position, rotation = Vector3.zero, scale = Vector3.one * 1.5f;
			for (int i = 0; i < 4; i++)
			{
				B2Transform snowTransform = new B2Transform(Vector3.zero, rotation, scale);
				switch (i)
				{
					case 0:
						snowTransform.position = new Vector3(290f, -0.1f, 22f);
						break;
					case 1:
						snowTransform.position = new Vector3(332f, -0.1f, 22f);
						break;
					case 2:
						snowTransform.position = new Vector3(332f, -0.1f, 170f);
						break;
					case 3:
						snowTransform.position = new Vector3(332f, -0.1f, 220f);
						break;
				}
				snowTransforms.Add(snowTransform);
			}
		}

		/// <summary>
		/// Adds only a terrain collider, loaded from the "Terrain/Default" resource, with its
		/// corner placed at (-1024, 0, -1024).
		/// </summary>
		public void AddTerrain() //1 Terrain
		{
			GameObject terrainObj = new GameObject("Terrain");
			terrainObj.tag = "Terrain";
			terrainObj.transform.position = new Vector3(-1024f, 0f, -1024f);
			terrainObj.transform.localScale = new Vector3(1f, 1f, 1f);
			
			TerrainCollider terrainCollider = terrainObj.AddComponent<TerrainCollider>();
			terrainCollider.terrainData = (TerrainData)Resources.Load("Terrain/Default");

			// Putting the terrain on "Ignore Raycast" keeps raycasts from hitting it.
			ObjectManager.SetLayer(terrainObj.transform, "Ignore Raycast");
		}

		/// <summary>
		/// Spawns one airplane on a random gate, picking B737 or B747 with equal chance, and aligns
		/// it to the gate's transform. If RandomGate finds no gate, it logs an error and returns.
		/// </summary>
		private void AddTestAirplane() //Test Airplane 
		{			
			Gate gate = RandomGate();
			if (gate == null)
			{
				Debug.LogError("Not enough gate!");
				return;
			}
			int gateIndex = int.Parse(gate.name.Substring(1));
			
			PrefabsType[] bodyTypes = new PrefabsType[]
			{
				PrefabsType.B737,
				PrefabsType.B747,
			};
			int typeIndex = UnityEngine.Random.Range(0, bodyTypes.Length);
			
			UnityEngine.Object bodyPrefab = ResourcesManager.GetPrefab(bodyTypes[typeIndex]);
			GameObject airplaneObj = (GameObject)GameObject.Instantiate(bodyPrefab);
			
			// The " [Npc]" suffix, after stripping "(Clone)", marks the spawned airplane in the
			// hierarchy.
			airplaneObj.name = airplaneObj.name.Replace("(Clone)", string.Empty) + " [Npc]";
			
			airplaneObj.transform.position = gate.transform.position;
			airplaneObj.transform.eulerAngles = gate.transform.eulerAngles;
			
			Airplane airplane = airplaneObj.GetComponent<Airplane>();
			airplane.Init();
		}
		
		/// <summary>
		/// Keeps a single human in the human field, so a second call replaces the reference to the
		/// first. world and vehicle are set before Init, and position, rotation and action after
		/// it.
		/// </summary>
		public void AddHuman(Vector3 position, Vector3 rotation, Human.Action action, Vehicle vehicle)
		{
			GameObject humanObj = new GameObject();
			humanObj.name = "Human (" + humanObj.GetHashCode() + ")";
			
			human = humanObj.AddComponent<Human>();
			human.world = this;
			human.vehicle = vehicle;
			human.Init();
			
			human.position = position;
			human.rotation = rotation;
			human.action = action;
		}

		/// <summary>
		/// Logs a warning and returns if no human is held. Otherwise it terminates the human,
		/// clears the field and destroys its GameObject.
		/// </summary>
		public void RemoveHuman()
		{
			if (human == null)
			{
				Debug.LogWarning("Human is not existed!");
				return;
			}

			human.Terminate();

			GameObject humanObj = human.gameObject;
			human = null;

			GameObject.Destroy(human);
			GameObject.Destroy(humanObj);
		}

		public void CapacityRelease()
		{
			
		}

		/// <summary>
		/// Spawns one of each listed vehicle type at its default anchor. JetBridge is absent
		/// because jet bridges are created per gate in AddJetBridge.
		/// </summary>
		public void AddVehicles() //13 Vehicles
		{
			List<Vehicle.Type> vehicleTypes = new List<Vehicle.Type>()
			{
				Vehicle.Type.Pushback,
				Vehicle.Type.CargoLoader,
				Vehicle.Type.CargoTransporter,
				Vehicle.Type.Refuel,
				Vehicle.Type.Catering,
				Vehicle.Type.Deice,
				Vehicle.Type.SnowPlow,
				Vehicle.Type.SnowBlower,
				Vehicle.Type.SnowBroom,
				Vehicle.Type.PassengerStair,
				Vehicle.Type.PassengerBus,
				Vehicle.Type.ElectricityTransporter,
				Vehicle.Type.FollowMe,
			};

			foreach (Vehicle.Type vehicleType in vehicleTypes)
			{
				B2Transform defaultTransform = GetVehicleDefaultAnchor(vehicleType);
				AddVehicle(defaultTransform.position, defaultTransform.rotation, vehicleType);
			}
		}

		/// <summary>
		/// Builds a controllable vehicle from its type: the prefab path and component class both
		/// come from the type. It then registers the vehicle, moves it to a parking lot and adds a
		/// minimap mark.
		/// </summary>
		public void AddVehicle(Vector3 _position, Vector3 _rotation, Vehicle.Type _vehicleType)
		{
			Airport2015.Properties.Vehicle propertiesVehicle = Data.XML.Manager.Global.ReadPropertiesVehicle(_vehicleType.ToString());

			// The path is the world's resource directory plus a per-type prefab name. For example,
			// Pushback loads directory + "01PT".
			string vehiclePath = this.directory;
			switch (_vehicleType)
			{
				case Vehicle.Type.Pushback:
					vehiclePath += "01PT";
					break;
				case Vehicle.Type.CargoLoader:
					vehiclePath += "03CL";
					break;
				case Vehicle.Type.CargoTransporter:
					vehiclePath += "04CPT";
					break;
				case Vehicle.Type.Refuel:
					vehiclePath += "05Oil";
					break;
				case Vehicle.Type.Catering:
					vehiclePath += "06FD";
					break;
				case Vehicle.Type.Deice:
					vehiclePath += "07DI";
					break;
				case Vehicle.Type.SnowPlow:
					vehiclePath += "08SP";
					break;
				case Vehicle.Type.SnowBlower:
					vehiclePath += "09SB";
					break;
				case Vehicle.Type.SnowBroom:
					vehiclePath += "10SS";
					break;
				case Vehicle.Type.PassengerStair:
					vehiclePath += "11PS";
					break;
				case Vehicle.Type.PassengerBus:
					vehiclePath += "12BUS";
					break;
				case Vehicle.Type.ElectricityTransporter:
					vehiclePath += "13ELE";
					break;
				case Vehicle.Type.FollowMe:
					vehiclePath += "14FM";
					break;
			}

			GameObject vehicleObj = (GameObject)GameObject.Instantiate(Resources.Load(vehiclePath));
			// The GetHashCode suffix makes each spawned vehicle's name distinct in the hierarchy,
			// for example "Name (12345)".
			vehicleObj.name = vehicleObj.name.Replace("(Clone)", string.Empty) + " (" + vehicleObj.GetHashCode() + ")";
			vehicleObj.tag = "Player";
			vehicleObj.transform.position = _position;
			vehicleObj.transform.eulerAngles = _rotation;
			
			Vehicle vehicle = null;
			switch (_vehicleType)
			{
				case Vehicle.Type.Pushback:
					vehicle = vehicleObj.AddComponent<Pushback>();
					break;
				case Vehicle.Type.CargoLoader:
					vehicle = vehicleObj.AddComponent<CargoLoader>();
					break;
				case Vehicle.Type.CargoTransporter:
					vehicle = vehicleObj.AddComponent<CargoTransporter>();
					break;
				case Vehicle.Type.Refuel:
					vehicle = vehicleObj.AddComponent<Refuel>();
					break;
				case Vehicle.Type.Catering:
					vehicle = vehicleObj.AddComponent<Catering>();
					break;
				case Vehicle.Type.Deice:
					vehicle = vehicleObj.AddComponent<Deice>();
					break;
				case Vehicle.Type.SnowPlow:
					vehicle = vehicleObj.AddComponent<SnowPlow>();
					break;
				case Vehicle.Type.SnowBlower:
					vehicle = vehicleObj.AddComponent<SnowBlower>();
					break;
				case Vehicle.Type.SnowBroom:
					vehicle = vehicleObj.AddComponent<SnowBroom>();
					break;
				case Vehicle.Type.PassengerStair:
					vehicle = vehicleObj.AddComponent<PassengerStair>();
					break;
				case Vehicle.Type.PassengerBus:
					vehicle = vehicleObj.AddComponent<PassengerBus>();
					break;
				case Vehicle.Type.ElectricityTransporter:
					vehicle = vehicleObj.AddComponent<ElectricityTransporter>();
					break;
				case Vehicle.Type.FollowMe:
					vehicle = vehicleObj.AddComponent<FollowMe>();
					break;
			}
			// world and type must be set before Init, and SetProperties comes after Init, the same
			// order used for jet bridges.
			vehicle.world = this;
			vehicle.type = _vehicleType;
			vehicle.isNpc = false;
			vehicle.Init();
			vehicle.SetProperties(propertiesVehicle);
			// The vehicle is added to vehicles before RelocateVehicle, which looks it up again
			// through FindVehicle by type.
			vehicles.Add(vehicle);

			// The position passed in is only the starting point. RelocateVehicle then moves the
			// vehicle to the nearest free lot to it, or to a fixed spot for snow vehicles.
			RelocateVehicle(vehicle.type);

			ObjectManager.SetLayer(vehicleObj.transform, "Player");
			
			minimap.AddMark(vehicleObj, Resources.Load<Sprite>("UI/Minimap/minimap_player_n"), 
				           Mark.Type.Vehicle, Mark.Orientation.Relative, new Vector2(0.5f, 0.5f));
		}

		/// <summary>
		/// Terminates the vehicle of this type, removes its minimap marks, drops it from vehicles
		/// and destroys both the component and its GameObject.
		/// </summary>
		public void RemoveVehicle(Vehicle.Type _vehicleType)
		{
			Vehicle vehicle = FindVehicle(_vehicleType);
			vehicle.Terminate();

			minimap.RemoveMarks(vehicle.gameObject, null);

			GameObject vehicleObj = vehicle.gameObject;
			vehicles.Remove(vehicle);

			GameObject.Destroy(vehicle);
			GameObject.Destroy(vehicleObj);
		}

		/// <summary>
		/// Recreates a vehicle of the given type, keeping control with the player. If it is the one
		/// being controlled, control is released first and retaken at the end.
		/// </summary>
		public void RespawnVehicle(Vehicle.Type _vehicleType)
		{
			bool isControlling = false;
			if (this.vehicle != null && _vehicleType == this.vehicle.type)
			{
				isControlling = true;
				this.ReleaseControl();
			}


			Vehicle vehicle = FindVehicle(_vehicleType);
			// The position and rotation are read before removal, because the vehicle is destroyed
			// next and AddVehicle uses that position as the point for the nearest-lot search.
			Vector3 position = vehicle.position;
			Vector3 rotation = vehicle.rotation;


			RemoveVehicle(_vehicleType);
			// The parking lots are refreshed after the old vehicle is removed and before the new
			// one picks a lot.
			parkingLots.ForEach((ParkingLot _parkingLot) => { _parkingLot.Refresh(); });

			AddVehicle(position, rotation, _vehicleType);
			RelocateVehicle(_vehicleType);

			if (isControlling)
			{
				TakeControl(_vehicleType);
			}
		}

		/// <summary>
		/// Moves the vehicle of this type onto the nearest free parking lot inside the platform's
		/// drivable area and marks that lot occupied. Jet bridges return at once because they stay
		/// attached to their gates.
		/// </summary>
		public void RelocateVehicle(Vehicle.Type _vehicleType)
		{
			switch (_vehicleType)
			{
				case Gameplay.Dynamic.Vehicle.Type.JetBridge:
					return;
			}

			Vehicle vehicle = FindVehicle(_vehicleType);
			Vector3 _point = vehicle.position;
			
			parkingLots.ForEach((ParkingLot _parkingLot) => { _parkingLot.Refresh(); });

			// The bound is packed as (minX, maxX, minZ, maxZ): the wall positions pulled 10 units
			// inward. PC gives (-86, 350, 42, 361), and mobile gives (25, 340, 42, 198).
			Vector4 _bound = new Vector4();
			float boundDepth = 10f;
			switch (platform)
			{
				case Platform.PC:
					_bound = new Vector4(-96f + boundDepth, 360f - boundDepth, 32f + boundDepth, 371f - boundDepth);
					break;
				case Platform.Mobile:
					_bound = new Vector4(15f + boundDepth, 350f - boundDepth, 32f + boundDepth, 208f - boundDepth);
					break;
			}

			List<ParkingLot> matches = parkingLots.FindAll((ParkingLot _parkingLot) =>
			                                               {
				return (!_parkingLot.isOccupied)
					&& (_parkingLot.position.x >= _bound.x)
					&& (_parkingLot.position.x <= _bound.y)
						&& (_parkingLot.position.z >= _bound.z)
						&& (_parkingLot.position.z <= _bound.w);
			});

			// Sorting by distance to the vehicle's current position puts the nearest free lot
			// first.
			matches.Sort((ParkingLot _matchA, ParkingLot _matchB) => { return _matchA.Distance(_point).CompareTo(_matchB.Distance(_point)); });

			// If no unoccupied lot lies inside the bound, matches is empty and this index throws.
			// The chosen lot is marked occupied even for the snow vehicles below, which are sent
			// to fixed spots instead.
			matches[0].isOccupied = true;

			Vector3 position, rotation;
			switch (_vehicleType)
			{
				case Vehicle.Type.CargoTransporter:
					// Cargo transporters sit 2 units ahead of the lot's centre along its forward
					// axis, and electricity transporters 1 unit ahead.
					position = matches[0].position + matches[0].transform.forward * 2f;
					rotation = matches[0].rotation;
					break;

				case Vehicle.Type.ElectricityTransporter:
					position = matches[0].position + matches[0].transform.forward * 1f;
					rotation = matches[0].rotation;
					break;

				case Vehicle.Type.SnowPlow:
					// The three snow vehicles line up at z = 160 with x = 265, 270 and 275, all
					// facing along +z.
					position = new Vector3(270f, 0f, 160f);
					rotation = new Vector3(0f, 0f, 0f);
					break;

				case Vehicle.Type.SnowBlower:
					position = new Vector3(275f, 0f, 160f);
					rotation = new Vector3(0f, 0f, 0f);
					break;

				case Vehicle.Type.SnowBroom:
					position = new Vector3(265f, 0f, 160f);
					rotation = new Vector3(0f, 0f, 0f);
					break;

				default:
					position = matches[0].position;
					rotation = matches[0].rotation;
					break;
			}

			// The vehicle is lifted 0.1 units above the chosen point before Relocate is called.
			position.y += 0.1f;
			vehicle.Relocate(position, rotation);
		}
		
		public void AddExhibits()
		{
			// Fourteen exhibits are added, one per vehicle type in this order, including
			// JetBridge, which AddVehicles skips.
			AddExhibit(Vehicle.Type.Catering);
			AddExhibit(Vehicle.Type.JetBridge);
			AddExhibit(Vehicle.Type.Refuel);
			AddExhibit(Vehicle.Type.SnowBroom);
			AddExhibit(Vehicle.Type.FollowMe);
			AddExhibit(Vehicle.Type.ElectricityTransporter);
			AddExhibit(Vehicle.Type.PassengerBus);
			AddExhibit(Vehicle.Type.PassengerStair);
			AddExhibit(Vehicle.Type.SnowBlower);
			AddExhibit(Vehicle.Type.CargoLoader);
			AddExhibit(Vehicle.Type.CargoTransporter);
			AddExhibit(Vehicle.Type.Deice);
			AddExhibit(Vehicle.Type.Pushback);
			AddExhibit(Vehicle.Type.SnowPlow);
		}
	}
}
