/*
 * Blinking indicator. SwitchLight turns flashing on or off, and while flashing, MainUpdate flips
 * the base light every m_SwitchInterval seconds (0.5 if unset). Each on/off change plays an
 * indicator sound through the world's audio manager.
 */
using UnityEngine;
using Airport2015.Gameplay.Audio;

namespace Airport2015.Gameplay
{
	public class CarLamp_Indicate : CarLamp
	{
		public IndicateType m_IndicateType;
		public float m_SwitchTimer;
		public float m_SwitchInterval;
		public bool m_IndicateOn;
		public World world;

		public override void Init()
		{
			base.Init();
			if (m_SwitchInterval == 0f)
			{
				m_SwitchInterval = 0.5f;
			}
		}
		
		public override void MainUpdate()
		{
			if (m_IndicateOn)
			{
				m_SwitchTimer += Time.deltaTime;
				if (m_SwitchTimer >= m_SwitchInterval)
				{
					base.SwitchLight();
					m_SwitchTimer = 0f;
				}
			}
		}

		public override void SwitchLight()
		{
			m_IndicateOn = !m_IndicateOn;
			SetLightOn(m_IndicateOn);
			m_SwitchTimer = 0f;
		}

		public override void SetLightOn(bool flag)
		{
			base.SetLightOn(flag);
			if (flag)
			{
				world.audioManager.Play("car_indicator_1", transform.root);
			}
			else
			{
				world.audioManager.Play("car_indicator_2", transform.root);
			}
		}

		public void SyncWith(CarLamp_Indicate lamp)
		{
			CarLamp_Indicate target;
			// This lamp adopts the lower timer of the pair. For example, if the other lamp is at
			// 0.1 and this one at 0.3, this lamp takes 0.1 and the other lamp's on/off phase.
			if (this.m_SwitchTimer < lamp.m_SwitchTimer)
			{
				target = this;
			}
			else
			{
				target = lamp;
			}

			this.m_SwitchTimer = target.m_SwitchTimer;
			if (this.m_LightOn != target.m_LightOn)
			{
				this.SetLightOn(target.m_LightOn);
			}
		}
		
		public override bool GetLightOn()
		{
			// Reports whether flashing is active, not the current blink phase.
			return m_IndicateOn;
		}
	}
}
