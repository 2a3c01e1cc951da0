/*
 * Shows a mission countdown popup that flies in from the right and asks the player to reach a gate
 * within 60 seconds of World.time. It flies out again after the outcome. The first tween waits
 * indefinitely until Late or Accept ends it by calling NextTween; Late is called by CountDown when
 * the time runs out. After that, Idle lasts 2 seconds and the fly-out 1 second. Both Late and
 * Accept set nextTimesUp to -1, which stops the countdown and freezes the tooltip text.
 */
using UnityEngine;

namespace Airport2015.Gameplay.UI {
	public class InterruptBox : PopupBox {		
		public float nextTimesUp;
		public float nextFadeOut;
		
		public float remainingTime {
			get {
				// Clamped at 0, so the shown time never goes negative.
				return Mathf.Max(0f, this.nextTimesUp - World.time);
			}
		}
		
		public override void Awake() {
			base.Awake();
		}

		public override void Init() {
			this.inputPhase = InputPhase.Up;
			
			this.tweens = new System.Collections.Generic.List<string>(){ "FadeIn|FlyIn", "Idle", "FadeOut|FlyOut" };
			// float.MaxValue holds the first tween until Late or Accept moves it on.
			this.delays = new System.Collections.Generic.List<float>(){ float.MaxValue, 2f, 1f };
			
			this.nextTween = Time.time + this.delay;
			this.nextTerminate = float.MaxValue;
			
			this.alpha = 0;
			this.nextTimesUp = World.time + 60;
			
			AddGUIStyles();
			AddBg();
			AddText();
			
			this.visible = true;
		}
		
		public override void OnDraw() {
			if(!this.isVisible) return;
			
			Rect rect = new Rect(this.x + this.offset.x, this.y + this.offset.y, this.width, this.height);
			rect = MultipleScreens.Rescale(rect);
			GUI.BeginGroup(rect);
				GUI.enabled = this.onTop;
				GUI.color = GUI.enabled ? new Color(1f, 1f, 1f, this.alpha) : new Color(0.5f, 0.5f, 0.5f, 2f);
				
				DrawBg();
				DrawText();
			GUI.EndGroup();
		}
		
		protected override void DrawBg() {
			var rect = new Rect(0, 0, width, height);	
			rect = MultipleScreens.Rescale(rect);
			GUI.Box(rect, string.Empty, this.bgStyle);
		}
		
		protected override void DrawText() {
			if(textRect.width * textRect.height == 0) return;
			
			// While counting, the tooltip shows the remaining time as mm:ss; after Late or Accept
			// it keeps the text they set.
			this.content.tooltip = nextTimesUp == -1 ? this.content.tooltip : ToMMSS(remainingTime);
			var s = content.text + " \n" + content.tooltip;
			
			var rect = new Rect(textRect);
			rect = MultipleScreens.Rescale(rect);
			this.labelStyle.normal.textColor = Color.white;
			this.labelStyle.alignment = TextAnchor.MiddleLeft;
			this.labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(s), this.labelStyle);
			
			GUI.Label(rect, s, this.labelStyle);
		}
		
		public override void OnFixedUpdate() {
			base.OnFixedUpdate();
			
			CountDown();
		}
		
		protected override void Tweening() {
			switch(this.tween) {
				case "FadeIn|FlyIn":
					// Fades in while flying to the right edge at the vertical centre; fade-out
					// flies to a point just past the right edge.
					Fly(new Vector2(MultipleScreens.width - width, MultipleScreens.center.y));					
					alpha += 1f * Time.fixedDeltaTime;
					break;
				case "FadeOut|FlyOut":
					Fly(new Vector2(MultipleScreens.width, MultipleScreens.center.y));					
					alpha -= 1f * Time.fixedDeltaTime;
					break;
			}
			
			if(World.time < this.nextTween) return;
			
			NextTween();
		}
		
		protected virtual void CountDown() {
			// -1 marks a finished countdown, so Late runs only once.
			if(this.nextTimesUp == -1) return;
			if(World.time < this.nextTimesUp) return;
			
			Late();
		}
		
		public void Late() {
			this.nextTimesUp = -1f;
			this.content.text = "Mission abandoned";
			this.content.tooltip = "Continue current mission";
			// Abandons the current mission through world, then moves on to the Idle tween.
			this.world.AbandonMission(this.world.mission.id);
			
			NextTween();
		}
		
		public void Accept() {
			this.nextTimesUp = -1f;
			this.content.text = "Mission accepted";
			this.content.tooltip = string.Empty;
			
			NextTween();
		}
		
		public override void OnUpdate() {
			base.OnUpdate();
		}
		
		protected override void AddGUIStyles() {	
			base.AddGUIStyles();
			
			this.bgStyle = new GUIStyle();
			this.bgStyle.normal.background = (Texture2D)Resources.Load("UI/InterruptBox/bg");
			
			this.labelStyle = new GUIStyle();
			this.labelStyle.normal.textColor = Color.white;
			this.labelStyle.alignment = TextAnchor.MiddleLeft;
			this.labelStyle.font = (Font)Resources.Load("Font/Font_officina");
			this.labelStyle.wordWrap = true;
		}
		
		protected override void AddBg() {}
		
		protected override void AddText() {
			textRect = new Rect(10, 10, width - 20, height - 20);
			
			var op = world.mission.FindOperation(Airport2015.Gameplay.Mission.Operation.Location.Terminal);
			
			content.text = "Go to ";
			// Names the gate of the mission's terminal operation, or the airport when there is no
			// such operation.
			content.text += (op == null) ? "Airport" : op.gate.id;
			content.text += " Before";
			content.tooltip = "00:00";
		}
		
		private string ToMMSS(float time) {
			// 125.7 s gives 02:05; minutes are capped at 99 so they stay two digits.
			int mm = Mathf.FloorToInt(time / 60f);
			int ss = Mathf.FloorToInt(time % 60f);
			
			if(mm > 99) {
				mm = 99;
			}
			
			return mm.ToString("00") + ":" + ss.ToString("00");
		}
		
		protected override void NextTween() {
			this.tweens.RemoveAt(0);
			this.delays.RemoveAt(0);
			
			this.nextTween = World.time + this.delay;
			
			Debug.Log("ApplyTween (" + this.tween + ")");
		}
	}
}
