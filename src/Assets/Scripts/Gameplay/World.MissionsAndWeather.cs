/*
 * Runs the mission lifecycle for the World and builds its scene and weather. CompleteMission and
 * AbandonMission tear down the current mission's operations, update saved progress and the mission
 * list, then refill missions and write preferences. ApplyMission and ApplyInterruptMission add
 * missions and hand control to a vehicle. The Add/Remove helpers create managers and scene pieces,
 * each given a back-reference to this World before its Init runs. AddUniStorm picks a random start
 * time and season-like weather, which sets the period that SetLight and SetSkybox later read, so
 * it must run before AddBuild for those to match.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Airport2015.API;
using Airport2015.Data;
using Airport2015.Gameplay.Audio;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Tutorial;
using Airport2015.Gameplay.Traffic;
using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.UI.Minimap;
using Airport2015.Gameplay.Visuals;
//Xml
using System.Xml;


namespace Airport2015.Gameplay {
	public partial class World : B2Base {

		/// <summary>
		/// Logs analytics only when flurryManager exists: one event for the mission type, then one
		/// FinishTask event for every task in every operation.
		/// </summary>
		public void CompleteMission (string _id) {
			switch (mission.type) {
				case Mission.Type.Career:
					if (apiManager.flurryManager != null) {
						apiManager.flurryManager.LogEvent ("CareerMissionComplete", "ID", mission.id);
					}
					break;
				case Mission.Type.Instance:
					if (apiManager.flurryManager != null) {
						apiManager.flurryManager.LogEvent ("RandomMissionComplete");
					}
					break;
			}
			foreach (Operation operation in mission.operations) {
				foreach (Mission.Task task in operation.tasks) {
					if (apiManager.flurryManager != null) {
						apiManager.flurryManager.LogEvent ("FinishTask", "Type", task.type.ToString ());
					}
				}
			}

			Debug.Log ("CompleteMission (" + _id + ")");
			// Control is released before the mission's airplanes go to trash and its gates reopen.
			ReleaseControl ();
			// Terminal operations free their gate and queue their airplane for removal through
			// trash; Airport-level operations clear the snow instead.
			foreach (Operation operation in mission.operations) {
				switch (operation.location) {
					case Operation.Location.Terminal:
						operation.gate.status = Gate.Status.Open;
						trash.Add (operation.airplane);
						break;
					case Operation.Location.Airport:
						RemoveSnow ();
						break;
				}
			}
			// This must run before the mission is removed from the list below, because the loops
			// above still read the current mission.
			switch (mission.type) {
				case Mission.Type.Career:
					Preferences.Global.completedCareerMissions.Add (_id);
					Preferences.Global.requiredCompletedCareerMission ++;
					break;
				case Mission.Type.Instance:
					Preferences.Global.SetAchievementValues (Achievement.Type.ACH_BREAKING_FIRST,1);
					// This one instance mission also counts toward career progress, so it is added
					// to the completed list and raises the required count like a career mission.
					if (_id == "IS 0001") {
						Preferences.Global.completedCareerMissions.Add (_id);
						Preferences.Global.requiredCompletedCareerMission ++;
					}
					break;
			}
			missionManager.Remove (_id);
			missions.Remove (FindMission (_id));
			RespawnVehicles ();
			// Phase falls back to LevelMap when mission reads null after the removal; otherwise
			// play stays in the Mission phase.
			phase = mission == null ? Phase.LevelMap : Phase.Mission;
			if (missions.Count > 0)
				LockMissions (false);
			missionManager.Refill ();
			// Finishing these two missions queues the next tutorial steps, after clearing any that
			// are pending.
			switch (_id) {
				case "AB 0001":
					tutorialManager.Clear ();
					tutorialManager.Apply (new string[] {
						"E6", "E7", "E8",
						"F1", "F2", "F3",
						"F5",
						"G1", "G2"
					});
					break;
				case "IS 0001":
					tutorialManager.Clear ();
					tutorialManager.Apply (new string[] {
						"G6", "H1", "H2", "H3", "H4"
					});
					break;
			}
			// Preferences are written last so the saved file holds the completion list and
			// counters updated above.
			Airport2015.Data.XML.Manager.Global.WritePreferences (Preferences.Global.id);
		}
		/// <summary>
		/// Mirrors CompleteMission but records no completion, logs no analytics and leaves the
		/// tutorial untouched.
		/// </summary>
		public void AbandonMission (string _id) {
			Debug.Log ("AbandonMission (" + _id + ")");
			ReleaseControl ();
			foreach (Operation operation in mission.operations) {
				switch (operation.location) {
					case Operation.Location.Terminal:
						operation.gate.status = Gate.Status.Open;
						trash.Add (operation.airplane);
						// For these two airplane types with a Passenger task, every bus station is
						// queued for removal, not only those tied to this operation.
						switch (operation.airplane.type) {
							case Vehicle.Type.JetC550:
							case Vehicle.Type.Jumbo737:
								if (operation.HasTask (Mission.Task.Type.Passenger))
									foreach (Dynamic.BusStation busStation in busStations) {
										trash.Add (busStation);
									}
								break;
						}
						// Any Cargo task queues every cargo center for removal, whatever the
						// airplane type.
						if (operation.HasTask (Mission.Task.Type.Cargo))
							foreach (Dynamic.CargoCenter cargoCenter in cargoCenters) {
								trash.Add (cargoCenter);
							}
						break;
					case Operation.Location.Airport:
						RemoveSnow ();
						break;
				}
			}
			RespawnVehicles ();
			// Only tabs of unfinished operations are removed here.
			foreach (Operation operation in mission.operations) {
				if (!operation.isCompleted)
					uiManager.RemoveOperationTab (operation);
			}
			// Career missions go back through Refill with their id instead of Remove; every other
			// type is removed from the manager.
			switch (mission.type) {
				case Mission.Type.Career:
					missionManager.Refill (_id);
					break;
				default:
					missionManager.Remove (_id);
					break;
			}
			missions.Remove (FindMission (_id));
			phase = mission == null ? Phase.LevelMap : Phase.Mission;
			if (missions.Count > 0)
				LockMissions (false);
			// The argument-less Refill runs for every type, after the per-id handling above.
			missionManager.Refill ();
			Airport2015.Data.XML.Manager.Global.WritePreferences (Preferences.Global.id);
		}
		/// <summary>
		/// The new mission's airplanes are moved and initialised before it is added, so
		/// LockMissions only locks the missions that were already running.
		/// </summary>
		public void ApplyMission (Mission.Base _source) {
			// Only the most recent mission's minimap marks are cleared; with no missions, index is
			// -1 and the step is skipped.
			var index = missions.Count - 1;
			if (index >= 0)
				foreach (Operation operation in missions[index].operations) {
					minimap.RemoveMarks (operation.airplane.gameObject);
				}
			InProgress inProgress = new InProgress (_source);
			foreach (Operation operation in inProgress.operations) {
				foreach (Mission.Task task in operation.tasks) {
					switch (task.type) {
						// A FollowMe task starts with its airplane placed at the player's waiting
						// point, copying both position and rotation.
						case Mission.Task.Type.FollowMe:
							Airplane airplane = operation.airplane;
							Transform waitingPointTransform = GetWaitingPointTransform (WaitingPoint.Player);
							airplane.gameObject.transform.position = waitingPointTransform.position;
							airplane.gameObject.transform.eulerAngles = waitingPointTransform.eulerAngles;
							break;
					}
				}
			}
			inProgress.Init ();
			if (missions.Count > 0)
				LockMissions ();
			missions.Add (inProgress);
			inProgress.operations.ForEach (delegate(Operation operation) {
				ApplyOperation (operation);
			});

		}
		/// <summary>
		/// After applying the mission, the player takes control of the vehicle that serves the
		/// first task of its terminal operation; with no terminal operation, nothing is controlled.
		/// </summary>
		public void ApplyInterruptMission (Mission.Base source) {
			ApplyMission (source);
			Operation operation = source.FindOperation (Operation.Location.Terminal);
			if (operation == null)
				return;
			// Only tasks[0] is read, so a terminal operation must hold at least one task; a task
			// type not listed leaves control unchanged.
			switch (operation.tasks [0].type) {
				case Mission.Task.Type.Pushback:
					Control (Vehicle.Type.Pushback);
					break;
				case Mission.Task.Type.JetBridge:
					Control (Vehicle.Type.JetBridge);
					break;
				case Mission.Task.Type.Cargo:
					Control (Vehicle.Type.CargoLoader);
					break;
				case Mission.Task.Type.Refuel:
					Control (Vehicle.Type.Refuel);
					break;
				case Mission.Task.Type.Catering:
					Control (Vehicle.Type.Catering);
					break;
				case Mission.Task.Type.Deice:
					Control (Vehicle.Type.Deice);
					break;
				case Mission.Task.Type.Snow:
					Control (Vehicle.Type.SnowPlow);
					break;
				case Mission.Task.Type.Passenger:
					Control (Vehicle.Type.PassengerStair);
					break;
				case Mission.Task.Type.Electricity:
					Control (Vehicle.Type.ElectricityTransporter);
					break;
				case Mission.Task.Type.FollowMe:
					Control (Vehicle.Type.FollowMe);
					break;
			}
		}

		/// <summary>
		/// Calling with no argument locks and passing false unlocks every airplane in every running
		/// mission; operations at the Airport location are skipped.
		/// </summary>
		protected void LockMissions (bool flag = true) {
			foreach (Mission.Base mission in missions) {
				foreach (Operation operation in mission.operations) {
					if (operation.location == Operation.Location.Airport)
						continue;
					operation.airplane.Lock (flag);
				}
			}
		}



		//Visuals&Mechanics
		public void AddInterfaces () {
			uiManager.AddButtons ();
			uiManager.AddStatusBox ();
			uiManager.AddMachineMenu ();
		}

		public void RemoveInterfaces () {
		}

		/// <summary>
		/// Each manager below gets its world reference before Init, so Init can reach this World.
		/// </summary>
		public void AddMissionManager () {
			GameObject gameObject = new GameObject ("MissionManager");
			missionManager = gameObject.AddComponent <Airport2015.Gameplay.Mission.Manager> ();
			missionManager.world = this;
			missionManager.Init ();
		}

		public void AddUIManager () {
			GameObject gameObject = new GameObject ("UIManager");
			uiManager = gameObject.AddComponent <Airport2015.Gameplay.UI.Manager> ();
			uiManager.world = this;
			uiManager.Init ();
		}

		public void RemoveUIManager () {
			if (!uiManager) {
				Debug.Log ("UIManager is not existed!");
			}
			else {
				GameObject gameObject = uiManager.gameObject;
				Destroy (uiManager);
				Destroy (gameObject);
			}
		}

		public void AddTutorialManager () {
			GameObject gameObject = new GameObject ();
			// The hash code is added to the name so several TutorialManager objects can be told
			// apart; unlike the other managers it is parented under this World.
			gameObject.name = "TutorialManager (" + gameObject.GetHashCode () + ")";
			gameObject.transform.parent = transform;
			tutorialManager = gameObject.AddComponent <Airport2015.Gameplay.Tutorial.Manager> ();
			tutorialManager.world = this;
			tutorialManager.Init ();
		}

		public void AddTrash () {
			GameObject gameObject = new GameObject ();
			gameObject.name = "Trash (" + gameObject.GetHashCode () + ")";
			trash = gameObject.AddComponent <Trash> ();
			trash.world = this;
			trash.Init ();
		}

		public void AddTrafficManager () {
			GameObject gameObject = new GameObject ("TrafficManager");
			trafficManager = gameObject.AddComponent <Airport2015.Gameplay.Traffic.Manager> ();
			trafficManager.world = this;
			trafficManager.Init ();
		}

		public void AddTower () {
			var prefab = Resources.Load ("Commons/Prefabs/tower");
			var o = (GameObject)Instantiate (prefab);
			// Instantiate appends "(Clone)" to the name, so cutting at that index turns
			// "tower(Clone)" back into "tower".
			o.name = o.name.Substring (0, o.name.IndexOf ("(Clone)"));
			o.transform.position = new Vector3 (42.5f, 0, -23);
			o.transform.eulerAngles = Vector3.zero;
			tower = o.AddComponent <Tower> ();
			tower.world = this;
			tower.Init ();
		}

		public void AddGarage () {
			string prefab = string.Empty;
			// Any other platform value leaves the path empty.
			switch (platform) {
				case Platform.PC:
					prefab = "PC/Land/Prefabs/garage_high";
					break;
				case Platform.Mobile:
					prefab = "iOS/Land/Prefabs/garage_low";
					break;
			}
			var res = Resources.Load (prefab);
			var o = (GameObject)Instantiate (res);
			o.name = "Garage";
			o.transform.position = new Vector3 (45, -0.05f, 15.5f);
			o.transform.eulerAngles = Vector3.zero;
			garage = o.AddComponent <Garage> ();
			garage.world = this;
			garage.Init ();
		}

		/// <summary>
		/// No reference to the FPS display is kept.
		/// </summary>
		public void AddHUDFPS () {
			GameObject gameObjrect = new GameObject ("HUDFPS");
			gameObjrect.AddComponent <HUDFPS> ();
		}

		public void AddTooltipBox () {
			GameObject gameObject = new GameObject ("TooltipBox");
			tooltipBox = gameObject.AddComponent <TooltipBox> ();
			tooltipBox.Init ();
		}

		public void AddLightmaps () {
			List<LightmapData> list = new List<LightmapData> ();
			// Fills 224 lightmap slots, indices 0 to 223, each with a far and near texture; the
			// folder comes from the platform enum's name, so Platform.PC gives
			// "PC/Land/Lightmaps/LightmapFar-0".
			for (int i = 0; i < 224; i++) {
				LightmapData lightmapData = new LightmapData ();
				lightmapData.lightmapFar = (Texture2D)Resources.Load (platform + "/Land/Lightmaps/LightmapFar-" + i);
				lightmapData.lightmapNear = (Texture2D)Resources.Load (platform + "/Land/Lightmaps/LightmapNear-" + i);
				list.Add (lightmapData);
			}
			LightmapSettings.lightmaps = list.ToArray ();
		}

		public void RemoveLightmaps () {
			if (LightmapSettings.lightmaps == null)
				return;
			// Clearing is done by assigning an empty array.
			List<LightmapData> list = new List<LightmapData> ();
			LightmapSettings.lightmaps = list.ToArray ();
		}

		public void AddLand (Weather.Type _weatherType = Weather.Type.None) {
			string prefab = string.Empty;
			switch (platform) {
				case Platform.PC:
					prefab = "PC/Land/Prefabs/day_land_high";
					break;
				case Platform.Mobile:
					prefab = "iOS/Land/Prefabs/day_land_low";
					break;
			}
			// Only snow changes the prefab, for example PC with Snow loads
			// "PC/Land/Prefabs/day_land_high_snow"; rain uses the plain land.
			switch (_weatherType) {
				case Weather.Type.None:
					break;
				case Weather.Type.Snow:
					prefab += "_snow";
					break;
			}
			var res = Resources.Load (prefab);
			// Requires an object named "Build" to exist, which AddBuild guarantees before calling
			// this.
			GameObject build = GameObject.Find ("Build");
			var o = (GameObject)Instantiate (res);
			o.name = "Land";
			o.transform.parent = build.transform;
			ObjectManager.SetLayer (o.transform, "Ground");

		}

		public void RemoveLand () {
			// Finds the land by the "Land" name that AddLand gives it.
			GameObject land = GameObject.Find ("Land");
			Destroy (land);
		}

		public void AddPermanent () {
			string prefab = string.Empty;
			switch (platform) {
				case Platform.PC:
					prefab = "PC/Land/Prefabs/day_high";
					break;
				case Platform.Mobile:
					prefab = "iOS/Land/Prefabs/day_low";
					break;
			}
			var res = Resources.Load (prefab);
			GameObject build = GameObject.Find ("Build");
			var o = (GameObject)Instantiate (res);
			o.name = "Permanent";
			o.transform.parent = build.transform;
			// Only mobile builds get a generated light and skybox here, both of which depend on
			// period and weather set earlier.
			if (platform == Platform.Mobile) {
				SetLight ();
				SetSkybox ();
			}
		}

		public void RemovePermanent () {
			GameObject permanent = GameObject.Find ("Permanent");
			Destroy (permanent);
			// Lightmaps are cleared along with the permanent scenery.
			RemoveLightmaps ();
		}

		void SetLight () {
			GameObject build = GameObject.Find ("Build");
			GameObject light = new GameObject ("Light");
			light.transform.parent = build.transform;
			light.transform.eulerAngles = new Vector3 (70, 340, 0);
			Light l = light.AddComponent<Light> ();
			l.type = LightType.Directional;
			// Both period branches below set shadows to None, replacing the Soft value set here.
			l.shadows = LightShadows.Soft;
			l.shadowSoftnessFade = 1;
			switch (period) {
				case Period.Day:
					l.color = Color.white;
					l.intensity = 0.3f;
					l.shadows = LightShadows.None;
					l.shadowStrength = 1;
					l.shadowSoftness = 6;
					// Day uses a neutral mid-grey ambient of 128/255 per channel; Night uses a
					// darker blue-tinted ambient.
					RenderSettings.ambientLight = new Color (128.0f / 255, 128.0f / 255, 128.0f / 255);
					break;
				case Period.Night:
					l.color = new Color (130.0f / 255, 90.0f / 255, 35.0f / 255);
					l.intensity = 0.8f;
					l.shadows = LightShadows.None;
					l.shadowStrength = 1;
					l.shadowSoftness = 5;
					RenderSettings.ambientLight = new Color (32.0f / 255, 32.0f / 255, 64.0f / 255);
					break;
			}
		}
		void SetSkybox () {
			switch (period) {
				case Period.Day:
					// Snow shares the clear-day skybox; rain gets its own.
					switch (weather.type) {
						case Weather.Type.None:
						case Weather.Type.Snow:
							RenderSettings.skybox = (Material)Resources.Load ("Commons/Skyboxes/Sunny2 Skybox");
							break;
						case Weather.Type.Rain:
							RenderSettings.skybox = (Material)Resources.Load ("Commons/Skyboxes/sky5X2");
							break;
					}
					break;
				case Period.Night:
					RenderSettings.skybox = (Material)Resources.Load ("Commons/Skyboxes/StarryNight");
					break;
			}
		}

		public void AddUniStorm () {
			weatherTime = 0;
			// Works out to 30 * 60 = 1800.
			nextWeatherUpdate = 30f * 60f;
			GameObject weatherObj;
			// The UniStorm prefab is instantiated only on first use; later calls look up an
			// existing object by name.
			if (weatherSystem == null) {
				var weatherPrefab = (GameObject)Instantiate (Resources.Load ("Commons/Prefabs/UniStormPrefab_Airport2015"));
				weatherObj = weatherPrefab.transform.FindChild ("UniStormSystemEditor").gameObject;

			} else {
				var build = GameObject.Find ("UniStormPrefab_Airport2015");
				weatherObj = build.transform.FindChild ("UniStormSystemEditor").gameObject;
			}
			weatherSystem = weatherObj.GetComponent <UniStormWeatherSystem_C> ();
			// Without the component the method stops here, leaving period and weatherMode
			// untouched.
			if (weatherSystem == null) {
				Debug.LogWarning ("Weather System [UniStorm] is not existed!");
				return;
			}
			weatherSystem.timeStopped = true;
			weatherSystem.staticWeather = true;
			weatherSystem.cloudSpeed = 10;
			weatherSystem.heavyCloudSpeed = 10;
			DateTime nt = System.DateTime.Now;
			weatherSystem.yearCounter = nt.Year;
			// Setting weatherMode to 1 makes LoadWeatherConfig return without doing anything.
			weatherMode = 1;
			// With integer arguments the upper bound is exclusive, so this yields 1 or 2 with
			// equal chance.
			int randomStartTime = UnityEngine.Random.Range(1, 3);
			if (randomStartTime == 1) {
				//13:00
				weatherSystem.startTime = 0.5416667f;
			}
			if (randomStartTime == 2) {
				//01:00
				weatherSystem.startTime = 0.041666668f;
			}
			// Traces as 0.5416667 * 4 = 2.17, truncated to 2, and 0.0416667 * 4 = 0.17, truncated
			// to 0.
			weatherSystem.startTimeNumber = (int)(weatherSystem.startTime * 4);
			weatherSystem.timeStopped = true;
			weatherSystem.staticWeather = true;
			// Yields 0 to 9: 9 picks SnowyWinter, 8 RainySummer, 6 or 7 WindyAutumn, and 0 to 5
			// ClearSpring, giving chances of 10%, 10%, 20% and 60%.
			int randomWeather = UnityEngine.Random.Range(0, 10);

			UniWeather tempUniWeather;
			if (randomWeather >= 9) {
				tempUniWeather = UniWeather.SnowyWinter;
			} else if (randomWeather >= 8) {
				tempUniWeather = UniWeather.RainySummer;
			} else if (randomWeather >= 6) {
				tempUniWeather = UniWeather.WindyAutumn;
			} else {
				tempUniWeather = UniWeather.ClearSpring;
			}
			SetupRandomWeather (tempUniWeather);
			// Start times up to 0.28 or past 0.72 count as night, so the 13:00 start (0.54) gives
			// Day and the 01:00 start (0.04) gives Night.
			if (weatherSystem.startTime <= 0.28f || weatherSystem.startTime > 0.72f) {
				period = Period.Night;
			} else {
				period = Period.Day;
			}
			// Weather audio follows the effects volume; each named sound is only adjusted if it
			// exists and has an audio source.
			weatherSystem.audio.volume = audioManager.sfxVolume;

			Transform weatherSounds = weatherSystem.transform.root.FindChild ("WeatherSounds");
			if (weatherSounds == null) {
				Debug.LogWarning ("no weather sound!");
				return;
			}
			Transform rainSound = weatherSounds.FindChild ("RainSound");
			if (rainSound != null && rainSound.audio != null)
				rainSound.audio.volume = audioManager.sfxVolume;
			Transform windRainSound = weatherSounds.FindChild ("WindRainSound");
			if (windRainSound != null && windRainSound.audio != null)
				windRainSound.audio.volume = audioManager.sfxVolume;
			Transform windSnowSound = weatherSounds.FindChild ("WindSnowSound");
			if (windSnowSound != null && windSnowSound.audio != null)
				windSnowSound.audio.volume = audioManager.sfxVolume;

		}

		/// <summary>
		/// Pulls the current condition from a remote weather feed and applies its temperature and
		/// code, caching both in PlayerPrefs as a fallback for later runs.
		/// </summary>
		public void LoadWeatherConfig () {
			if (weatherMode != 0)
				return;
			string rssUrl = "http://weather.yahooapis.com/forecastrss?w=638242";
			XmlDocument xDoc = new XmlDocument ();
			xDoc.XmlResolver = null;
			try {
				xDoc.Load (rssUrl);
				XmlNamespaceManager xnm = new XmlNamespaceManager (xDoc.NameTable);
				xnm.AddNamespace ("yweather", "http://xml.weather.yahoo.com/ns/rss/1.0");
				XmlNodeList nodeList = xDoc.SelectNodes ("/rss/channel/item/yweather:condition", xnm);
				Debug.Log ("rssNodes length: " + nodeList.Count);
				// With no condition nodes, the cached temperature and code are used (60 and 3200
				// if never cached) and the loop below does nothing.
				if (nodeList.Count == 0) {
					int temp = PlayerPrefs.GetInt ("Temperature", 60);
					int code = PlayerPrefs.GetInt ("WeatherCode", 3200);
					weatherSystem.temperature = temp;
					SetupSyncWeather (code);
					Debug.Log ("weather information not found!Please check your url!");

				}
				// Each node overwrites the cached values, so with several nodes the last one wins.
				foreach (XmlNode item in nodeList) {
					Debug.Log ("Weather text: " + item.Attributes ["text"].InnerText);
					Debug.Log ("Weather code: " + item.Attributes ["code"].InnerText + "|" + item.Attributes ["code"].Value);
					Debug.Log ("Weather temp: " + item.Attributes ["temp"].InnerText + "|" + item.Attributes ["temp"].Value);
					Debug.Log ("Weather date: " + item.Attributes ["date"].InnerText);

					PlayerPrefs.SetInt ("Temperature", int.Parse (item.Attributes ["temp"].Value));
					PlayerPrefs.SetInt ("WeatherCode", int.Parse (item.Attributes ["code"].Value));
					weatherSystem.temperature = int.Parse (item.Attributes ["temp"].Value);
					SetupSyncWeather (int.Parse (item.Attributes ["code"].Value));
				}
			} catch (System.Net.WebException webex) {
				//load default
				int temp = PlayerPrefs.GetInt ("Temperature", 60);
				int code = PlayerPrefs.GetInt ("WeatherCode", 3200);
				weatherSystem.temperature = temp;
				SetupSyncWeather (code);


				Debug.Log ("weather information not found!Please check your network!");
				Debug.Log (webex.Message);
			}
		}
		/// <summary>
		/// Each season-like preset sets month, day, forecaster and both cloud speeds; only
		/// WindyAutumn raises cloud speeds, to 50.
		/// </summary>
		public void SetupRandomWeather (UniWeather _weatherType) {

			switch (_weatherType) {
				case UniWeather.ClearSpring:
					weatherSystem.monthCounter = 8;
					weatherSystem.dayCounter = 15;
					weatherSystem.weatherForecaster = 8;
					weatherSystem.cloudSpeed = 10;
					weatherSystem.heavyCloudSpeed = 10;
					break;
				case UniWeather.RainySummer:
					weatherSystem.monthCounter = 6;
					weatherSystem.dayCounter = 15;
					weatherSystem.weatherForecaster = 3;
					weatherSystem.cloudSpeed = 10;
					weatherSystem.heavyCloudSpeed = 10;
					break;
				case UniWeather.WindyAutumn:
					weatherSystem.monthCounter = 10;
					weatherSystem.dayCounter = 15;
					weatherSystem.weatherForecaster = 9;
					weatherSystem.cloudSpeed = 50;
					weatherSystem.heavyCloudSpeed = 50;
					break;
				case UniWeather.SnowyWinter:
					weatherSystem.monthCounter = 1;
					weatherSystem.dayCounter = 15;
					weatherSystem.weatherForecaster = 3;
					weatherSystem.cloudSpeed = 10;
					weatherSystem.heavyCloudSpeed = 10;
					break;

			}
		}


		//synchronize weather 
		public void SetupSyncWeather (int _weatherNum) {
			Debug.Log ("SetupSyncWeather: " + _weatherNum);
			switch (_weatherNum) {
				case 0:
					//tornado 
					weatherSystem.weatherForecaster = 9;
					weatherSystem.cloudSpeed = 10;
					break;
				case 1:
				case 2:
					//hurricane1~2
					weatherSystem.weatherForecaster = 12;
					weatherSystem.cloudSpeed = 10;
					break;
				case 3:
				case 4:
					//  severe thunderstorms3~4
					weatherSystem.weatherForecaster = 3;
					weatherSystem.cloudSpeed = 10;
					break;
				case 5:
					//  mixed rain and snow
					weatherSystem.weatherForecaster = 2;
					weatherSystem.cloudSpeed = 10;
					break;
				case 6:
				case 7:
					//  mixed rain and sleet6~7
					weatherSystem.weatherForecaster = 3;
					weatherSystem.cloudSpeed = 10;
					break;
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
					//  freezing drizzle8~9or freezing rain10~11 or snow flurries12~14
					weatherSystem.weatherForecaster = 2;
					weatherSystem.cloudSpeed = 10;
					break;
				case 15:
					//  blowing snow15
					weatherSystem.weatherForecaster = 3;
					weatherSystem.cloudSpeed = 10;
					break;
				case 16:
					//  snow16
					weatherSystem.weatherForecaster = 2;
					weatherSystem.cloudSpeed = 10;
					break;
				case 17:
				case 18:
					//hail 17~18
					weatherSystem.weatherForecaster = 12;
					weatherSystem.cloudSpeed = 10;
					break;
				case 19:
				case 20:
				case 21:
				case 22:
					//dust 19~22
					weatherSystem.weatherForecaster = 1;
					weatherSystem.cloudSpeed = 10;
					break;
				case 23:
				case 24:
					//breezy 23~24
					weatherSystem.weatherForecaster = 4;
					// These two codes are the only ones that raise cloud speed, to 100.
					weatherSystem.cloudSpeed = 100;
					break;
				case 25:
					//cold25
					weatherSystem.weatherForecaster = 2;
					weatherSystem.cloudSpeed = 10;
					break;
				case 26:
					///cloudy26
					weatherSystem.weatherForecaster = 9;
					weatherSystem.cloudSpeed = 10;
					break;
				case 27:
				case 28:
					//mostly cloudy27~28
					weatherSystem.weatherForecaster = 11;
					weatherSystem.cloudSpeed = 10;
					break;
				case 29:
				case 30:
					//partly cloudy29~30
					weatherSystem.weatherForecaster = 6;
					weatherSystem.cloudSpeed = 10;
					break;
				case 31:
				case 32:
					//clear night31 or sunny32
					weatherSystem.weatherForecaster = 7;
					weatherSystem.cloudSpeed = 10;
					break;
				case 33:
				case 34:
					//fair(night and day)33~34
					weatherSystem.weatherForecaster = 4;
					weatherSystem.cloudSpeed = 10;
					break;
				case 35:
					//mixed rain and hail35
					weatherSystem.weatherForecaster = 12;
					weatherSystem.cloudSpeed = 10;
					break;
				case 36:
					//hot36
					weatherSystem.weatherForecaster = 7;
					weatherSystem.cloudSpeed = 10;
					break;
				case 37:
				case 38:
				case 39:
					//isolated thunderstorms37
					weatherSystem.weatherForecaster = 3;
					weatherSystem.cloudSpeed = 10;
					break;
				case 40:
					//scattered showers40
					weatherSystem.weatherForecaster = 2;
					weatherSystem.cloudSpeed = 10;
					break;
				case 41:
					//heavy snow41
					weatherSystem.weatherForecaster = 3;
					weatherSystem.cloudSpeed = 10;
					break;
				case 42:
					//scattered snow showers42
					weatherSystem.weatherForecaster = 2;
					weatherSystem.cloudSpeed = 10;
					break;
				case 43:
					//heavy snow43
					weatherSystem.weatherForecaster = 3;
					weatherSystem.cloudSpeed = 10;
					break;
				case 44:
					//partly cloudy44
					weatherSystem.weatherForecaster = 6;
					weatherSystem.cloudSpeed = 10;
					break;
				case 45:
					//thundershowers45
					weatherSystem.weatherForecaster = 3;
					weatherSystem.cloudSpeed = 10;
					break;
				case 46:
					//snow showers46
					weatherSystem.weatherForecaster = 2;
					weatherSystem.cloudSpeed = 10;
					break;
				case 47:
					//isolated thundershowers47
					weatherSystem.weatherForecaster = 3;
					weatherSystem.cloudSpeed = 10;
					break;
				case 3200:
					//not available
					weatherSystem.weatherForecaster = 7;
					weatherSystem.cloudSpeed = 10;
					break;
				// Codes with no case get the same settings as 3200.
				default:
					weatherSystem.weatherForecaster = 7;
					weatherSystem.cloudSpeed = 10;
					break;



			}
		}

		public void AddBuild () {
			// Build must exist before the steps below, which find it by name and parent their
			// objects to it.
			GameObject build = GameObject.Find ("Build") == null ? new GameObject ("Build") : GameObject.Find ("Build");
			AddPermanent ();
			AddLand ();
			AddGates ();
			AddColliders ();
			AddKeepOut ();
			AddSnowTransforms ();
		}
	}
}
