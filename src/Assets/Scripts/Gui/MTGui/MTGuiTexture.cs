using UnityEngine;

/// <summary>
/// A gui element that draws a texture over its rect.
/// </summary>
public class MTGuiTexture : MTGuiElement
{
	public Texture2D m_Texture;

	/// <summary>
	/// Sets the texture; with fitSize (or while the element has no size yet) the element takes the texture's size.
	/// </summary>
	public void SetTexture(Texture2D tex, bool fitSize = false)
	{
		m_Texture = tex;
		if (tex != null && (fitSize || (m_Transform.m_OriginWidth == 0f && m_Transform.m_OriginHeight == 0f)))
		{
			m_Transform.SetSize(tex);
		}
	}

	public override void MainGUI()
	{
		if (m_Texture != null)
		{
			GUI.DrawTexture(m_Transform.WorldRect, m_Texture);
		}
	}
}
