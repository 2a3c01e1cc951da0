/*
 * Oil car driver that blocks car switching while the machine has control. On return it re-enables
 * switching and clears the stabilize-enable flag.
 */
namespace Airport2015.Gameplay
{
	public class CarDriver_Oil : CarDriver
	{
		#region Override
		public override void MachineHaveControl()
		{
			base.MachineHaveControl();
			World.Global.m_SwitchCarEnable = false;
		}
		public override void DriverHaveControl()
		{		
			base.DriverHaveControl();
			// The state is NORMAL again here, so this setter clears m_EnableStabilize.
			EnableStabilizeEvent = false;
			World.Global.m_SwitchCarEnable = true;
		}
		#endregion
	}
}
