/*
 * Vertical slider skinned from the vertical bar texture set, with a centred icon child chosen by
 * m_IconType and a minimum value of -1.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
  public class GuiVerticalSlider : MTGuiVerticalSlider {
    public VerticalIconType m_IconType;
    public MTGuiTexture m_Icon;
    public BtnTexSet m_TextureSet;

    public override void MainAwake () {
      // Textures are assigned before base.MainAwake so it builds from them; the area and icon
      // adjustments come after it.
      m_TextureSet = ResourcesManager.GetBtnTextureSet (ButtonType.VERTICALBAR);
      m_Background = m_TextureSet.Normal;
      m_SliderNormal = m_TextureSet.GetOther (0);

      base.MainAwake ();

      m_SliderArea.GuiTransform.SetHeight (220.0f);
      m_SliderArea.GuiTransform.SetOffsetY (-35.0f);

      m_Icon = MTGui.CreateTexture (gameObject, "Icon");
      m_Icon.GuiTransform.SetAlignment (MTGuiAlignment.Middle);
      m_Icon.GuiTransform.SetOffsetY (-5.0f);
      m_Icon.SetParent (this);

      m_MinValue = -1.0f;

      SetIconType (m_IconType);
    }

    /// <summary>
    /// Can be called again later to swap the icon.
    /// </summary>
    public void SetIconType (VerticalIconType type) {
      m_IconType = type;
      m_Icon.SetTexture (m_TextureSet.GetIcon ((int) type), true);
    }
  }
}
