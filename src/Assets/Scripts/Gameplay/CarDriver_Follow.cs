/*
 * Driver whose stabilize click hands control to the machine once, without freezing the rigidbody.
 * Clicks never hand control back.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarDriver_Follow : CarDriver
	{
		public override void MachineHaveControl()
		{
			if (m_CarState == State.STABILIZE)
			{
				return;
			}
			
			// change state
			ChangeCarState(State.STABILIZE);
			// car internal state
			m_CarMachine.MachineInit();
		}
		
		protected override void OnStabilizeClicked()
		{
			// normal
			if (m_EnableStabilize)
			{
				MachineHaveControl();
			}
		}
	}
}
