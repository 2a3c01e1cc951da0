/*
 * A vertical percentage bar with its icon centred below it, using the vertical bar texture set.
 */
namespace Airport2015.Gameplay
{
	public class GuiPercentageBarVertical : MTGuiPercentageBar
	{
		public VerticalIconType m_IconType;
		public MTGuiTexture m_Icon;
		public BtnTexSet m_TextureSet;

		public override void MainAwake(){
			this.m_TextureSet = ResourcesManager.GetBtnTextureSet(ButtonType.VERTICALBAR);
			this.m_Background = this.m_TextureSet.Normal;
			this.m_PercentageTex = this.m_TextureSet.GetOther(1);

			base.MainAwake();

			// These are the horizontal bar's sizes turned on end: the fill area is 20 wide and 210
			// tall, shifted up 35 instead of left.
			this.m_PercentageArea.SetSize(20f,210f);
			this.m_PercentageArea.GuiTransform.SetOffsetY(-35f);

			m_Icon = MTGui.CreateTexture(gameObject, "Icon");
			m_Icon.GuiTransform.SetAlignment(MTGuiAlignment.BOTTOMCENTER);
			m_Icon.GuiTransform.SetOffsetY(-5);
			m_Icon.SetParent(this);
	
			// The serialized icon type is applied once the icon child exists.
			this.SetIconType(this.m_IconType);
		}

		public void SetIconType(VerticalIconType type){
			this.m_IconType = type;
			this.m_Icon.SetTexture(this.m_TextureSet.GetIcon((int)type), true);
		}
	}
}
