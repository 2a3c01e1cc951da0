/*
 * Creates, drives and removes the world's per-operation objects: gate airplanes, bus stations,
 * cargo centres, and the snow minigame with its mounds. ApplyOperation turns an operation into
 * these objects by its location. Each Add method registers its object in a list that Update and
 * FixedUpdate iterate, and each Remove method terminates the object, drops it from that list and
 * destroys it. In the Option phase both loops run only the UI, and FixedUpdate ends with TimeFlow.
 * The input handlers form an up/down/drag cycle that steers the camera, and ReleaseControl undoes
 * the player's hold on a vehicle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Airport2015.Data;
using Airport2015.Data.XML;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Minigame;
using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.UI.Minimap;
using Airport2015.Gameplay.Visuals;

namespace Airport2015.Gameplay {
    public partial class World : B2Base {

        public void AddBusStation (Operation _operation) {
            GameObject gameObject = new GameObject();
            // The name carries the purpose and the object's hash code, so several stations can be
            // told apart.
            string append = _operation.gate.purpose == Gate.Purpose.Arrival ? "DropOff" : "Board";
            gameObject.name = "BusStation [" + append + "] (" + gameObject.GetHashCode() + ")";

            Vector3 basePosition = (platform == Platform.PC) ? new Vector3(44.0f, 0.0f, 190.0f) : new Vector3(215.0f, 0.0f, 190.0f);
            Vector3 baseRotation = (platform == Platform.PC) ? new Vector3(0.0f, 0.0f, 0.0f) : new Vector3(0.0f, 0.0f, 0.0f);
            Dynamic.BusStation busStation = gameObject.AddComponent<Dynamic.BusStation>();
            busStation.world = this;
            busStation.operation = _operation;
            // The new object still has identity rotation, so transform.right is (1, 0, 0). On PC
            // an arrival station lands at (38, 0, 190) and a departure station at (50, 0, 190); on
            // mobile the base x is 215. Any other purpose leaves type and position unset.
            switch (_operation.gate.purpose) {
            case Gate.Purpose.Arrival: {
                busStation.type = Dynamic.BusStation.Type.DropOff;
                busStation.rotation = baseRotation;
                busStation.position = basePosition + busStation.transform.right * -6.0f;
                break;
            }
            case Gate.Purpose.Departure: {
                busStation.type = Dynamic.BusStation.Type.Board;
                busStation.rotation = baseRotation;
                busStation.position = basePosition + busStation.transform.right * 6.0f;
                break;
            }}
            // Init runs only after world, operation, type and placement are set. Joining
            // busStations is what makes Update and FixedUpdate drive the station.
            busStation.Init();
            busStations.Add(busStation);
        }

        public void RemoveBusStation (Dynamic.BusStation busStation) {
            // Terminate runs while the component is intact, and the game object is captured before
            // the component is destroyed. Removing the station from the list stops its per-frame
            // calls before Unity's deferred Destroy takes effect.
            busStation.Terminate();
            GameObject gameobject = busStation.gameObject;
            busStations.Remove(busStation);
            Destroy(busStation);
            Destroy(gameobject);
        }

        public void AddCargoCenter (Operation _operation) {
            GameObject gameObject = new GameObject();
            string append = _operation.gate.purpose == Gate.Purpose.Arrival ? "Unload" : "Load";
            gameObject.name = "CargoCenter[" + append + "] (" + gameObject.GetHashCode() + ")";
            Dynamic.CargoCenter cargoCenter = gameObject.AddComponent<Dynamic.CargoCenter>();
            cargoCenter.world = this;
            cargoCenter.operation = _operation;
            // Arrivals get an unloading centre at z 190 and departures a loading centre at z 181,
            // both at x 50.5 with no rotation.
            switch (_operation.gate.purpose) {
            case Gate.Purpose.Arrival: {
                cargoCenter.type = Dynamic.CargoCenter.Type.Unload;
                cargoCenter.position = new Vector3(50.5f, 0.0f, 190.0f);
                cargoCenter.rotation = Vector3.zero;
                break;
            }
            case Gate.Purpose.Departure: {
                cargoCenter.type = Dynamic.CargoCenter.Type.Load;
                cargoCenter.position = new Vector3(50.5f, 0.0f, 181.0f);
                cargoCenter.rotation = Vector3.zero;
                break;
            }}
            cargoCenter.Init();
            cargoCenters.Add(cargoCenter);
        }

        public void RemoveCargoCenter (Dynamic.CargoCenter _cargoCenter) {
            _cargoCenter.Terminate();
            GameObject gameobject = _cargoCenter.gameObject;
            cargoCenters.Remove(_cargoCenter);
            Destroy(_cargoCenter);
            Destroy(gameobject);
        }

        public void AddDummys () {
            // Each mission's Terminal operation, if it has one, gets a full airplane through
            // AddAirplane; missions without one are skipped.
            foreach (Mission.Base mission in missionManager.missions) {
                Operation _operation = mission.FindOperation(Operation.Location.Terminal);
                if (_operation != null) {
                    AddAirplane(_operation);
                }
            }
        }

        public void AddDummy (Operation operation) {
            Vector3 position = operation.gate.position + new Vector3(-5.0f, 7.5f, -15.0f);
            Vector3 angle = operation.gate.rotation + new Vector3(20.0f, 20.0f, 0.0f);
            AddDummyAirplane(operation, operation.gate);
        }

        /// <summary>
        /// Spawns only the model found at directory plus the type's name. It gets no Airplane
        /// component and is added neither to airplanes nor to the gate. With a Passenger task it
        /// sits 5 units back along world z.
        /// </summary>
        public void AddDummyAirplane (Operation operation, Gate gate) {
            string path = directory;
            switch (operation.vehicleType) {
            case Dynamic.Vehicle.Type.Jumbo747: {
                path += "B747";
                break;
            }
            case Dynamic.Vehicle.Type.Jumbo737: {
                path += "B737";
                break;
            }
            case Dynamic.Vehicle.Type.AirbusA380: {
                path += "A380";
                break;
            }
            case Dynamic.Vehicle.Type.JetC550: {
                path += "C550";
                break;
            }}
            GameObject instance = Instantiate(Resources.Load(path)) as GameObject;
            instance.transform.position = (operation.HasTask(Task.Type.Passenger) == true) ? gate.position + new Vector3(0.0f, 0.0f, -5.0f) : gate.position;
            instance.transform.eulerAngles = gate.rotation;
        }

        public void RemoveDummyAirplanes (Gate gate) {
            // Walks backwards because gate.Remove shrinks gate.airplanes during the loop. The game
            // object is read before the component is destroyed, and its minimap marks are cleared.
            for (int i = (gate.airplanes.Count -1); i >= 0; --i) {
                Dynamic.Airplane airplane = gate.airplanes[i];
                GameObject gameobject = airplane.gameObject;
                gate.Remove(airplane);
                minimap.RemoveMarks(gameobject);
                Destroy(airplane);
                Destroy(gameobject);
            }
        }

        public void AddAirplane (Operation _operation) {
            string path = directory;
            // The prefab path is directory plus the model name, for example "B747" for Jumbo747.
            // Vehicle properties are looked up by the enum's name.
            switch (_operation.vehicleType) {
            case Vehicle.Type.Jumbo747: {
                path += "B747";
                break;
            }
            case Vehicle.Type.Jumbo737: {
                path += "B737";
                break;
            }
            case Vehicle.Type.AirbusA380: {
                path += "A380";
                break;
            }
            case Vehicle.Type.AirbusA380F: {
                path += "A380F";
                break;
            }
            case Vehicle.Type.JetC550: {
                path += "C550";
                break;
            }}
            Properties.Vehicle vehicleProperties = Data.XML.Manager.Global.ReadPropertiesVehicle(_operation.vehicleType.ToString());
            GameObject instance = Instantiate(Resources.Load(path)) as GameObject;
            // Unity's "(Clone)" suffix is replaced by the gate id and the hash code in brackets
            // and parentheses.
            instance.name = instance.name.Replace("(Clone)", string.Empty) + " [" + _operation.gate.id + "] (" + instance.GetHashCode() + ")";
            instance.tag = "Airplane";
            // The 747 sits 3 units back along world z from the gate; every other listed type sits
            // 5 units back.
            switch (_operation.vehicleType) {
            case Vehicle.Type.Jumbo747: {
                instance.transform.position = _operation.gate.position + new Vector3(0.0f, 0.0f, -3.0f);
                break;
            }
            case Vehicle.Type.Jumbo737:
            case Vehicle.Type.AirbusA380:
            case Vehicle.Type.AirbusA380F:
            case Vehicle.Type.JetC550: {
                instance.transform.position = _operation.gate.position + new Vector3(0.0f, 0.0f, -5.0f);
                break;
            }}
            instance.transform.eulerAngles = _operation.gate.rotation;
            Dynamic.Airplane airplane = null;
            // The component subtype follows the vehicle type, and the operation and the airplane
            // reference each other. Init runs before SetProperties, and the engine starts before
            // the airplane joins the updated list.
            switch (_operation.vehicleType) {
            case Vehicle.Type.Jumbo747: {
                airplane = instance.AddComponent<Jumbo747>();
                break;
            }
            case Vehicle.Type.Jumbo737: {
                airplane = instance.AddComponent<Jumbo737>();
                break;
            }
            case Vehicle.Type.AirbusA380: {
                airplane = instance.AddComponent<Airbus380>();
                break;
            }
            case Vehicle.Type.AirbusA380F: {
                airplane = instance.AddComponent<Airbus380F>();
                break;
            }
            case Vehicle.Type.JetC550: {
                airplane = instance.AddComponent<JetC550>();
                break;
            }}
            _operation.airplane = airplane;
            airplane.world = this;
            airplane.operation = _operation;
            airplane.type = _operation.vehicleType;
            airplane.Init();
            airplane.SetProperties(vehicleProperties);
            airplane.driver.TurnOnEngine();
            airplanes.Add(airplane);

            // Minimap?
            switch (airplane.type) {
            // The 747, A380 and A380F get the "A" mission sprite, and the C550 and 737 get the "B"
            // one; ApplyOperation later swaps it for the WIP sprite.
            case Vehicle.Type.Jumbo747:
            case Vehicle.Type.AirbusA380:
            case Vehicle.Type.AirbusA380F: {
                minimap.AddMark(airplane.gameObject, Resources.Load<Sprite>("UI/Minimap/minimap_aircraftA_mission"), Mark.Type.Vehicle, Mark.Orientation.Relative, new Vector2(0.5f, 0.5f));
                break;
            }
            case Vehicle.Type.JetC550:
            case Vehicle.Type.Jumbo737: {
                minimap.AddMark(airplane.gameObject, Resources.Load<Sprite>("UI/Minimap/minimap_aircraftB_mission"), Mark.Type.Vehicle, Mark.Orientation.Relative, new Vector2(0.5f, 0.5f));
                break;
            }}
            ObjectManager.SetLayer(instance.transform, "Default");

        }

        public void RemoveAirplane (Operation _operation) {
            // Uses the airplane that AddAirplane stored in operation.airplane.
            Dynamic.Airplane airplane = _operation.airplane;
            RemoveAirplane(airplane);
        }
        public void RemoveAirplane (Dynamic.Airplane _airplane) {
            _airplane.Terminate();
            GameObject gameobject = _airplane.gameObject;
            airplanes.Remove(_airplane);
            Destroy(_airplane);
            Destroy(gameobject);
        }

        // MiniGame
        public virtual void AddMinigames () {
            // AddSnow parents its minigame under this container, and RemoveMinigame destroys the
            // container when the last minigame goes.
            GameObject gameobject = new GameObject("Minigames");
            gameobject.transform.parent = transform;
            gameobject.transform.localPosition = Vector3.zero;
            gameobject.transform.localEulerAngles = Vector3.zero;
            gameobject.transform.localScale = Vector3.one;


        }
        public virtual void RemoveMinigame (Minigame.Base _minigame) {
            _minigame.Terminate();
            GameObject gameobject = _minigame.gameObject;
            minigames.Remove(_minigame);
            Destroy(_minigame);
            Destroy(gameobject);
            // The count is read after the removal, so removing the last entry destroys the
            // container; the Find below requires the container to exist.
            if (minigames.Count > 0) {
                return;
            }
            Destroy(transform.Find("Minigames").gameObject);

        }
        public void AddSnow (Operation operation) {
            Vector3[] positions = new Vector3[] {
                new Vector3(319.5f, 0.0f, 170.0f),
                new Vector3(319.5f, 0.0f, 140.0f),
                new Vector3(319.5f, 0.0f, 110.0f)
            };
            GameObject gameobject = new GameObject();
            gameobject.name = "Snow (" + gameobject.GetHashCode() + ")";
            // The parent is set before the world position. If the container is absent, Find
            // returns null and the object stays at the scene root.
            gameobject.transform.parent = transform.Find("Minigames");
            // The integer overload of Random.Range excludes its upper bound, so i is 0, 1 or 2.
            int i = UnityEngine.Random.Range(0, positions.Length);
            gameobject.transform.position = positions[i];
            gameobject.transform.eulerAngles = Vector3.zero;
            gameobject.transform.localScale = Vector3.one;
            Minigame.Snow minigame = gameobject.AddComponent<Minigame.Snow>();
            minigame.world = this;
            minigame.operation = operation;
            minigame.taskType = Task.Type.Snow;
            minigame.Init();
            minigames.Add(minigame);
            // Mounds
            float sideLength = minigame.width * minigame.interval / 2.0f;
            // Mounds form a ring: the centre is offset by sideLength on x and z, and each of the
            // 50 mounds is resampled inside a disc of 1.5 × sideLength until it lies at least
            // sideLength from the centre. For example, width 10 and interval 2 give sideLength 10,
            // so mounds land 10 to 15 units out. Mound width and depth are integers from 5 to 9.
            Vector3 centerCoordinates = positions[i] + new Vector3(sideLength, 0, sideLength);
            for (int j = 0; j < 50; ++j) {
                float distance = float.NaN;
                Vector2 coordinates;
                Vector3 position;
                do {
                    coordinates = UnityEngine.Random.insideUnitCircle * (sideLength * 1.5f);
                    position = centerCoordinates + new Vector3(coordinates.x, 0.0f, coordinates.y);
                    distance = Vector3.Distance(centerCoordinates, position);
                } while (distance < sideLength);
                AddSnowMound(position, UnityEngine.Random.Range(0.0f, 360.0f), UnityEngine.Random.Range(5, 10), UnityEngine.Random.Range(5, 10));
            }

        }
        public void RemoveSnow () {
            // Expects a registered Snow minigame. Unlike RemoveMinigame, it leaves the Minigames
            // container in place, then clears every mound.
            Minigame.Snow minigame = FindMinigame(Task.Type.Snow) as Minigame.Snow;
            minigame.Terminate();
            GameObject gameobject = minigame.gameObject;
            minigames.Remove(minigame);
            Destroy(minigame);
            Destroy(gameobject);
            RemoveSnowMounds();
        }
        public void AddSnowMound (Vector3 _position, float _rotation, int _width, int _depth) {
            // All mounds share one "SnowMounds" root, created on first use. SetParent keeps local
            // values, and the world position is then set explicitly.
            GameObject parent = (GameObject.Find("SnowMounds") == null) ? new GameObject("SnowMounds") : GameObject.Find("SnowMounds");
            GameObject gameobject = new GameObject();
            gameobject.name = "SnowMound (" + gameobject.GetHashCode() + ")";
            gameobject.transform.SetParent(parent.transform, false);
            gameobject.transform.position = _position;
            gameobject.transform.eulerAngles = new Vector3(0.0f, _rotation, 0.0f);
            gameobject.transform.localScale = Vector3.one;
            SnowMound snowMounds = gameobject.AddComponent<SnowMound>();
            snowMounds.world = this;
            snowMounds.width = _width;
            snowMounds.depth = _depth;
            snowMounds.Init();
        }

        public void RemoveSnowMounds () {
            // Destroying the root removes every mound under it, and the next AddSnowMound creates
            // a new root.
            GameObject parent = (GameObject.Find("SnowMounds") == null) ? new GameObject("SnowMounds") : GameObject.Find("SnowMounds");
            Destroy(parent);
        }

        /// <summary>
        /// Every operation gets a UI tab, and Airport operations also spawn snow. For Terminal
        /// operations, FindAirplane must return the airplane already added for the operation; its
        /// minigames are created and its minimap mark is swapped from the mission sprite to the WIP
        /// sprite. A bus station is added only for a 737 or C550 with a Passenger task, and a cargo
        /// centre for any type with a Cargo task.
        /// </summary>
        public void ApplyOperation (Operation operation) {
            uiManager.AddOperationTab(operation);
            switch (operation.location) {
            case Operation.Location.Airport: {
                AddSnow(operation);
                break;
            }
            case Operation.Location.Terminal: {
                Dynamic.Airplane airplane = FindAirplane(operation);
                airplane.AddMinigames();
                minimap.RemoveMarks(airplane.gameObject);
                switch (airplane.type) {
                case Vehicle.Type.Jumbo747:
                case Vehicle.Type.AirbusA380:
                case Vehicle.Type.AirbusA380F: {
                    minimap.AddMark(airplane.gameObject, Resources.Load<Sprite>("UI/Minimap/minimap_aircraftA_WIP"), Mark.Type.Vehicle, Mark.Orientation.Relative, new Vector2(0.5f, 0.5f));
                    break;
                }
                case Vehicle.Type.JetC550:
                case Vehicle.Type.Jumbo737: {
                    minimap.AddMark(airplane.gameObject, Resources.Load<Sprite>("UI/Minimap/minimap_aircraftB_WIP"), Mark.Type.Vehicle, Mark.Orientation.Relative, new Vector2(0.5f, 0.5f));
                    // BusStation
                    if (operation.HasTask(Task.Type.Passenger) == true) {
                        AddBusStation(operation);
                    }
                    break;
                }}
                // CargoCenter
                if (operation.HasTask(Task.Type.Cargo) == true) {
                    AddCargoCenter(operation);
                }
                break;
            }}
        }

        public void RespawnVehicles () {
            // Decoration vehicles are reset first, then each listed type is respawned in list
            // order. Jet bridges are reset next, and every warning is cleared.
            foreach (Vehicle vehicle in decorationVehicles) {
                vehicle.ResetToOriginal();
            }
            List<Vehicle.Type> types = new List<Vehicle.Type> {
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
                Vehicle.Type.FollowMe
            };
            types.ForEach ((Vehicle.Type _vehicleType) => {
                RespawnVehicle(_vehicleType);
            });
            jetBridges.ForEach ((Dynamic.JetBridge _jetBridge) => {
                _jetBridge.Reset();
            });
            uiManager.warningBox.ResetAll();
        }

        private void Update () {
            // The UI updates every frame, even in the Option phase, which returns before anything
            // else runs.
            if (uiManager != null) {
                uiManager.OnUpdate();
            }
            switch (phase) {
            case Phase.Option:
                return;
            }
            foreach (Dynamic.Airplane airplane in airplanes) {
                airplane.OnUpdate();
            }
            if (vehicle != null) {
                vehicle.OnUpdate();
            }
            if (b2Input != null) {
                b2Input.OnUpdate();
            }
            if (b2Camera != null) {
                b2Camera.OnUpdate();
            }
            if (tutorialManager != null) {
                tutorialManager.OnUpdate();
            }
            if (missionManager != null) {
                missionManager.OnUpdate();
            }
            if (keepOut != null) {
                keepOut.OnUpdate();
            }
            cargoCenters.ForEach((Dynamic.CargoCenter cargoCenter) => {
                cargoCenter.OnUpdate();
            });
            busStations.ForEach((Dynamic.BusStation busStation) => {
                busStation.OnUpdate();
            });
            // The wheel's sign is flipped, so scrolling forward, a positive axis value, shortens
            // the camera distance.
            switch (platform) {
            case Platform.PC: {
                if (b2Camera != null) {
                    b2Camera.distance += -Input.GetAxis("Mouse ScrollWheel");
                }
                break;
            }
            case Platform.Mobile: {
                break;
            }}
        }

        /// <summary>
        /// Input cycles through three phases. OnUp waits for button 1 to go down, ignoring presses
        /// while an IMGUI control holds hot control. OnDown switches to Drag after a move of 2
        /// units, and OnDrag turns the camera; a release in either returns to Up, with a NaN
        /// position meaning "none".
        /// </summary>
        public void OnUp () {
            if (GUIUtility.hotControl != 0) {
                return;
            }
            if (IsInputOnDown(1) == true) {
                inputPhase = InputPhase.Down;
                lastInputPosition = GetInputPosition(false);
            }
        }

        public void OnDown () {
            Vector3 deltaDelta = GetInputPosition(false) - lastInputPosition;
            lastInputPosition = GetInputPosition(false);
            // Distance from zero is the length of the per-call move, so a move of (1.5, 1.5),
            // about 2.12 long, starts a drag. A release in the same call still ends in Up, because
            // Up is assigned later.
            if (Vector3.Distance(Vector3.zero, deltaDelta) >= 2.0f) {
                inputPhase = InputPhase.Drag;
            }
            if (IsInputOnUp(1) == true) {
                inputPhase = InputPhase.Up;
                lastInputPosition = new Vector3(float.NaN, float.NaN, float.NaN);
            }
        }

        public void OnDrag () {
            Vector3 deltaDelta = GetInputPosition(false) - lastInputPosition;
            lastInputPosition = GetInputPosition(false);
            // After rescaling, each unit turns the camera 0.1, so a delta of (20, -10) gives
            // Yaw(2) and Pitch(-1).
            deltaDelta = MultipleScreens.Rescale(deltaDelta);
            b2Camera.Pitch(deltaDelta.y * 0.1f);
            b2Camera.Yaw(deltaDelta.x * 0.1f);
            if (IsInputOnUp(1) == true) {
                inputPhase = InputPhase.Up;
                lastInputPosition = new Vector3(float.NaN, float.NaN, float.NaN);
            }
        }

        private void FixedUpdate () {
            if (uiManager != null) {
                uiManager.OnFixedUpdate();
            }
            // The Option phase stops everything except the UI fixed update. Otherwise the systems
            // step in the order below, with TimeFlow last.
            switch (phase) {
            case Phase.Option:
                return;
            }

            airplanes.ForEach((Dynamic.Airplane airplane) => {
                airplane.OnFixedUpdate();
            });
            vehicles.ForEach((Dynamic.Vehicle vehicle) => {
                vehicle.OnFixedUpdate();
            });
            reflections.ForEach ((Reflection reflection) => {
                reflection.OnFixedUpdate();
            });
            clouds.ForEach ((Visuals.Cloud cloud) => {
               cloud.OnFixedUpdate();
            });
            jetBridges.ForEach ((Dynamic.JetBridge jetBridge) => {
                jetBridge.OnFixedUpdate();
            });
            cargoCenters.ForEach ((Dynamic.CargoCenter cargoCenter) => {
                cargoCenter.OnFixedUpdate();
            });
            busStations.ForEach ((Dynamic.BusStation busStation) => {
                busStation.OnFixedUpdate();
            });
            minigames.ForEach ((Minigame.Base minigame) => {
                minigame.OnFixedUpdate();
            });
            if (b2Input != null) {
                b2Input.OnFixedUpdate();
            }
            if (radioPlayer != null) {
                radioPlayer.OnFixedUpdate();
            }
            if (trafficManager != null) {
                trafficManager.OnFixedUpdate();
            }
            if (tower != null) {
                tower.OnFixedUpdate();
            }
            if (b2Camera != null) {
                b2Camera.OnFixedUpdate();
            }
            if (tutorialManager != null) {
                tutorialManager.OnFixedUpdate();
            }
            if (missionManager != null) {
                missionManager.OnFixedUpdate();
            }
            if (tooltipBox != null) {
                tooltipBox.OnFixedUpdate();
            }
            if (weather != null) {
                weather.OnFixedUpdate();
            }
            if (loadingBox != null) {
                loadingBox.OnFixedUpdate();
            }
            if (keepOut != null) {
                keepOut.OnFixedUpdate();
            }
            TimeFlow();
        }

        public void TimeFlow () {
            // World
            if (platform == Platform.PC && weatherSystem != null && weatherMode == 0) {
                weatherTime += Time.fixedDeltaTime;
                // Config reloads every 1800 seconds of weatherTime; for example, crossing 1800
                // reloads and moves the threshold to 3600. The threshold grows by one step per
                // tick, so a large jump catches up one reload per fixed step.
                if (weatherTime > nextWeatherUpdate) {
                    nextWeatherUpdate += 1800.0f;
                    LoadWeatherConfig();
                }
            }
            // Mission
            switch (phase) {
            case Phase.FreePlay:
            case Phase.Mission: {
                break;
            }
            default: {
                return;
            }}
            // Game time and each in-progress mission's timers advance only in the FreePlay and
            // Mission phases.
            time += Time.fixedDeltaTime;
            missions.ForEach ((InProgress _mission) => {
                _mission.TimeFlow();
            });
        }

        private void LateUpdate () {
            // Runs after every Update, so the trash is emptied once per frame at its end.
            if (trash != null) {
                trash.Empty();
            }
        }

        private void OnGUI () {
            // IMGUI controls are disabled while any popup is listed. Draws happen in call order,
            // so the loading box lands on top.
            GUI.enabled = (PopupManager.PopupHandler.m_PopupList.Count == 0);
            Rect rect = new Rect();
            rect.width = Screen.width / 2.0f;
            rect.height = Screen.height / 6.0f;
            rect.x = Screen.width / 2.0f - rect.width / 2.0f;
            rect.y = Screen.height / 6.0f;
            if (screenCapture != null) {
                screenCapture.OnDraw();
            }
            if (uiManager != null) {
                uiManager.OnDraw();
            }
            if (tooltipBox != null) {
                tooltipBox.OnDraw();
            }
            if (loadingBox != null) {
                loadingBox.OnDraw();
            }
        }

        public void ReleaseControl () {
            // Without a controlled vehicle nothing happens. The vehicle field is cleared only at
            // the end, because every earlier step reads it.
            if (vehicle == null) {
                return;
            }

            SetMinigameVisibles(vehicle.type, false);

            // Remove Width Indicaters
            uiManager.warningBox.isCaution = false;
            uiManager.warningBox.isNpcAirplane = false;
            uiManager.warningBox.isProhibit = false;
            uiManager.warningBox.isNearProhibit = false;

            // Remove Infobox Indicaters
            uiManager.infoBoxes[0].infoBoxImage = string.Empty;
            uiManager.infoBoxes[1].infoBoxImage = string.Empty;
            uiManager.infoBoxes[0].infoBoxString = string.Empty;
            uiManager.infoBoxes[1].infoBoxString = string.Empty;

            // A jet bridge keeps its throttle and minimap mark. A de-icer also stops its spray
            // gun. Every type other than the jet bridge gets zero throttle and its mark reset to
            // the normal player sprite and sent behind the others.
            switch (vehicle.type) {
            case Vehicle.Type.JetBridge: {
                break;
            }
            case Vehicle.Type.Deice: {
                vehicle.driver.throttle = 0.0f;
                minimap.FindMark(vehicle.gameObject).image.sprite = Resources.Load<Sprite>("UI/Minimap/minimap_player_n");
                minimap.BringMarkToBack(minimap.FindMark(vehicle.gameObject));
                Dynamic.Deice deice = vehicle as Dynamic.Deice;
                if (deice.gun != null) {
                    deice.gun.emit = false;
                }
                break;
            }
            default: {
                vehicle.driver.throttle = 0.0f;
                minimap.FindMark(vehicle.gameObject).image.sprite = Resources.Load<Sprite>("UI/Minimap/minimap_player_n");
                minimap.BringMarkToBack(minimap.FindMark(vehicle.gameObject));
                break;
            }}
            vehicle.sender.visible = false;
            vehicle.Release();
            // Reflections are removed only for wing mirrors the vehicle actually has.
            if (vehicle.transform.Find("WingMirrorLeft") != null) {
                RemoveReflection(vehicle.transform.Find("WingMirrorLeft").gameObject);
            }
            if (vehicle.transform.Find("WingMirrorRight") != null) {
                RemoveReflection(vehicle.transform.Find("WingMirrorRight").gameObject);
            }
            b2Camera.Focus(null, true);
            vehicle = null;
        }



    }



}
