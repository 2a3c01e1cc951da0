/*
 * Builds and runs a circular minimap. Init creates a border, a clipping mask, a turned scroll view
 * inside the mask, a large map image as the scroll view's content, and two zoom buttons; each
 * later piece is parented to or sized from an earlier one. Marks are child images of the map that
 * follow world objects. While the minimap is visible, each fixed step slides the panel toward its
 * open or closed spot, recentres the map on the active vehicle's mark and repositions every mark.
 * Awake must run before Init, because Init and AddMark fill the lists that Awake creates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Airport2015.Gameplay.UI.Minimap
{
	using Button = UnityEngine.UI.Button;

	public class Body : B2Base2D
	{
		/// <summary>
		/// Only Close and Open are assigned here, and CalculatePosition picks its slide target from
		/// this value.
		/// </summary>
		public Status			status;
		
		public Mask				mask;
		public ScrollRect		scrollRect;
		public Map				map;
		public Image			border;
		
		public List<Mark>		marks;

		public List<Button>		buttons;

		/// <summary>
		/// Returns the first match, or null if there is none. A null sprite matches any sprite, so
		/// for an object with several marks the earliest one added wins.
		/// </summary>
		public Mark							FindMark(GameObject _obj, Sprite _sprite = null)
		{
			return marks.Find(delegate(Mark mark)
			{
				return mark.obj == _obj &&
					(_sprite == null || mark.sprite == _sprite);
			});
		}

		public List<Mark>					FindMarks(GameObject obj, Sprite sprite = null)
		{
			return marks.FindAll(delegate(Mark mark)
			{
				return mark.obj == obj &&
					(sprite == null || mark.sprite == sprite);
			});
		}
  

        public RectTransform				rectTransform
		{
			get
			{
				return gameObject.GetComponent<RectTransform>();
			}
		}

		public Vector2						anchoredPosition
		{
			get
			{
				return rectTransform.anchoredPosition;
			}
			set
			{
				rectTransform.anchoredPosition = value;
			}
		}

		public override bool					visible
		{
			get
			{
				return _visible;
			}

			// Hiding sets Close at once so the panel starts sliding away, but _visible is only
			// cleared a second later, which keeps fixed updates running for the slide. Showing
			// stops that pending hide, so it cannot blank a panel that was reopened within the
			// second.
			set
			{
                bool vIsVisible = value;
				switch(vIsVisible)
				{
				case false:
					status = Status.Close;
					StartCoroutine("WaitAndInvisible", 1.0f);
					break;
				case true:
					status = Status.Open;
					_visible = true;
					StopCoroutine("WaitAndInvisible");
					break;
				}
			}
		}
		
		IEnumerator							WaitAndInvisible(float _waitTime)
		{
			yield return new WaitForSeconds(_waitTime);
			_visible = false;
		}

		public override bool					isVisible
		{
			get
			{
				if(!visible)
					return false;
				return true;
			}
		}
		
		public override void				Awake()
		{
			marks = new List<Mark>();
			buttons = new List<Button>();
		}
		
		/// <summary>
		/// Order matters: the scroll view is parented to the mask, the map to the scroll view, and
		/// the buttons are placed from the mask's size. Ending with visible = false starts the
		/// panel closed.
		/// </summary>
		public override void				Init()
		{
			AddBorder();
			AddMask();
			AddScrollView();
			AddMap();
			AddButtons();
			visible = false;
		}
		
		public override void				OnUpdate()
		{
			base.OnUpdate();
		}
		
		public override void				OnFixedUpdate()
		{
            if (!isVisible)
                return;
			CalculatePosition();
			Tracing();
			foreach(Mark mark in marks)
			{
				mark.OnFixedUpdate();
			}
		}

		/// <summary>
		/// Each step covers 5 × fixedDeltaTime of the remaining gap. With a 0.02 s step that is a
		/// tenth, so closing from (0, 0) first reaches (-35, 35). Within one unit it snaps to the
		/// target, which ends the easing.
		/// </summary>
		void								CalculatePosition()
		{
			Vector2 targetAnchoredPosition = status == Status.Close? new Vector2(-350, 350): new Vector2(0,0);
			Vector2 delta = targetAnchoredPosition - anchoredPosition;
			float distance = Vector2.Distance(anchoredPosition, targetAnchoredPosition);
			if(distance > 1)
			{
				anchoredPosition += Time.fixedDeltaTime * delta * 5;
			}
			else
			{
				anchoredPosition = targetAnchoredPosition;
			}
		}

		/// <summary>
		/// If the vehicle is absent, idle or has no mark, the map stays where it is.
		/// </summary>
		void								Tracing()
		{
			if(world.vehicle == null || world.vehicle.isIdle)
			{
				return;
			}
			
			Mark mark = FindMark(world.vehicle.gameObject);

			if(mark == null)
			{
				return;
			}

			Focus(mark);
		}
		

		/// <summary>
		/// Positions every mark the way Mark.CalculateAnchoredPosition does. A mark using the
		/// target sprite that lies outside the visible circle is then swapped for a direction
		/// arrow.
		/// </summary>
		void								DrawMarks()
		{
			foreach(Mark mark in marks)
			{
				Vector3 p = Vector2.zero;
				// World x and z become 0–1 fractions of map.bounds, with z flipped because the map
				// runs downward from its top-left anchor. With Map.Init's bounds and a 2000-unit
				// map, world (70, _, 175) gives (0.5, 0.5) and then (1000, -1000).
				p.x = (mark.obj.transform.position.x - map.bounds.min.x) / map.bounds.size.x;
				p.y = (mark.obj.transform.position.z - map.bounds.min.z) / map.bounds.size.z;
				p.y = 1 - p.y;
				
				Vector2 a = Vector2.zero;
				a.x = p.x * map.rectTransform.sizeDelta.x;
				a.y = p.y * map.rectTransform.sizeDelta.y;
				a.y *= -1.0f;
				
				mark.rectTransform.anchoredPosition = a;

                switch(mark.orientation)
                {
                    case Mark.Orientation.Fixed:
                        mark.rectTransform.rotation = Quaternion.identity;
                        break;
                        case Mark.Orientation.Relative:
                        mark.rectTransform.localRotation = Quaternion.Euler(new Vector3(0,0, -mark.obj.transform.eulerAngles.y));
                        break;
                }


				if(mark.sprite == Resources.Load<Sprite>("UI/Minimap/minimap_target"))
				{
					float radius = mask.rectTransform.sizeDelta.x / 2;
					// center is the map point under the middle of the scroll view, found by
					// undoing Focus's offset. A mark farther than half the mask width from it is
					// outside the circle.
					Vector2 center = -map.rectTransform.anchoredPosition;
					center.x += scrollRect.GetComponent<RectTransform>().sizeDelta.x / 2;
					center.y -= scrollRect.GetComponent<RectTransform>().sizeDelta.y / 2;

					if(Vector2.Distance(center, mark.rectTransform.anchoredPosition) > radius)
					{
						// The arrow goes at 80% of the radius toward the mark and turns by the
						// same angle in degrees, so it points at the target.
						Vector2 delta = mark.rectTransform.anchoredPosition - center;
						float angle = Mathf.Atan2(delta.y, delta.x);
						float length = radius * 0.8f;
						
						a = center;
						a.x += Mathf.Cos(angle) * length;
						a.y += Mathf.Sin(angle) * length;

						mark.image.sprite = Resources.Load<Sprite>("UI/Minimap/minimap_direction");
						mark.rectTransform.pivot = new Vector2(0.5f, 0.5f);
						mark.rectTransform.localRotation = Quaternion.Euler(0, 0, 57.29578f * angle);
						mark.rectTransform.anchoredPosition = a;
					}
					else
					{
						mark.image.sprite = mark.sprite;
						mark.rectTransform.pivot = new Vector2(0.5f, 0);
						mark.rectTransform.rotation = Quaternion.identity;
					}
				}
			}
		}

		/// <summary>
		/// Offsets the map so the mark sits mid-view, then clamps x to [-(map width - view width),
		/// 0] and y to [0, map height - view height], which keeps the view's rectangle inside the
		/// map's. Example: with a 2000 map, the 352.2 view from AddScrollView and a mark at (1000,
		/// -1000), the map lands at (-823.9, 823.9).
		/// </summary>
		public void							Focus(Mark _mark)
		{
			if(_mark == null)
			{
				Debug.LogError("Mark is not existed!");
				return;
			}

			Vector2 p = -_mark.rectTransform.anchoredPosition;
			p.x += scrollRect.GetComponent<RectTransform>().sizeDelta.x / 2;
			p.y -= scrollRect.GetComponent<RectTransform>().sizeDelta.y / 2;
			
			p.x = Mathf.Clamp(p.x, -map.rectTransform.sizeDelta.x + scrollRect.GetComponent<RectTransform>().sizeDelta.x, 0);
			p.y = Mathf.Clamp(p.y, 0, map.rectTransform.sizeDelta.y - scrollRect.GetComponent<RectTransform>().sizeDelta.y);
			
			map.rectTransform.anchoredPosition = p;
		}

		/// <summary>
		/// Same centring and clamping as Focus(Mark), applied to a world position converted with
		/// the bounds mapping of DrawMarks.
		/// </summary>
		public void							Focus(Vector3 _position)
		{
			Vector3 p = Vector2.zero;
			p.x = (_position.x - map.bounds.min.x) / map.bounds.size.x;
			p.y = (_position.z - map.bounds.min.z) / map.bounds.size.z;
			p.y = 1 - p.y;

			Vector2 a = Vector2.zero;
			a.x = p.x * map.rectTransform.sizeDelta.x;
			a.y = p.y * map.rectTransform.sizeDelta.y;
			a.y *= -1.0f;
			
			a = -a;
			a.x += scrollRect.GetComponent<RectTransform>().sizeDelta.x / 2;
			a.y -= scrollRect.GetComponent<RectTransform>().sizeDelta.y / 2;
			
			a.x = Mathf.Clamp(a.x, -map.rectTransform.sizeDelta.x + scrollRect.GetComponent<RectTransform>().sizeDelta.x, 0);
			a.y = Mathf.Clamp(a.y, 0, map.rectTransform.sizeDelta.y - scrollRect.GetComponent<RectTransform>().sizeDelta.y);
			
			map.rectTransform.anchoredPosition = a;
		}
		
		/// <summary>
		/// The last sibling under the map draws on top.
		/// </summary>
		public void							BringMarkToFront(Mark mark)
		{
			mark.transform.SetAsLastSibling();
		}
		
		public void							BringMarkToBack(Mark mark)
		{
			mark.transform.SetAsFirstSibling();
		}
		
		public Vector2						RestrictInBoundary(Mark mark)
		{
			return Vector2.zero;		
		}

		/// <summary>
		/// With showMaskGraphic off, the 250 × 250 mask sprite clips the children to its shape
		/// without being drawn itself.
		/// </summary>
		void								AddMask()
		{
			GameObject mask = new GameObject();
			mask.name = "Mask (" + mask.GetHashCode() + ")";
			mask.transform.SetParent(transform, false);

			Image image = mask.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("UI/Minimap/minimap_mask");
			image.rectTransform.anchorMin = new Vector2(0, 1);
			image.rectTransform.anchorMax = new Vector2(0, 1);
			image.rectTransform.sizeDelta = new Vector2(250, 250);
			image.rectTransform.pivot = new Vector2(0, 1);
			image.rectTransform.anchoredPosition = new Vector3(0, 0);
			image.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
			image.rectTransform.localScale = Vector3.one;

			this.mask = mask.AddComponent<Mask>();
            this.mask.showMaskGraphic = false;
        }
		
		/// <summary>
		/// Needs the mask to exist, because the mask becomes this view's parent and sets its size.
		/// </summary>
		public void							AddScrollView()
		{
			GameObject scrollView = new GameObject();
			scrollView.name = "ScrollView (" + scrollView.GetHashCode() + ")";
			scrollView.transform.SetParent(mask.transform, false);
			
			this.scrollRect = scrollView.AddComponent<ScrollRect>();
			this.scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
			this.scrollRect.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
			this.scrollRect.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
			this.scrollRect.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, 320));
			this.scrollRect.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

			// The view is turned 320° (40° clockwise), and the maths reads that angle back. A side
			// of 250 × (sin 40° + cos 40°) ≈ 352.2 and a top-left pivot at (103.3, 123.1) put each
			// corner of the upright 250 mask on an edge of the turned square, so the view just
			// covers the mask.
			float radius;
			float length = mask.rectTransform.sizeDelta.x;
			radius = Mathf.PI /180 * -this.scrollRect.GetComponent<RectTransform>().localEulerAngles.z;
			float h = Mathf.Sin(radius) * length;
			length = h;
			radius = Mathf.PI /180 * (90 + this.scrollRect.GetComponent<RectTransform>().localEulerAngles.z);
			h = Mathf.Sin(radius) * length;
			float sinH = Mathf.Cos(radius) * length;
			
			this.scrollRect.GetComponent<RectTransform>().anchoredPosition = new Vector3(sinH, h);
			
			length = mask.rectTransform.sizeDelta.x;
			radius = Mathf.PI /180 * -this.scrollRect.GetComponent<RectTransform>().localEulerAngles.z;
			h = Mathf.Sin(radius) * length;
			sinH = Mathf.Cos(radius) * length;
			this.scrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(h + sinH, h + sinH);
		}

		/// <summary>
		/// The Map is initialised before its Image is added, and Map.rectTransform resolves only
		/// once the Image brings a RectTransform. As scroll content the map can be dragged without
		/// limits; only Focus clamps it.
		/// </summary>
		public void							AddMap()
		{
			GameObject map = new GameObject();
			map.name = "Map (" + map.GetHashCode() + ")";
			map.transform.SetParent(scrollRect.transform, false);

			this.map = map.AddComponent<Map>();
			this.map.parent = this;
			this.map.Init();
            
			Image image = map.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("UI/Minimap/minimap_map");
			image.rectTransform.anchorMin = new Vector2(0, 1);
			image.rectTransform.anchorMax = new Vector2(0, 1);
			image.rectTransform.sizeDelta = new Vector2(2000, 2000);
			image.rectTransform.pivot = new Vector2(0, 1);
			image.rectTransform.anchoredPosition = new Vector3(400, 730);
			image.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
			image.rectTransform.localScale = Vector3.one;

			scrollRect.content = image.rectTransform;
		}

		public void							AddBorder()
		{
			GameObject border = new GameObject();
			border.name = "Border (" + border.GetHashCode() + ")";
			border.transform.SetParent(transform, false);

			this.border = border.AddComponent<Image>();
			this.border.sprite = Resources.Load<Sprite>("UI/Minimap/minimap_line");
			this.border.rectTransform.anchorMin = new Vector2(0, 1);
			this.border.rectTransform.anchorMax = new Vector2(0, 1);
			this.border.rectTransform.sizeDelta = new Vector2(250, 250);
			this.border.rectTransform.pivot = new Vector2(0, 1);
			this.border.rectTransform.anchoredPosition = new Vector3(0, 0);
			this.border.rectTransform.localRotation = Quaternion.identity;
			this.border.rectTransform.localScale = Vector3.one;
		}

		public enum Layer
		{
			None = -1,
			Back,
			Fore,
		}

		public enum Status
		{
			None = -1,
			Close,
			Open,
			Scaling,
			Shifting
		}
		
		/// <summary>
		/// _sprite must be non-null, because the mark takes its texture's pixel size. parent must
		/// be set before mark.Init, which reaches the map through it and replaces the (50, -50)
		/// placeholder. Repeat calls for one object add further marks.
		/// </summary>
		public void							AddMark(GameObject _obj, Sprite _sprite, Mark.Type _type, Mark.Orientation _orientation, Vector2 _pivot)
		{
			GameObject obj = new GameObject();
			obj.name = "Mark (" + obj.GetHashCode() + ")";
			obj.transform.SetParent(map.transform, false);
			
			Image image = obj.AddComponent<Image>();
			image.sprite = _sprite;
			image.rectTransform.anchorMin = new Vector2(0, 1);
			image.rectTransform.anchorMax = new Vector2(0, 1);
			image.rectTransform.sizeDelta = new Vector2(_sprite.texture.width, _sprite.texture.height);
			image.rectTransform.pivot = _pivot;
			image.rectTransform.anchoredPosition = new Vector3(50, -50);
			image.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
			image.rectTransform.localScale = Vector3.one;
			
			Mark mark = obj.AddComponent<Mark>();
			mark.parent = this;
			mark.obj = _obj;
			mark.sprite = _sprite;
			mark.type = _type;
            mark.orientation = _orientation;
			
			mark.Init();
			
			marks.Add(mark);
		}
		
		/// <summary>
		/// This local list shadows the field, so RemoveMark can shrink marks without disturbing the
		/// loop.
		/// </summary>
		public void							RemoveMarks(GameObject _obj, Sprite _sprite = null)
		{
			List<Mark> marks = FindMarks(_obj, _sprite);
			
			if(marks.Count == 0)
			{
				Debug.LogWarning("Marks of " + _obj.name + " is not existed!");
				return;
			}
			
			for(int i = 0; i < marks.Count; i++)
			{
				RemoveMark(marks[i]);
			}
		}
		
		public void							RemoveMark(GameObject _obj, Sprite _sprite = null)
		{
			Mark mark = FindMark(_obj, _sprite);

			if(mark == null)
			{
				Debug.LogWarning("Mark of " + _obj.name + " is not existed!");
				return;
			}
			
			RemoveMark(mark);
		}
		
		/// <summary>
		/// Destroy is deferred to the end of the frame, so the list entry goes at once while the
		/// component and its object go later. gameObject is read before either call.
		/// </summary>
		public void							RemoveMark(Mark _mark)
		{
			GameObject gameObject = _mark.gameObject;
			Destroy(_mark);
			marks.Remove(_mark);
			Destroy(gameObject);
		}

		/// <summary>
		/// Both buttons sit at radius + 25 from the mask centre (125, -125), so their 50-unit
		/// squares touch the rim. y subtracts the sine, so the negative angles put them above
		/// centre: -20° lands at about (266, -74) and -40° at about (240, -29).
		/// </summary>
		public void							AddButtons()
		{
			Vector2 center = new Vector2(mask.rectTransform.sizeDelta.x / 2, - mask.rectTransform.sizeDelta.y / 2);
			float radius = mask.rectTransform.sizeDelta.x / 2;
			float angle;
			Vector2 sizeDelta = new Vector2(50, 50);

            angle = - 20 * Mathf.Deg2Rad ;
			Vector2 anchoredPosition = center;
			anchoredPosition.x += Mathf.Cos(angle) * (radius + sizeDelta.x / 2);
			anchoredPosition.y -= Mathf.Sin(angle) * (radius + sizeDelta.x / 2);
			this.AddButton(anchoredPosition,new Vector2(50, 50), Resources.Load<Sprite>("UI/Minimap/minimap_zoom+"), "Magnify");

            angle = - 40 * Mathf.Deg2Rad ;
			anchoredPosition = center;
			anchoredPosition.x += Mathf.Cos(angle) * (radius + sizeDelta.x / 2);
			anchoredPosition.y -= Mathf.Sin(angle) * (radius + sizeDelta.x / 2);
			this.AddButton(anchoredPosition,new Vector2(50, 50), Resources.Load<Sprite>("UI/Minimap/minimap_zoom-"), "Minify");
		}

		/// <summary>
		/// The buttons are children of the Body, not the mask, so they are not clipped. Each
		/// listener captures its own _key.
		/// </summary>
		public void							AddButton(Vector2 _anchoredPosition, Vector2 _sizeDelta, Sprite _sprite, string _key)
		{
			GameObject buttonObj = new GameObject();
			buttonObj.name = "Button [" + _key + "] (" + buttonObj.GetHashCode() + ")";
			buttonObj.transform.SetParent(transform, false);


			Image image = buttonObj.AddComponent<Image>();
			image.sprite = _sprite;
			image.rectTransform.anchorMin = new Vector2(0, 1);
			image.rectTransform.anchorMax = new Vector2(0, 1);
			image.rectTransform.sizeDelta = _sizeDelta;
			image.rectTransform.pivot = new Vector2(0.5f, 0.5f);
			image.rectTransform.anchoredPosition = _anchoredPosition;
			image.rectTransform.localRotation = Quaternion.identity;
			image.rectTransform.localScale = Vector3.one;

			Button.ButtonClickedEvent clickedEvent = new Button.ButtonClickedEvent();
			clickedEvent.AddListener(delegate()
			{
				OnButtonClicked(_key);
			});
			Button button = buttonObj.AddComponent<Button>();
			button.onClick = clickedEvent;

			buttons.Add(button);
		}

		/// <summary>
		/// Zoom steps the map size by 1000 within 1000–3000. Magnify at 3000 or Minify at 1000
		/// changes nothing, and an unknown key skips resizing. Marks are then repositioned for the
		/// new size, and the view recentres on the vehicle's mark, or on the camera when there is
		/// no vehicle. A vehicle with no mark makes Focus log an error instead.
		/// </summary>
		public void							OnButtonClicked(string _key)
		{
            switch(_key)
            {
                case "Magnify":
                {
                    Vector2 sizeDelta = map.rectTransform.sizeDelta;
                    sizeDelta.x = Mathf.Clamp(sizeDelta.x + 1000, 1000, 3000);
                    sizeDelta.y = Mathf.Clamp(sizeDelta.y + 1000, 1000, 3000);
                    map.rectTransform.sizeDelta = sizeDelta;
                }
                    break;
                case "Minify":
                {
                    Vector2 sizeDelta = map.rectTransform.sizeDelta;
                    sizeDelta.x = Mathf.Clamp(sizeDelta.x - 1000, 1000, 3000);
                    sizeDelta.y = Mathf.Clamp(sizeDelta.y - 1000, 1000, 3000);
                    map.rectTransform.sizeDelta = sizeDelta;

                }
                    break;
            }

			foreach(Mark mark in marks)
			{
				mark.OnFixedUpdate();
			}
			
			if(world.vehicle == null)
			{
				Focus(world.b2Camera.position);
			}
			else
			{
				Focus(FindMark(world.vehicle.gameObject));
			}
			return;
		}
	}
}
