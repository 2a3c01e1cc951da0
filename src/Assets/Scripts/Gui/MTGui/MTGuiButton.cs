using UnityEngine;

/// <summary>
/// A gui button held by a touch (on a phone) or the mouse: Active while held on it, Select for one update when released on it.
/// With m_KeepActive it stays Active while held, even off its rect (for drags); m_CurrPos and m_DeltaPos follow the holding point (gui pixels, y down).
/// </summary>
public class MTGuiButton : MTGuiElement
{
	private const int NO_TOUCH = int.MinValue;

	public Texture2D m_Normal;
	public Texture2D m_Active;
	public Texture2D m_IconNormal;
	public Texture2D m_IconActive;
	public bool m_KeepActive;
	public Vector2 m_CurrPos;
	public Vector2 m_DeltaPos;
	public int m_TouchID = NO_TOUCH;

	private MTGuiState m_State = MTGuiState.Normal;
	private MTGuiState m_FrameState = MTGuiState.Normal;
	private int m_InputFrame = -1;

	public MTGuiState State
	{
		get { return m_State; }
		set { m_State = value; }
	}

	public override void MainAwake()
	{
		base.MainAwake();
		if (m_Normal != null)
		{
			m_Transform.SetSize(m_Normal);
		}
	}

	public override void MainUpdate()
	{
		InputUpdate();
	}

	public void SetBackground(Texture2D normal, Texture2D active)
	{
		m_Normal = normal;
		m_Active = active;
		if (normal != null)
		{
			m_Transform.SetSize(normal);
		}
	}

	public void SetIcon(Texture2D normal, Texture2D active)
	{
		m_IconNormal = normal;
		m_IconActive = active;
	}

	/// <summary>
	/// Reads the touches and the mouse once a frame (a second call in the same frame gives the same state).
	/// </summary>
	public override void InputUpdate()
	{
		if (m_InputFrame == Time.frameCount)
		{
			m_State = m_FrameState;
			return;
		}
		m_InputFrame = Time.frameCount;
		m_DeltaPos = Vector2.zero;

		if (!m_Visible || !m_Enable)
		{
			ReleaseTouch();
			m_State = MTGuiState.Normal;
		}
		else if (m_TouchID != NO_TOUCH)
		{
			HoldUpdate();
		}
		else
		{
			m_State = MTGuiState.Normal;
			if (!CameraInputLock)
			{
				PressUpdate();
			}
		}
		m_FrameState = m_State;
	}

	// a new touch or mouse press on the button
	private void PressUpdate()
	{
		Rect rect = m_Transform.WorldRect;
		foreach (Touch touch in Input.touches)
		{
			Vector2 pos = GuiPoint(touch.position);
			if (touch.phase == TouchPhase.Began && !UsedTouchID.Contains(touch.fingerId) && rect.Contains(pos))
			{
				Hold(touch.fingerId, pos);
				return;
			}
		}
		if (Input.GetMouseButtonDown(0) && !UsedTouchID.Contains(MOUSE_ID))
		{
			Vector2 pos = GuiPoint(Input.mousePosition);
			if (rect.Contains(pos))
			{
				Hold(MOUSE_ID, pos);
			}
		}
	}

	private void Hold(int id, Vector2 pos)
	{
		m_TouchID = id;
		UsedTouchID.Add(id);
		m_CurrPos = pos;
		m_State = MTGuiState.Active;
	}

	// the held touch or mouse: moved, lifted, or gone off the button
	private void HoldUpdate()
	{
		bool down = false;
		Vector2 pos = m_CurrPos;
		if (m_TouchID == MOUSE_ID)
		{
			down = Input.GetMouseButton(0);
			pos = GuiPoint(Input.mousePosition);
		}
		else
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.fingerId == m_TouchID)
				{
					down = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
					pos = GuiPoint(touch.position);
				}
			}
		}
		m_DeltaPos = pos - m_CurrPos;
		m_CurrPos = pos;

		bool inside = m_Transform.WorldRect.Contains(pos);
		if (!down)
		{
			ReleaseTouch();
			m_State = inside ? MTGuiState.Select : MTGuiState.Normal;
			if (inside)
			{
				OnSelect();
			}
		}
		else if (!inside && !m_KeepActive)
		{
			ReleaseTouch();
			m_State = MTGuiState.Normal;
		}
		else
		{
			m_State = MTGuiState.Active;
		}
	}

	/// <summary>
	/// Called once when the button is released on.
	/// </summary>
	protected virtual void OnSelect()
	{
	}

	private void ReleaseTouch()
	{
		if (m_TouchID != NO_TOUCH)
		{
			UsedTouchID.Remove(m_TouchID);
			m_TouchID = NO_TOUCH;
		}
	}

	// screen point (origin bottom left) to gui point (origin top left)
	private static Vector2 GuiPoint(Vector3 screen)
	{
		return new Vector2(screen.x, Screen.height - screen.y);
	}

	void OnDestroy()
	{
		ReleaseTouch();
	}

	public override void MainGUI()
	{
		DrawButton(m_State == MTGuiState.Active && m_Active != null ? m_Active : m_Normal,
			m_State == MTGuiState.Active && m_IconActive != null ? m_IconActive : m_IconNormal);
	}

	/// <summary>
	/// Draws the background over the rect and the icon, at its own size, in the middle.
	/// </summary>
	protected void DrawButton(Texture2D background, Texture2D icon)
	{
		Rect rect = m_Transform.WorldRect;
		if (background != null)
		{
			GUI.DrawTexture(rect, background);
		}
		if (icon != null)
		{
			float scale = MTGuiTransform.ScreenScale * m_Transform.WorldScale;
			Vector2 size = new Vector2(icon.width * scale, icon.height * scale);
			GUI.DrawTexture(new Rect(rect.center.x - size.x / 2f, rect.center.y - size.y / 2f, size.x, size.y), icon);
		}
	}
}
