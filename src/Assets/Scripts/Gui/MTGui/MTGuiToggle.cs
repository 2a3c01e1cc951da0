using UnityEngine;

/// <summary>
/// A gui button that switches on or off each time it is released on (Select).
/// </summary>
public class MTGuiToggle : MTGuiButton
{
	public Texture2D m_Select;
	public bool m_Toggle;

	public void SetBackground(Texture2D normal, Texture2D active, Texture2D select)
	{
		SetBackground(normal, active);
		m_Select = select;
	}

	public void SetToggle(bool flag)
	{
		m_Toggle = flag;
	}

	protected override void OnSelect()
	{
		m_Toggle = !m_Toggle;
	}

	public override void MainGUI()
	{
		if (m_Toggle)
		{
			DrawButton(m_Select != null ? m_Select : m_Active != null ? m_Active : m_Normal, m_IconActive != null ? m_IconActive : m_IconNormal);
		}
		else
		{
			DrawButton(State == MTGuiState.Active && m_Active != null ? m_Active : m_Normal, m_IconNormal);
		}
	}
}
