/*
 * Keeps the key bound to each game action in one static array, indexed by the integer value of
 * KeyType, and exposes each action as a read-only property that looks it up there. The array
 * starts as a fresh copy of the defaults, and ResetKey swaps in another fresh copy. SetKeyCode
 * edits the array in place and keeps each key bound to at most one action.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class myKeycode
	{
		public static UnityEngine.KeyCode FORWARD { get { return GetKeyCode(KeyType.FORWARD); } }
		public static UnityEngine.KeyCode BACKWARD { get { return GetKeyCode(KeyType.BACKWARD); } }
		public static UnityEngine.KeyCode TURN_LEFT { get { return GetKeyCode(KeyType.TURN_LEFT); } }
		public static UnityEngine.KeyCode TURN_RIGHT { get { return GetKeyCode(KeyType.TURN_RIGHT); } }
		public static UnityEngine.KeyCode ARROW_LEFT { get { return GetKeyCode(KeyType.ARROW_LEFT); } }
		public static UnityEngine.KeyCode ARROW_RIGHT { get { return GetKeyCode(KeyType.ARROW_RIGHT); } }
		public static UnityEngine.KeyCode ARROW_UP { get { return GetKeyCode(KeyType.ARROW_UP); } }
		public static UnityEngine.KeyCode ARROW_DOWN { get { return GetKeyCode(KeyType.ARROW_DOWN); } }
		public static UnityEngine.KeyCode CAM_ROT_LEFT { get { return GetKeyCode(KeyType.CAM_ROT_LEFT); } }
		public static UnityEngine.KeyCode CAM_ROT_RIGHT { get { return GetKeyCode(KeyType.CAM_ROT_RIGHT); } }
		public static UnityEngine.KeyCode CAM_ZOOM_IN { get { return GetKeyCode(KeyType.CAM_ZOOM_IN); } }
	  	public static UnityEngine.KeyCode CAM_ZOOM_OUT { get { return GetKeyCode(KeyType.CAM_ZOOM_OUT); } }
		public static UnityEngine.KeyCode LAMP { get { return GetKeyCode(KeyType.LAMP); } }
		public static UnityEngine.KeyCode WIPER { get { return GetKeyCode(KeyType.WIPER); } }
		public static UnityEngine.KeyCode INDICATOR_LEFT { get { return GetKeyCode(KeyType.INDICATOR_LEFT); } }
		public static UnityEngine.KeyCode INDICATOR_RIGHT { get { return GetKeyCode(KeyType.INDICATOR_RIGHT); } }
		public static UnityEngine.KeyCode HORN { get { return GetKeyCode(KeyType.HORN); } }
		public static UnityEngine.KeyCode ESCAPE { get { return GetKeyCode(KeyType.ESCAPE); } }
		public static UnityEngine.KeyCode SPACE { get { return GetKeyCode(KeyType.SPACE); } }
		public static UnityEngine.KeyCode FIRE_1 { get { return GetKeyCode(KeyType.FIRE_1); } }
		public static UnityEngine.KeyCode FIRE_2 { get { return GetKeyCode(KeyType.FIRE_2); } }

		/// <summary>
		/// Set from the m_Default getter, which builds a new array on each read, so edits to the
		/// bindings never change the defaults.
		/// </summary>
		private static KeyCode[] m_Custom = m_Default;
		private static KeyCode[] m_Default
		{
			get
			{
				// Entry order must match the integer values of KeyType, because GetKeyCode indexes
				// this array by them.
				KeyCode[] temp =
				{
					KeyCode.W, 	// Forward
					KeyCode.S, 	// Backward
					KeyCode.A, 	// Turn Left
					KeyCode.D, 	// Turn Right
					KeyCode.LeftArrow, 	// Arrow Left
					KeyCode.RightArrow, // Arrow_Right
					KeyCode.UpArrow,	// Arrow_Up
					KeyCode.DownArrow, // Arrow_Down
					KeyCode.Q, // Cam Rot Left
					KeyCode.E, // Cam Rot Right
					KeyCode.Minus, // Cam Zoom In
					KeyCode.Equals, // Cam Zoom Out
					KeyCode.Z, 	// Lamp
					KeyCode.X, 	// Wiper
					KeyCode.C, 	// Indicator Left
					KeyCode.V, 	// Indicator Right
					KeyCode.B, 	// Horn
					KeyCode.Escape,
					KeyCode.Space,
					KeyCode.LeftControl,
					KeyCode.RightControl
				};
				
				return temp;
			}
		}
		
		public static void ResetKey()
		{
			m_Custom = m_Default;
		}
		
		public static KeyCode GetKeyCode(KeyType type)
		{
			return m_Custom[(int)type];
		}
		
		public static UnityEngine.KeyCode[] GetKeyCodes()
		{
			// Returns the live array, so writes to the result change the bindings directly.
			return m_Custom;
		}

		public static void SetKeyCode(KeyType type, KeyCode code)
		{
			// Clears any slot already holding this key to KeyCode.None; for example, binding A to
			// FORWARD with the defaults leaves TURN_LEFT unbound.
			for(int i = 0; i < m_Custom.Length; i++)
			{
				// Init overlap key
				if(m_Custom[i] == code)
				{
					m_Custom[i] = KeyCode.None;	
				}	
			}
			
			m_Custom[(int)type] = code;
		}
		
		public static void SetKeyCode(KeyCode[] codes)
		{
			// Applies entries in order through the single-key overload, so if the same key appears
			// twice, the later action keeps it and the earlier one is cleared.
			for(int i = 0; i < codes.Length; i++)
			{
				SetKeyCode((KeyType)i, codes[i]);
			}
		}
	}
}
