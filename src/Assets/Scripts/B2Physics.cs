/*
 * Turns collision ignoring on or off between each enabled collider under one object and each
 * enabled collider under the other, logging every pair.
 */
namespace Airport2015
{
	public class B2Physics
	{
		public static void IgnoreCollision(UnityEngine.GameObject obj1, UnityEngine.GameObject obj2, bool ignore = true)
		{
			foreach (UnityEngine.Collider c1 in obj1.GetComponentsInChildren<UnityEngine.Collider>()) {
				foreach (UnityEngine.Collider c2 in obj2.GetComponentsInChildren<UnityEngine.Collider>()) {
					if (c1.enabled && c2.enabled) {
						UnityEngine.Debug.Log("IgnoreCollision(" + c1.name + ", " + c2.name + ", " + ignore + ")");
						UnityEngine.Physics.IgnoreCollision(c1, c2, ignore);
					}
				}
			}
		}
	}
}
