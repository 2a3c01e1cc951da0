/*
 * A base component for immediate-mode popups. It holds the shared background transform, fonts,
 * colour-based styles and button and label helpers. On Awake it builds these, lets the subclass
 * build its content through MainAwake, registers with PopupManager and plays the popup sound.
 * Update and OnGUI forward to the MainUpdate and MainGUI hooks. Drawing only happens after
 * Show(true), inside a group on the background rectangle. Close removes the popup from the manager
 * and destroys this component.
 */
using System;
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class GuiPopupBasic : MonoBehaviour {
		protected ColorType m_ColorTypeBG;
		protected ColorType m_ColorTypeBtn;
		protected ColorType m_ColorTypeBtnText;
		protected ColorType m_ColorTypeTitle;
		protected ColorType m_ColorTypeContent;
		public GUIStyle m_ButtonStyle;
		protected GUIStyle m_TitleStyle;
		protected GUIStyle m_ContentStyle;
		public MTGuiTransform m_BgTrm;
		public MTGuiTransform m_BtnDefaultTrm;
		public Font m_Font;
		public bool m_ShowPopup;
		public int m_Depth;
		public World world;

		/// <summary>
		/// Each of these properties looks the colour style up again on every access, from the
		/// matching colour type field.
		/// </summary>
		protected GuiColorStyle ColorStyleBG {
			get{
				return ResourcesManager.GetColorStyle(m_ColorTypeBG);
			}
		}

		protected GuiColorStyle ColorStyleBtn {
			get{
				return ResourcesManager.GetColorStyle(this.m_ColorTypeBtn);
			}
		}
		protected GuiColorStyle ColorStyleBtnText {
			get{
				return ResourcesManager.GetColorStyle(this.m_ColorTypeBtnText);
			}
		}
		protected GuiColorStyle ColorStyleTitle {
			get{
				return ResourcesManager.GetColorStyle(this.m_ColorTypeTitle);
			}
		}
		protected GuiColorStyle ColorStyleContent {
			get{
				return ResourcesManager.GetColorStyle(this.m_ColorTypeContent);
			}
		}		

		/// <summary>
		/// Order matters: the transforms and font come first, InitGuiStyle sets the colour types
		/// and styles that MainAwake relies on, and only then is the popup registered. world is
		/// dereferenced here, so it must be assigned before Awake runs.
		/// </summary>
		private void Awake(){
			m_Depth = 0;
			this.m_BgTrm = new MTGuiTransform();
			this.m_BgTrm.SetSize(1246f,282f);
			this.m_BgTrm.SetAlignment(MTGuiAlignment.MIDDLECENTER);
			this.m_BgTrm.SetOffsetY(-100f);			
			this.m_BtnDefaultTrm = new MTGuiTransform();
			// This reads ColorStyleBtn before InitGuiStyle assigns m_ColorTypeBtn, so it uses that
			// field's default value.
			this.m_BtnDefaultTrm.SetSize(ColorStyleBtn.m_ButtonNormal);
			this.m_Font = (Resources.Load("Font/Font_officina") as Font);
			
			this.InitGuiStyle();
			this.MainAwake ();
			PopupManager.Add(this);

			world.audioManager.Play("ui_popup",null,false,128);
		}

		private void Update(){
			this.MainUpdate();
		}

		public virtual void InitGuiStyle(){
			this.m_ColorTypeBG = ColorType.WHITE;
			this.m_ColorTypeBtn = ColorType.WHITE;
			this.m_ColorTypeBtnText = ColorType.PURPLE;
			this.m_ColorTypeContent = ColorType.PURPLE;
			this.m_ColorTypeTitle = ColorType.RED;
			
			this.m_ButtonStyle = new GUIStyle();
			this.m_ButtonStyle.font = this.m_Font;
			this.m_ButtonStyle.alignment = TextAnchor.MiddleCenter;
			this.m_ButtonStyle.fontStyle = FontStyle.Bold;
			
			this.m_TitleStyle = new GUIStyle();
			this.m_TitleStyle.alignment = TextAnchor.MiddleLeft;
			this.m_TitleStyle.fontStyle = FontStyle.Bold;
			this.m_TitleStyle.font = this.m_Font;
			
			this.m_ContentStyle = new GUIStyle();
			this.m_ContentStyle.alignment = TextAnchor.UpperLeft;
			this.m_ContentStyle.font = this.m_Font;
			this.m_ContentStyle.wordWrap = true;
			
			this.m_ButtonStyle.normal.background = this.ColorStyleBtn.m_ButtonNormal;
			this.m_ButtonStyle.active.background = this.ColorStyleBtn.m_ButtonActive;
			this.m_ButtonStyle.normal.textColor = this.ColorStyleBtnText.m_Color;
			this.m_ButtonStyle.active.textColor = this.ColorStyleBtnText.m_Color;
			this.m_TitleStyle.normal.textColor = this.ColorStyleTitle.m_Color;
			this.m_ContentStyle.normal.textColor = this.ColorStyleContent.m_Color;
		}

		public virtual void DrawBg(){
			// The background is drawn at the origin because OnGUI has already opened a group at
			// m_BgTrm's rectangle.
			GUI.DrawTexture(new Rect(0,0,this.m_BgTrm.Width,this.m_BgTrm.Height), this.ColorStyleBG.m_Background80);
		}

		private void OnGUI(){
			// Nothing draws until Show(true).
			if (!m_ShowPopup)
			{
				return;
			}
			GUI.depth = m_Depth;
			// Only the popup at depth 0 takes input; the others are drawn but disabled.
			GUI.enabled = m_Depth == 0;
			GUI.BeginGroup(m_BgTrm.CurrRect);
			MainGUI();
			GUI.EndGroup();
			// GUI.enabled is reset so that the disabled state does not carry into other GUI code.
			GUI.enabled = true;
		}

		public virtual void MainAwake(){
		}
	
		public virtual void MainGUI(){
			DrawBg();
		}

		public virtual void MainUpdate(){
		}

		public virtual void Show(bool flag){
			m_ShowPopup = flag;
		}	

		public virtual void Close(){
			PopupManager.Remove(this);
			Show(false);
			// Only this component is destroyed, not its GameObject.
			UnityEngine.Object.Destroy(this);
		}

		public virtual bool GuiButton(MTGuiTransform trm,string str){
			return GUI.Button(trm.CurrRect, str, m_ButtonStyle);
		}

		/// <summary>
		/// The layout versions size buttons from the default button transform and place them by
		/// GUILayout flow.
		/// </summary>
		public virtual bool GuiButton(string str){
			return GUILayout.Button(str, m_ButtonStyle,new GUILayoutOption[]{
				GUILayout.Width(m_BtnDefaultTrm.Width),
				GUILayout.Height(m_BtnDefaultTrm.Height)				
			});
		}
		
		public virtual void GuiLabel(MTGuiTransform trm,string str,GUIStyle style){
			GUI.Label(trm.CurrRect, str, style);
		}
		
		public virtual void GuiLabel(string str,GUIStyle style){
			GUILayout.Label(str, style, new GUILayoutOption[0]);
		}

		public virtual void Title(MTGuiTransform trm,string str){
			this.GuiLabel(trm, str, this.m_TitleStyle);
		}
		public virtual void Title(string str){
			this.GuiLabel(str, this.m_TitleStyle);
		}

		public virtual void Content(MTGuiTransform trm,string str){
			this.GuiLabel(trm, str, this.m_ContentStyle);
		}
		public virtual void Content(string str){
			this.GuiLabel(str, this.m_ContentStyle);
		}
	}
}
