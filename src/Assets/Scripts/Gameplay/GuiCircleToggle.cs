/*
 * A round on/off toggle that uses the shared circle texture set and gives the base toggle both
 * icons of its type's pair.
 */
namespace Airport2015.Gameplay
{
	public class GuiCircleToggle : MTGuiToggle
	{
		public BtnTexSet m_TextureSet;
		public CircleIconType m_IconType;

		public override void MainAwake()
		{
			this.m_TextureSet = ResourcesManager.GetBtnTextureSet(ButtonType.CIRCLE);
			this.m_Normal = this.m_TextureSet.Normal;
			this.m_Active = this.m_TextureSet.Active;
			base.MainAwake();
		}
		
		public override void MainUpdate()
		{
			base.MainUpdate();
		}
		
		public virtual void SetIcon(CircleIconType type)
		{
			this.m_IconType = type;
			if (this.m_TextureSet != null)
			{
				int num = (int)type * 2;
				// Indices type*2 and type*2+1 are the off and on icons, so the base toggle can
				// swap between them without calling SetIcon again.
				base.SetIcon(this.m_TextureSet.GetIcon(num), this.m_TextureSet.GetIcon(num + 1));
			}
		}
	}
}
