/*
 * Pushback driver with a parameterless FlipDrivingUpdate that moves the car with both axes negated
 * but plays no engine or reversing sound.
 */
using UnityEngine;
using Airport2015.Gameplay.Audio;

namespace Airport2015.Gameplay
{
	public class CarDriver_Pushback : CarDriver 
	{

		public void FlipDrivingUpdate()
		{
			float drivingVer = -InputBase.InputManager.DrivingVertical;
			float drivingHor = -InputBase.InputManager.DrivingHorizontal;
			
			// moving
			m_CarBase.DrivingUpdate(drivingVer, drivingHor);
		}

	}
}
