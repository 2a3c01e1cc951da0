/*
 * Adds nothing to GuiPopupCargo, so this popup shows only the loading title.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
public class GuiPopupCargoUnload : GuiPopupCargo {
	public GuiPopupCargoUnload()
		: base() {
	}
}
} // namespace
