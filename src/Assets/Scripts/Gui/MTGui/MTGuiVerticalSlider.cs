/*
 * A vertical slider built on MTGuiButton's hold tracking. MainAwake creates a centred child area
 * as tall as the slider and as wide as the knob texture. While the button is Active, InputUpdate
 * turns the held point's height within that area into Value. MainGUI then draws the knob at the
 * height that matches Value.
 */
using UnityEngine;

/// <summary>
/// A gui slider: the knob is dragged up and down its area; Value runs from m_MinValue (bottom) to m_MaxValue (top) and stays where it is let go.
/// </summary>
public class MTGuiVerticalSlider : MTGuiButton
{
	public Texture2D m_Background;
	public Texture2D m_SliderNormal;
	public MTGuiElement m_SliderArea;
	public float m_MinValue = 0f;
	public float m_MaxValue = 1f;
	public float m_Value;

	public float Value
	{
		get { return m_Value; }
		set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
	}

	public override void MainAwake()
	{
		// With m_KeepActive set, a drag that leaves the slider's rect keeps moving the knob until
		// it is released.
		m_KeepActive = true;
		base.MainAwake();
		if (m_Background != null)
		{
			m_Transform.SetSize(m_Background);
		}
		m_SliderArea = MTGui.CreateObject(gameObject, "Slider Area").AddComponent<MTGuiElement>();
		m_SliderArea.GuiTransform.SetAlignment(MTGuiAlignment.Center);
		// The height is read after the background has set the slider's size, so the area spans the
		// whole slider.
		m_SliderArea.GuiTransform.SetSize(m_SliderNormal != null ? m_SliderNormal.width : 0f, m_Transform.m_OriginHeight);
		m_SliderArea.SetParent(this);
	}

	public override void InputUpdate()
	{
		base.InputUpdate();
		if (State != MTGuiState.Active)
		{
			return;
		}
		Rect area = m_SliderArea.GuiTransform.WorldRect;
		// Gui y runs down, so the bottom gives 0: with yMax 600, height 400 and a point at y 400,
		// ratio = (600 - 400) / 400 = 0.5, which puts Value halfway between min and max.
		float ratio = area.height > 0f ? Mathf.Clamp01((area.yMax - m_CurrPos.y) / area.height) : 0f;
		Value = Mathf.Lerp(m_MinValue, m_MaxValue, ratio);
	}

	public override void MainGUI()
	{
		Rect rect = m_Transform.WorldRect;
		if (m_Background != null)
		{
			GUI.DrawTexture(rect, m_Background);
		}
		if (m_SliderNormal == null)
		{
			return;
		}
		Rect area = m_SliderArea.GuiTransform.WorldRect;
		// When min equals max, ratio is set to 0 instead of dividing by zero, and the knob sits at
		// the bottom.
		float ratio = m_MaxValue > m_MinValue ? (m_Value - m_MinValue) / (m_MaxValue - m_MinValue) : 0f;
		float scale = MTGuiTransform.ScreenScale * m_Transform.WorldScale;
		float width = m_SliderNormal.width * scale;
		float height = m_SliderNormal.height * scale;
		float y = area.yMax - area.height * ratio;
		GUI.DrawTexture(new Rect(area.center.x - width / 2f, y - height / 2f, width, height), m_SliderNormal);
	}
}
