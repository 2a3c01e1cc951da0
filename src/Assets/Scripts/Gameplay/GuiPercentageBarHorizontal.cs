/*
 * A horizontal percentage bar with an icon on the left and a text label. It uses the horizontal
 * bar texture set for the background and fill.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class GuiPercentageBarHorizontal :MTGuiPercentageBar {
		public VerticalIconType m_IconType;
		public MTGuiTexture m_Icon;
		public BtnTexSet m_TextureSet;
		public MTGuiTransform m_ContentTrm;
		public string m_Content;

		public override void MainAwake(){
			this.m_TextureSet = ResourcesManager.GetBtnTextureSet(ButtonType.HORIZONTALBAR);
			this.m_Background = this.m_TextureSet.Normal;
			// The fill texture is the set's extra texture at index 1.
			this.m_PercentageTex = this.m_TextureSet.GetOther(1);
			
			// Textures are assigned before base.MainAwake, and the fill area is resized only after
			// it.
			base.MainAwake();

			this.m_PercentageArea.SetSize(210f,20f);
			this.m_PercentageArea.GuiTransform.SetOffsetX(-35f);

			m_Icon = MTGui.CreateTexture(gameObject, "Icon");
			m_Icon.GuiTransform.SetAlignment(MTGuiAlignment.LEFTMIDDLE);
			m_Icon.GuiTransform.SetOffsetY(-5);
			m_Icon.SetParent(this);
		
		
			// This applies the serialized icon type. It needs m_Icon, so it must come after the
			// icon is created.
			this.SetIconType(this.m_IconType);
		
			m_Content = "123456";
			this.m_ContentTrm = new MTGuiTransform();
			this.m_ContentTrm.SetAlignment(MTGuiAlignment.TOPLEFT);
			this.m_ContentTrm.SetSize(200f,200f);
		}

		public void SetIconType(VerticalIconType type){
			this.m_IconType = type;
			this.m_Icon.SetTexture(this.m_TextureSet.GetIcon((int)type), true);
		}

		public void SetContent(string content){
			m_Content = content;
		}

		public override void GuiRender(){
			base.GuiRender();
			// The label is drawn with the default GUI style inside a group on the bar's rectangle.
			GUI.BeginGroup(this.m_Transform.CurrRect);

			GUI.Label(this.m_ContentTrm.CurrRect, this.m_Content);

			GUI.EndGroup();
		}
	}
}
