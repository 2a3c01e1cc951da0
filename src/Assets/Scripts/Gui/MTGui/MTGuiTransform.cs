using UnityEngine;

/// <summary>
/// Rect of a gui element: size and offset in design units (a screen 1080 high), scaled to the screen by Screen.height / 1080;
/// aligned in the parent's rect, or in the screen when there is no parent. The bool argument of the setters means "given in pixels".
/// </summary>
public class MTGuiTransform
{
	public const float DESIGN_HEIGHT = 1080f;

	public MTGuiAlignment m_Alignment = MTGuiAlignment.TopLeft;
	public Vector2 m_Offset;
	public float m_OriginWidth;
	public float m_OriginHeight;
	public float m_Scale = 1f;
	public float m_Angle;
	public float m_Alpha = 1f;
	public MTGuiTransform m_Parent;

	/// <summary>
	/// Pixels per design unit of the screen.
	/// </summary>
	public static float ScreenScale
	{
		get { return Screen.height / DESIGN_HEIGHT; }
	}

	/// <summary>
	/// Own scale times the parents' scales.
	/// </summary>
	public float WorldScale
	{
		get { return m_Parent != null ? m_Parent.WorldScale * m_Scale : m_Scale; }
	}

	// pixels per design unit of the size, and of the offset (which is in the parent's units)
	private float SizeScale
	{
		get { return ScreenScale * WorldScale; }
	}

	private float OffsetScale
	{
		get { return ScreenScale * (m_Parent != null ? m_Parent.WorldScale : 1f); }
	}

	public float Width
	{
		get { return m_OriginWidth * SizeScale; }
	}

	public float Height
	{
		get { return m_OriginHeight * SizeScale; }
	}

	/// <summary>
	/// Rect in pixels, inside the parent's rect (origin at the parent's top left), or on the screen when there is no parent.
	/// </summary>
	public Rect CurrRect
	{
		get
		{
			float areaWidth = m_Parent != null ? m_Parent.Width : Screen.width;
			float areaHeight = m_Parent != null ? m_Parent.Height : Screen.height;
			int column = (int)m_Alignment % 3;
			int row = (int)m_Alignment / 3;
			float w = Width;
			float h = Height;
			float x = (areaWidth - w) * column * 0.5f + m_Offset.x * OffsetScale;
			float y = (areaHeight - h) * row * 0.5f + m_Offset.y * OffsetScale;
			return new Rect(x, y, w, h);
		}
	}

	/// <summary>
	/// Rect in pixels on the screen.
	/// </summary>
	public Rect WorldRect
	{
		get
		{
			Rect rect = CurrRect;
			if (m_Parent != null)
			{
				Rect parentRect = m_Parent.WorldRect;
				rect.x += parentRect.x;
				rect.y += parentRect.y;
			}
			return rect;
		}
	}

	public Vector2 Position
	{
		get { return CurrRect.position; }
	}

	public Vector2 CenterPos
	{
		get { return CurrRect.center; }
	}

	public void SetParent(MTGuiTransform parent)
	{
		m_Parent = parent;
	}

	public void SetAlignment(MTGuiAlignment alignment)
	{
		m_Alignment = alignment;
	}

	public MTGuiAlignment GetAlignment()
	{
		return m_Alignment;
	}

	public void SetSize(float width, float height, bool pixels = false)
	{
		float scale = pixels ? SizeScale : 1f;
		m_OriginWidth = width / scale;
		m_OriginHeight = height / scale;
	}

	public void SetSize(Texture2D tex)
	{
		if (tex == null)
		{
			SetSize(0f, 0f);
			return;
		}
		SetSize(tex.width, tex.height);
	}

	public void SetHeight(float height, bool pixels = false)
	{
		m_OriginHeight = height / (pixels ? SizeScale : 1f);
	}

	public void SetOffset(float x, float y, bool pixels = false)
	{
		float scale = pixels ? OffsetScale : 1f;
		m_Offset = new Vector2(x / scale, y / scale);
	}

	public void SetOffset(Vector2 offset, bool pixels = false)
	{
		SetOffset(offset.x, offset.y, pixels);
	}

	public void SetOffsetX(float x, bool pixels = false)
	{
		m_Offset.x = x / (pixels ? OffsetScale : 1f);
	}

	public void SetOffsetY(float y, bool pixels = false)
	{
		m_Offset.y = y / (pixels ? OffsetScale : 1f);
	}

	public void AppendOffsetX(float x, bool pixels = false)
	{
		m_Offset.x += x / (pixels ? OffsetScale : 1f);
	}

	public Vector2 GetOffset()
	{
		return m_Offset;
	}

	public void SetScale(float scale)
	{
		m_Scale = scale;
	}

	public void SetRotateAngle(float angle)
	{
		m_Angle = angle;
	}

	public float GetAngle()
	{
		return m_Angle;
	}

	public float GetAlpha()
	{
		return m_Alpha;
	}
}
