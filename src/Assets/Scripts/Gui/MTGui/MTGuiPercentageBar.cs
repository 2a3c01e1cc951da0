using UnityEngine;

/// <summary>
/// A gui bar: the background, and the percentage texture filling its area by Value (0 to 1),
/// from the bottom when the area is taller than wide, else from the left.
/// </summary>
public class MTGuiPercentageBar : MTGuiElement
{
	public Texture2D m_Background;
	public Texture2D m_PercentageTex;
	public MTGuiElement m_PercentageArea;
	public float m_Value;

	public float Value
	{
		get { return m_Value; }
		set { m_Value = Mathf.Clamp01(value); }
	}

	public override void MainAwake()
	{
		base.MainAwake();
		if (m_Background != null)
		{
			m_Transform.SetSize(m_Background);
		}
		m_PercentageArea = MTGui.CreateObject(gameObject, "Percentage Area").AddComponent<MTGuiElement>();
		m_PercentageArea.GuiTransform.SetAlignment(MTGuiAlignment.Center);
		m_PercentageArea.SetParent(this);
	}

	public override void MainGUI()
	{
		if (m_Background != null)
		{
			GUI.DrawTexture(m_Transform.WorldRect, m_Background);
		}
		if (m_PercentageTex == null)
		{
			return;
		}
		Rect area = m_PercentageArea.GuiTransform.WorldRect;
		if (area.height > area.width)
		{
			float height = area.height * m_Value;
			area.y += area.height - height;
			area.height = height;
		}
		else
		{
			area.width *= m_Value;
		}
		GUI.DrawTexture(area, m_PercentageTex);
	}
}
