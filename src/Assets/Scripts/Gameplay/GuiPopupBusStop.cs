/*
 * Shows a boarding popup for a bus stop, drawn only while a bus stop has been set with SetBusStop
 * and its m_Loading flag is on. MainAwake starts the dot timer, adds a rect for the extra text
 * under the background, loads the banner and shows the popup. On each MainUpdate, TimeFlow may
 * rewrite m_ExtraContent, and MainGUI then draws it inside the group rect.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
public class GuiPopupBusStop : GuiPopup {
	public BusStop m_BusStop;
	// transforms
	public MTGuiTransform m_ExtraContentTrm;
	// time flow
	public float dotRate;
	public float nextDot;
	public int dotLength;

	// contents
	public string m_ExtraContent;
	// styles
	protected GUIStyle m_ExtraContentStyle;

	public void SetExtraContent(string content) {
		this.m_ExtraContent = content;
	}
	public override void MainAwake (){
		base.MainAwake ();
		this.dotRate = 0.5f;
		// The first dot appears half a second after awake.
		this.nextDot = Time.time + this.dotRate;
		this.dotLength = 0;
		this.AddExtraContent ();

		this.m_Banner = Resources.Load<Texture2D> ("GUI/PopupBusStop/loading_boarding");

		this.Show (true);
	}

	public override  void MainUpdate (){
		base.MainUpdate ();

		this.TimeFlow();
	}

	// time flow
	void TimeFlow () {
		if(Time.time < this.nextDot) {
			return;
		}
		// The next tick is timed from the current time, so a late frame delays later dots and
		// missed ticks are not made up.
		this.nextDot = Time.time + this.dotRate;
		
		string extracontent = "Passenger Boarding\n";
		// The dot count runs 1 to 10 and then wraps: at 10, the next tick gives 1 dot, not 11.
		if(dotLength < 10) {
			this.dotLength++;
		} else {
			this.dotLength = 1;
		}
		for(int i = 0; i < dotLength; i++) {
			extracontent += " . ";
		}
		this.SetExtraContent(extracontent);
	}
	#region guistyle
	public override void InitGuiStyle ()
	{
		base.InitGuiStyle ();

		// extracontent
		this.m_ExtraContentStyle = new GUIStyle ();
		this.m_ExtraContentStyle.alignment = TextAnchor.UpperCenter;
		this.m_ExtraContentStyle.font = m_Font;
		this.m_ExtraContentStyle.wordWrap = true;
		this.m_ExtraContentStyle.normal.textColor = this.ColorStyleContent.m_Color;
	}
	#endregion

	public virtual void SetBusStop (BusStop busstop){
		this.m_BusStop = busstop;
	}

	public override  void MainGUI (){
		// Without a bus stop, or while it is not loading, nothing is drawn, although the dots keep
		// ticking in MainUpdate.
		if(this.m_BusStop == null) {
			return;
		}
		if(!this.m_BusStop.m_Loading){
			return;
		}

		GUI.BeginGroup(this.m_GroupTrm.CurrRect);
		
		// bg
		this.DrawBg();
		
		// banner

		if(this.m_Banner != null) {
			GUI.DrawTexture(this.m_BannerTrm.CurrRect, this.m_Banner);
		}
		
		// icon
		GUI.DrawTexture(this.m_IconTrm.CurrRect, this.m_Icon);
		
		// title
		GUI.Label(this.m_TitleTrm.CurrRect, this.m_Title, this.m_TitleStyle);
		
		// content
		GUI.Label(this.m_ContentTrm.CurrRect, this.m_Content, this.m_ContentStyle);

		// extra content
		GUI.Label(this.m_ExtraContentTrm.CurrRect, this.m_ExtraContent, this.m_ExtraContentStyle);

		GUI.EndGroup();
	}
	#region guitransform
	/// <summary>
	/// The text rect is 600 by 100, centred on the background and offset 50 from its centre.
	/// </summary>
	void AddExtraContent () {
		this.m_ExtraContentTrm = new MTGuiTransform();
		m_ExtraContentTrm.SetOffset(0, 50, false);
		
		m_ExtraContentTrm.SetSize(600, 100, false);
		
		m_ExtraContentTrm.SetAlignment(MTGuiAlignment.Center);
		m_ExtraContentTrm.SetParent(m_BgTrm);
	}
	#endregion
}

}
