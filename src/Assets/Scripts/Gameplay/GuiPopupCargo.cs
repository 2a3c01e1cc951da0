/*
 * Serves as the base for cargo center popups. MainAwake sets the colour scheme, resizes the
 * background and builds three stacked button rects. MainGUI shows the center's loading label while
 * it loads and otherwise calls the CargoCenterGui hook.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015.Gameplay {
public class GuiPopupCargo : GuiPopupBasic {
	public CargoCenter m_CargoCenter;

	#region transforms
	public List<MTGuiTransform> m_BtnTrms;
	#endregion

	#region 
	public override void MainAwake() {

		base.m_ColorTypeBG = ColorType.WHITE;
		base.m_ColorTypeBtn = ColorType.WHITE;
		base.m_ColorTypeBtnText= ColorType.PURPLE;
		base.m_ColorTypeContent = ColorType.PURPLE;
		base.m_ColorTypeTitle = ColorType.RED;

		this.m_BgTrm.SetSize(1200, 600, false);

		// Add btn
		this.m_BtnTrms = new List<MTGuiTransform>();
		for(int i = 0; i < 3 ; i++) {
			MTGuiTransform btntrm = new MTGuiTransform();
			// Each button sits one default button height plus 10 below the one before; with a
			// 60-high button, the offsets are 50, 120 and 190.
			float newoffset = m_BtnDefaultTrm.m_OriginHeight + 10;
			btntrm.SetOffset(0, 50.0f + i * newoffset, false);
			btntrm.SetSize(m_BtnDefaultTrm.m_OriginWidth, m_BtnDefaultTrm.m_OriginHeight, false);
			btntrm.SetAlignment(MTGuiAlignment.Top);

			btntrm.SetParent(m_BgTrm);
			this.m_BtnTrms.Add(btntrm);
		}
	}

	public virtual void SetCenter(CargoCenter center){
		this.m_CargoCenter = center;
	}

	public override  void MainGUI (){
		if(m_CargoCenter == null) {
			return;
		}

		if(m_CargoCenter.m_Loading){
			this.LoadingGui();
			return;
		}
		this.CargoCenterGui();
	}

	/// <summary>
	/// This hook is empty here, so a popup that does not override it draws nothing once loading
	/// ends.
	/// </summary>
	public virtual void CargoCenterGui(){

	}

	public virtual void LoadingGui() {
		this.Title(m_CargoCenter.LoadingLabel);
	}
	#endregion
}
} // namespace
