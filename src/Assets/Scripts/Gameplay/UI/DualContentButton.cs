/*
 * Button that draws its background plus an icon, a main line of text and a smaller second line,
 * each in a fixed rect of unscaled reference units set up in Init and rescaled when drawn. Both
 * text lines share the owning menu's content style and set its font size just before use. Its own
 * click handling is switched off by empty OnFixedUp and OnFixedDown overrides.
 */
using UnityEngine;

namespace Airport2015.Gameplay.UI
{
	public class DualContentButton : Button
	{
		protected Rect imageRect;
		protected Rect textRect;
		
		protected Rect subImageRect;
		protected Rect subTextRect;
		
		public GUIContent content;
		public GUIContent subContent;
		
		/// <summary>
		/// Must be set before drawing: buttonStyle and contentStyle read from it.
		/// </summary>
		public Menu menu;
		
		// ----------------------------------------------------------------- //
		
		protected GUIStyle buttonStyle
		{
			get { return menu.buttonStyle; }
		}
		protected GUIStyle contentStyle
		{
			get { return menu.contentStyle; }
		}
		
		// ================================================================= //
		// BaseBehaviour : Native Methods
		// ================================================================= //
		
		public override void Awake()
		{
			base.Awake();
		}
		
		// ----------------------------------------------------------------- //
		
		public override void Init()
		{
			base.Init();
			
			AddImage();
			AddText();
			AddSubText();
		}
		protected virtual void AddImage()
		{
			imageRect = new Rect(0.0f, 
			                     0.0f,
			                     content.image.width, 
			                     content.image.height);
			// Icon sits 20 units from the left, centred vertically: for a height of 90 and a
			// 64-pixel icon, y = 45 − 32 = 13.
			imageRect.x = 20.0f;
			imageRect.y = height / 2.0f - imageRect.height / 2.0f;
		}
		protected virtual void AddText()
		{
			// Main text starts at x 110, right of the icon, and takes the upper half of the label
			// area.
			textRect = new Rect(110.0f, 
			                    10.0f, 
			                    210.0f, 
			                    45.0f);
		}
		protected virtual void AddSubText()
		{
			// Second line sits right under the main text, at y 55 and 30 units tall.
			subTextRect = new Rect(110.0f, 
			                       55.0f,
			                       210.0f,
			                       30.0f);
		}
		
		public virtual void OnDraw()
		{
			if (isVisible == false)
				return;
			
			active = GUI.enabled;

			// ------------------------------------------------------------- //
			
			Rect rect = new Rect(x + offset.x, y + offset.y, width, height);
			rect = MultipleScreens.Rescale(rect);
			Matrix4x4 matrix = GUI.matrix;
			if (rotation != 0.0f)
				GUIUtility.RotateAroundPivot(rotation, MultipleScreens.Rescale(center));

			// ------------------------------------------------------------- //
			
			GUI.BeginGroup(rect);
			GUI.color = GUI.enabled ? new Color(1.0f, 1.0f, 1.0f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);
			
			rect = new Rect(0.0f, 0.0f, width, height);
			rect = MultipleScreens.Rescale(rect);
			// Draws the button background only; the click result is not used here.
			GUI.Button(rect, string.Empty, style);
			
			DrawImage();
			
			DrawText();

			DrawSubText();
			
			GUI.EndGroup();
			GUI.matrix = matrix;
		}
		protected virtual void DrawImage()
		{
			// A zero-area rect marks a part that was never laid out, and it is skipped.
			if (imageRect.width * imageRect.height == 0.0f)
				return;
			
			Rect rect = MultipleScreens.Rescale(imageRect);
			GUI.DrawTexture(rect, content.image);
		}
		protected virtual void DrawSubImage()
		{
			if (subImageRect.width * subImageRect.height == 0.0f)
				return;
			
			Rect rect = MultipleScreens.Rescale(subImageRect);
			GUI.DrawTexture(rect, subContent.image);
		}
		protected virtual void DrawText()
		{
			if (textRect.width * textRect.height == 0.0f)
				return;
			
			Rect rect = MultipleScreens.Rescale(textRect);
			// Font size is 80 % of the rescaled line height: a line rescaled to 45 px gets size
			// 36. The style is shared, so each line sets its own size just before drawing.
			contentStyle.fontSize = Mathf.FloorToInt(rect.height * 0.8f);
			GUI.Label(rect, content.text, contentStyle);
		}
		protected virtual void DrawSubText()
		{
			if (subTextRect.width * subTextRect.height == 0.0f)
				return;
			
			Rect rect = MultipleScreens.Rescale(subTextRect);
			contentStyle.fontSize = Mathf.FloorToInt(rect.height * 0.8f);
			GUI.Label(rect, subContent.text, contentStyle);
		}
		
		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();
		}
		
		/// <summary>
		/// Left empty so the base fixed-update up and down handling does nothing for this button.
		/// </summary>
		protected override void OnFixedUp()
		{
		}
		
		protected override void OnFixedDown()
		{
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
		}
 

		// ================================================================= //
		// BaseUI : Methods :
		// ================================================================= //
		
		protected override void OnUp()
		{
			base.OnUp();
		}
		
		protected override void OnDown()
		{
			base.OnDown();
		}
	}
}
