/*
 * Shows a full-screen loading overlay drawn with immediate-mode GUI: a grey-tinted background
 * texture and the text "Loading..." split into one rect per character. Init lays out the
 * characters and starts the cycle, FixedUpdate moves the highlight to the next character every 0.2
 * s and makes each newly highlighted character hop through Flap, and OnGUI draws the current
 * rects. Eight seconds after Init, or on Hide, the component and its GameObject are destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015 {
	public class B2LoadingBox : B2Base2D {
		public B2LoadingBox g_LoadingBox;
		
		public int index;
		public string loadingLabel;
		public float nextIndex;
		public Vector2 textSize;
		public float interval;
		public float nextTerminate;
		public Texture2D bg;
		
		private Rect bgRect;
		private List<Rect> loadingLabelRects;
		private List<float> loadingLabelTimes;
		private GUIStyle labelStyle;
		
		/// <summary>
		/// On first access this creates a GameObject named LoadingBox with a new component and
		/// returns that component from then on; the cache is this instance's g_LoadingBox field.
		/// </summary>
		public B2LoadingBox Global {
			get {
				if (g_LoadingBox == null) {
					GameObject _go = new GameObject("LoadingBox");
					g_LoadingBox = _go.AddComponent<B2LoadingBox>();
				}
				return g_LoadingBox;
			}
		}
		
		public override void Awake () {
			loadingLabelRects = new List<Rect>();
			loadingLabelTimes = new List<float>();
		}
		public override void Init () {
			index = -1;
			loadingLabel = "LOADING...";
			nextIndex = Time.time + 0.1f;
			textSize = new Vector2(30.0f, 50.0f);
			interval = 50.0f;
			nextTerminate = Time.time + 8.0f;
			visible = true;
			
			AddGUIStyle();
			AddBg();
			AddLoadingLabels();
			
			// Highlights character 0 straight away and starts its hop, so the layout must already
			// exist when this runs.
			NextIndex();
		}
		public void Show () {
			Init();
		}
		public void Hide () {
			Terminate();
		}
		public void OnGUI () {
			if (!visible) { return; }
			
			// left, top, right and bottom come from B2Base2D; the rescaled rect becomes the GUI
			// group, and the rects drawn inside it are relative to its corner.
			Rect _rect = Rect.MinMaxRect(left, top, right, bottom);
			_rect = MultipleScreens.Rescale(_rect);

			GUI.BeginGroup(_rect);
			GUI.color = new Color (0.5f, 0.5f, 0.5f, 2.0f);
			GUI.enabled = true;
			DrawBg();
			GUI.color = new Color (1.0f, 1.0f, 1.0f, 2.0f);
			GUI.enabled = true;
			DrawLoadingLabels();
			GUI.EndGroup();
		}
		private void DrawBg () {
			if (bgRect.width * bgRect.height == 0) { return; }
			Rect _rect = MultipleScreens.Rescale(bgRect);
			// Background
			GUI.DrawTexture(_rect, bg);
		}
		private void DrawLoadingLabels () {
			for (int _i = 0; _i < loadingLabelRects.Count; _i ++) {
				// Rect i draws character i of loadingLabel, so the string must be at least as long
				// as the list; the highlighted index is drawn opaque and the rest at half alpha.
				if (loadingLabelRects[_i].width * loadingLabelRects[_i].height == 0) { continue; }
				Rect _rect = MultipleScreens.Rescale(loadingLabelRects[_i]);
				// Text
				labelStyle.normal.textColor = _i == index ? new Color (1.0f, 1.0f, 1.0f, 1.0f) : new Color (1.0f, 1.0f, 1.0f, 0.5f);
				labelStyle.fontSize = Mathf.FloorToInt(_rect.height * 0.8f);
				GUI.Label(_rect, loadingLabel[_i].ToString(), labelStyle);
			}
		}
		public void FixedUpdate () {
			if (!visible) { return; }
			
			Flap();
			
			if (Time.time >= nextIndex) {
				NextIndex();
			}
			if (Time.time >= nextTerminate) {
				Terminate();
			}
		}
		public void Flap () {
			// A value of -1 marks a resting character, and any other value is the hop phase in
			// radians. The phase grows by 2π per second of fixed time, so a hop lasts half a
			// second and lifts the rect by up to 10 units at π/2; once it would reach π the value
			// returns to -1 and the rect is put back at the vertical centre.
			for (int _i = 0; _i < loadingLabelTimes.Count; _i ++) {
				if (loadingLabelTimes[_i] == -1) {continue;}
				
				Vector2 _position = new Vector2(loadingLabelRects[_i].x, height / 2.0f - loadingLabelRects[_i].height / 2.0f);
				float _time = loadingLabelTimes[_i] + Time.fixedDeltaTime * Mathf.PI * 2;
				
				if (_time < Mathf.PI) {
					loadingLabelTimes[_i] = _time;
					_position.y -= Mathf.Sin(loadingLabelTimes[_i]) * 10;
				} else {
					loadingLabelTimes[_i] = -1;
				}
				
				loadingLabelRects[_i] = new Rect(_position.x, _position.y, loadingLabelRects[_i].width, loadingLabelRects[_i].height);
			}
		}
		public void AddGUIStyle () {
			labelStyle = new GUIStyle();
			labelStyle.alignment = TextAnchor.MiddleCenter;
			labelStyle.fontSize = 0;
			labelStyle.normal.textColor = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}
		
		public void AddBg () {
			bg = (Texture2D)Resources.Load("GUI/LoadingBox/loading");
			bgRect = new Rect(0.0f, 0.0f, MultipleScreens.width, MultipleScreens.height);
		}
		
		public void AddLoadingLabels () {
			loadingLabel = "Loading...";
			loadingLabelRects.Clear();
			loadingLabelTimes.Clear();
			// With 10 characters, 30-unit glyphs and 50-unit gaps the row is 10·30 + 9·50 = 750
			// wide, so character 0 starts at width/2 − 375 and each later one sits 80 further
			// right.
			float _totalWidth = textSize.x * loadingLabel.Length + interval * (loadingLabel.Length - 1);
			for (int _i = 0; _i < loadingLabel.Length; _i ++) {
				Rect _rect = new Rect(0.0f, 0.0f, textSize.x, textSize.y);
				_rect.x = (width / 2.0f) - (_totalWidth / 2.0f);
				_rect.x += (_i * (textSize.x + interval));
				_rect.y = (height / 2.0f) - (_rect.height / 2.0f);
				loadingLabelRects.Add(_rect);
				loadingLabelTimes.Add(-1);
			}
		}
		
		public void NextIndex () {
			nextIndex = Time.time + 0.2f;
			// Wraps from the last character back to 0, so with 10 rects the index runs 0…9 and
			// repeats; at least one rect must exist for the write below.
			index = (index < loadingLabelRects.Count - 1) ? index + 1 : 0;
			loadingLabelTimes[index] = 0.0f;
		}
		
		public void Terminate () {
			UnityEngine.Object.Destroy(this);
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
