/*
 * Holds a cargo count with taken and received tallies, both starting at zero.
 */
namespace Airport2015.Gameplay.Mission
{
	public class CargoData
	{
		public int quantity;
		public int taken;
		public int received;
		
		public CargoData(int quantity)
		{
			this.quantity = quantity;
			taken = received = 0;
		}
	}
}
