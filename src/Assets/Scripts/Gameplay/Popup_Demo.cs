using UnityEngine;

namespace Airport2015.Gameplay
{
	/// <summary>
	/// The GuiPopup of the demo scenes, where no World plays the popup sound; GameMain_Demo.PopupCount counts the shown ones.
	/// </summary>
	public class Popup_Demo : GuiPopup
	{
		// GuiPopupBasic.Awake without the world's sound
		private void Awake()
		{
			m_BgTrm = new MTGuiTransform();
			m_BtnDefaultTrm = new MTGuiTransform();
			m_BtnDefaultTrm.SetSize(ColorStyleBtn.m_ButtonNormal);
			m_Font = (Resources.Load("Font/Font_officina") as Font);

			InitGuiStyle();
			MainAwake();
			PopupManager.Add(this);
		}

		public override void Show(bool flag)
		{
			if (flag != m_ShowPopup)
			{
				GameMain_Demo.PopupCount += flag ? 1 : -1;
			}
			base.Show(flag);
		}

		private void OnDestroy()
		{
			Show(false);
		}
	}
}
