using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarDriver_Loader : CarDriver
	{
		/// <summary>
		/// The click toggles control. In NORMAL the machine takes control. In STABILIZE the release
		/// starts, and the driver regains control only when the animator calls
		/// OnMachineReleaseComplete.
		/// </summary>
		protected override void OnStabilizeClicked()
		{
			// normal
			if (m_CarState == State.NORMAL)
			{
				// enable control
				if (m_EnableStabilize)
				{
					MachineHaveControl();
				}
			}
			// machine
			else if (m_CarState == State.STABILIZE)
			{
				// enable control
				if (m_EnableDestabilize)
				{
					// animating so we can't control it now
					m_CarMachine.MachineRelease();
				}
			}
		}

		/// <summary>
		/// attach for animator
		/// </summary>
		public void OnMachineReleaseComplete()
		{
			DriverHaveControl();
		}
	}
}
