/*
 * LoadLevel stores the target level and switches to the "Loading" scene. The LoadingScene there
 * starts an async load, survives the level change, and draws a black full-screen overlay with a
 * percent label. Once the load reports done, it accumulates deltaTime and destroys itself when the
 * total reaches one second.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class LoadingScene : MonoBehaviour
	{
		public MTGuiTransform m_LabelTrm;
		public float m_Percent;
		public float m_Timer;
		public AsyncOperation m_Operator;
		public static string m_NextLevel;
		
		public Texture2D m_Color;
		
		public static void LoadLevel( string str ) 
		{
			m_NextLevel = str;
			Application.LoadLevel( "Loading" );
		}  
		
		void Start()
		{
			// A 2×2 all-black texture that is stretched over the whole screen.
			m_Color = new Texture2D( 2, 2 );
			Color[] newColor = new Color[4];
			for( int i=0; i<4; i++ )
			{
				newColor[i] = Color.black;
			}
			m_Color.SetPixels( newColor );
			m_Color.Apply();
			
			m_LabelTrm = new MTGuiTransform();
			m_LabelTrm.SetAlignment( MTGuiAlignment.alBottomRight );
			m_LabelTrm.SetSize( Screen.width, Screen.height, true );
			
			m_Operator = Application.LoadLevelAsync( m_NextLevel );
			// Without this the overlay would be destroyed when the new level becomes active.
			DontDestroyOnLoad( gameObject );
		}  
		
		void OnGUI()
		{
			GUI.depth = 0;
			GUI.DrawTexture( new Rect( 0,0,Screen.width,Screen.height), m_Color );
			m_Percent = m_Operator.progress*100.0f;
			if( m_Operator.isDone ) 
			{
				m_Timer += Time.deltaTime;
				if( m_Timer < 1.0f ) 
				{
					DrawLabel();
				}
				else
				{
					Destroy( gameObject );
				}
			}
			else
			{
				DrawLabel();
			}
		}  
		
		private void DrawLabel()
		{
			// The cast truncates, so a progress of 0.456 shows as 45%.
			string text = "Loading..." + (int)m_Percent + "%";
			GUI.Label( m_LabelTrm.CurrRect, text );
		}
	}
}
