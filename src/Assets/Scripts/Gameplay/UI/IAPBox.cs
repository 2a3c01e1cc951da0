/*
 * Shows a coin-pack purchase popup built with Unity's immediate-mode GUI. The popup grows to
 * screen width, fades in, and then draws three pack tiles and a close button. Init sets up the
 * tween queue, the pack texts and prices, and the styles. NextTween builds the layout rects
 * through AddContents once the fade-in starts, so the rects use the final width. Each frame OnDraw
 * draws the title, background, tiles and close button inside one rescaled group. Clicks go through
 * OnButtonClick, which starts a purchase or asks the UI manager to go back, then forwards the
 * label to an optional callback object.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Data.XML;

namespace Airport2015.Gameplay.UI
{
	public class IAPBox : PopupBox {
		public Rect bgTextRect;
		public Rect closeBtnRect;
		/// <summary>
		/// Tile rects in unscaled popup units, in the order pack 1, pack 2, big pack 3; a tile's
		/// index also selects its texture, amount, price and button label.
		/// </summary>
		public List<Rect> IAPBtnRects;
		
		public List<Texture2D> IAPTextures;
		public Texture2D buttonTexture;
		
		public GUIStyle titleStyle;
		
		public GUIContent bgContent;
		public GUIContent titleContent;
		public GUIContent closeBtnContent;
		
		/// <summary>
		/// coinCounts, coinPrices and iapButtonLabels are read by tile index in DrawIAPButton, so
		/// each needs an entry for every tile rect.
		/// </summary>
		public List<string> coinCounts;
		public List<string> coinPrices;
		public List<string> iapButtonLabels;
		
		public Manager manager {
			get { return world.uiManager; }
		}
		
		public override void Awake() {
			base.Awake();
			
			// Input stays off until Init switches it to Up.
			this.inputPhase = InputPhase.None;
			
			IAPTextures = new List<Texture2D>();
			IAPBtnRects = new List<Rect>();
		}
		
		public override void Init() {
			this.inputPhase = InputPhase.Up;
			
			// Enlarge runs first and FadeIn second; delays pair with tweens by position and set
			// how long each lasts before NextTween moves on.
			this.tweens = new List<string>(){ "Enlarge", "FadeIn" };
			this.delays = new List<float>(){ 0.5f, 1f };
			
			this.nextTween = Time.time + this.delay;
			this.nextTerminate = float.MaxValue;
			
			// Starts fully transparent; the FadeIn tween raises alpha.
			this.alpha = 0;
			
			this.coinCounts = new List<string>(){
				Airport2015.Data.XML.Manager.Global.localization["IAP_Pack1Product"],
				Airport2015.Data.XML.Manager.Global.localization["IAP_Pack2Product"],
				Airport2015.Data.XML.Manager.Global.localization["IAP_Pack3Product"]
			};
			
			this.coinPrices = new List<string>();
			// Uses the store price from the API manager when it is non-empty, otherwise a
			// localized text; productPrices needs at least three entries here.
			this.coinPrices.Add(world.apiManager.productPrices[0] == string.Empty ? Airport2015.Data.XML.Manager.Global.localization["IAP_Pack1Price"] : world.apiManager.productPrices[0]);
			this.coinPrices.Add(world.apiManager.productPrices[1] == string.Empty ? Airport2015.Data.XML.Manager.Global.localization["IAP_Pack1Price"] : world.apiManager.productPrices[1]);
			this.coinPrices.Add(world.apiManager.productPrices[2] == string.Empty ? Airport2015.Data.XML.Manager.Global.localization["IAP_Pack1Price"] : world.apiManager.productPrices[2]);
			
			this.iapButtonLabels = new List<string>() {
				"BuyPack1",
				"BuyPack2",
				"BuyPack3"
			};
			
			AddGUIStyles();
			
			this.visible = true;
			world.audioManager.Play("ui_popup");
			
			Debug.Log("IAP UI Init");
		}
		
		/// <summary>
		/// Copies the API manager's prices over the shown ones by index, with no empty-string
		/// check, reading one productPrices entry per coinPrices entry.
		/// </summary>
		public void UpdatePrice() {
			for(var i = 0; i < coinPrices.Count; i++) {
				coinPrices[i] = world.apiManager.productPrices[i];
			}
		}
		
		public override void OnDraw() {
			if(!this.isVisible) return;
			
			// The popup position includes the base offset; like every rect here, it is in design
			// units until MultipleScreens.Rescale converts it.
			Rect rect = new Rect(this.x + this.offset.x, this.y + this.offset.y, this.width, this.height);
			rect = MultipleScreens.Rescale(rect);
			GUI.BeginGroup(rect);
				GUI.enabled = this.onTop;
				// Everything is tinted grey while another popup is on top; otherwise the fade
				// alpha is applied.
				GUI.color = GUI.enabled ? new Color(1f, 1f, 1f, this.alpha) : new Color(0.5f, 0.5f, 0.5f, 2f);
				
				DrawBg();
				DrawTitle();
				DrawIAPButton();
				DrawCloseButton();
				DrawButtons();
			GUI.EndGroup();
		}
		
		public override void OnUpdate() {
			base.OnUpdate();
		}
		
		public override void OnFixedUpdate() {
			base.OnFixedUpdate();
		}
		
		/// <summary>
		/// Order matters: AddBg sets bgTextRect, which AddIAPButtons uses to place the tiles below
		/// the intro text.
		/// </summary>
		public void AddContents() {
			AddTitle();
			AddBg();
			AddIAPButtons();
			AddCloseButton();
			AddButtons();
		}
		
		protected override void AddGUIStyles() {
			this.colors.Add("Grey", new Color(71f / 255f, 84f / 255f , 92f / 255f, 1f));
			this.colors.Add("Grey|0.8", new Color(71f / 255f, 84f / 255f , 92f / 255f, 0.8f));
			
			this.colors.Add("Purple", new Color(128f / 255f, 23f / 255f , 56f / 255f, 1f));
			this.colors.Add("Purple|0.8", new Color(128f / 255f, 23f / 255f , 56f / 255f, 0.8f));
			
			this.colors.Add("BlackGrey", new Color(27f / 255f, 40f / 255f , 48f / 255f, 1f));
			
			this.colors.Add("White", new Color(1f, 1f, 1f, 1f));
			this.colors.Add("White|0.8", new Color(1f, 1f, 1f, 0.8f));
			
			// Gives each named color a 1x1 texture under the same key, so styles can use flat
			// color backgrounds.
			foreach(var color in this.colors) {
				var t = new Texture2D(1,1);
				t.SetPixel(0,0,color.Value);
				t.Apply();
				
				this.textures.Add(color.Key, t);
			}
			
			// Pack textures in tile order; their index must match the tile index used in
			// DrawIAPButton.
			IAPTextures.Add((Texture2D)Resources.Load("UI/IAP/IAP_package1"));
			IAPTextures.Add((Texture2D)Resources.Load("UI/IAP/IAP_package3"));
			IAPTextures.Add((Texture2D)Resources.Load("UI/IAP/IAP_package5"));
			buttonTexture = (Texture2D)Resources.Load("UI/IAP/btn_white_h");
			
			this.bgStyle = new GUIStyle();
			this.bgStyle.normal.background = this.textures["Grey|0.8"];
			this.bgStyle.normal.textColor = Color.white;
			this.bgStyle.alignment = TextAnchor.MiddleCenter;
			this.bgStyle.font = (Font)Resources.Load("Font/impact");

			this.titleStyle = new GUIStyle();
			this.titleStyle.normal.background = this.textures["Purple"];
			this.titleStyle.normal.textColor = Color.white;
			this.titleStyle.alignment = TextAnchor.MiddleCenter;
			this.titleStyle.font = (Font)Resources.Load("Font/impact");
			
			this.labelStyle = new GUIStyle();
			this.labelStyle.normal.textColor = Color.white;
			this.labelStyle.alignment = TextAnchor.MiddleLeft;
			this.labelStyle.font = (Font)Resources.Load("Font/impact");
			
			this.buttonStyle = new GUIStyle();
			this.buttonStyle.font = (Font)Resources.Load("Font/impact");
			this.buttonStyle.normal.background = (Texture2D)Resources.Load("UI/IAP/btn_white_h");
			this.buttonStyle.active.background = (Texture2D)Resources.Load("UI/IAP/btn_white_h");
			this.buttonStyle.normal.textColor = new Color32(128, 23, 56, 255);
			this.buttonStyle.active.textColor = Color.yellow;
			this.buttonStyle.alignment = TextAnchor.MiddleCenter;
			// Padding is 10 design units converted to pixels, while the border stays in texture
			// pixels because it slices the button image.
			int padding = (int)Mathf.FloorToInt(MultipleScreens.Rescale(10f));
			this.buttonStyle.padding = new RectOffset(padding, padding, padding, padding);
			this.buttonStyle.border = new RectOffset(10, 10, 5, 5);
		}

		protected override void AddTitle() {
			this.titleContent = new GUIContent();
			this.titleContent.text = Airport2015.Data.XML.Manager.Global.localization["IAP_Title"];
		}
		
		protected override void AddBg() {
			this.bgContent = new GUIContent();
			this.bgContent.text = Airport2015.Data.XML.Manager.Global.localization["IAP_Content"];
			
			// Intro text strip that starts 10 units below the top of bgRect and is 48 units tall;
			// bgRect is set by DrawBg, so this reads the value from the last draw.
			this.bgTextRect = new Rect(this.bgRect.x, this.bgRect.y + 10, this.bgRect.width, 48);
		}	
		
		protected void AddIAPButtons() {
			float space = 22;
			
			// Two 500x213 tiles stack in the left column, and a 500x448 tile (213+22+213) sits to
			// their right. The columns sit 11 units either side of the centre: with width 1920,
			// the left column starts at x 449 and the big tile at 971.
			Rect btn1 = new Rect(this.width / 2 - 500 - space /2, this.bgTextRect.y + this.bgTextRect.height + space, 500, 213);
			IAPBtnRects.Add(btn1);
			Rect btn2 = new Rect(btn1.x, btn1.y + btn1.height + space, 500, 213);
			IAPBtnRects.Add(btn2);
			Rect btnBig = new Rect(btn2.x + btn2.width + space, btn1.y, 500, btn1.height + space + btn2.height);
			IAPBtnRects.Add(btnBig);

		}
		
		protected void AddCloseButton() {
			// The close button is 300x72 and centred horizontally, with its bottom 4.8 units above
			// the popup's bottom edge.
			closeBtnRect = new Rect((this.width / 2) - 150, this.height - 72 -4.8f, 300, 72);
			closeBtnContent = new GUIContent();
			closeBtnContent.text = Airport2015.Data.XML.Manager.Global.localization["Popup_Close"];
		}
		
		protected override void AddButtons() {
		}
		
		protected override void AddButton(string label, Rect rect, float rotation, GUIContent content, GUIStyle style = null, SpriteAlignment pivot = SpriteAlignment.TopLeft, bool dropShadow = false) {
			base.AddButton(label, rect, rotation, content, style, pivot, dropShadow);
		}
		
		protected override void DrawBg() {
			// The background fills the area below the title. In OnDraw, DrawTitle runs after this
			// and sets titleRect, so this uses the title rect from the previous frame.
			this.bgRect = new Rect(0, this.titleRect.y + this.titleRect.height, this.width, this.height / 8 * 7);
			// Skips drawing while the rect has no area.
			if(this.bgRect.width * this.bgRect.height == 0) return;
			
			var c = GUI.color;
			GUI.color = new Color(1, 1, 1, 0.8f);
			
			var rect = new Rect(this.bgRect);	
			rect = MultipleScreens.Rescale(rect);
			GUI.Box(rect, string.Empty, this.bgStyle);
			
			GUI.color = c;
			
			if(this.bgContent == null) return;
			
			rect = new Rect(this.bgTextRect);
			
			this.bgStyle.normal.textColor = Color.white;
			this.bgStyle.alignment = TextAnchor.MiddleCenter;
			rect = MultipleScreens.Rescale(rect);
			// The font size is fitted to the text rect using titleStyle's metrics, then applied to
			// bgStyle.
			this.bgStyle.fontSize = B2Font.Resize(rect, this.bgContent, this.titleStyle);
			
			GUI.Label(rect, this.bgContent, this.bgStyle);
		}
		
		protected override void DrawTitle() {
			this.titleRect = new Rect(0, 0, this.width, this.height / 8);
			if(this.titleRect.width * this.titleRect.height == 0) return;
			
			var c = GUI.color;
			GUI.color = new Color(1, 1, 1, 1);
			
			var rect = new Rect(this.titleRect);	
			rect = MultipleScreens.Rescale(rect);
			GUI.Box(rect, string.Empty, this.titleStyle);
			
			GUI.color = c;
			
			if(this.titleContent == null) return;
			
			rect = new Rect(this.titleRect);
			// The label uses the middle 70% of the title bar with 15% margins; a 100-unit bar
			// gives a 70-unit label starting at y 15.
			rect.y += rect.height * 0.15f;
			rect.height *= 0.7f;
			
			rect = MultipleScreens.Rescale(rect);
			this.titleStyle.fontSize = B2Font.Resize(rect, this.titleContent, this.titleStyle);
			GUI.Label(rect, this.titleContent, this.titleStyle);
		}
		
		protected void DrawIAPButton() {
			Rect rect;
			
			float padding = 20;
			for(var i = 0; i < IAPBtnRects.Count; i++) {
				var r = IAPBtnRects[i];
				rect = new Rect(r);
				rect = MultipleScreens.Rescale(rect);
				GUI.DrawTexture(rect, this.textures["BlackGrey"]);
				
				// A button with empty content covers the whole tile, making the tile clickable;
				// its label comes from iapButtonLabels at the same index.
				if (GUI.Button(rect, new GUIContent())) {
					OnButtonClick(iapButtonLabels[i]);
				}
				
				// Inside this group, coordinates are relative to the tile's screen rect.
				GUI.BeginGroup(rect);
					GUI.enabled = this.onTop;
					GUI.color = GUI.enabled ? new Color(1f, 1f, 1f, this.alpha) : new Color(0.5f, 0.5f, 0.5f, 2f);
					
					// Index of the last price, clamped to 0 for an empty list. Every price rect is
					// 178x94 and is fitted to this one string, so all price texts get the same
					// font size.
					var index = (coinPrices.Count - 1) >= 0 ? (coinPrices.Count - 1) : 0;
					switch(i) {
						// The big third tile places the amount label above the image, with the
						// price to the image's right; the other tiles put image, amount and price
						// in one row.
						case 2:
							var labelRect = new Rect(padding * 2, rect.height / 2 - rect.height / 4, 222, 93);
							rect = MultipleScreens.Rescale(labelRect);
							// The font size is fitted to a fixed sample amount, so all amount
							// labels share one size whatever their text.
							this.labelStyle.fontSize = B2Font.Resize(rect, new GUIContent("0,000,000"), this.labelStyle);
							GUI.Label(rect, coinCounts[i], this.labelStyle);
				
							var imageRect = new Rect(labelRect.x, labelRect.y + labelRect.height + padding, 222, 131);
							rect = MultipleScreens.Rescale(imageRect);
							GUI.DrawTexture(rect, IAPTextures[i]);
				
							var buttonRect = new Rect(labelRect.x + labelRect.width + padding, imageRect.y, 178, 94);
							rect = MultipleScreens.Rescale(buttonRect);
							this.buttonStyle.fontSize = B2Font.Resize(rect, new GUIContent(" " + coinPrices[index] + " "), this.buttonStyle);
							// The price is a label drawn in button style, not a button; clicks
							// come from the tile button above.
							GUI.Label(rect, new GUIContent(coinPrices[i]), this.buttonStyle);
							break;
						default:
							var image2Rect = new Rect(padding, rect.height / 2 - rect.height / 4, 84, 93);
							rect = MultipleScreens.Rescale(image2Rect);
							GUI.DrawTexture(rect, IAPTextures[i]);
						
							var labelRect2 = new Rect(image2Rect.x + image2Rect.width + padding, image2Rect.y, 150, 93);
							rect = MultipleScreens.Rescale(labelRect2);
							this.labelStyle.fontSize = B2Font.Resize(rect, new GUIContent("0,000,000"), this.labelStyle);
							GUI.Label(rect, coinCounts[i], this.labelStyle);
				
							var buttonRect2 = new Rect(labelRect2.x + labelRect2.width + padding, image2Rect.y, 178, 94);
							rect = MultipleScreens.Rescale(buttonRect2);
							this.buttonStyle.fontSize = B2Font.Resize(rect, new GUIContent(" " + coinPrices[index] + " "), this.buttonStyle);
							GUI.Label(rect, new GUIContent(coinPrices[i]), this.buttonStyle);
							break;
					}
				GUI.EndGroup();
			}
		}
		
		protected void DrawCloseButton() {
			// The close button is hidden while closeBtnRect has no area.
			if(closeBtnRect.width * closeBtnRect.height == 0) return;
			
			var rect = new Rect(closeBtnRect);
			rect = MultipleScreens.Rescale(rect);
			this.buttonStyle.fontSize = B2Font.Resize(rect, closeBtnContent, this.buttonStyle);
			
			if (GUI.Button(rect, closeBtnContent, this.buttonStyle)) {
				OnButtonClick("CloseIAP");
			}
		}
		
		protected override void DrawButtons() {			
			base.DrawButtons();
		}
		
		protected override void Tweening() {
			// Enlarge closes a fixed share of the gap to screen width each step (10 times the
			// fixed step, so 20% at 0.02 s), which eases it in; NextTween then snaps the rest.
			// FadeIn adds 1 alpha per second.
			switch(this.tween) {
				case "Enlarge":
					float widthRemain = MultipleScreens.width - width;	
					width += widthRemain * 10 * Time.fixedDeltaTime;
					break;
				case "FadeIn":
					alpha += 1f * Time.fixedDeltaTime;
					break;
			}
			
			// The tween changes only once Time.time passes nextTween.
			if (Time.time < this.nextTween) return;
			
			NextTween();
		}
		
		protected override void NextTween() {
			switch(this.tween) {
				case "Enlarge":
					// Snaps to the exact target, since the easing step never reaches it.
					width = MultipleScreens.width;
					break;
			}
			
			// Drops the finished tween together with its delay; the two lists must stay the same
			// length.
			this.tweens.RemoveAt(0);
			this.delays.RemoveAt(0);
			
			this.nextTween = Time.time + this.delay;
			
			Debug.Log("ApplyTween (" + this.tween + ")");
			
			// This switch runs after the removal, so it sees the tween that is starting; the
			// contents are built as FadeIn begins, after the width snap above.
			switch(this.tween) {
				case "FadeIn":
					AddContents();
					break;
			}
		}
		
		public override void OnButtonClick(string label) {
			switch(label) {
				case "BuyPack1":
					// Each pack buys the product name at the matching index; the purchase itself
					// runs in the API manager.
					if(world.apiManager.productNames.Count > 0) {
						world.apiManager.buyProduct(world.apiManager.productNames[0]);
					}
					break;
				case "BuyPack2":
					if(world.apiManager.productNames.Count > 0) {
						world.apiManager.buyProduct(world.apiManager.productNames[1]);
					}
					break;
				case "BuyPack3":
					if(world.apiManager.productNames.Count > 0) {
						world.apiManager.buyProduct(world.apiManager.productNames[2]);
					}
					break;
				case "CloseIAP":
					// Closing goes through the UI manager's Back handling instead of hiding this
					// box directly.
					world.uiManager.OnButtonClick("Back");
					break;
			}
			
			// When a callback name is set, every click label, purchases and close included, is
			// sent to the callback object by SendMessage.
			if(this.callback == string.Empty) return;
			this.callbackObj.SendMessage(this.callback, label);
		}
	}
}
