/*
 * Thin static wrappers over Unity's immediate-mode GUI: DrawTexture skips a null texture, Label
 * picks the overload by style, and Button always returns false.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class myGUI
	{	
		public static void DrawTexture(Rect r, Texture tex)
		{
			if(tex)
			{
				GUI.DrawTexture(r, tex);
			}
		}
		
		public static void Label(Rect r, string s, GUIStyle style = null)
		{
			if(style != null)
			{
				GUI.Label(r, s, style);
			}
			else
			{
				GUI.Label(r, s);
			}
		}
		
		public static bool Button(Rect r, Texture2D icon, GUIStyle style = null)
		{
			return false;
		}
	}
}
