/*
 * Serves as the scene-wide hub of the airport game. One World component, reached through the
 * static Global accessor, holds the lists of vehicles, airplanes, gates, missions and minigames,
 * keeps references to the managers, and offers first-match lookups over them. Init adds the
 * loading box, audio, UI, input, camera and radio helpers and reads settings, then starts two
 * coroutines that share one random wait of 1 to 3 seconds. StartGame then removes the loading box,
 * enters the Menu phase and builds the world in a fixed sequence, while WaitAndFading adds the
 * fade-in. The phase setter reconfigures the main camera and the tower on each change, and
 * BeginMission switches to the Mission phase, applies a mission and may load tutorial steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.UI.Minimap;
using Airport2015.Gameplay.Audio;

using Airport2015.Gameplay.Capture;

namespace Airport2015.Gameplay {
    public partial class World : B2Base {
        // Session
        private static World g_World;

        // Global
        public static float time = 0.0f;

        // Local
        private Phase _phase = Phase.None; // Help property 'phase' to prevent calling function for setting inital value.
        public Period period;

        // Weather
        public Visuals.Weather weather;

        // Player's car object
        public List<GameObject> playerCarObjs;

        // Vehicle
        public List<Dynamic.Vehicle> vehicles;
        public Dynamic.Vehicle vehicle;
        public List<Dynamic.Vehicle> decorationVehicles;
        public List<Dynamic.Vehicle> exhibits;

        // Airplane
        public List<Dynamic.Airplane> airplanes;

        // Gates
        public List<Gate> zoneAGates = null;
        /// <summary>
        /// FindGate searches only the zone B list. None of the three gate lists is created in
        /// Awake, so each stays null until something assigns it.
        /// </summary>
        public List<Gate> zoneBGates = null;
        public List<Gate> zoneCGates = null;

        // Snow
        public List<B2Transform> snowTransforms;
        public Transform m_Snow = null;

        // Mission
        public List<Mission.InProgress> missions;

        // Driver handles controlling car
        public CarDriver m_ControllingDriver = null;

        // Manager
        public UI.Manager uiManager = null;
        /// <summary>
        /// May stay null; hasTutorial checks for that before reading its steps.
        /// </summary>
        public Tutorial.Manager tutorialManager = null;
        public UI.ParticleSystem uiParticleSystem = null;
        public Trash trash = null;

        public TooltipBox tooltipBox = null;

        // Message
        public string message = null;
        /// <summary>
        /// Built in StartGame from a half-transparent white pixel, so it is null before startup
        /// finishes.
        /// </summary>
        public GUIStyle messageStyle = null;

        // IOS App Note1 - Switch Car Enable
        public bool m_SwitchCarEnable = false;

        // DEBUG
        public string debugMessage = null;

        // Rays
        public List<Reflection> reflections;
        public List<Spot> spots;
        public List<BoxCollider> bounds;

        // Managers
        public Traffic.Manager trafficManager;
        public Mission.Manager missionManager;

        // Tower
        public Tower tower;

        // Garage
        public Dynamic.Garage garage;

        // Human
        public Human human;

        // Boxes
        public LoadingBox loadingBox;

        // Capture
        public Airport2015.Gameplay.Capture.B2Camera b2Camera;

        public B2Input b2Input;

        // Audio
        public Audio.Manager audioManager;
        public Audio.RadioPlayer radioPlayer;

        // UI
        public ScreenCapture screenCapture;

        // Clouds
        public List<Visuals.Cloud> clouds;

        // Objects
        public List<Dynamic.JetBridge> jetBridges;
        public List<Dynamic.CargoCenter> cargoCenters;
        public List<Dynamic.BusStation> busStations;

        // Minigame
        public List<Minigame.Base> minigames;

        // WeatherSystem+
        public UniStormWeatherSystem_C weatherSystem;
        public float weatherTime = 0;
        public float nextWeatherUpdate = 0;

        // Sign
        public string _coinSign = null;

        // Control
        public string control;

        // Constant
        public float cameraOriginalRotY = 0.0f;

        // Parking lot
        public List<Dynamic.ParkingLot> parkingLots;

        // API Manager
        public Airport2015.API.Manager apiManager;

        public KeepOut keepOut;
        /// <summary>
        /// Both keep-out lists are created empty in Awake.
        /// </summary>
        public List<GameObject> boundObjs;
        public List<GameObject> nearBoundObjs;
        public Phase prevPhase = Phase.None;

        // Close loading message
        private bool _isGameInit = false;

        // default
        public int weatherMode = 0;

        // Halo
        public B2Halo halos;

        // GlobalControl +

        public static World Global {
            // Creates the instance lazily. If none is registered yet, it makes a GameObject named
            // World and adds the component, which runs Awake. Init also registers the instance it
            // runs on, replacing any stored one.
            get {
                if(g_World == null) {
                    GameObject obj = new GameObject("World");
                    g_World = obj.AddComponent<World>();
                }
                return g_World;
            }
        }

        // Variables

        public Platform platform {
            get {
                // iPhone and Android players count as Mobile. Every other runtime, the editor
                // included, counts as PC.
                switch(Application.platform) {
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.Android:
                        return Platform.Mobile;
                    default:
                        return Platform.PC;
                }
            }
        }

        public string directory {
            get {
                // Android also maps to Mobile, so an Android build reads prefabs from the iOS
                // folder too.
                string directory = platform == Platform.PC ? "PC/Prefabs/" : "iOS/Prefabs/";
                return directory;
            }
        }

        // Driver

        public static CarDriver CurrDriver {
            get {
                // Goes through Global, so reading this before any World exists creates one. The
                // result is null until m_ControllingDriver is set.
                return Global.m_ControllingDriver;
            }
        }

        // Phase

        public Phase phase {
            get {
                return this._phase;
            }
            set {
                /*
                *   Attention!!
                *   
                *   phase = Property, _phase = Value
                */
                switch(phase) {
                    // This runs before _phase changes, so phase still returns the old value here.
                    // Leaving Tower hides the tower, even when the new value is Tower again; the
                    // second switch then shows it once more.
                    case Phase.Tower:
                        this.tower.visible = false;
                        break;
                }

                Debug.Log("World.Phase: " + value);
                this._phase = value;
                // From here phase returns the new value. Mission and Garage share a 60° view, and
                // only they shorten the far plane on mobile, to 500 instead of 3000. Any phase
                // without a case, such as None or Menu, leaves the camera as it is.
                switch(phase) {
                    case Phase.Mission:
                    case Phase.Garage:
                        Camera.main.fieldOfView = 60.0f;
                        switch(platform) {
                            case Platform.PC:
                                Camera.main.nearClipPlane = 0.01f;
                                Camera.main.farClipPlane = 3000.0f;
                                break;
                            case Platform.Mobile:
                                Camera.main.nearClipPlane = 0.01f;
                                Camera.main.farClipPlane = 500.0f;
                                break;
                        }
                        break;
                    case Phase.LevelMap:
                        Camera.main.fieldOfView = 60.0f;
                        Camera.main.nearClipPlane = 0.01f;
                        Camera.main.farClipPlane = 3000.0f;
                        break;
                    case Phase.Tower:
                        this.tower.visible = true;
                        Camera.main.fieldOfView = 40.0f;
                        Camera.main.nearClipPlane = 0.01f;
                        Camera.main.farClipPlane = 3000.0f;
                        break;
                }
            }
        }

        // Manager functions

        public Dynamic.Vehicle FindVehicle(Dynamic.Vehicle.Type _vehicleType) {
            // List.Find returns the first vehicle of that type in list order, or the default value
            // when none matches. The other Find methods below follow the same rule.
            return this.vehicles.Find(_vehicle => {
                return _vehicle.type == _vehicleType;
            });
        }

        /// <summary>
        /// Requires a CarDriver on every object in playerCarObjs. Returns the first driver whose
        /// car base has the requested type, or null when none does.
        /// </summary>
        public CarDriver GetDriver(CarType carType) {
            foreach(GameObject obj in playerCarObjs) {
                CarDriver driver = obj.GetComponent<CarDriver>();
                if(driver.m_CarBase.m_CarType == carType) {
                    return driver;
                }
            }

            return null;
        }

        /*
        *   @ Retun first object
        */
        public Dynamic.Vehicle FindExhibit(Dynamic.Vehicle.Type type) {
            // Same first-match search as FindVehicle, run over the exhibits list instead of
            // vehicles.
            return this.exhibits.Find(vehicle => {
                return vehicle.type == type;
            });
        }

        public Dynamic.Airplane FindAirplane(Mission.Operation operation) {
            return this.airplanes.Find(airplane => {
                return airplane.operation == operation;
            });
        }

        public Gate FindGate(string id) {
            // Only zone B is searched, so an id that belongs to a zone A or zone C gate finds
            // nothing here.
            return this.zoneBGates.Find(gate => {
                return gate.id == id;
            });
        }

        public Mission.InProgress FindMission(string id) {
            return this.missions.Find(mission => {
                return mission.id == id;
            });
        }

        /// <summary>
        /// Picks the first in-progress mission whose HasOperation reports the given operation.
        /// </summary>
        public Mission.InProgress FindMission(Mission.Operation operation) {
            return this.missions.Find(mission => {
                return mission.HasOperation(operation) == true;
            });
        }

        public Mission.InProgress mission {
            get {
                // The current mission is the most recently added entry. With three missions
                // lastIndex is 2; with an empty list it is -1 and the result is null.
                int lastIndex = missions.Count - 1;
                return lastIndex == -1 ? null : missions[lastIndex];
            }
        }

        public bool hasTutorial {
            get {
                // Returns false both when no tutorial manager exists and when it holds no steps.
                return this.tutorialManager == null ? false : this.tutorialManager.steps.Count > 0;
            }
        }

        public void ShowMessage(string message) {
            this.message = message;
        }

        public void ShowDebug(string debugMessage) {
            // Stamps the text with Time.time, so "Stuck" shown at 12.5 seconds becomes "Stuck
            // (12.5)".
            this.debugMessage = debugMessage + " (" + Time.time + ")";
        }

        public Body minimap {
            get {
                // Forwards to the UI manager, so AddUIManager must have run first.
                return this.uiManager.minimap;
            }
        }

        public Dynamic.CargoCenter FindCargoCenter(Dynamic.CargoCenter.Type _type) {
            return this.cargoCenters.Find(_cargoCenter => {
                return _cargoCenter.type == _type;
            });
        }

        public Dynamic.BusStation FindBusStations(Dynamic.BusStation.Type type) {
            return this.busStations.Find(busStation => {
                return busStation.type == type;
            });
        }

        public Minigame.Base FindMinigame(Mission.Task.Type type) {
            return this.minigames.Find(minigame => {
                return minigame.taskType == type;
            });
        }

        // Every minigame: the world's own and those of the airplanes, vehicles, cargo centres and bus stations
        public List<Minigame.Base> allMinigames {
            get {
                // Copies the world's own list first, so the AddRange calls never change
                // this.minigames. Each read builds a fresh list in this order: world, airplanes,
                // vehicles, cargo centres, bus stations.
                List<Minigame.Base> all = new List<Minigame.Base>(this.minigames);
                this.airplanes.ForEach(airplane => all.AddRange(airplane.minigames));
                this.vehicles.ForEach(vehicle => all.AddRange(vehicle.minigames));
                this.cargoCenters.ForEach(cargoCenter => all.AddRange(cargoCenter.minigames));
                this.busStations.ForEach(busStation => all.AddRange(busStation.minigames));
                return all;
            }
        }

        public string coinSign {
            get {
                // Built once, on first read, from the localized Euro_Sign entry plus a trailing
                // space, then kept in _coinSign for later reads.
                if(this._coinSign == null) {
                    this._coinSign = Data.XML.Manager.Global.localization["Euro_Sign"] + " ";
                }
                return this._coinSign;
            }
        }

        // Current Missions

        public bool isTutorial {
            get {
                // Matches the two mission ids for which BeginMission loads tutorial steps. A
                // mission must be in progress, since mission.id is read directly.
                return mission.id == "AB 0001" || mission.id == "IS 0001";
            }
        }

        public bool isDaytime {
            get {
                if(this.weatherSystem != null) {
                    // With a weather system, the game clock decides. Hours 9 through 19 count as
                    // day, so hour 9 is day and hour 20 is night.
                    return this.weatherSystem.hourCounter >= 9 && this.weatherSystem.hourCounter < 20;
                }

                // Without a weather system, the device clock is used with strict bounds. Day then
                // runs from hour 10 through 19, so 9 o'clock counts as night here.
                System.DateTime dt = System.DateTime.Now;
                return dt.Hour > 9 && dt.Hour < 20;
            }
        }

        public bool isNighttime {
            get {
                return !isDaytime;
            }
        }

        private GameObject[] GetObjectsWithTag(string tag) {
            // Returns the tagged objects sorted by name in ascending string.Compare order. The
            // double loop visits every ordered pair and swaps whenever the element at i sorts
            // before the one at j, which leaves the array ascending. For example, C, A, B becomes
            // A, C, B at i = 1 and A, B, C at i = 2, after six comparisons.
            GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(tag);
            if(gameObjects != null) {
                for(int i = 0; i < gameObjects.Length; i++) {
                    for(int j = 0; j < gameObjects.Length; j++) {
                        if(i == j) {
                            continue;
                        }

                        if(string.Compare(gameObjects[i].name, gameObjects[j].name) < 0) {
                            GameObject gameObject = gameObjects[i];
                            gameObjects[i] = gameObjects[j];
                            gameObjects[j] = gameObject;
                        }
                    }
                }
            }

            return gameObjects;
        }

        public bool isGameInit {
            get {
                return this._isGameInit;
            }
            set {
                // Setting true while a weather system exists starts its wind, wind-snow and rain
                // sounds. Setting false stops nothing. Init sets it false, and StartGame sets it
                // true after the weather has been added.
                this._isGameInit = value;
                if(this._isGameInit == true && this.weatherSystem != null) {
                    weatherSystem.windSound.audio.Play();
                    weatherSystem.windSnowSound.audio.Play();
                    weatherSystem.rainSound.audio.Play();
                }
            }
        }

        // WeatherSystem -

        // Event Function

        private void OnApplicationQuit() {
            // Preferences are written only when at least one mission is in progress, under the id
            // held by Data.Preferences.Global.
            if(missions.Count > 0) {
                Data.XML.Manager.Global.WritePreferences(Data.Preferences.Global.id);
            }
        }

        // LifeCyclus 

        private void Awake() {
            // Creates the lists before Init or any Find method can use them, since List.Find on a
            // null list throws. The gate lists, playerCarObjs, snowTransforms and bounds are not
            // created here.
            this.reflections = new List<Reflection>();
            this.clouds = new List<Visuals.Cloud>();
            this.spots = new List<Spot>();
            this.jetBridges = new List<Dynamic.JetBridge>();
            this.vehicles = new List<Dynamic.Vehicle>();
            this.exhibits = new List<Dynamic.Vehicle>();
            this.decorationVehicles = new List<Dynamic.Vehicle>();
            this.airplanes = new List<Dynamic.Airplane>();
            this.cargoCenters = new List<Dynamic.CargoCenter>();
            this.busStations = new List<Dynamic.BusStation>();
            this.missions = new List<Mission.InProgress>();
            this.minigames = new List<Minigame.Base>();
            this.parkingLots = new List<Dynamic.ParkingLot>();

            // Keep Out
            this.boundObjs = new List<GameObject>();
            this.nearBoundObjs = new List<GameObject>();
        }

        // Init

        public override void Init() {
            // Registers this instance as the one Global returns, so the helpers created below
            // reach this World rather than a new one.
            World.g_World = this;

            // Goes through the property so the phase switches run. On a fresh World, _phase is
            // already None, so no case matches and only the log line appears.
            phase = Phase.None;

            SetQuality();

            this.isGameInit = false;

            Debug.Log("Init");

            // Added first so it covers the screen while the other helpers and the settings load;
            // StartGame removes it after the wait.
            AddLoadingBox();

            AddAudioManager();
            AddUIManager();
            AddB2Input();
            AddCameras();
            AddRadioPlayer();

            Airport2015.B2Transitions.Manager.Init();

            Data.Preferences.Global.Init();
            Data.XML.Manager.Global.ReadSettings();

            // One delay drives both coroutines, so the loading box goes away and the fade is added
            // after the same number of seconds.
            float waitTime = UnityEngine.Random.Range(1.0f, 3.0f);

            // Started by name with one argument, which StartCoroutine hands to the coroutine's
            // float parameter.
            StartCoroutine("StartGame", waitTime);
            StartCoroutine("WaitAndFading", waitTime);
        }

        // Screen Capture

        public void AddScreenCapture() {
            // The holder sits at the scene root. Position, size and pivot are set before Init so
            // that Init sees them; here the capture covers the full MultipleScreens area from the
            // top-left corner.
            GameObject monoBehaviourObj = new GameObject();
            monoBehaviourObj.name = "ScreenCapture";
            this.screenCapture = monoBehaviourObj.AddComponent<ScreenCapture>();
            this.screenCapture.world = this;
            this.screenCapture.position = Vector2.zero;
            this.screenCapture.size = new Vector2(MultipleScreens.width, MultipleScreens.height);
            this.screenCapture.pivot = SpriteAlignment.TopLeft;
            this.screenCapture.Init();
        }

        public void RemoveScreenCapture() {
            // Destroying the holder GameObject also removes the ScreenCapture component on it.
            GameObject monoBehaviourObj = this.screenCapture.gameObject;
            this.screenCapture = null;

            GameObject.Destroy(screenCapture);
            GameObject.Destroy(monoBehaviourObj);
        }

        // Loading Box

        public void AddLoadingBox() {
            // Same pattern as the screen capture, but centred: the pivot is Center and the
            // position is MultipleScreens.center.
            GameObject monoBehaviourObj = new GameObject();
            monoBehaviourObj.name = "LoadingBox";
            this.loadingBox = monoBehaviourObj.AddComponent<LoadingBox>();
            this.loadingBox.world = this;
            this.loadingBox.position = MultipleScreens.center;
            this.loadingBox.size = new Vector2(MultipleScreens.width, MultipleScreens.height);
            this.loadingBox.pivot = SpriteAlignment.Center;
            this.loadingBox.Init();
        }

        public void RemoveLoadingBox() {
            // StartGame calls this once after the startup wait. Destroying the holder GameObject
            // takes the LoadingBox component with it.
            GameObject monoBehaviourObj = this.loadingBox.gameObject;
            this.loadingBox = null;

            GameObject.Destroy(this.loadingBox);
            GameObject.Destroy(monoBehaviourObj);
        }

        // Fading Box

        public void AddFadingBox() {
            // Uses the inner and outer black fade textures from Resources and every timing and
            // size default.
            Texture2D[] textures = null;
            textures = new Texture2D[] { Resources.Load("Fading/fade_effect_black_inner") as Texture2D, Resources.Load("Fading/fade_effect_black_outer") as Texture2D };
            AddFadingBox(textures, null, null, null, null);
        }

        /// <summary>
        /// Same two textures with caller-chosen delays and durations; the sizes still fall back to
        /// the defaults.
        /// </summary>
        public void AddFadingBox(float[] _startDelays, float[] _durations) {
            Texture2D[] textures = null;
            textures = new Texture2D[] { Resources.Load("Fading/fade_effect_black_inner") as Texture2D, Resources.Load("Fading/fade_effect_black_outer") as Texture2D };
            AddFadingBox(textures, _startDelays, _durations, null, null);
        }

        public void AddFadingBox(Texture2D[] _textures, float[] _startDelays = null, float[] _durations = null, Vector2[] _birthSize = null, Vector2[] _deathSize = null) {
            // Each default array has two entries, one per texture of the short overloads. Start
            // delays of 0 and 1.95 with durations of 2 and 2 make the outer delay 0.05 shorter
            // than the inner duration.
            _startDelays = _startDelays == null ? new float[] { 0.0f, 1.95f } : _startDelays;
            _durations = _durations == null ? new float[] { 2.0f, 2.0f } : _durations;
            // Sizes are squares built from the screen width on both axes. With a width of 1000,
            // the inner sizes are 0×0 and 5000×5000 and the outer sizes are 1000×1000 and
            // 10000×10000.
            _birthSize = _birthSize == null ? new Vector2[] { new Vector2(0, 0), new Vector2(MultipleScreens.width, MultipleScreens.width) } : _birthSize;
            _deathSize = _deathSize == null ? new Vector2[] { new Vector2(MultipleScreens.width, MultipleScreens.width) * 5, new Vector2(MultipleScreens.width, MultipleScreens.width) * 10 } : _deathSize;

            GameObject boxLoaderObj = new GameObject();
            // The hash code tells apart the holders made by repeated calls.
            boxLoaderObj.name = "FadingBox (" + boxLoaderObj.GetHashCode() + ")";

            Fading.Box fadingBox = boxLoaderObj.AddComponent<Fading.Box>();
            fadingBox.world = this;
            fadingBox.position = Vector2.zero;
            fadingBox.size = new Vector2(MultipleScreens.width, MultipleScreens.height);
            fadingBox.pivot = SpriteAlignment.TopLeft;
            fadingBox.textures = _textures;
            fadingBox.startDelays = _startDelays;
            fadingBox.durations = _durations;
            fadingBox.birthSize = _birthSize;
            fadingBox.deathSize = _deathSize;
            fadingBox.Init();
        }

        public void RemoveFadingBox(Fading.Box _fadingBox) {
            // Fading boxes have no field on World, so the caller passes in the box to remove.
            GameObject monoBehaviourObj = _fadingBox.gameObject;
            _fadingBox = null;

            GameObject.Destroy(_fadingBox);
            GameObject.Destroy(monoBehaviourObj);
        }

        // Camera

        public void SetCamera() {
            // Adds a B2Camera to the main camera without the fixed-mode setup that AddMainCamera
            // applies.
            GameObject playerCamObj = Camera.main.gameObject;
            this.b2Camera = playerCamObj.AddComponent<B2Camera>();
            this.b2Camera.world = this;
            this.b2Camera.Init();
        }

        public void AddCameras() {
            AddMainCamera();
        }

        public void AddMainCamera() {
            switch(platform) {
                case Platform.PC:
                    // On PC the main camera clears only depth, so whatever a lower-depth camera
                    // drew stays visible, such as the one from AddBackgroundCamera. On mobile it
                    // draws the skybox itself.
                    Camera.main.clearFlags = CameraClearFlags.Depth;
                    break;
                case Platform.Mobile:
                    Camera.main.clearFlags = CameraClearFlags.Skybox;
                    break;
            }

            Camera.main.depth = 1;
            // Renders every layer except Background; if Background were layer 8, the mask would be
            // all bits except 256.
            Camera.main.cullingMask = ~(1 << LayerMask.NameToLayer("Background"));

            this.b2Camera = Camera.main.gameObject.AddComponent<B2Camera>();
            this.b2Camera.world = this;
            this.b2Camera.Init();
            this.b2Camera.mode = B2Camera.Mode.Fixed;
            this.b2Camera.yawRange = new B2Range(-10.0f, 10.0f);
            this.b2Camera.yaw = 0.0f;
            this.b2Camera.distanceRange = new B2Range(0.0f, 0.0f);
            this.b2Camera.direction = RelativeDirection.Forward;
            this.b2Camera.Focus(new Vector3(215f, 3, 170f), new Vector3(0, 340, 0), true);
        }

        public void AddBackgroundCamera() {
            GameObject playerCamObj = Camera.main.gameObject;

            GameObject bgDummyObj = new GameObject("BackgroundCamera");
            // Parented to the main camera with zero local position and rotation and unit scale, so
            // it follows the main camera's pose exactly.
            bgDummyObj.transform.parent = playerCamObj.transform;
            bgDummyObj.transform.localPosition = Vector3.zero;
            bgDummyObj.transform.localEulerAngles = Vector3.zero;
            bgDummyObj.transform.localScale = Vector3.one;

            Camera bgCamera = bgDummyObj.AddComponent<Camera>();
            bgCamera.clearFlags = CameraClearFlags.Skybox;
            // Depth 0 renders before the main camera's depth 1. Its mask is the exact complement
            // of the main camera's, so each layer is drawn by exactly one of the two.
            bgCamera.depth = 0;
            bgCamera.cullingMask = 1 << LayerMask.NameToLayer("Background");
        }

        // Input Device

        public void AddB2Input() {
            GameObject dummyObj = new GameObject();
            dummyObj.name = "B2Input (" + dummyObj.GetHashCode() + ")";
            // Parented under World, as the radio player is. The audio and API managers and the
            // boxes sit at the scene root instead.
            dummyObj.transform.parent = this.transform;

            this.b2Input = dummyObj.AddComponent<B2Input>();
            this.b2Input.world = this;
            this.b2Input.Init();
        }

        // Audio

        // Audio Manager

        public void AddAudioManager() {
            GameObject monoBehaviourObj = new GameObject();
            monoBehaviourObj.name = "AudioManager (" + monoBehaviourObj.GetHashCode() + ")";

            this.audioManager = monoBehaviourObj.AddComponent<Audio.Manager>();
            this.audioManager.world = this;
            this.audioManager.Init();
        }

        // Radio

        public void AddRadioPlayer() {
            GameObject monoBehaviourObj = new GameObject();
            monoBehaviourObj.name = "RadioPlayer (" + monoBehaviourObj.GetHashCode() + ")";
            monoBehaviourObj.transform.parent = this.transform;

            this.radioPlayer = monoBehaviourObj.AddComponent<RadioPlayer>();
            // The 30 to 90 range is given before Init, so Init already sees it.
            this.radioPlayer.radioRate = new B2Range(30.0f, 90.0f);
            this.radioPlayer.world = this;
            this.radioPlayer.Init();
        }

        // Etc

        IEnumerator WaitAndFading(float _waitTime) {
            // Waits as long as StartGame. The inner layer's birth and death sizes are both 5× the
            // width, and the outer's are 1× and 10×. An outer delay of 0.45 against an inner
            // duration of 0.5 keeps the same 0.05 overlap as the defaults of 1.95 and 2.0.
            yield return new WaitForSeconds(_waitTime);

            Texture2D[] _textures = new Texture2D[] { Resources.Load("Fading/fade_effect_black_inner") as Texture2D, Resources.Load("Fading/fade_effect_black_outer") as Texture2D };
            float[] _startDelays = new float[] { 0.0f, 0.45f };
            float[] _durations = new float[] { 0.5f, 2.0f };
            Vector2[] _birthSize = new Vector2[] { new Vector2(MultipleScreens.width, MultipleScreens.width) * 5, new Vector2(MultipleScreens.width, MultipleScreens.width) };
            Vector2[] _deathSize = new Vector2[] { new Vector2(MultipleScreens.width, MultipleScreens.width) * 5, new Vector2(MultipleScreens.width, MultipleScreens.width) * 10 };

            AddFadingBox(_textures, _startDelays, _durations, _birthSize, _deathSize);
        }

        // IEnumerator

        IEnumerator StartGame(float _waitTime) {
            // Add API Manager
            AddAPIManager();

            // yield return{ WaitForSeconds }
            yield return new WaitForSeconds(_waitTime);

            // Runs after the wait. The API manager was added before the wait, so apiManager is set
            // when the launch event is logged at the end.
            RemoveLoadingBox();

            // Loader
            inputPhase = InputPhase.Up;
            // Menu hits no camera case in the phase setter, so the camera keeps its current
            // settings here.
            phase = World.Phase.Menu;
            visible = true;
            // Mobile builds get a 60 fps target and a fixed grey ambient light of 163 per colour
            // channel.
            if(platform == Platform.Mobile) {
                Application.targetFrameRate = 60;
            }

            // Platform
            if(platform == Platform.Mobile) {
                RenderSettings.ambientLight = new Color32(163, 163, 163, 255);
            }

            // PC uses UniStorm and mobile uses the Weather visuals. isDaytime falls back to the
            // device clock whenever weatherSystem is null.
            switch(platform) {
                case Platform.PC:
                    AddUniStorm();
                    break;
                case Platform.Mobile:
                    AddWeather();
                    break;
            }

            // The world is built in this fixed sequence; decorations come last and only on PC.
            AddBuild();

            AddTerrain();
            AddWaitingPoints();

            AddTrafficManager();

            AddMissionManager();
            AddTutorialManager();

            AddTrash();

            AddTower();

            AddParkingLots();

            AddVehicles();
            AddExhibits();

            AddTooltipBox();

            if(this.platform == Platform.PC) {
                AddDecorations();
            }

            // Add Sounds
            StartCoroutine(this.AddGameplaySounds());

            // Switch Car
            this.m_SwitchCarEnable = true;

            // Camera
            ResetCamera();

            // White-Box
            Texture2D whiteBg = new Texture2D(1, 1);
            // A 1×1 white pixel at half alpha becomes the background of messageStyle, giving
            // wrapped black message text on a translucent white box.
            whiteBg.SetPixel(0, 0, new Color(1, 1, 1, 0.5f));
            whiteBg.Apply();
            this.messageStyle = new GUIStyle();
            this.messageStyle.wordWrap = true;
            this.messageStyle.normal.background = whiteBg;
            this.messageStyle.normal.textColor = Color.black;

            // Physics
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Bound"), LayerMask.NameToLayer("Npc"));

            // Set last, after the weather has been added, so the setter can start the weather
            // sounds. The physics call above stops the Bound and Npc layers from colliding with
            // each other.
            this.isGameInit = true;

            // Flurry
            if(this.apiManager.flurryManager != null) {
                // Launch and mission events are logged only when the API manager provides a Flurry
                // manager.
                this.apiManager.flurryManager.LogEvent("GameLaunch");
            }
        }

        private void AddAPIManager() {
            // Created at the scene root under a fixed name, not parented to World.
            GameObject monoBehaviourObj = new GameObject("APIManager");
            this.apiManager = monoBehaviourObj.AddComponent<Airport2015.API.Manager>();
            this.apiManager.world = this;
            this.apiManager.Init();
        }

        private void SetQuality() {
        }

        // BeginMission

        public void BeginMission(string _id) {
            Debug.Log("BeginMission (" + _id + ")");

            // The machine menu and minimap are shown first. Setting Mission then gives the 60°
            // camera with the platform's far plane.
            this.uiManager.machineMenu.visible = true;
            this.uiManager.minimap.visible = true;

            this.phase = World.Phase.Mission;

            // The code below reads this.mission, the last entry of missions, so it sees whatever
            // ApplyMission leaves at the end of that list.
            Mission.Base nextMission = missionManager.Find(_id);
            ApplyMission(nextMission);

            // A career start logs the mission id and an instance start logs a generic event; other
            // types log nothing.
            switch(this.mission.type) {
                case global::Airport2015.Gameplay.Mission.Type.Career:
                    if(this.apiManager.flurryManager != null) {
                        this.apiManager.flurryManager.LogEvent("CareerMissionStart", "ID", this.mission.id);
                    }
                    break;
                case global::Airport2015.Gameplay.Mission.Type.Instance:
                    if(this.apiManager.flurryManager != null) {
                        this.apiManager.flurryManager.LogEvent("RandomMissionStart");
                    }
                    break;
            }

            // Sends one SelectTask event per task across all operations, so two operations with
            // three tasks each send six events.
            foreach(Mission.Operation operation in this.mission.operations) {
                foreach(Mission.Task task in operation.tasks) {
                    if(this.apiManager.flurryManager != null) {
                        this.apiManager.flurryManager.LogEvent("SelectTask", "Type", task.type.ToString());
                    }
                }
            }

            // Tutorial
            switch(_id) {
                // Delivery
                case "AB 0001":
                    // Each tutorial id clears earlier steps before loading its own: 13 steps for
                    // the delivery tutorial and 3 for ILS. Any other id leaves the tutorial
                    // manager as it was, so hasTutorial keeps reporting its previous steps.
                    this.tutorialManager.Clear();
                    this.tutorialManager.Apply(new string[] { "D1", "D2", "D3", "D4", "D5", "D6", "D7", "D8", "E1", "E2", "E3", "E4", "E5" });
                    break;
                // ILS
                case "IS 0001":
                    this.tutorialManager.Clear();
                    this.tutorialManager.Apply(new string[] { "G3", "G4", "G5" });
                    break;
            }
        }
    }
}
