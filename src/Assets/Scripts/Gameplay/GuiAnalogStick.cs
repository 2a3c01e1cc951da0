/*
 * An on-screen analog stick that reads the left mouse button on PC or a touch on mobile and turns
 * the pointer position into a sector and a ratio. While inactive, a press that starts within
 * radius of the element's center activates it; on touch, it also remembers the finger. While
 * active, the direction of the pointer picks a sector, and its clamped distance sets both ratio
 * and the knob offset until a release calls Reset. GetVerValue and GetHorValue turn sector and
 * ratio into axis values according to the stick type.
 */
using UnityEngine;
using Airport2015.Gameplay.AnalogStick;

namespace Airport2015.Gameplay
{
	/// <summary>
	/// Analog stick in GUI.
	/// </summary>
	public class GuiAnalogStick : MTGuiButton
	{
		private bool _active;

		private AnalogStickType _type;

		public int fingerId;

		public AnalogStick.Board board;

		public AnalogStick.Stick stick;

		public int sector;

		public float ratio;

		public World world;

		/// <summary>
		/// active status
		/// </summary>
		public bool active
		{
			set
			{
				_active = value;

				// The board dims to a quarter of full alpha while inactive and returns to full
				// alpha when active.
				float alpha = _active ? 1f : 0.25f;

				board.SetAlpha(alpha);
			}
			get
			{
				return _active;
			}
		}

		/// <summary>
		/// 搖桿類型
		/// </summary>
		public AnalogStickType type
		{
			set
			{
				_type = value;

				board.ChangeType(_type);
			}
			get
			{
				return _type;
			}
		}

		public Touch activeTouch
		{
			get
			{
				// A missing finger is only logged. The lookup still runs and, when nothing
				// matches, returns a default Touch with zeroed fields.
				if (fingerId == -1)
				{
					Debug.LogError("Finger ID is not existed.");
				}

				foreach(Touch touch in Input.touches)
				{
					if (touch.fingerId == fingerId)
					{
						return touch;
					}
				}

				return new Touch();
			}
		}

		public void SetStickIcon(Texture2D icon)
		{
			stick.icon.SetTexture(icon);
			stick.icon.SetSize(icon);
		}

		public Vector2 center
		{
			get{ return GuiTransform.CurrRect.center; }
		}

		public float radius
		{
			get{ return GuiTransform.CurrRect.width / 2; }
		}

		public float stickRadius
		{
			get{ return stick.GuiTransform.CurrRect.width / 2; }
		}

		/// <summary>
		/// Gets the ver value. [-1, 1]
		/// </summary>
		public float GetVerValue()
		{
			switch(type)
			{
				case AnalogStickType.TwoDirectional:
					switch(sector)
					{
						// In two-directional mode every sector other than 0 gives -ratio,
						// including -1 after Reset; Reset also leaves ratio at 0, so the result is
						// still 0.
						case 0 : return 1f * ratio;
						default : return -1f * ratio;
					}

				case AnalogStickType.FourDirectional:
					switch(sector)
					{
						case 0 : return 1f * ratio;
						case 2 : return -1f * ratio;
					}
					break;
			}

			return 0f;
		}

		/// <summary>
		/// Gets the hor value. [-1, 1]
		/// </summary>
		public float GetHorValue()
		{
			switch(type)
			{
				case AnalogStickType.FourDirectional:
					switch(sector)
					{
						case 1 : return 1f * ratio;
						case 3 : return -1f * ratio;
					}
					break;
			}

			return 0f;
		}

		public override void MainAwake()
		{
			base.MainAwake();
			world = World.Global;

			// Setting
			m_KeepActive = true;

			// Init.
			AddBoard();
			// The board and stick must exist before the type and active setters and Reset run,
			// because all three call into board or stick.
			AddStick();
			type = AnalogStickType.FourDirectional;
			active = false;
			Reset();
		}
		
		public override void MainUpdate()
		{
			if (!m_Visible || !m_Enable)
			{
				return;
			}
			
			base.MainUpdate();

			if (!active)
			{
				// Both the mouse and the touch updates are called; each returns at once unless
				// world.platform matches its own platform.
				InactiveMouseUpdate();
				InactiveTouchUpdate();
			}
			else
			{
				ActiveMouseUpdate();
				ActiveTouchUpdate();
			}

			foreach (MTGuiElement ele in m_Children)
			{
				ele.MainUpdate();
			}
		}

		public override void MainGUI()
		{
		}

		#region Private functions

		/// <summary>
		/// 觸控在非 active 狀態的更新
		/// </summary>
		private void InactiveTouchUpdate()
		{
			World.Global.ShowDebug("Inactive Touch update");
			if (world.platform != Platform.Mobile)
			{
				return;
			}

			if (Input.touchCount == 0)
			{
				return;
			}

			Touch[] touches = Input.touches;

			foreach (Touch touch in touches)
			{
				if (touch.phase != TouchPhase.Began)
				{
					continue;
				}

				Vector3 pos = touch.position;
				// Input positions have their origin at the bottom left. Flipping y gives top-down
				// coordinates that can be compared with the rect center.
				pos.y = Screen.height - pos.y;

				if (Vector2.Distance(center, pos) <= radius)
				{
					// Each touch that begins inside the circle in the same frame overwrites
					// fingerId, so the last one in Input.touches is the one kept.
					fingerId = touch.fingerId;
					active = true;
				}
			}
		}
		
		/// <summary>
		/// 觸控在 active 狀態的更新
		/// </summary>
		private void ActiveTouchUpdate()
		{
			World.Global.ShowDebug("Active Touch update");
			if (world.platform != Platform.Mobile)
			{
				return;
			}

			if (activeTouch.phase == TouchPhase.Ended || activeTouch.phase == TouchPhase.Canceled)
			{
				fingerId = -1;
				active = false;
				Reset();
				return;
			}

			Vector3 pos = (Vector3)activeTouch.position;
			pos.y = Screen.height - pos.y;
			
			float offsetX = pos.x - center.x;
			float offsetY = pos.y - center.y;

			float degree = Mathf.Atan2(offsetY, offsetX);
			// maxRadius keeps the knob inside the board's edge, and limitRadius clamps the press
			// to it, so ratio stays between 0 and 1. For example, with radius 180 and stickRadius
			// 50, maxRadius is 130: a press 65 away gives 0.5, and one 200 away gives 1.
			float maxRadius = radius - stickRadius;
			float pressRadius = Vector2.Distance(center, pos);
			float limitRadius = Mathf.Min(pressRadius, maxRadius);

			Vector2 newOffset = Vector2.zero;
			newOffset.x += Mathf.Cos(degree) * limitRadius;
			newOffset.y += Mathf.Sin(degree) * limitRadius;
			stick.SetOffset(newOffset.x, newOffset.y, true);

			float angle = Mathf.Rad2Deg * degree;
			// After conversion, Atan2 gives -180 to 180 degrees; adding 360 to negative values
			// maps the angle into 0 to 360 for DefineSector.
			angle = angle < 0 ? angle + 360 : angle;

			sector = DefineSector(angle);
			ratio = limitRadius / maxRadius;
		}

		/// <summary>
		/// 滑鼠在非 active 狀態的更新
		/// </summary>
		private void InactiveMouseUpdate()
		{
			if (world.platform != Platform.PC)
			{
				return;
			}
			
			if (!Input.GetMouseButtonDown(0))
			{
				return;
			}
			
			Vector3 pos = Input.mousePosition;
			pos.y = Screen.height - pos.y;
			
			if (Vector2.Distance(center, pos) <= radius)
			{
				active = true;
			}
		}

		/// <summary>
		/// 滑鼠在 active 狀態的更新
		/// </summary>
		private void ActiveMouseUpdate()
		{
			if (world.platform != Platform.PC)
			{
				return;
			}

			// Releasing the left button deactivates the stick and recenters it at once; the mouse
			// path needs no finger tracking.
			if (!Input.GetMouseButton(0))
			{
				active = false;
				Reset();
				return;
			}
			
			Vector3 pos = Input.mousePosition;
			pos.y = Screen.height - pos.y;

			float offsetX = pos.x - center.x;
			float offsetY = pos.y - center.y;

			float degree = Mathf.Atan2(offsetY, offsetX);
			float maxRadius = radius - stickRadius;
			float pressRadius = Vector2.Distance(center, pos);
			float limitRadius = Mathf.Min(pressRadius, maxRadius);

			Vector2 newOffset = Vector2.zero;
			newOffset.x += Mathf.Cos(degree) * limitRadius;
			newOffset.y += Mathf.Sin(degree) * limitRadius;
			stick.SetOffset(newOffset.x, newOffset.y, true);

			float angle = Mathf.Rad2Deg * degree;
			angle = angle < 0 ? angle + 360 : angle;

			sector = DefineSector(angle);
			ratio = limitRadius / maxRadius;
		}

		/// <summary>
		/// The angle is shifted so each sector starts on a boundary, then divided by the sector
		/// width, 360 / count, which is 90 or 180 here. With y pointing down, four-directional maps
		/// 270 (above) to 45, sector 0; 0 (right) to 135, sector 1; 90 (below) to 225, sector 2;
		/// and 180 (left) to 315, sector 3. Two-directional maps 180 to 360 (above) to sector 0 and
		/// 0 to 180 (below) to sector 1. An undefined type returns -1.
		/// </summary>
		private int DefineSector(float degree)
		{
			int sectorCnt;
			
			switch(type)
			{
				case AnalogStickType.TwoDirectional:	degree = (degree + 180) % 360; sectorCnt = 2; break;
				case AnalogStickType.FourDirectional:	degree = (degree + 135) % 360; sectorCnt = 4; break;
				default : Debug.LogWarning("Analog stick type is not defined."); return -1;
			}

			return Mathf.FloorToInt(degree / (360 / sectorCnt));
		}
		
		public void AddBoard()
		{
			GameObject go = MTGui.CreateObject(gameObject, "Board");
			board = go.AddComponent<AnalogStick.Board>();
			board.GuiTransform.SetAlignment(MTGuiAlignment.Center);
			board.GuiTransform.SetOffset(0, 0, false);
			board.GuiTransform.SetSize(377, 377, false);
			board.SetParent(this);
		}
		
		public void AddStick()
		{	
			GameObject go = MTGui.CreateObject(gameObject, "Stick");
			stick = go.AddComponent<AnalogStick.Stick>();
			stick.GuiTransform.SetAlignment(MTGuiAlignment.Center);
			stick.GuiTransform.SetOffset(0, 0, false);
			stick.GuiTransform.SetSize(102, 102, false);
			stick.SetParent(this);
		}

		public void Reset()
		{
			stick.SetOffset(0, 0, false);
			// Sector -1 and ratio 0 make both axis getters return 0 until the next press.
			sector = -1;
			ratio = 0f;
		}

		#endregion Private functions
	}
}
