/*
 * Singleton that is created on first use and fits GUIStyle font sizes to a box.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class FontManager : MonoBehaviour
	{
		private static FontManager g_FontManager;
		
		public static FontManager CurrFontManager
		{
			get 
			{
				if( g_FontManager == null )
				{
					GameObject go = new GameObject( "Font Manager" );
					g_FontManager = go.AddComponent<FontManager>();
				}
				return g_FontManager;
			}
		}
		
		void Awake()
		{
			g_FontManager = this;
		}
		
		/// <summary>
		/// Edits the style passed in and returns it. The size starts at the box height and drops by
		/// one until the text fits width*row, then until it fits the height, and never goes below
		/// 1. For example, with width 100 and row 2 the text fits at 200.
		/// </summary>
		public GUIStyle NewFontSzie( GUIStyle style, GUIContent content, float width, float height, int row = 1 ) 
		{
			///初始化动态字体大小
			style.fontSize = (int)height;
			float mm, MM;
			style.CalcMinMaxWidth( content, out mm, out MM );
			Vector2 size = style.CalcSize( content );
			
			while( size.x > width*row && style.fontSize > 1 ) 
			{
				style.fontSize--;
				size = style.CalcSize( content );
			}
			
			if( style.fontSize > 1 ) 
			{
				while( size.y > height && style.fontSize > 1 ) 
				{
					style.fontSize--;
					size = style.CalcSize( content );
				}
			}
			
			return style;
		}
	}
}
