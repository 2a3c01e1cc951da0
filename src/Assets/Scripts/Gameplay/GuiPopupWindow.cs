/*
 * Provides a popup window with an opening animation. Init builds the styles and the rects, enters
 * the TitleScale phase and shows the window. Each MainUpdate moves the group rect a step: first it
 * widens the 0-wide, 88-high strip toward 780 by 88, then it grows it toward the size set by
 * SetSize, and then it stops. MainGUI draws the background, title bar, title, icon and close cross
 * inside this group rect, so the content appears as the rect grows. SetSize must be called before
 * Init.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
public class GuiPopupWindow : GuiPopupBasic {
	public enum PopupPhase {
		None,
		TitleScale,
		BgScale
	}
	/// <summary>
	/// Defaults to None, so MainUpdate does nothing until Init starts the animation.
	/// </summary>
	private PopupPhase phase;
	protected Vector2 size;
	public void SetSize(float x, float y) {
		this.size = new Vector2(x, y);
	}

	// contents
	public Texture2D m_TitleBg;
	public string m_Title;
	public Texture2D m_Icon;
	public Texture2D m_Cross;
	
	// transforms
	// group for tweening
	protected MTGuiTransform m_GroupTrm;
	private MTGuiTransform m_TitleBgTrm;
	private MTGuiTransform m_TitleTrm;
	private MTGuiTransform m_IconTrm;
	private MTGuiTransform m_CrossTrm;

	// styles
	protected GUIStyle m_BgStyle;
	
	protected GUIStyle m_BlankStyle;

	#region main
	public override void MainUpdate (){
		this.Tweening(this.phase);
	}

	#region Tween
	private void Tweening (PopupPhase phase){
		switch(phase){
		case PopupPhase.TitleScale:
			this.TitleTween();
			break;
		case PopupPhase.BgScale:
			this.BgTween();
			break;
		}
	}
	void TitleTween () {
		// The group's stored size is the animation state: each frame eases it toward 780 by 88 at
		// speed 20 and writes it back.
		Rect rect = new Rect(0, 0, m_GroupTrm.m_OriginWidth, m_GroupTrm.m_OriginHeight);
		rect = iTween.RectUpdate(rect, new Rect(0, 0, 780, 88), 20.0f);
		m_GroupTrm.SetSize(rect.width, rect.height, false);

		// jump to bgscale
		float tempy = rect.width;
		float y = 780.0f;
		// The phase switches once the width is within 10 of 780; a width of 775 has a gap of 5, so
		// BgScale starts.
		if(Mathf.Abs(y - tempy) > 10.0f) {
			return;
		}
		this.phase = PopupPhase.BgScale;
	}
	
	void BgTween () {
		Rect rect = new Rect(0, 0, m_GroupTrm.m_OriginWidth, m_GroupTrm.m_OriginHeight);
		// This eases toward the SetSize target at speed 5, which is slower than the title step.
		rect = iTween.RectUpdate(rect, new Rect(0, 0, this.size.x, this.size.y), 5.0f);
		m_GroupTrm.SetSize(rect.width, rect.height, false);

		float tempy = rect.height;
		float y = this.size.y;
		// It stops once the height is within 10 of the target and keeps the rect from that frame,
		// with no final snap.
		if(Mathf.Abs(y - tempy) > 10.0f) {
			return;
		}
		this.phase = PopupPhase.None;
	}
	#endregion
	
	public virtual void Init (){
		// Styles and the background come first, because the later Add methods attach to m_BgTrm.
		this.InitGuiStyle ();
		this.AddBg();
		this.AddTitleBg();
		this.AddTitle();
		this.AddIcon();
		this.AddCross ();
		this.phase = PopupPhase.TitleScale;
		
		this.Show(true);
	}

	#region guistyle


	public override void InitGuiStyle() {
		base.InitGuiStyle ();
		
		this.m_BgStyle = new GUIStyle();
		this.m_BgStyle.alignment = TextAnchor.UpperLeft;
		this.m_BgStyle.normal.background = Resources.Load<Texture2D> ("GUI/Options/bg_white");
		// The border is a third of the texture width on every side; a 96-px texture gives 32, so
		// only the middle stretches.
		int bgborder = Mathf.FloorToInt (this.m_BgStyle.normal.background.width / 3.0f);
		this.m_BgStyle.border = new RectOffset(bgborder, bgborder, bgborder, bgborder);
		
		this.m_TitleStyle = new GUIStyle();
		this.m_TitleStyle.alignment = TextAnchor.UpperLeft;
		this.m_TitleStyle.normal.textColor = this.ColorStyleTitle.m_Color;
		this.m_TitleStyle.font = this.m_Font;
		this.m_TitleStyle.fontSize = 20;
		this.m_TitleStyle.fontStyle = FontStyle.Bold;

		// With no background, the cross texture is drawn only as the button content.
		this.m_BlankStyle = new GUIStyle();
		this.m_BlankStyle.normal.background = null;
		this.m_BlankStyle.active.background = null;
	}
	#endregion

	#region guitransform
	private void AddBg(){
		this.m_BgTrm = new MTGuiTransform();
		this.m_BgTrm.SetOffset(0,0, false);
		this.m_BgTrm.SetSize(this.size.x, this.size.y, false);
		this.m_BgTrm.SetAlignment(MTGuiAlignment.Center);

		this.m_GroupTrm = new MTGuiTransform();
		this.m_GroupTrm.SetOffset(0, 0, false);
		// The group starts at width 0 and the title height, and TitleTween widens it from there.
		this.m_GroupTrm.SetSize(0, 88, false);
		this.m_GroupTrm.SetAlignment(MTGuiAlignment.TopLeft);
	}
	public void AddTitleBg() {
		this.m_TitleBg = Resources.Load<Texture2D>("GUI/PopupWindow/title_bg");
		
		m_TitleBgTrm = new MTGuiTransform();
		m_TitleBgTrm.SetOffset(0, 0, false);
		
		m_TitleBgTrm.SetSize(780, 88, false);
		
		m_TitleBgTrm.SetAlignment(MTGuiAlignment.TopLeft);
		m_TitleBgTrm.SetParent(m_BgTrm);
	}
	public void AddTitle () {
		this.m_Title = "Title";
		m_TitleTrm = new MTGuiTransform();
		m_TitleTrm.SetOffset(140, 20, false);
		
		m_TitleTrm.SetSize(550, 50, false);
		
		m_TitleTrm.SetAlignment(MTGuiAlignment.TopLeft);
		m_TitleTrm.SetParent(m_BgTrm);
	}

	
	public void AddIcon() {
		this.m_Icon = Resources.Load<Texture2D>("GUI/PopupWindow/options_icon");
		
		m_IconTrm = new MTGuiTransform();
		m_IconTrm.SetOffset(3, 2, false);
		
		m_IconTrm.SetSize(112, 89, false);
		
		m_IconTrm.SetAlignment(MTGuiAlignment.TopLeft);
		m_IconTrm.SetParent(m_BgTrm);
	}
	
	public void AddCross() {
		this.m_Cross = Resources.Load<Texture2D>("GUI/PopupWindow/cross_white");
		
		m_CrossTrm = new MTGuiTransform();
		// The cross sits 15 in from the top-right corner.
		m_CrossTrm.SetOffset(-15, 15, false);
		
		m_CrossTrm.SetSize(60, 60, false);
		
		m_CrossTrm.SetAlignment(MTGuiAlignment.TopRight);
		m_CrossTrm.SetParent(m_BgTrm);
	}
	#endregion

	public void SetIcon (Texture2D tex){
		this.m_Icon = tex;
	}

	public void SetTitle (string title) {
		this.m_Title = title;
	}
	#region drawfuncs
	public override void DrawBg () {
		// The rect starts at 0,0 because this is drawn inside the group's coordinates.
		GUI.Box (new Rect(0,0, m_BgTrm.Width, m_BgTrm.Height), string.Empty, this.m_BgStyle);
	}
	
	void DrawTitleBg () {
		if(m_TitleBgTrm == null) {
			return;
		}
		GUI.DrawTexture(m_TitleBgTrm.CurrRect, this.m_TitleBg);
	}
	
	void DrawTitle () {
		if(m_TitleTrm == null) {
			return;
		}
		GUI.Label(m_TitleTrm.CurrRect, m_Title, m_TitleStyle);
	}
	void DrawIcon () {
		if(m_IconTrm == null) {
			return;
		}
		GUI.DrawTexture(m_IconTrm.CurrRect, this.m_Icon);
	}

	void DrawCross () {
		if(m_CrossTrm == null) {
			return;
		}

		// Clicking the cross runs the virtual Close, so subclass Close logic also runs.
		if(GUI.Button(m_CrossTrm.CurrRect, this.m_Cross, m_BlankStyle)) {
			Debug.Log("Cross");
			this.Close();
		}

	}
	#endregion

	#region GUI
	public override void MainGUI (){

		GUI.BeginGroup(this.m_GroupTrm.CurrRect);
		
		// bg
		this.DrawBg();
		// titlebg
		this.DrawTitleBg();
		
		// title
		this.DrawTitle();
		
		// icon
		this.DrawIcon();
		
		// Cross
		this.DrawCross();
		
		GUI.EndGroup();
	}
	#endregion
	#endregion
}
} // namespace
