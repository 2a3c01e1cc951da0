/*
 * A bottom-anchored info badge: a background texture with an icon, a purple value text inside the
 * background and a wider white name text. The transforms are built at awake. SetBackground must
 * run before the sizes make sense, because it sizes the element, the value area and the name area
 * from the background's original size. GuiRender applies the element's alpha and rotation, draws
 * the value in nested groups and draws the name in world coordinates. It then restores the GUI
 * colour and matrix.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class GuiMachineInfo : MTGuiElement
	{
		public MTGuiTexture m_Background;
		public MTGuiTexture m_Icon;
		public MTGuiTransform m_ValueTrm;
		public MTGuiTransform m_NameTrm;
		public GUIStyle m_ValueStyle;
		public GUIStyle m_NameStyle;
		public string m_Value;
		public string m_Name;
		public Font m_Font;

		public override void MainAwake(){
			m_Font = (Resources.Load("Font/Font_officina") as Font);

			this.GuiTransform.SetAlignment(MTGuiAlignment.BOTTOMCENTER);

			this.m_Background = MTGui.CreateTexture(this.gameObject,"Background");
			this.m_Background.GuiTransform.SetAlignment(MTGuiAlignment.BOTTOMCENTER);
			this.m_Background.SetParent(this);

			this.m_Icon = MTGui.CreateTexture(this.gameObject,"Icon");
			this.m_Icon.GuiTransform.SetAlignment(MTGuiAlignment.LEFTMIDDLE);
			// The icon is parented to the background rather than to this element, so it moves with
			// the background.
			this.m_Icon.SetParent(m_Background);

			this.m_ValueTrm = new MTGuiTransform();
			// This height is only provisional, because the background has no texture yet.
			// SetBackground sets it again.
			this.m_ValueTrm.SetSize(176F, this.m_Background.GuiTransform.m_OriginHeight * 0.8f);
			this.m_ValueTrm.SetAlignment(MTGuiAlignment.LEFTMIDDLE);
			this.m_ValueTrm.SetOffsetX(80);
			this.m_ValueTrm.SetParent(this.m_Background.GuiTransform);

			this.m_ValueStyle = new GUIStyle();
			this.m_ValueStyle.alignment = TextAnchor.MiddleCenter;
			this.m_ValueStyle.normal.textColor = GuiColorStyle.Purple;
			this.m_ValueStyle.font = this.m_Font;

			this.m_NameTrm = new MTGuiTransform();
			this.m_NameTrm.SetParent(this.GuiTransform);

			// The name style copies the value style's font and centring, then switches to left
			// alignment and white.
			this.m_NameStyle = new GUIStyle(this.m_ValueStyle);
			this.m_NameStyle.alignment = TextAnchor.MiddleLeft;
			this.m_NameStyle.normal.textColor = Color.white;
		}

		public override void GuiRender(){
			base.GuiRender();
			// base.GuiRender always runs; the custom text is skipped when the element is fully
			// transparent, hidden or off screen.
			if (this.m_Transform.m_Alpha <= 0f || !this.m_Visible)
			{
				return;
			}
			if (IsOutOfScreen())
			{
				return;
			}
			// The colour and matrix are cached so that the alpha tint and the rotation do not leak
			// into later GUI drawing.
			Color cacheColor = GUI.color;
			Matrix4x4 cacheMatrix = GUI.matrix;
			if (this.m_Transform.GetAlpha() < 1f)
			{
				GUI.color = new Color(1F, 1F, 1F, this.m_Transform.GetAlpha());
			}
			if (this.m_Transform.GetAngle() % 360f != 0f)
			{
				GUIUtility.RotateAroundPivot(this.m_Transform.GetAngle(), this.m_Transform.CenterPos);
			}
			// The value rectangle is relative to the background, which is relative to the element,
			// so two groups are opened.
			GUI.BeginGroup(this.GuiTransform.CurrRect);
			GUI.BeginGroup(this.m_Background.GuiTransform.CurrRect);
			this.Label(this.m_ValueTrm.CurrRect, this.m_Value, this.m_ValueStyle);
			GUI.EndGroup();
			GUI.EndGroup();

			// The name is drawn outside the groups, in world coordinates.
			this.Label(this.m_NameTrm.WorldRect, this.m_Name, this.m_NameStyle);

			GUI.color = cacheColor;
			GUI.matrix = cacheMatrix;
		}

		public void SetTextures(Texture2D bg,Texture2D icon){
			SetBackground (bg);
			SetIcon (icon);
		}

		public void SetBackground(Texture2D bg){
			this.m_Background.SetTexture(bg, true);
			// The element's height is fixed at 105 whatever the texture height; its width follows
			// the background.
			this.GuiTransform.SetSize(m_Background.GuiTransform.m_OriginWidth, 105f);

			this.m_ValueTrm.SetHeight(m_Background.GuiTransform.m_OriginHeight * 0.8f);
			// The name area is twice as wide as the background, so long names can run past it.
			this.m_NameTrm.SetSize(m_Background.GuiTransform.m_OriginWidth * 2, 35f);
		}

		public void SetIcon(Texture2D icon){
			this.m_Icon.SetTexture(icon, true);
		}

		private void Label(Rect r,string str,GUIStyle style){
			// The font size is refit on every call so that the text fills rectangle r.
			style = FontManager.CurrFontManager.NewFontSzie(style, new GUIContent(str), r.width, r.height, 1);
			GUI.Label(r, str, style);
		}

		public void SetValue(string val){
			this.m_Value = val;
		}

		public void SetName(string name){
			this.m_Name = name;
		}
	}
}
