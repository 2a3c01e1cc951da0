/*
 * A button that turns being held into an axis value. The axis rises toward 1 while the button is
 * active and falls toward 0 otherwise, at one unit per second.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class GuiAccelerator : MTGuiButton
    {
        public float m_Axis;

        public override void MainAwake()
        {
            BtnTexSet texSet = ResourcesManager.GetBtnTextureSet(ButtonType.ACCELERATOR);
            m_Normal = texSet.Normal;
            m_Active = texSet.Active;
            base.MainAwake();
        }

        public override void MainUpdate()
        {
            InputUpdate();

            if (State == MTGuiState.Active)
            {
                // Using Time.deltaTime keeps the ramp independent of frame rate: starting from 0,
                // holding the button for 0.25 seconds gives 0.25, and a full second reaches 1.
                m_Axis = Mathf.Min(1, m_Axis + Time.deltaTime);
            }
            else
            {
                m_Axis = Mathf.Max(0, m_Axis - Time.deltaTime);
            }
        }

        public float Value
        {
            get { return m_Axis; }
            set { m_Axis = value; }
        }
    }
}
