/*
 * Snow car driver that runs input handling, driving and the machine together every frame.
 * Stabilize clicks never change its state.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarDriver_Snow : CarDriver
	{
		public override void MainUpdate()
		{
			CommonUpdate();
			DrivingUpdate();
			MachineUpdate();
			
		    // wiper glass wipping
			if (wiper != null)
			{
				wiper.OnFixedUpdate();
			}
		}

		public override void MachineHaveControl()
		{
		}
		
		public override void MachineUpdate()
		{
			// There is no null check here, so a CarMachine is required.
			m_CarMachine.MachineUpdate();
		}

		protected override void OnStabilizeClicked()
		{
		}
	}
}
