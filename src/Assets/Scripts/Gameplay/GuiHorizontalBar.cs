/*
 * Draws a horizontal bar: a background texture, an icon on its left and a line of centred white
 * text. At awake it loads the bar texture set, builds the text style, creates the icon child and
 * the text rectangle, then applies the default background and boarding icon. MainGUI opens a group
 * on the bar's rectangle and draws the text inside it, so the text rectangle is measured from the
 * bar's top-left corner.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class GuiHorizontalBar : MTGuiElement
	{
		private Texture2D m_Bg;
		private BtnTexSet m_TextureSet;
		private HorizontalIconType m_IconType;
		private MTGuiTexture m_Icon;
		private MTGuiLabel m_Label;
		private MTGuiTransform m_ContentTrm;
		private string m_Content;
		private Font m_Font;
		private GUIStyle m_ContentStyle;

		public void SetContent(string content){
			m_Content = content;
		}

		/// <summary>
		/// Order matters here: SetIcon needs both m_TextureSet and the m_Icon child made by
		/// AddIcon.
		/// </summary>
		public override void MainAwake(){
			this.m_TextureSet = ResourcesManager.GetBtnTextureSet(ButtonType.HORIZONTALBAR);

			InitGUIStyle();
			AddIcon();
			AddContent();

			this.SetBg(this.m_TextureSet.Normal);
			this.SetIcon(HorizontalIconType.BOARDING);
		}

		public void SetBg(Texture2D tex){
			this.m_Bg = tex;
			// The bar takes the texture's size, so changing the background also resizes the
			// element.
			base.GuiTransform.SetSize(tex);
		}
		
		public void SetIcon(HorizontalIconType type){
			this.m_IconType = type;
			// Unlike the circle controls, the icon index is the enum value itself, not a pair.
			this.m_Icon.SetTexture(this.m_TextureSet.GetIcon((int) type), true);
		}

		public void InitGUIStyle(){
			this.m_Font = (Resources.Load("Font/Font_officina") as Font);
			this.m_ContentStyle = new GUIStyle();
			this.m_ContentStyle.alignment = TextAnchor.MiddleCenter;
			this.m_ContentStyle.normal.textColor = Color.white;
			this.m_ContentStyle.font = this.m_Font;
			// DrawContent overwrites this size each frame from the text rectangle's height.
			this.m_ContentStyle.fontSize = 24;
			this.m_ContentStyle.fontStyle = FontStyle.Bold;
		}

		public void AddIcon(){
			m_Icon = MTGui.CreateTexture(gameObject, "Icon");
			m_Icon.GuiTransform.SetAlignment(MTGuiAlignment.LEFTMIDDLE);
			m_Icon.SetParent(this);
		}

		public void AddContent(){
			m_Content = "--";
			this.m_ContentTrm = new MTGuiTransform();
			this.m_ContentTrm.SetAlignment(MTGuiAlignment.TOPLEFT);
			// The text rectangle is 240x70, offset 82 right and 15 down from the bar's corner,
			// which leaves room for the icon.
			this.m_ContentTrm.SetOffset(82f,15);
			this.m_ContentTrm.SetSize(240f,70f);
			m_ContentTrm.SetParent(base.GuiTransform);
		}

		public void AddLabel(){
			this.m_Label = MTGui.CreateLabel(this.gameObject, "Content");
			this.m_Label.GuiTransform.SetAlignment(MTGuiAlignment.MIDDLERIGHT);
			this.m_Label.SetSize(240f,70f);
			this.m_Label.SetStyle(this.m_ContentStyle);
			this.m_Label.SetParent(this);
		}

		public override void MainGUI(){
			if (this.m_Bg == null)
			{
				return;
			}
			GUI.BeginGroup(base.GuiTransform.CurrRect, this.m_Bg);
			DrawContent();
			GUI.EndGroup();
		}

		private void DrawContent(){
			// The text rectangle only exists once AddContent has run.
			if (this.m_ContentTrm == null)
			{
				return;
			}
			// The font is 80% of the rectangle's height, so a height of 70 gives FloorToInt(56.0)
			// = 56.
			this.m_ContentStyle.fontSize = Mathf.FloorToInt(this.m_ContentTrm.Height * 0.8f);
			GUI.Label(this.m_ContentTrm.CurrRect, this.m_Content, this.m_ContentStyle);
		}
	}
}
