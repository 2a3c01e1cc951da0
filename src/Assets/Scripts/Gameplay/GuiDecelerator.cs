/*
 * An on-screen brake pedal whose value eases between 0 and 1 over time while it is held or
 * released.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class GuiDecelerator :MTGuiButton {
		public float m_Axis;

		public override void MainAwake(){
			var s = ResourcesManager.GetBtnTextureSet(ButtonType.DECELERATOR);
			m_Normal = s.Normal;
			m_Active = s.Active;

			base.MainAwake();
		}

		/// <summary>
		/// Only InputUpdate runs here, not base.MainUpdate, so the press state still updates.
		/// </summary>
		public override void MainUpdate(){
			InputUpdate();
			if(State == MTGuiState.ACTIVE){
				// The value changes by 1 per second and is clamped to [0,1]. Holding for 0.5 s
				// from rest gives 0.5.
				m_Axis = Mathf.Min(1f,m_Axis + Time.deltaTime);
			}else{
				m_Axis = Mathf.Max(0f,m_Axis - Time.deltaTime);
			}
		}

		public float Value {
			get{
				return m_Axis;
			}
			set{
				m_Axis = value;
			}
		}
	}
}
