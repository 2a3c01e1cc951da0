/*
 * Closed float interval; Include accepts values equal to either bound.
 */
namespace Airport2015
{
	public class B2Range
	{
		public float min;
		public float max;

		public bool Include(float value)
		{
			if (value < this.min) {
				return false;
			}
			
			if (value > this.max) {
				return false;
			}

			return true;
		}
		
		public B2Range()
		{
			this.min = 0;
			this.max = 0;
		}
		
		public B2Range(float min, float max)
		{
			this.min = min;
			this.max = max;
		}

		/// <summary>
		/// True only when both bounds are NaN. A NaN bound also makes Include return true, because
		/// every comparison with NaN is false.
		/// </summary>
		public bool isUnlimited
		{
			get
			{
				return (float.IsNaN(this.min) && float.IsNaN(this.max));
			}
		}
	}
}
