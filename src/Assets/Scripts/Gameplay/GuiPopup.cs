/*
 * A message popup with an icon, a title, a text body and one or two buttons. When opened, its
 * content group grows from zero height to full size. MainAwake picks the textures, then builds
 * every sub-rectangle inside the background transform, then sizes fonts from those rectangles.
 * While the phase is BgScale, MainUpdate animates the group. MainGUI draws everything inside that
 * group, and either button sends the configured message to the callback object and closes the
 * popup.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class GuiPopup : GuiPopupBasic {
		/// <summary>
		/// Only BgScale animates; the tween sets the phase to None once it is done.
		/// </summary>
		public PopupPhase phase;
		/// <summary>
		/// This is the full size that the group grows toward.
		/// </summary>
		protected Vector2 size;

		public Texture2D m_Background;
		public Texture2D m_Banner;
		public Texture2D m_Icon;
		public Texture2D m_BtnNormal;
		public Texture2D m_BtnActive;

		public MTGuiTransform m_BannerTrm;
		public MTGuiTransform m_GroupTrm;
		public MTGuiTransform m_IconTrm;
		public MTGuiTransform m_TitleTrm;
		public MTGuiTransform m_ContentTrm;
		public MTGuiTransform m_BtnTrm1;
		public MTGuiTransform m_BtnTrm2;

		public string m_Title;
		public string m_Content;
		public string m_Btn1;
		public string m_Btn2;
		public string m_Callback;
		public GameObject m_CallbackObject;
		public bool m_ShowBtn2;

		public GuiPopup ()
		{
		}

		public void SetSize(float x,float y){
			this.size = new Vector2 (x, y);
		}

		public Texture2D GetPopupIcon(PopupIconType type){
			string[] strIcons = new string[]{
				"popup_info",
				"popup_prohibited",
				"popup_question",
				"popup_warning"
			};
			// The type's enum value indexes the name array; if no texture loads, the component
			// disables itself and null is returned.
			var icon = Resources.Load("GUI/Popup/" + strIcons[(int)type]) as Texture2D;
			if (icon == null)
			{
				base.enabled = false;
			}
			return icon;
		}

		public override void MainUpdate(){
			this.Tweening(phase);
		}

		private void Tweening(PopupPhase phase){
			switch (phase)
			{
			case PopupPhase.BgScale:
				this.BgTween();
				break;
			default:
				break;
			}
		}

		private void BgTween(){
			// Each frame starts from the group's current size and steps toward the target, so the
			// growth builds up over frames.
			var rectNew = new Rect(0,0,m_GroupTrm.m_OriginWidth,m_GroupTrm.m_OriginHeight);
			var rect = iTween.RectUpdate(rectNew,new Rect(0,0,this.size.x,this.size.y),5.0f);
			m_GroupTrm.SetSize(rect.width,rect.height);
			var height = rect.height;
			// The tween ends within 10 px of the target height. With a target of 282, a height of
			// 275 still animates and 273 does not.
			if(Mathf.Abs(this.size.y - height) > 10f){
				return;
			}
			phase = PopupPhase.None;
		}

		/// <summary>
		/// This runs from the base Awake after InitGuiStyle, so the styles already exist. The icon
		/// and button textures must be set before AddIcon and AddButtons size from them, and
		/// MainStart must come last.
		/// </summary>
		public override void MainAwake(){
			this.m_Background = this.ColorStyleBG.m_Background80;
			this.m_BtnNormal = this.ColorStyleBtn.m_ButtonNormal;
			this.m_BtnActive = this.ColorStyleBtn.m_ButtonActive;
			this.m_Icon = Resources.Load("GUI/Popup/popup_info") as Texture2D;
			this.SetSize(1246f,282f);
			this.phase = PopupPhase.BgScale;

			this.AddBg();
			this.AddBanner();
			this.AddIcon();
			this.AddTitle();
			this.AddContent();
			this.AddButtons();
			this.MainStart();
		}

		public void AddBg(){
			m_BgTrm.SetSize(1246,282f);
			m_BgTrm.SetAlignment(MTGuiAlignment.MIDDLECENTER);
			m_BgTrm.SetOffsetY(-100);
			
			m_GroupTrm = new MTGuiTransform();
			m_GroupTrm.SetOffset(0f, 0f);
			// The height starts at 0, so only the height animates, opening the popup vertically.
			m_GroupTrm.SetSize(1246f, 0f);
			m_GroupTrm.SetAlignment(MTGuiAlignment.MIDDLECENTER);
			m_GroupTrm.SetParent(m_BgTrm);
		}

		public void AddBanner(){
			this.m_BannerTrm = new MTGuiTransform();
			this.m_BannerTrm.SetSize(1048,110f);
			this.m_BannerTrm.SetAlignment(MTGuiAlignment.TOPLEFT);
			this.m_BannerTrm.SetOffset(200f, 10f);
			m_BannerTrm.SetParent(m_BgTrm);
		}

		public void AddIcon(){			
			this.m_IconTrm = new MTGuiTransform();
			this.m_IconTrm.SetSize(m_Icon);
			this.m_IconTrm.SetAlignment(MTGuiAlignment.TOPLEFT);
			this.m_IconTrm.SetOffsetY(10.0f);
			m_IconTrm.SetParent(m_BgTrm);
		}

		public void AddTitle(){
			this.m_TitleTrm = new MTGuiTransform();
			this.m_TitleTrm.SetSize(969f, 33f);
			this.m_TitleTrm.SetAlignment(MTGuiAlignment.TOPLEFT);
			this.m_TitleTrm.SetOffset(238f, 10f);
			m_TitleTrm.SetParent(m_BgTrm);
		}

		public void AddContent(){
			this.m_ContentTrm = new MTGuiTransform();
			this.m_ContentTrm.SetSize(969f, 66f);
			this.m_ContentTrm.SetAlignment(MTGuiAlignment.TOPLEFT);
			this.m_ContentTrm.SetOffset(238f, 50f);
			m_ContentTrm.SetParent(m_BgTrm);
		}

		public void AddButtons(){
			this.m_BtnTrm1 = new MTGuiTransform();
			this.m_BtnTrm1.SetSize(m_BtnNormal);
			this.m_BtnTrm1.SetAlignment(MTGuiAlignment.BOTTOMRIGHT);
			this.m_BtnTrm1.SetOffset(-10, -10);
			m_BtnTrm1.SetParent(m_BgTrm);

			this.m_BtnTrm2 = new MTGuiTransform();
			this.m_BtnTrm2.SetSize(m_BtnNormal);
			this.m_BtnTrm2.SetAlignment(MTGuiAlignment.BOTTOMRIGHT);
			// Button 1 sits 10 px from the right edge; button 2 is shifted a further width plus
			// 20, leaving a 20 px gap.
			this.m_BtnTrm2.SetOffset(-m_BtnNormal.width - 30f, -10f);
			m_BtnTrm2.SetParent(m_BgTrm);
		}

		public void SetIcon(PopupIconType type){
			this.m_Icon = this.GetPopupIcon(type);
		}

		public void SetTitle(string str){
			this.m_Title = str;
		}

		public void SetContent(string str){
			this.m_Content = str;
		}

		public void SetButton1(string str){
			this.m_Btn1 = str;
		}

		public void SetButton2(string str){
			this.m_Btn2 = str;
			// An empty label hides the second button, giving a one-button popup.
			this.m_ShowBtn2 = (str.Length > 0);
		}

		public void SetPopupContent(PopupIconType type,string title,string content,string btn1,string btn2=""){
			this.SetIcon(type);
			this.SetTitle(title);
			this.SetContent(content);
			this.SetButton1(btn1);
			this.SetButton2(btn2);
		}

		public void SetCallback(GameObject go, string cb){
			this.m_CallbackObject = go;
			this.m_Callback = cb;
		}

		private void MainStart(){
			base.enabled = false;

			// Fonts scale with their rectangles: content 66/3.25 = 20.3 truncates to 20, title 33,
			// button half its texture height.
			this.m_ContentStyle.fontSize = (int)(m_ContentTrm.Height / 3.25f);
			this.m_TitleStyle.fontSize = (int)(m_TitleTrm.Height);
			this.m_ButtonStyle.fontSize = (int)(m_BtnTrm1.Height * 0.5f);

			base.enabled = true;
		}

		public override void MainGUI(){
			// Everything is drawn inside the growing group, so the content is clipped until the
			// animation ends.
			GUI.BeginGroup(this.m_GroupTrm.CurrRect);

			this.DrawBg();
			if (this.m_Banner != null)
			{
				GUI.DrawTexture(this.m_BannerTrm.CurrRect, this.m_Banner);
			}
			GUI.DrawTexture(this.m_IconTrm.CurrRect, this.m_Icon);
			GUI.Label(this.m_TitleTrm.CurrRect, this.m_Title, this.m_TitleStyle);
			GUI.Label(this.m_ContentTrm.CurrRect, this.m_Content, this.m_ContentStyle);
			// Button 1 reports false and button 2 reports true to the callback.
			if (GUI.Button(this.m_BtnTrm1.CurrRect, this.m_Btn1, this.m_ButtonStyle))
			{
				this.PopupCallback(false);
			}
			if (this.m_ShowBtn2 && GUI.Button(this.m_BtnTrm2.CurrRect, this.m_Btn2, this.m_ButtonStyle))
			{
				this.PopupCallback(true);
			}
			GUI.EndGroup();
		}

		public void PopupCallback(bool flag){
			// The (bool) cast uses Unity's destroyed-object test. The message is sent only if the
			// object is alive and a method name is set, but the popup always closes.
			if ((bool)this.m_CallbackObject && this.m_Callback.Length > 0)
			{
				this.m_CallbackObject.SendMessage(this.m_Callback, flag);
			}
			this.Close();
		}
	}
}
