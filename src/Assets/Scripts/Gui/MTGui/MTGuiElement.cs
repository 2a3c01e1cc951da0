using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A gui element: a component with a gui transform and child elements.
/// An element without a parent element updates and draws itself (and its children) each frame;
/// the children are updated by their parent and drawn after it.
/// </summary>
public class MTGuiElement : MonoBehaviour
{
	/// <summary>
	/// Touches (and the mouse, as MOUSE_ID) held by a gui element.
	/// </summary>
	public static List<int> UsedTouchID = new List<int>();

	/// <summary>
	/// While set, gui elements take no new touch (the camera has it).
	/// </summary>
	public static bool CameraInputLock;

	public const int MOUSE_ID = -1;

	public MTGuiTransform m_Transform = new MTGuiTransform();
	public MTGuiElement m_Parent;
	public List<MTGuiElement> m_Children = new List<MTGuiElement>();
	public bool m_Visible = true;
	public bool m_Enable = true;

	public MTGuiTransform GuiTransform
	{
		get { return m_Transform; }
	}

	#region Unity event function
	void Awake()
	{
		MainAwake();
	}

	void Update()
	{
		if (m_Parent == null)
		{
			MainUpdate();
		}
	}

	void OnGUI()
	{
		if (m_Parent == null)
		{
			GuiRender();
		}
	}
	#endregion Unity event function

	public virtual void MainAwake()
	{
	}

	public virtual void MainUpdate()
	{
	}

	/// <summary>
	/// Draws the element itself, at GuiTransform.WorldRect.
	/// </summary>
	public virtual void MainGUI()
	{
	}

	public virtual void InputUpdate()
	{
	}

	/// <summary>
	/// Draws the element with its alpha and angle, then its children.
	/// </summary>
	public virtual void GuiRender()
	{
		if (!m_Visible)
		{
			return;
		}
		if (m_Transform.m_Alpha > 0f && !IsOutOfScreen())
		{
			Color cacheColor = GUI.color;
			Matrix4x4 cacheMatrix = GUI.matrix;
			if (m_Transform.m_Alpha < 1f)
			{
				GUI.color = new Color(cacheColor.r, cacheColor.g, cacheColor.b, cacheColor.a * m_Transform.m_Alpha);
			}
			if (m_Transform.m_Angle % 360f != 0f)
			{
				GUIUtility.RotateAroundPivot(m_Transform.m_Angle, m_Transform.WorldRect.center);
			}
			MainGUI();
			GUI.color = cacheColor;
			GUI.matrix = cacheMatrix;
		}
		foreach (MTGuiElement child in m_Children.ToArray())
		{
			if (child != null)
			{
				child.GuiRender();
			}
		}
	}

	public void SetParent(MTGuiElement parent)
	{
		if (m_Parent != null)
		{
			m_Parent.m_Children.Remove(this);
		}
		m_Parent = parent;
		if (parent != null)
		{
			parent.m_Children.Add(this);
		}
		m_Transform.SetParent(parent != null ? parent.m_Transform : null);
	}

	public void SetOffset(float x, float y, bool pixels = false)
	{
		m_Transform.SetOffset(x, y, pixels);
	}

	public void SetSize(float width, float height, bool pixels = false)
	{
		m_Transform.SetSize(width, height, pixels);
	}

	public void SetSize(Texture2D tex)
	{
		m_Transform.SetSize(tex);
	}

	public void SetAlpha(float alpha)
	{
		m_Transform.m_Alpha = alpha;
	}

	/// <summary>
	/// True when no part of the element is on the screen.
	/// </summary>
	public bool IsOutOfScreen()
	{
		Rect rect = m_Transform.WorldRect;
		return rect.xMax < 0f || rect.yMax < 0f || rect.x > Screen.width || rect.y > Screen.height;
	}

	/// <summary>
	/// Moves a value toward a target, by speed per second of the remaining distance.
	/// </summary>
	public float FloatUpdate(float curr, float target, float speed)
	{
		return Mathf.Lerp(curr, target, speed * Time.deltaTime);
	}
}
