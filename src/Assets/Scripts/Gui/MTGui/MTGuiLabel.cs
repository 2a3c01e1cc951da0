using UnityEngine;

/// <summary>
/// A gui element that writes a text in its rect; with m_FitSize the font follows the rect's height.
/// </summary>
public class MTGuiLabel : MTGuiElement
{
	public string m_Content = string.Empty;
	public GUIStyle m_Style = new GUIStyle();
	public bool m_FitSize;

	public void SetContent(string content)
	{
		m_Content = content;
	}

	public void SetStyle(GUIStyle style)
	{
		m_Style = style;
	}

	public void SetTextAnchor(TextAnchor anchor)
	{
		m_Style.alignment = anchor;
	}

	public void SetColor(Color color)
	{
		m_Style.normal.textColor = color;
	}

	public override void MainGUI()
	{
		if (m_FitSize)
		{
			m_Style.fontSize = Mathf.FloorToInt(m_Transform.Height * 0.8f);
		}
		GUI.Label(m_Transform.WorldRect, m_Content, m_Style);
	}
}
