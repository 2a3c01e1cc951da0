/*
 * Draws and runs the level-map screen. It shows one marker per career and instance mission, placed
 * over the 3D airport by projecting each marker's world point to the screen, plus Prev and Next
 * arrows, a spinning ring around the selected marker and a mission box beside it. Init builds the
 * styles and buttons, then starts a staggered drop-in tween for each mission; AddButtons fills
 * ids, images and buttons in the same mission order, so AddMissionBox can find a mission's image
 * by its index in ids. Pressing a marker through OnToggleDown swaps the open mission box, moves
 * the camera and records the id in selected, and the arrows step through ids from that selection.
 * Play moves the camera toward the mission's gate, removes the map and begins the mission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Airport2015;
using Airport2015.Data;
using Airport2015.B2Transitions;
using Mission = Airport2015.Gameplay.Mission;
namespace Airport2015.Gameplay.UI.LevelMap {
	public class Body : B2Base2D {

		public Rect boundRect;
		
		/// <summary>
		/// Mission ids in the order AddButtons creates markers, career missions first and then
		/// instance missions; index i matches images[i] and drives the Prev/Next cycling.
		/// </summary>
		public List<string> ids;
		/// <summary>
		/// One picture per entry in ids, at the same index.
		/// </summary>
		public List<Texture2D> images;
		/// <summary>
		/// Id of the marker whose mission box is open, or string.Empty when none; while empty, the
		/// arrows and the ring are not drawn and arrow clicks do nothing.
		/// </summary>
		public string selected;
		
		/// <summary>
		/// Degrees, lowered by 30 per second in DrawRing so the ring keeps turning; it is never
		/// wrapped back into a range.
		/// </summary>
		public float ringRotation;
		
		/// <summary>
		/// Keyed by mission id for markers and by "Prev" and "Next" for the arrows; DrawButtons
		/// tells them apart by whether the entry is a Mark.
		/// </summary>
		public Dictionary<string, Button> buttons;
		
		private Texture2D backIcon;
		private Rect backRect;
		private Rect leftArrowRect;
		private Rect rightArrowRect;
		private Rect[] mapmarkRects;
		private Rect mapMarkSelectedRect;
		private GUIStyle backStyle;
		private GUIStyle arrowStyle;
		private GUIStyle mapMarkStyle;
		private GUIStyle selectedStyle;
		private GUIStyle contentStyle;
		
		public Font font { get; set; }
		public GUIStyle mbIdStyle { get; set; }
		public GUIStyle mbNameStyle { get; set; }
		public GUIStyle mbCriteriaStyle { get; set; }
		public GUIStyle mbButtonStyle { get; set; }
		public GUIStyle mbBlankStyle { get; set; }
		public List<B2Transform> cameraTransforms;
		public Dictionary<string, MissionBox> missionBoxes;
		// Mission Box Background image
		public Texture2D mbBg;
		public Texture2D mbLockIcon;
		public Texture2D mbMissionBg;
		public Texture2D mbMissionIcon;
		public Texture2D mbMoneyBg;
		public Texture2D mbMoneyIcon;
		public Texture2D mbTrophyBg;
		public Texture2D mbTrophyIcon;
		public Texture2D mbVehicleBg;
		public Texture2D mbVehicleIcon;
		public Texture2D mbStarIcon;
		// Mission Box Task icons
		public List<Texture2D> mbTaskIcons;

		/// <summary>
		/// Keys are a colour name, with an alpha after "|" where one is given; textures holds a 1x1
		/// texture of each colour under the same key.
		/// </summary>
		protected Dictionary<string, Color> colors;
		protected Dictionary<string, Texture2D> textures;

		public World world;

		public Manager manager {
			get { return world.uiManager; }
		}
		
		private static Dictionary<string, int> ur;
		
		public Body(){
		}
		
		
		/// <summary>
		/// Stores the position and rotation with unit scale; cameraTransforms is created in Awake,
		/// so this must not be called before Awake has run.
		/// </summary>
		public void AddCameraTransform(Vector3 position, Vector3 rotation){
			B2Transform t = new B2Transform(position, rotation, Vector3.one);
			cameraTransforms.Add(t);
		}
		
		/// <summary>
		/// Creates every collection the other methods fill, so Awake must run before Init.
		/// </summary>
		public override void Awake () {
			base.Awake();
			
			ids = new List<string>();
			images = new List<Texture2D>();
			cameraTransforms = new List<B2Transform>();
			missionBoxes = new Dictionary<string, MissionBox>();
			buttons = new Dictionary<string, Button>();
			colors = new Dictionary<string, Color>();
			textures = new Dictionary<string, Texture2D>();
		}

		/// <summary>
		/// Init clears the selection, builds styles and then the buttons that WaitAndDrop looks up
		/// by mission id.
		/// </summary>
		public override void Init () {
			boundRect = new Rect(0,100,200,100);
			selected = string.Empty;
			base.Init();
			AddGUIStyles();
			AddButtons();
			
			visible = true;
			active = true;

			// One coroutine per mission waits index * 0.2 s, so markers drop in one after another;
			// the mission at index 3 starts after 0.6 s.
			for (int i = 0, length = world.missionManager.missions.Count; i < length; i ++) {
				StartCoroutine (WaitAndDrop (i));
			}
		}

		IEnumerator WaitAndDrop (int index) {
			yield return new WaitForSeconds(index * 0.2f);
			string key = world.missionManager.missions[index].id;
			// Queues the combined fade-in and drop tween with a 0.5 s delay, and schedules it at
			// the current time plus the button's delay.
			buttons[key].tweens = new List<string> {"FadeIn|Drop"};
			buttons[key].delays = new List<float> {0.5f};
			buttons[key].nextTween = Time.time + buttons[key].delay;
		}
		
		
		/// <summary>
		/// Buttons are drawn first, then the ring over the selected marker, then the mission boxes
		/// on top of both.
		/// </summary>
		public override void OnDraw () {
			DrawButtons();
			DrawRing();
			DrawMissionBoxes();
		}
		
		private void DrawButtons () {
			// Each button sets GUI.enabled, so the caller's value is saved here and restored after
			// the loop.
			bool temp = GUI.enabled;

			int index = 0;
			foreach (Button button in buttons.Values) {
				bool toggleVisible = true;
				bool mbEnabled = true;


				// 이미 팝업이 떠있다면 하단의 미션 박스는 비활성화
				if (world.uiManager.hasPopup) {
					mbEnabled = false;
				}

				// While the tutorial is on one of these steps, every marker and arrow is drawn
				// disabled.
				List<string> tutorialMapIDs = new List<string>{
					"B1",
					"F1",
					"F2",
					"F3",
					"F4",
					"F5",
					"G6",
					"H1",
					"H2",
					"H3",
					"H4"
				};

				// 튜토리얼 미션 지도에서는 미션 박스 비활성화
				if (world.hasTutorial && tutorialMapIDs.Contains(world.tutorialManager.step.id)) {
					mbEnabled = false;
				}

				// For the arrows the label is "Prev" or "Next"; the mission found here is used
				// only in the marker branch.
				Mission.Base mission = world.missionManager.Find(button.label);
				// Non-marker buttons, the arrows, are drawn only while a mission is selected.
				if (button as Mark == null) {
					if (selected == string.Empty) {
						continue;
					}
					GUI.enabled = mbEnabled;
					button.visible = toggleVisible;
					button.OnDraw();
				}
				else {
					// A marker that lies under any open mission box is disabled, so it cannot be
					// pressed through the box.
					foreach (MissionBox box in missionBoxes.Values) {
						if (box.Overlaps(button)) {
							mbEnabled = false;
						}
					}

					Vector3 screenPoint = Camera.main.WorldToScreenPoint((button as Mark).worldPoint);
					// GUI의 Y Position은 기본 Screen의 Y Position과 반대 방향에 존재
					screenPoint.y = Screen.height - screenPoint.y;
					// Keeps each marker at least 100 px inside the screen edges; a gate projected
					// to x = -30 is drawn at x = 100.
					screenPoint.x = Mathf.Clamp(screenPoint.x, 100, Screen.width - 100);
					screenPoint.y = Mathf.Clamp(screenPoint.y, 100, Screen.height - 100);
					button.position = MultipleScreens.Rescale(screenPoint, true);

					GUI.enabled = mbEnabled;

					if (mission.IsAllOperationAvailable()) {
						// 임시 백업
						Color backup = GUI.color;

						// The label rect starts at the marker with a height of 50 and is moved up
						// by half that height, so it is vertically centred on the marker.
						Rect rect = new Rect(button.position.x, button.position.y, 0f, 50f);
						// Rect.width 는 Content (글자) 에 의해 결정되므로, 초기 height 만 지정
						rect.y -= rect.height / 2;
						rect = MultipleScreens.Rescale(rect, false);
						string gateCounter = string.Empty;
						GUI.color = GUI.enabled ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 2f);
						switch (mission.type) {
							case Airport2015.Gameplay.Mission.Type.Career:
								contentStyle.normal.background = textures["SkyBlue|0.6"];
								gateCounter = Airport2015.Data.XML.Manager.Global.localization["LevelMap_GateCounterMoreThan600"];
								break;
							case Airport2015.Gameplay.Mission.Type.Instance:
								contentStyle.normal.background = textures["GrassGreen|0.6"];
								// Instance missions pick a text by counter: above 600 the same
								// text as career missions; above 300 up to 600, and above 0 up to
								// 300, a prefix plus mm:ss, so 450 gives the prefix plus "07:30";
								// 0 or less gives the zero text.
								if (mission.counter > 600) {
									gateCounter = Airport2015.Data.XML.Manager.Global.localization["LevelMap_GateCounterMoreThan600"];
								}
								else if (mission.counter > 300) {
									gateCounter = Airport2015.Data.XML.Manager.Global.localization["LevelMap_GateCounter300to600"] + ToMMSS(mission.counter);
								}
								else if (mission.counter > 0) {
									gateCounter = Airport2015.Data.XML.Manager.Global.localization["LevelMap_GateCounter0to300"] + ToMMSS(mission.counter);
								}
								else {
									gateCounter = Airport2015.Data.XML.Manager.Global.localization["LevelMap_GateCounterZero"];
								}
								break;
						}
						// The font is 80% of the rescaled label height, and the width is measured
						// from the text, so the coloured background fits the text; an empty text
						// gives a zero-width label.
						contentStyle.fontSize = Mathf.FloorToInt(rect.height * 0.8f);
						rect.width = gateCounter == string.Empty ? 0f : contentStyle.CalcSize(new GUIContent(gateCounter)).x;
								
						GUI.Label(rect, gateCounter, contentStyle);
						GUI.color = backup;
					}
					
					button.visible = toggleVisible;
					button.OnDraw();
				}
			}
			
			GUI.enabled = temp;
		}
		
		private void DrawRing () {
			if (selected == string.Empty) {
				return;
			}
			
			// Builds the ring rect from the selected button's size, centred on that button's x and
			// y.
			Rect rect = new Rect(buttons[selected].x, buttons[selected].y, buttons[selected].width, buttons[selected].height);
			rect.x -= buttons[selected].width / 2f;
			rect.y -= buttons[selected].height / 2f;
			
			Matrix4x4 backup = GUI.matrix;
			
			ringRotation -= Time.deltaTime * 30;

			rect = MultipleScreens.Rescale(rect, false);
			// The rotation changes GUI.matrix, which is restored right after the box is drawn so
			// later GUI calls are not rotated.
			GUIUtility.RotateAroundPivot(ringRotation, new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2));
			GUI.Box(rect, string.Empty, selectedStyle);
			GUI.matrix = backup;
		}
		
		private void DrawMissionBoxes () {
			foreach (MissionBox box in missionBoxes.Values) {
				// Each box is placed 50 units right of its marker, then clamped 100 units inside
				// the layout; y allows for half the box height because boxes use a left-centre
				// pivot.
				Vector2 position = buttons[box.id].position;
				position.x += 50;
				position.x = Mathf.Clamp(position.x, 100f, MultipleScreens.width - box.width - 100f);
				position.y = Mathf.Clamp(position.y, box.height / 2f + 100f, MultipleScreens.height - box.height / 2f - 100f);
				box.position = position;
				box.OnDraw();
			}
		}
		
		/// <summary>
		/// Mission boxes and the CameraPosition transition update whenever the map is visible;
		/// buttons update only when it is also active.
		/// </summary>
		public override void OnFixedUpdate () {
			if (!isVisible) {
				return;
			}
			
			base.OnFixedUpdate();

			foreach (MissionBox box in missionBoxes.Values) {
				box.OnFixedUpdate();
			}

			if (B2Transitions.Manager.Find("CameraPosition") != null) {
				Debug.Log(B2Transitions.Manager.Find("CameraPosition").vector3Value);
				// While a transition named CameraPosition exists, it sets the main camera's
				// position on every fixed step.
				Camera.main.transform.position = B2Transitions.Manager.Find("CameraPosition").vector3Value;
			}
			
			if (!isActive) {
				return;
			}
			
			foreach (Button button in buttons.Values) {
				button.OnFixedUpdate();
			}
		}
		
		public override void OnUpdate () {
			// Follows the same visible and active gating as OnFixedUpdate.
			if (!isVisible) {
				return;
			}
			
			base.OnUpdate();
			
			foreach (MissionBox box in missionBoxes.Values) {
				box.OnUpdate();
			}

			if (!isActive) {
				return;
			}
			foreach (Button button in buttons.Values) {
				button.OnUpdate();
			}
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so this must run once per instance; Init is
		/// its only caller here.
		/// </summary>
		private void AddGUIStyles () {
			colors.Add("GrassGreen|0.6", new Color(0.4f, 0.6f, 0.0f, 0.6f));
			colors.Add("SkyBlue|0.6", new Color(0.0f, 0.6f, 0.8f, 0.6f));
			colors.Add("White", Color.white);

			foreach (KeyValuePair<string, Color> pair in colors) {
				// Each colour becomes a 1x1 texture under the same key, for use as a flat label
				// background.
				Texture2D texture = new Texture2D(1, 1);
				texture.SetPixel(0, 0, pair.Value);
				texture.Apply();
				textures.Add(pair.Key, texture);
			}

			mapMarkStyle = new GUIStyle();
			mapMarkStyle.alignment = TextAnchor.MiddleCenter;
			mapMarkStyle.normal.background = Resources.Load("UI/mission") as Texture2D;
			mapMarkStyle.active.background = Resources.Load("UI/mission") as Texture2D;
			
			selectedStyle = new GUIStyle();
			selectedStyle.alignment = TextAnchor.MiddleCenter;
			selectedStyle.normal.background = Resources.Load("UI/LevelMap/levelmap_icon_select") as Texture2D;

			contentStyle = new GUIStyle();
			contentStyle.alignment = TextAnchor.MiddleLeft;
			contentStyle.normal.textColor = colors["White"];
			contentStyle.wordWrap = false;
			contentStyle.font = Resources.Load("Font/Font_officina") as Font;
			contentStyle.fontStyle = FontStyle.Bold;
			contentStyle.fontSize = 40;
			// Padding is rescaled from 50 units on each side, and the left side gets an extra 40
			// so the text clears the icon area.
			int sides = Mathf.FloorToInt(MultipleScreens.Rescale(50f, false));
			int gapBetweenIconAndGateCounter = Mathf.FloorToInt(MultipleScreens.Rescale(40f, false));
			contentStyle.padding = new RectOffset(sides + gapBetweenIconAndGateCounter, sides, sides, sides);
		}

		public void PrevMission () {
			Debug.Log("Prev Mission");
		}

		public void NextMission () {
			Debug.Log("Next Mission");
		}

		/// <summary>
		/// Adds a box for every career and instance mission; a box already open for one of them
		/// makes Dictionary.Add throw.
		/// </summary>
		public void AddMissionBoxes () {
			List<Mission.Base> missions = new List<Mission.Base>();
			
			missions.AddRange(world.missionManager.FindAll(Mission.Type.Career));
			missions.AddRange(world.missionManager.FindAll(Mission.Type.Instance));
			
			for (int i = 0, length = missions.Count; i < length; i ++) {
				AddMissionBox(missions[i]);
			}
		}
		
		public void AddMissionBox (Mission.Base _mission) {
			// ids and images are filled together in AddButtons, so this index picks the mission's
			// picture; a mission with no marker gives -1, and images[-1] throws.
			int index = ids.IndexOf(_mission.id);
			
			GameObject go = new GameObject();
			go.name = "MissionBox[" + _mission.id + "] (" + go.GetHashCode() + ")";
			go.transform.parent = transform;

			MissionBox box = go.AddComponent<MissionBox>();
			box.world = world;
			box.parent = this;
			box.mission = _mission;
			box.size = new Vector2(0, 5f);
			box.position = buttons[_mission.id].position;
			box.pivot = SpriteAlignment.LeftCenter;
			box.image = images[index];
			box.Init();
			
			missionBoxes.Add(_mission.id, box);
		}

		/// <summary>
		/// A null mission only logs a warning; an id with no open box throws KeyNotFoundException.
		/// </summary>
		public void RemoveMissionBox (Mission.Base mission) {

			if (mission == null) {
				Debug.LogWarning("Null Reference. (Mission.Base)");
				return;
			}

			RemoveMissionBox(missionBoxes[mission.id]);
		}

		public void RemoveMissionBox (MissionBox missionBox) {
			
			GameObject go = missionBox.gameObject;
			// Unity's Destroy takes effect at the end of the frame, so missionBox.id can still be
			// read for the Remove that follows.
			Destroy(missionBox);
			missionBoxes.Remove(missionBox.id);
			Destroy(go);
		}

		public void AddButtons () {
			List<Mission.Base> missions = new List<Mission.Base>();
			missions.AddRange(world.missionManager.FindAll(Mission.Type.Career));
			missions.AddRange(world.missionManager.FindAll(Mission.Type.Instance));

			GUIStyle style;
			int spotIndex = 0;
			foreach (Mission.Base mission in missions) {
				ids.Add(mission.id);

				string imagePath = "UI/MissionBox/Images/";
				switch (mission.type) {
					case Mission.Type.Career:
						// Uses the four characters after the first space in the id, so an id like
						// "R 0012" loads routine_0012; with no space, IndexOf gives -1 and the
						// text is taken from the start.
						imagePath += "routine_" + mission.id.Substring(mission.id.IndexOf(" ")+1, 4);
						break;
					case Mission.Type.Instance:
						// Integer Random.Range excludes its upper bound, so this picks random_0001
						// through random_0009.
						imagePath += "random_" + UnityEngine.Random.Range(1, 10).ToString("0000");
						break;
				}
				
				// Falls back to routine_0000 when no texture exists at the chosen path.
				Texture2D image = Resources.Load (imagePath) as Texture2D == null ? Resources.Load ("UI/MissionBox/Images/routine_0000") as Texture2D : Resources.Load (imagePath) as Texture2D;
				images.Add(image);
		
				style = new GUIStyle();
				switch (mission.type) {
					case Mission.Type.Career:
						style.normal.background = Resources.Load ("UI/LevelMap/levelmap_careermission") as Texture2D;
						style.active.background = Resources.Load ("UI/LevelMap/levelmap_careermission") as Texture2D;
						break;
					case Mission.Type.Instance:
						style.normal.background = Resources.Load ("UI/LevelMap/levelmap_breakingmission") as Texture2D;
						style.active.background = Resources.Load ("UI/LevelMap/levelmap_breakingmission") as Texture2D;
						break;
				}

				// Markers start at the screen centre; DrawButtons moves each one every frame from
				// its worldPoint.
				Rect rect = new Rect(MultipleScreens.center.x, MultipleScreens.center.y, 160, 160);
				AddMark(mission, rect, style, SpriteAlignment.Center);

				Mark mark = buttons[mission.id] as Mark;
				Mission.Operation operation = mission.FindOperation(Mission.Operation.Location.Terminal);
				// Missions without a Terminal operation take fixed spots in the order they are
				// met; the sixth such mission and later ones reuse the first spot.
				if (operation == null) {
					switch (spotIndex) {
					case 0:
						mark.worldPoint = new Vector3(290f, 1f, 140f);
						break;
					case 1:
						mark.worldPoint = new Vector3(290f, 1f, 230f);
						break;
					case 2:
						mark.worldPoint = new Vector3(186f, 1f, 120f);
						break;
					case 3:
						mark.worldPoint = new Vector3(290f, 1f, 280f);
						break;
					case 4:
						mark.worldPoint = new Vector3(126f, 1f, 120f);
						break;
					default:
						mark.worldPoint = new Vector3(290f, 1f, 140f);
						break;
					}
					spotIndex++;
				}
				else {
					mark.worldPoint = operation.gate.position;
				}
			}

			// Arrow
			style = new GUIStyle();
			style.normal.background = Resources.Load ("UI/LevelMap/levelmap_arrow_n") as Texture2D;
			style.active.background = Resources.Load ("UI/LevelMap/levelmap_arrow_h") as Texture2D;

			// The arrows sit 100 units in from the left and right edges at mid height; Next is
			// rotated 180 degrees, so both arrows share one texture pair.
			Rect arrowRect = new Rect(100, MultipleScreens.height * 0.5f, 75, 240);
			AddButton("Prev", arrowRect, 0f, new GUIContent(string.Empty), style, SpriteAlignment.Center);
			arrowRect = new Rect(MultipleScreens.width - 100, MultipleScreens.height * 0.5f, 75, 240);
			AddButton("Next", arrowRect, 180f, new GUIContent(string.Empty), style, SpriteAlignment.Center);
		}
		
		protected virtual void AddMark (Mission.Base _mission, Rect _rect, GUIStyle _style, SpriteAlignment _pivot) {
			GameObject go = new GameObject();
			go.name = "Toggle[" + _mission.id + "]";
			go.transform.parent = transform;

			Mark mark = go.AddComponent<Mark>();
			mark.world = world;
			mark.parent = this;
			mark.label = _mission.id;
			mark.mission = _mission;
			mark.position = new Vector2(_rect.x, _rect.y);
			mark.size = new Vector2(_rect.width, _rect.height);
			mark.rotation = 0f;
			mark.content = new GUIContent();
			// Each marker gets its own copy of the style, while AddButton keeps the passed object,
			// so the two arrows share one GUIStyle.
			mark.style = _style == null ? new GUIStyle() : new GUIStyle(_style);
			mark.pivot = _pivot;
			mark.dropShadow = false;
			mark.callback = string.Empty;
			mark.callbackObj = gameObject;
			mark.Init();
			
			buttons.Add(_mission.id, mark as Button);
		}
		
		public void AddButton (string label, Rect rect, float rotation, GUIContent content, GUIStyle style = null, SpriteAlignment pivot = SpriteAlignment.TopLeft, bool dropShadow = false) {
			GameObject go = new GameObject();
			go.name = "Button[" + label + "]";
			go.transform.parent = transform;

			Button button = go.AddComponent<Button>();
			button.world = world;
			button.parent = this;
			button.label = label;
			button.position = new Vector2(rect.x, rect.y);
			button.size = new Vector2(rect.width, rect.height);
			button.rotation = rotation;
			button.content = content;
			button.style = style == null ? new GUIStyle() : style;
			button.pivot = pivot;
			button.dropShadow = dropShadow;
			button.callback = "OnButtonClick";
			button.callbackObj = gameObject;
			button.Init();
			buttons.Add(label, button);
		}
		
		public void GoToGate (int _index) {
		}

		public void ResetBoxesPosition () {
		}
		
		/// <summary>
		/// Collapsing the yaw, pitch and distance ranges to single values pins the camera to one
		/// angle; a platform other than PC or Mobile keeps position and rotation at zero.
		/// </summary>
		public void ResetCameraTransform() {
			Vector3 position = Vector3.zero;
			Vector3 rotation = Vector3.zero;

			switch (world.platform) {
			case Platform.PC:
				position = new Vector3(135f, 0f, 183f);
				rotation = new Vector3(0f, 0f, 0f);

				RenderSettings.fog = false;
				RenderSettings.fogMode = FogMode.Linear;
				break;
			case Platform.Mobile:
				position = new Vector3(190f, 0f, 150f);
				rotation = new Vector3(0f, 0f, 0f);

				RenderSettings.fog = false;
				RenderSettings.fogMode = FogMode.Linear;
				break;
			}
			
			Camera.main.farClipPlane = 500;
			
			world.b2Camera.mode = Gameplay.Capture.B2Camera.Mode.Fixed;
			world.b2Camera.yawRange = new B2Range(-40f, -40f);
			world.b2Camera.yaw = -40f;
			world.b2Camera.pitchRange = new B2Range(85f, 85f);
			world.b2Camera.pitch = 85f;
			world.b2Camera.distanceRange = world.platform == Platform.PC ? new B2Range(150f, 150f) : new B2Range(150f, 150f);
			world.b2Camera.distance = 150f;
			world.b2Camera.Focus(position, rotation, true);
		}
		
		public void Play (string _id) {
			Vector3 position, rotation;
			
			Mission.Base mission = world.missionManager.Find(_id);
			// Without a Terminal operation the camera goes to a fixed point; otherwise it goes to
			// an offset from the gate, tilted 20 degrees on x and y.
			Mission.Operation operation = mission.FindOperation(Mission.Operation.Location.Terminal);
			if (operation == null) {
				position = new Vector3(311.00f, 30f, 40f);
				rotation = new Vector3(50f, 0f, 0f);
			}
			else {
				position = operation.gate.position + new Vector3(-5f, 7.5f, -15f);
				rotation = operation.gate.rotation + new Vector3(20f, 20f, 0f);
			}
			
			world.uiManager.minimap.Focus(position);
			world.b2Camera.Focus((GameObject)null, true, true);
			// The move runs for 5 s and the rotation for 4 s with quartic ease-in, so the camera
			// stops turning before it stops moving.
			iTween.MoveTo(Camera.main.gameObject, position, 5f);
			iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", rotation, "time", 4f, "easetype", iTween.EaseType.easeInQuart));

			// Before Beginning Mission
			manager.RemoveLevelMap();
			world.phase = World.Phase.Mission;
			
			// Function for Beginning Mission
			Debug.Log("Play (Mission ID): " + _id);
			string platform = world.platform == Platform.Mobile ? "iOS" : "PC";
			world.BeginMission(_id);
		}
		
		/// <summary>
		/// Uses the same pinned camera as ResetCameraTransform, then clamps the target to x 50–150
		/// and z 0–200; a marker at (290, 1, 140) is focused at (150, 1, 140).
		/// </summary>
		public void Focus (Mission.Base mission) {
			Mark mark = buttons[mission.id] as Mark;

			world.b2Camera.mode = Gameplay.Capture.B2Camera.Mode.Fixed;
			world.b2Camera.yawRange = new B2Range(-40f, -40f);
			world.b2Camera.yaw = -40f;
			world.b2Camera.pitchRange = new B2Range(85f, 85f);
			world.b2Camera.pitch = 85f;
			world.b2Camera.distanceRange = world.platform == Platform.PC ? new B2Range(150f, 150f) : new B2Range(150f, 150f);
			world.b2Camera.distance = world.platform == Platform.PC ? 150f : 150f;

			float x_min = 50f;
			float x_max = 150f;
			float z_min = 0f;
			float z_max = 200f;

			Vector3 newPosition = mark.worldPoint;
			newPosition.x = Mathf.Clamp(newPosition.x, x_min, x_max);
			newPosition.z = Mathf.Clamp(newPosition.z, z_min, z_max);

			world.b2Camera.Focus(newPosition, Vector3.zero, true);
		}


		/// <summary>
		/// 125.7 s gives "02:05"; minutes are capped at 99, so 7000 s (116 min 40 s) gives "99:40".
		/// </summary>
		private string ToMMSS(float time) {
			int minutes = Mathf.FloorToInt(time / 60);
			int seconds = Mathf.FloorToInt(time % 60);

			if (minutes > 99) minutes = 99;

			return minutes.ToString("00") + ":" + seconds.ToString("00"); 
		}

		/// <summary>
		/// Pressing the selected marker again does nothing; otherwise the old box is removed, every
		/// other button is released, and the new box is added and focused before selected is
		/// updated.
		/// </summary>
		protected virtual void OnToggleDown (string label) {
			// 이미 선택된 버튼을 누른다면
			if (selected == label) {
				return;
			}

			// 다른 버튼이 선택되어 있는 상태라면 해당 버튼의   MissionBox 를 제거
			if (selected != string.Empty && missionBoxes.ContainsKey(selected)) {
				RemoveMissionBox(missionBoxes[selected]);
			}

			// 클릭된 버튼의  MissionBox 가 이미 존재한다면
			if (missionBoxes.ContainsKey(label)) {
				buttons[label].status = Button.Status.Up;
				return;
			}
			
			foreach (Button button in buttons.Values) {
				if (button.label == label) {
					continue;
				}
				
				button.status = Button.Status.Up;
			}

			// Mission
			Mission.Base mission = world.missionManager.Find(label);
			AddMissionBox(mission);
			Focus(mission);

			selected = label;

			// Both marker tutorial steps are completed whichever kind of mission was picked.
			world.tutorialManager.Complete(Gameplay.Tutorial.Step.Type.LevelMap_CarrerMissionMarker);
			world.tutorialManager.Complete(Gameplay.Tutorial.Step.Type.LevelMap_RandomMissionMarker);
		}
		
		/// <summary>
		/// The box is removed with Eliminate instead of being destroyed at once, and the selection
		/// is cleared in every case.
		/// </summary>
		protected virtual void OnToggleUp (string label) {
			if (selected != string.Empty && missionBoxes.ContainsKey(selected)) {
				missionBoxes[selected].Eliminate();
			}

			selected = string.Empty;
		}
		
		/// <summary>
		/// Both directions wrap around; with 5 ids, Next from index 4 goes to 0 and Prev from 0
		/// goes to 4. Any other label re-presses the current id, which OnToggleDown ignores.
		/// </summary>
		public virtual void OnButtonClick (string label) {
			if (selected == string.Empty) {
				return;
			}
			
			int index = ids.IndexOf(selected);
			switch (label) {
			case "Prev":
				index = index - 1 < 0 ? ids.Count - 1 : index - 1;
				break;
			case "Next":
				index = index + 1 > ids.Count - 1 ? 0 : index + 1;
				break;
			}
			
			OnToggleDown(ids[index]);
		}
	}
}
