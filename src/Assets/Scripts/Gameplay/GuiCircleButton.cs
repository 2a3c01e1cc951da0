/*
 * A round on-screen button that takes its normal and pressed backgrounds from the shared circle
 * texture set. Every frame it redraws its icon to match its icon type and whether it is currently
 * pressed.
 */
namespace Airport2015.Gameplay
{
	public class GuiCircleButton :MTGuiButton {
		public BtnTexSet m_TextureSet;

		public CircleIconType m_IconType;		

		public override void MainAwake(){
			this.m_TextureSet = ResourcesManager.GetBtnTextureSet(ButtonType.CIRCLE);

			this.m_Normal = this.m_TextureSet.Normal;
			this.m_Active = this.m_TextureSet.Active;

			base.MainAwake();
		}	
		
		public override void MainUpdate ()
		{
			base.MainUpdate ();
			this.SetIcon(this.m_IconType,(this.State == MTGuiState.ACTIVE));
		}
	
		public virtual void SetIcon( CircleIconType type ,bool active = false ){
			this.m_IconType = type;
			if(this.m_TextureSet != null){
				// Icons sit in pairs per type: index type*2 is the idle icon and type*2+1 the
				// pressed one, so type 3 gives 6 or 7.
				int num = (int)type * 2;
				if (active)
				{
					num++;
				}
				base.SetIcon(this.m_TextureSet.GetIcon(num), null);
			}
		}
	}
}
