/*
 * Static IMGUI helpers that fake text outlines and drop shadows by drawing the same label several
 * times with shifted rects. Each one copies the given style, so the caller's style is left
 * unchanged.
 */
using UnityEngine;

namespace Airport2015
{
	public class GUIExtension
	{
		public GUIExtension()
		{
		}
		
		public static void OutlineLabel(Rect rect, GUIContent content, GUIStyle style, Color textColor, Color outlineColor, float outlineWidth)
		{
			GUIStyle outlineStyle = new GUIStyle(style);
			outlineStyle.normal.textColor = outlineColor;
			
			// draw outline
			rect.x -= outlineWidth;
			rect.y -= outlineWidth;
			// Rect is a struct, so these shifts change only the local copy. The four outline
			// passes land at (x-w, y-w), (x+w, y-w), (x-w, y+w) and (x+w, y+w), and the last step
			// returns to (x, y) for the text.
			GUI.Label(rect, content, outlineStyle);
			
			rect.x += outlineWidth * 2f;
			GUI.Label(rect, content, outlineStyle);
			
			rect.x -= outlineWidth * 2f;
			rect.y += outlineWidth * 2f;
			GUI.Label(rect, content, outlineStyle);
			
			rect.x += outlineWidth * 2f;
			GUI.Label(rect, content, outlineStyle);
			
			// draw text
			outlineStyle.normal.textColor = textColor;
			rect.x -= outlineWidth;
			rect.y -= outlineWidth;
			GUI.Label(rect, content, outlineStyle);
		}
		
		public static bool DropShadowButton(Rect rect, string content, GUIStyle style, Color textColor, Color shadowColor, Vector2 direction)
		{
			bool press = false;
			
			GUIStyle btnStyle = new GUIStyle(style);
			// The button is drawn with empty content, so it supplies only the background and the
			// press result. The labels then draw the text over it with their backgrounds cleared:
			// the shadow goes first at rect + direction, so the text covers it.
			press = GUI.Button(rect, string.Empty, btnStyle);
			
			GUIStyle textStyle = new GUIStyle(style);
			textStyle.normal.background = null;
			textStyle.active.background = null;
			
			// draw shadow
			textStyle.normal.textColor = shadowColor;
			rect.x += direction.x;
			rect.y += direction.y;
			GUI.Label(rect, content, textStyle);
			
			// draw text
			textStyle.normal.textColor = textColor;
			rect.x -= direction.x;
			rect.y -= direction.y;
			GUI.Label(rect, content, textStyle);
			
			return press;
		}
	}
}
