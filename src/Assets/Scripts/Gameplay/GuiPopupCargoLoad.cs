/*
 * Draws Add, Drop and Exit buttons on the three rects from GuiPopupCargo, and sends each click to
 * the cargo center as a CargoCenterLoad.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
public class GuiPopupCargoLoad : GuiPopupCargo {

	#region main
	public GuiPopupCargoLoad()
		: base() {
	}

	public override void CargoCenterGui(){
		this.TempGui();
	}

	#endregion

	#region tempgui
	void TempGui () {
		// This cast throws InvalidCastException if the center is another kind of CargoCenter.
		CargoCenterLoad cargocenter = (CargoCenterLoad)this.m_CargoCenter;

		if(this.GuiButton(m_BtnTrms[0], "Add")) {
			cargocenter.AddCargo();
		}
		if(this.GuiButton(m_BtnTrms[1], "Drop")) {
			cargocenter.DropCargo();
		}
		GUILayout.FlexibleSpace();
		if(this.GuiButton(m_BtnTrms[2], "Exit")) {
			cargocenter.Exit();
		}
	}
	#endregion
	}
} // namespace
