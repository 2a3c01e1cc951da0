/*
 * Holds the world-space rectangle, in x and z, that the minimap image spans. Body.AddMap calls
 * Init right after creating the component, and marks scale their positions by these bounds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Airport2015.Gameplay.UI.Minimap
{
	public class Map : MonoBehaviour
	{
		public Bounds							bounds;
		public MonoBehaviour					parent;

		public Body								minimap
		{
			get
			{
				return parent as Body;
			}
		}

		public RectTransform					rectTransform
		{
			get
			{
				return gameObject.GetComponent<RectTransform>();
			}
		}

		public void								Init()
		{
			bounds = new Bounds();
			bounds.min = new Vector3(-240, 0, -135);
			bounds.max = new Vector3(380, 0, 485);
		}
	}
}
