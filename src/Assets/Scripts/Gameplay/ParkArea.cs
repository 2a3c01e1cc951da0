/*
 * Turns a parking area into a trigger box collider and exposes its top-down footprint. Init resets
 * the transform to the origin with unit scale and no rotation, then adds the collider that
 * boundsRect and Contains both read.
 */
using UnityEngine;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay
{
	/// <summary>
	/// 주차구역
	/// </summary>
	public class ParkArea : MonoBehaviour
	{
		TipsPushback tips;

	    public bool parked;
		public MinigamePushback minigame;

	    public Vector3 position {
	        get {
	            return transform.position;
	        }
	        set {
	            transform.position = value;
	        }
	    }
	    public Vector3 rotation {
	        get {
	            return transform.eulerAngles;
	        }
	        set {
	            transform.eulerAngles = value;
	        }
	    }
	    public Vector3 scale {
	        get {
	            return transform.localScale;
	        }
	        set {
	            transform.localScale = value;
	        }
	    }

		/// <summary>
		/// Maps the collider's world bounds onto a Rect, using x as x and z as y, so the rect is
		/// the area as seen from above.
		/// </summary>
		public Rect boundsRect {
			get {
				Rect rect = new Rect();
				var _min = collider.bounds.min;
				var _max = collider.bounds.max;
				rect.xMin = _min.x;
				rect.yMin = _min.z;
				rect.xMax = _max.x;
				rect.yMax = _max.z;
				return rect;
			}
		}
		public void OnUpdate ()
		{

		}

		public void Init ()
		{
			// initialize
			position = Vector3.zero;
			rotation = Vector3.zero;
			scale = Vector3.one;

			AddCollider ();
			AddTips ();
		}
		void AddCollider()
		{
			gameObject.AddComponent<BoxCollider> ();
			collider.isTrigger = true;
		}
		void AddTips()
		{

		}
		/// <summary>
		/// True only when both footprint corners of bounds lie in boundsRect. Both shapes are
		/// axis-aligned, so this means the whole footprint is inside. Height is ignored.
		/// </summary>
		bool Contains(Bounds bounds)
		{
			Vector2 min = new Vector2 (bounds.min.x, bounds.min.z);
			Vector2 max = new Vector2 (bounds.max.x, bounds.max.z);
			if (!boundsRect.Contains (min)) {
				return false;
			}
			if (!boundsRect.Contains (max)) {
				return false;
			}
			return true;
		}
	}
}
