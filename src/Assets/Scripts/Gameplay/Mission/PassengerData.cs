/*
 * Holds one passenger's required time and its taken and released flags, both starting false.
 */
namespace Airport2015.Gameplay.Mission
{
	public class PassengerData
	{
		public float requiredTime;
		public bool taken;
		public bool released;
		
		public PassengerData(float time)
		{
			requiredTime = time;
			taken = released = false;
		}
	}
}
