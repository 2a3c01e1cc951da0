/*
 * A button that reports press and release separately instead of a single click. OnUp checks for a
 * mouse press or touch start inside its rescaled rect, switches status to Down and sends
 * OnRepeatButtonDown. OnDown checks whether that mouse button or the same finger has lifted,
 * wherever it is, and then sends OnRepeatButtonUp. The status setter keeps the button in
 * world.b2Input.focuses while it is held.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Airport2015;

namespace Airport2015.Gameplay.UI
{
	public class RepeatButton : Button
	{
		#region Properties
		public override Button.Status status
		{
			get
			{
				return _status;
			}
			set
			{
				// Ignoring same-value writes keeps the focus list from being edited or logged
				// again and again.
				if (value == _status)
				{
					return;
				}
				_status = value;
				switch (value)
				{
					case Status.Up:
						Debug.Log("Status.Up (" + name + ")");
						if (world.b2Input.focuses.Contains(this))
						{
							world.b2Input.focuses.Remove(this);
						}
						break;
					case Status.Down:
						Debug.Log("Status.Down (" + name + ")");
						if (!world.b2Input.focuses.Contains(this))
						{
							world.b2Input.focuses.Add(this);
						}
						break;
				}
			}
		}

		#endregion
		#region MonoBehaviour
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Init()
		{
			base.Init();
		}
		
		public override void OnDraw()
		{
			if (!isVisible)
			{
				return;
			}
			
			Rect rect_ = new Rect(x + offset.x, y + offset.y, width, height);
			rect_ = MultipleScreens.Rescale(rect_, false);
			
			Matrix4x4 oldMatrix_ = GUI.matrix;
			
			if (rotation != 0f)
			{
				GUIUtility.RotateAroundPivot(rotation, MultipleScreens.Rescale(center, false));
			}
			Color oldColor_ = GUI.backgroundColor;
			GUI.BeginGroup(rect_);
			
			GUI.enabled = true;
			GUI.color = GUI.enabled ? new Color(1f, 1f, 1f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2f);
			rect_ = new Rect(0f, 0f, width, height);
			rect_ = MultipleScreens.Rescale(rect_, false);
			
			Texture2D texture_ = GetBackground(status);
			if (texture_ != null)
			{
				style.normal.background = texture_;
				GUI.Label(rect_, string.Empty, style);
			}

			GUI.backgroundColor = Color.clear;
			if (content.text != null)
			{
				GUI.Label(rect_, content.text, style);
			}
			GUI.backgroundColor = oldColor_;
			
			if (content.image != null)
			{
				GUI.DrawTexture(rect_, content.image, ScaleMode.ScaleToFit);
			}
			
			// Drawn last with blankStyle over the visuals; its result isn't read, because presses
			// are detected through b2Input in OnUp and OnDown.
			GUI.Button(rect_, string.Empty, blankStyle);

			GUI.EndGroup();
			
			GUI.backgroundColor = oldColor_;
			GUI.matrix = oldMatrix_;
		}
		
		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
		}
		#endregion
		#region Main
		protected override void OnUp()
		{
			// Rescaling the rect to the screen
			Rect rect_ = Rect.MinMaxRect(left, top, right, bottom);
			rect_ = MultipleScreens.Rescale(rect_, false);

			// Checking whether the mouse was clicked within the rect_
			Vector2 touchPoint_ = new Vector2(-1f, -1f);
			switch (world.platform)
			{
				case Platform.PC:
					if (world.b2Input.GetMouseButtonDown(0))
					{
						touchPoint_ = world.b2Input.mousePosition;
						// Input positions count y from the bottom of the screen and GUI rects
						// count from the top, so y is flipped.
						touchPoint_.y = Screen.height - touchPoint_.y;
					}
					break;
				case Platform.Mobile:
					// The finger id is kept in the fingerId field so that OnDown waits for the
					// same touch to end.
					if (world.b2Input.GetTouchBegan(out fingerId))
					{
						Touch touch_ = world.b2Input.FindTouch(fingerId);
						touchPoint_ = touch_.position;
						touchPoint_.y = Screen.height - touchPoint_.y;
					}
					break;
			}
			
			if (rect_.Contains(touchPoint_))
			{
				status = Status.Down;
				if (callbackObj != null)
				{
					Debug.Log("SendMessage (" + name + ") -> OnRepeatButtonDown (parameter: " + label + ") (" + callbackObj.name + ")");
					callbackObj.SendMessage("OnRepeatButtonDown", label);
				}
			}
		}

		protected override void OnDown()
		{
			bool ended_ = false;
			switch (world.platform)
			{
				case Platform.PC:
					ended_ = world.b2Input.GetMouseButtonUp(0);
					break;
				case Platform.Mobile:
					ended_ = world.b2Input.GetTouchEnded(fingerId);
					break;
			}
			
			// Release counts anywhere on screen, not only inside the rect.
			if (ended_)
			{
				status = Status.Up;
				if (callbackObj != null)
				{
					Debug.Log("SendMessage (" + name + ") -> OnRepeatButtonUp (parameter: " + label + ") (" + callbackObj.name + ")");
					callbackObj.SendMessage("OnRepeatButtonUp", label);
				}
			}
		}
		#endregion
	}
}
