/*
 * Draws a speedometer dial from a textured pointer and a percentage label, both created in
 * MainAwake as children of the dial. The owner feeds values through SetSpeed and
 * SetCompletePercent. Each MainUpdate then moves the pointer's current angle toward a target that
 * maps the speed ratio onto the range from m_MinAngle to m_MaxAngle.
 */
using UnityEngine;

namespace Airport2015.Gameplay{
public class GuiSpeedBoard : MTGuiTexture {
	
	public MTGuiTexture m_Pointer = null;
	public MTGuiLabel m_Label = null;
	
	public float m_CurrAngle = 0f;
	public float m_CurrSpeed = 0f;
	public float m_MaxSpeed = 0f;
	
	public float AngleDiff { get { return m_MaxAngle - m_MinAngle; } }
	/// <summary>
	/// A zero current or maximum speed gives ratio 0, so the maximum is never used as a divisor
	/// when it is zero.
	/// </summary>
	public float AngleRatio { get { return (m_CurrSpeed == 0 || m_MaxSpeed == 0)?0:m_CurrSpeed / m_MaxSpeed; } }
	
	public float AngleTarget
	{
		get
		{
			float angle = m_MinAngle + AngleRatio * AngleDiff;
			angle = Mathf.Max(angle, m_MinAngle);
			// The result is clamped into the dial's range. With the default -153..62 (a 215-degree
			// span), speed 50 of 100 gives -153 + 0.5 * 215 = -45.5. Speeds above the maximum stop
			// at 62, and negative speeds stop at -153.
			angle = Mathf.Min(angle, m_MaxAngle);
			return angle;
		}
	}
	
	public float m_MaxAngle = 62f;
	public float m_MinAngle = -153f;
	
	public override void MainAwake(){
		BtnTexSet btnSet = ResourcesManager.GetBtnTextureSet(ButtonType.SPEEDBOARD);
		GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_CENTER);
		SetTexture(btnSet.Normal, true);
		
		m_Pointer = MTGui.CreateTexture(gameObject, "Pointer");
		m_Pointer.GuiTransform.SetAlignment(MTGuiAlignment.CENTER);
		m_Pointer.SetTexture(btnSet.GetOther(0), true);
		m_Pointer.SetParent(this);
		
		m_Label = MTGui.CreateLabel(gameObject, "Label");
		m_Label.SetSize(75, 32, false);
		m_Label.GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_CENTER);
		m_Label.GuiTransform.SetOffset(-5, -5, false);
		m_Label.SetTextAnchor(TextAnchor.MiddleCenter);
		m_Label.SetColor(Color.white);
		m_Label.m_FitSize = true;
		m_Label.SetParent(this);
		
		SetSpeed(0f, 0f);
		SetCompletePercent(0f);
		
		m_CurrAngle = m_MinAngle;
	}
	
	public override void MainUpdate(){
		m_CurrAngle = FloatUpdate(m_CurrAngle, AngleTarget, 5f);
		m_Pointer.GuiTransform.SetRotateAngle(m_CurrAngle);
	}
	
	public void SetSpeed(float curr, float max){
		m_CurrSpeed = curr;
		m_MaxSpeed = max;
	}
	
	public void SetCompletePercent(float p){
		// Floors rather than rounds, so 99.7 shows as "99%" and 100% appears only once the input
		// reaches 100.
		int intP = Mathf.FloorToInt(p);
		m_Label.SetContent(intP + "%");
	}
}
}
