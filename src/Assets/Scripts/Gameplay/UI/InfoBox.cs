/*
 * Shows a notification strip at the bottom of the screen with an icon and one line of text. It
 * slides up when text is set and slides back down when the text is cleared. Setting infoBoxString
 * drives isShow, and CalculatePosition eases the box toward the matching spot each fixed step.
 * Clearing also starts a one-second coroutine that blanks the text after the slide. DrawContents
 * skips the icon and text while the text is empty, leaving only the background.
 */
using UnityEngine;
using System.Collections;

namespace Airport2015.Gameplay.UI
{
	public class InfoBox : B2Base2D {		
		public GUIStyle bgStyle;
		public GUIStyle infoBoxStyle;
		
		public Rect bgRect;
		public Rect imageRect;
		public Rect textRect;
		
		public GUIContent infoContent;
		
		private string _infoBoxImage;
		private string _infoBoxString;
		public bool isShow;
		
		public string infoBoxImage {
			get { return this._infoBoxImage; }
			set {
				this._infoBoxImage = value;
				// Creates infoContent if it is missing, so the image can be set before Init;
				// AddBox later replaces infoContent and drops what was set here.
				if(this.infoContent == null) this.infoContent = new GUIContent();
				this.infoContent.image = (Texture2D)Resources.Load(_infoBoxImage);
			}
		}
		
		public string infoBoxString {
			get { return this._infoBoxString; }
			set {
				if(this.infoContent == null) this.infoContent = new GUIContent();
				// Empty text hides the box but keeps the old text for one second, so it stays
				// readable while sliding away. New text cancels that pending clear by name, which
				// works because the coroutine was started by name.
				if(value == string.Empty) {
					isShow = false;
					StartCoroutine("WaitAndSetVisibleFalse", 1f);
				}
				else {
					isShow = true;
					this._infoBoxString = value;
					this.infoContent.text = this._infoBoxString;
					StopCoroutine("WaitAndSetVisibleFalse");
				}
			}
		}
		
		IEnumerator WaitAndSetVisibleFalse(float _waitTime)
		{
			yield return new WaitForSeconds(_waitTime);
			this._infoBoxString = string.Empty;
			this.infoContent.text = this._infoBoxString;
		}
		
		public override void Awake() {
			base.Awake();
		}

		public override void Init() {
			this.inputPhase = InputPhase.Up;
			this.alpha = 1;
			
			AddGUIStyle();
			AddBg();
			AddBox();
			
			isShow = false;
			this.visible = true;
		}

		public override void OnDraw() {
			if(!this.isVisible) return;
			
			Rect rect = new Rect(this.x + this.offset.x, this.y + this.offset.y, this.width, this.height);
			rect = MultipleScreens.Rescale(rect);
			GUI.BeginGroup(rect);
				GUI.enabled = true;
				GUI.color = GUI.enabled ? new Color(1f, 1f, 1f, this.alpha) : new Color(0.5f, 0.5f, 0.5f, 2f);
				
				DrawBg();
				DrawContents();
			GUI.EndGroup();
		}
		
		public override void OnFixedUpdate() {
			if(!this.isVisible) return;
			
			base.OnFixedUpdate();
			
			CalculatePosition();
		}
		
		public override void OnUpdate() {
			base.OnUpdate();
		}
		
		void CalculatePosition() {
			// When shown, the box's bottom edge sits on the screen bottom; when hidden, its top
			// edge sits there, just off screen.
			Vector2 targetPosition = this.isShow ? new Vector2(this.position.x, MultipleScreens.height - this.height) : new Vector2(this.position.x, MultipleScreens.height);
			Vector2 offset = targetPosition - this.position;
			float distance = Vector2.Distance(this.position, targetPosition);
			
			if(distance > 1f) {
				// Moves 5 times the fixed step of the remaining offset each step (10% at 0.02 s)
				// and snaps once within 1 unit, so the slide finishes.
				this.position += Time.fixedDeltaTime * offset * 5;
			}
			else {
				this.position = targetPosition;
			}
		}
		
		protected virtual void AddGUIStyle() {
			this.bgStyle = new GUIStyle();
			this.bgStyle.normal.background = (Texture2D)Resources.Load("UI/InfoBox/machine_info_bg");
			this.bgStyle.border = new RectOffset(2, 2, 2, 2);
			
			this.infoBoxStyle = new GUIStyle();
			this.infoBoxStyle.normal.textColor = Color.white;
			this.infoBoxStyle.font = (Font)Resources.Load("Font/Font_officina");
			this.infoBoxStyle.fontStyle = FontStyle.Bold;
			this.infoBoxStyle.alignment = TextAnchor.MiddleLeft;
			this.infoBoxStyle.wordWrap = false;
			this.infoBoxStyle.clipping = TextClipping.Overflow;
		}
		
		void AddBg() {}
		
		public void AddBox() {
			// A square icon as tall as the box sits on the left, with text filling the rest; a
			// 400x60 box gives a 60x60 icon and text from x 60, 340 wide.
			imageRect = new Rect(0, 0, height, height);
			textRect = new Rect(imageRect.xMax, 0, width - imageRect.xMax, height);
			
			infoContent = new GUIContent();
			infoContent.text = string.Empty;
			infoContent.image = (Texture2D)Resources.Load("UI/InfoBox/10SS");
		}
		
		public void DrawBg() {
			var rect = new Rect(0, 0, width, height);	
			rect = MultipleScreens.Rescale(rect);
			GUI.Box(rect, string.Empty, bgStyle);
		}
		
		public void DrawContents() {
			if(this.infoContent.text == string.Empty) return;
			
			Rect rect;
			if(infoContent.image != null) {
				rect = MultipleScreens.Rescale(imageRect);
				GUI.DrawTexture(rect, infoContent.image);
			}
		
			rect = MultipleScreens.Rescale(textRect);
			// The font is resized each draw to fit textRect; word wrap is off and clipping is
			// Overflow, so long text spills past the rect instead of wrapping.
			infoBoxStyle.fontSize = B2Font.Resize(rect, new GUIContent(infoContent.text), infoBoxStyle);
			GUI.Label(rect, infoContent.text, infoBoxStyle);
		}
	}
}
