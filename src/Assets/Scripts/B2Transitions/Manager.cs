/*
 * Keeps a static table of tweens by id and steps all of them from one scene object's FixedUpdate,
 * dropping each tween once it reports Completed. Init creates the table and that object, so it
 * must run before Find, Exists, Add or Remove.
 */
namespace Airport2015.B2Transitions
{
	public class Manager : UnityEngine.MonoBehaviour
	{
		private static System.Collections.Generic.Dictionary<string, Tween> tweens;
		
		public static Tween Find(string id)
		{
			if (!tweens.ContainsKey(id)) {
				return null;
			}
			
			return tweens[id];
		}
		
		public static bool Exists(string id)
		{
			return tweens.ContainsKey(id);
		}
		
		public static void Init()
		{
			UnityEngine.Debug.Log("B2Transitions Manager Initialized.");
			
			UnityEngine.GameObject gameObject = new UnityEngine.GameObject();
			gameObject.name = "B2TransitionsManager (" + gameObject.GetHashCode() + ")";
			gameObject.AddComponent<Manager>();
			
			tweens = new System.Collections.Generic.Dictionary<string, Tween>();
		}
		
		void FixedUpdate()
		{
			// Completed ids are gathered first and removed after the loop, because changing a
			// Dictionary while enumerating it throws.
			System.Collections.Generic.List<string> keysToRemoved = new System.Collections.Generic.List<string>();
			
			foreach (Tween tween in tweens.Values) {
				tween.OnFixedUpdate();
				
				if (tween.state == Tween.State.Completed) {
					keysToRemoved.Add(tween.id);
				}
			}
			
			keysToRemoved.ForEach(delegate(string key)
			{
				tweens.Remove(key);
			});
		}
		
		#region Add & Remove
		/// <summary>
		/// A duplicate id is logged and ignored, leaving the first tween in place. The id is
		/// written onto the tween so that FixedUpdate can remove it by key.
		/// </summary>
		public static void Add(string id, Tween tween)
		{
			if (tweens.ContainsKey(id)) {
				UnityEngine.Debug.LogWarning("Tween[" + id + "] is already existed!");
				return;
			}
			
			tween.id = id;
			tweens.Add(id, tween);
		}
		
		public static void Remove(string id)
		{
			if (!Exists(id)) {
				UnityEngine.Debug.LogWarning("Tween[" + id + "] is not existed!");
				return;
			}
			
			tweens.Remove(id);
		}
		#endregion
	}
}
