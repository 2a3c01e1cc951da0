/*
 * Two child GUI elements for the analog stick. Board builds a background panel with four arrow
 * icons around it, and Stick builds the knob from a background and an icon. Each creates its
 * textures in MainAwake after base.MainAwake, and parents them to itself.
 */
using UnityEngine;

namespace Airport2015.Gameplay.AnalogStick
{
	public class Board : MTGuiElement
	{
		public MTGuiTexture bg;

		public MTGuiTexture[] icons;

		public override void MainAwake()
		{
			base.MainAwake();
			AddBg();
			AddIcons();
		}

		public void AddBg()
		{
			bg = MTGui.CreateTexture(gameObject, "Bg");
			Texture2D tex = (Texture2D)Resources.Load("GUI/AnalogStick/panel_bg");
			bg.GuiTransform.SetAlignment(MTGuiAlignment.Center);
			bg.SetTexture(tex);
			bg.SetSize(tex);
			bg.SetParent(this);
		}
		
		public void AddIcons()
		{	
			icons = new MTGuiTexture[4];

			for (int i = 0; i < icons.Length; i++)
			{
				icons[i] = MTGui.CreateTexture(gameObject, "Icon");
				Texture2D tex = (Texture2D)Resources.Load("GUI/AnalogStick/panel_arrow");
				icons[i].GuiTransform.SetAlignment(MTGuiAlignment.Center);
				// Each index pairs a rotation of i * 90 degrees with one of the four offsets
				// below, which places the arrows 150 units from the center, one on each side along
				// the two axes.
				icons[i].GuiTransform.SetRotateAngle(i * 90);

				switch (i)
				{
					case 0:	icons[i].SetOffset(0, -150, false);		break;
					case 1:	icons[i].SetOffset(150, 0, false);		break;
					case 2:	icons[i].SetOffset(0, 150, false);		break;
					case 3:	icons[i].SetOffset(-150, 0, false);		break;
				}

				icons[i].SetTexture(tex);
				icons[i].SetSize(tex);
				icons[i].SetParent(this);
			}
		}

		public void ChangeType(AnalogStickType type)
		{
			switch(type)
			{
				// Two-directional mode hides icons 1 and 3, the ones on the horizontal offsets,
				// which leaves only the two vertical arrows.
				case AnalogStickType.TwoDirectional:	icons[1].m_Visible = false; icons[3].m_Visible = false; break;
				case AnalogStickType.FourDirectional:	icons[1].m_Visible = true;  icons[3].m_Visible = true;  break;
			}
		}

		public void SetAlpha(float alpha)
		{
			// The foreach casts every child to MTGuiTexture, so a child of any other type would
			// throw InvalidCastException.
			foreach (MTGuiTexture tex in m_Children)
			{
				tex.SetAlpha(alpha);
			}
		}
	}

	public class Stick : MTGuiElement
	{
		public MTGuiTexture bg;
		
		public MTGuiTexture icon;
		
		public override void MainAwake()
		{
			base.MainAwake();
			AddBg();
			AddIcon();
		}
		
		public void AddBg()
		{
			bg = MTGui.CreateTexture(gameObject, "Bg");
			Texture2D tex = (Texture2D)Resources.Load("GUI/AnalogStick/panel_stick");
			bg.GuiTransform.SetAlignment(MTGuiAlignment.Center);
			bg.SetTexture(tex);
			bg.SetSize(tex);
			bg.SetParent(this);
		}
		
		public void AddIcon()
		{
			icon = MTGui.CreateTexture(gameObject, "Icon");
			Texture2D tex = (Texture2D)Resources.Load("GUI/AnalogStick/icons/default");
			icon.GuiTransform.SetAlignment(MTGuiAlignment.Center);
			icon.SetTexture(tex);
			icon.SetSize(tex);
			icon.SetParent(this);
		}
	}
}
