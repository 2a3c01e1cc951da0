/*
 * Plain holder for a position, rotation and scale that uses NaN in every component as an unset
 * marker.
 */
namespace Airport2015
{
	public class B2Transform
	{
		public UnityEngine.Vector3 position;
		public UnityEngine.Vector3 rotation;
		public UnityEngine.Vector3 scale;

		public B2Transform()
		{
			position = UnityEngine.Vector3.zero;
			rotation = UnityEngine.Vector3.zero;
			scale    = UnityEngine.Vector3.one;
		}

		public B2Transform(UnityEngine.Vector3 position, UnityEngine.Vector3 rotation, UnityEngine.Vector3 scale)
		{
			this.position = position;
			this.rotation = rotation;
			this.scale    = scale;
		}

		/// <summary>
		/// Vector3 is a struct, so the copy shares no state with source.
		/// </summary>
		public B2Transform(B2Transform source)
		{
			this.position = source.position;
			this.rotation = source.rotation;
			this.scale    = source.scale;
		}

		public void NaN()
		{
			position.Set(float.NaN, float.NaN, float.NaN);
			rotation.Set(float.NaN, float.NaN, float.NaN);
			scale.Set(   float.NaN, float.NaN, float.NaN);
		}

		/// <summary>
		/// True if any one of the three vectors is NaN in all of its components; a vector with only
		/// some NaN components does not count.
		/// </summary>
		public bool isNaN
		{
			get
			{
				if (float.IsNaN(position.x) && float.IsNaN(position.y) && float.IsNaN(position.z)) {
					return true;
				}

				if (float.IsNaN(rotation.x) && float.IsNaN(rotation.y) && float.IsNaN(rotation.z)) {
					return true;
				}

				if (float.IsNaN(scale.x) && float.IsNaN(scale.y) && float.IsNaN(scale.z)) {
					return true;
				}

				return false;
			}
		}
	}
}
