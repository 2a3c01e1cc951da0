/*
 * Ties one minimap icon to a world object. Each fixed step it places itself on the map from the
 * object's x and z, and either turns to match the object or stays upright. A receiver that falls
 * outside the circular view is swapped for a direction arrow. The mark reaches the map, mask and
 * scroll view through parent, which must be the Body that created it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Airport2015.Gameplay.UI.Minimap
{
	public class Mark : MonoBehaviour
	{
		public GameObject							obj;
		public B2Base								item { get { return obj.GetComponent<B2Base>(); } }

		public Sprite								sprite;
		public Type									type;
		public Mode									mode;
		public Orientation							orientation;
		public Vector2								position;
		public float								rotation;
		public bool									isIndicated;

		public MonoBehaviour						parent;

		public Body									minimap
		{
			get
			{
				return parent as Body;
			}
		}
		
		public RectTransform						rectTransform
		{
			get
			{
				return gameObject.GetComponent<RectTransform>();
			}
		}
		public Image								image
		{
			get
			{
				return gameObject.GetComponent<Image>();
			}
		}
		Bounds										bounds
		{
			get
			{
				return minimap.map.bounds;	
			}
		}

		Map											map
		{
			get
			{
				return minimap.map;
			}
		}

		Mask										mask
		{
			get
			{
				return minimap.mask;
			}
		}
		
		public enum									Mode
		{
			None = 0,
			Exact,
			Bound,
		}
		
		public enum									Orientation
		{
			None = 0,
			Fixed,
			Relative,
		}
		
		public enum									Type
		{
			None = 0,
			Vehicle,
			Receiver,
		}
		
		public void									Awake()
		{
			mode = Mode.None;
			position = Vector2.zero;
			rotation = 0;
			isIndicated = true;
		}

		public void									Init()
		{
			CalculateAnchoredPosition();
		}
		
		/// <summary>
		/// Position and rotation are recomputed from scratch each step, so a receiver's arrow form
		/// reverts as soon as it is back inside the circle. While inside, the receiver is drawn
		/// upright whatever its orientation.
		/// </summary>
		public void									OnFixedUpdate()
		{
			CalculateAnchoredPosition();
			switch(type)
			{
			default:
				{
					break;
				}
			case Type.Receiver:
				{
 					float radius = mask.rectTransform.sizeDelta.x / 2;
					
					Vector2 center = -map.rectTransform.anchoredPosition;
					center.x += minimap.scrollRect.GetComponent<RectTransform>().sizeDelta.x / 2;
					center.y -= minimap.scrollRect.GetComponent<RectTransform>().sizeDelta.y / 2;
					
					if(Vector2.Distance(center, rectTransform.anchoredPosition) > radius)
					{
						Vector2 delta = rectTransform.anchoredPosition - center;
						float angle = Mathf.Atan2(delta.y, delta.x);
						// The arrow sits at half the radius from the view centre, along the
						// direction to the receiver.
						float length = radius * 0.5f;
						
						Vector2 anchoredPosition = Vector2.zero;
						anchoredPosition = center;
						anchoredPosition.x += Mathf.Cos(angle) * length;
						anchoredPosition.y += Mathf.Sin(angle) * length;
						
						image.sprite = Resources.Load<Sprite>("UI/Minimap/minimap_direction");
						rectTransform.pivot = new Vector2(0.5f, 0.5f);
						rectTransform.localRotation = Quaternion.Euler(0, 0, 57.29578f * angle);
						rectTransform.anchoredPosition = anchoredPosition;
					}
					else
					{
						image.sprite = sprite;
						rectTransform.pivot = new Vector2(0.5f, 0);
						rectTransform.rotation = Quaternion.identity;
					}
				}
				break;
			}
		}
		
		/// <summary>
		/// Uses the same world-to-map mapping as Body.DrawMarks. Orientation.None leaves the
		/// rotation untouched.
		/// </summary>
		public void CalculateAnchoredPosition()
		{
			Vector3 p = Vector2.zero;
			p.x = (obj.transform.position.x - map.bounds.min.x) / map.bounds.size.x;
			p.y = (obj.transform.position.z - map.bounds.min.z) / map.bounds.size.z;
			p.y = 1 - p.y;
			
			Vector2 a = Vector2.zero;
			a.x = p.x * map.rectTransform.sizeDelta.x;
			a.y = p.y * map.rectTransform.sizeDelta.y;
			a.y *= -1.0f;
			
			rectTransform.anchoredPosition = a;

            switch(orientation)
            {
                case Orientation.Fixed:
                    rectTransform.rotation = Quaternion.identity;
                    break;
                // Yaw is negated because the map shows the world from above with z up the screen,
                // and there a positive UI z rotation turns the opposite way.
                case Orientation.Relative:
                    rectTransform.localRotation = Quaternion.Euler(new Vector3(0,0, -obj.transform.eulerAngles.y));
                    break;
            }

		}
	}
}
