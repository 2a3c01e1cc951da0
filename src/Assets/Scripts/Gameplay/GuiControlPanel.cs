/*
 * Builds the driving control panel at awake: a wheel in the centre with a row of five round
 * controls above it. The horn is a momentary button and the other four are toggles. Each child is
 * created as its own GameObject, placed relative to the panel's centre and parented to the panel.
 * The panel then updates them each frame itself. The public fields keep the children so other code
 * can read their state.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class GuiControlPanel : MTGuiElement
	{
		public GuiWheelController m_WheelController;
		public GuiCircleToggle m_IndicateLeft;
		public GuiCircleToggle m_Lamp;
		public GuiCircleButton m_Horn;
		public GuiCircleToggle m_Wiper;
		public GuiCircleToggle m_IndicateRight;

		/// <summary>
		/// base.MainAwake runs first, so the panel's own transform exists before the children are
		/// parented to it.
		/// </summary>
		public override void MainAwake()
		{
			base.MainAwake();
			AddWheel();
			AddIndicateLeft();
			AddLamp();
			AddHorn();
			AddWiper();
			AddIndicateRight();
		}
		
		public override void MainUpdate()
		{
			// A hidden or disabled panel also freezes its children, because they are only updated
			// from the loop below.
			if (!m_Visible || !m_Enable)
			{
				return;
			}
			base.MainUpdate();
			foreach (MTGuiElement m_Child in m_Children)
			{
				m_Child.MainUpdate();
			}
		}

		private void AddWheel()
		{
			GameObject go = MTGui.CreateObject(gameObject,"WheelController");
			m_WheelController = go.AddComponent<GuiWheelController>();
			m_WheelController.GuiTransform.SetAlignment(MTGuiAlignment.MIDDLECENTER);
			m_WheelController.GuiTransform.SetOffset(0,0);
			m_WheelController.SetParent(this);
		}
		
		private void AddIndicateLeft()
		{
			GameObject go = MTGui.CreateObject(gameObject,"Indicate-Left");
			var script = go.AddComponent<GuiCircleToggle>() as GuiCircleToggle;
			script.SetIcon(CircleIconType.LEFT);
			script.GuiTransform.SetAlignment(MTGuiAlignment.MIDDLECENTER);
			// The row of five sits at y offset 200 with x at -160, -80, 0, 80 and 160: left
			// indicator, wiper, horn, lamp, right indicator.
			script.GuiTransform.SetOffset(-160,200);
			script.SetParent(this);
			m_IndicateLeft = script;
		}
		
		private void AddLamp()
		{
			GameObject go = MTGui.CreateObject(gameObject,"Lamp");
			var script = go.AddComponent<GuiCircleToggle>() as GuiCircleToggle;
			script.SetIcon(CircleIconType.LIGHT);
			script.GuiTransform.SetAlignment(MTGuiAlignment.MIDDLECENTER);
			script.GuiTransform.SetOffset(80,200);
			script.SetParent(this);
			m_Lamp = script;
		}
		
		private void AddHorn()
		{
			GameObject go = MTGui.CreateObject(gameObject,"Horn");
			// This is a button rather than a toggle, so the horn is active only while it is held.
			var script = go.AddComponent<GuiCircleButton>() as GuiCircleButton;
			script.SetIcon(CircleIconType.HORN);
			script.GuiTransform.SetAlignment(MTGuiAlignment.MIDDLECENTER);
			script.GuiTransform.SetOffset(0,200);
			script.SetParent(this);
			m_Horn = script;
		}
		
		private void AddWiper()
		{
			GameObject go = MTGui.CreateObject(gameObject,"Wiper");
			var script = go.AddComponent<GuiCircleToggle>() as GuiCircleToggle;
			script.SetIcon(CircleIconType.WIPER);
			script.GuiTransform.SetAlignment(MTGuiAlignment.MIDDLECENTER);
			script.GuiTransform.SetOffset(-80,200);
			script.SetParent(this);
			m_Wiper = script;
		}
		
		private void AddIndicateRight()
		{
			GameObject go = MTGui.CreateObject(gameObject,"Indicate-Right");
			var script = go.AddComponent<GuiCircleToggle>() as GuiCircleToggle;
			script.SetIcon(CircleIconType.RIGHT);
			script.GuiTransform.SetAlignment(MTGuiAlignment.MIDDLECENTER);
			script.GuiTransform.SetOffset(160,200);
			script.SetParent(this);
			m_IndicateRight = script;
		}
	}
}
