/*
 * Static helpers that scale GUI rectangles to the screen against a 1920x1080 reference, wrap
 * angles, convert between arrays and digit strings, and flip touch and mouse coordinates into GUI
 * space, where the origin is at the top left.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class myMaths
	{
		public const float ASSUME_WIDTH = 1920.0f;
		public const float ASSUME_HEIGHT = 1080.0f;
		
		public static float ScaleRatio
		{
			get
			{
				// Uses height only, so on a 720-pixel-high screen the ratio is 720 / 1080 ≈ 0.667
				// whatever the width; ScaleRect applies it to all four values, so shapes keep
				// their proportions.
				float f = (float)Screen.height / ASSUME_HEIGHT;
				
				return f;
			}
		}
		
		public static Vector3 GetLook(float angle)
		{
			// Returns a unit vector on the XZ plane; for angle 90 this is about (1, 0, 0), and for
			// angle 0 it is (0, 0, 1).
			return new Vector3(Mathf.Sin(0.017453292f*angle), 0f, Mathf.Cos(0.017453292f*angle));
		}

		public static float ScaleFloatH(float f)
		{
			return f * ScaleRatio;
		}
		
		public static float ScaleFloatW(float f)
		{
			float wRatio = Screen.width / ASSUME_WIDTH;
			
			return f * wRatio;
		}
		
		public static Rect ScaleRect(float x, float y, float w, float h)
		{
			return new Rect(x * ScaleRatio, y * ScaleRatio, w * ScaleRatio, h * ScaleRatio);
		}
		
		public static Rect ScaleRect(float x, float y, Texture tex)
		{
			if(tex)
			{
				return ScaleRect(x, y, tex.width, tex.height);
			}
			
			return new Rect(0, 0, 0, 0);
		}
		
		public static Rect ScaleRect(Rect r)
		{
			return ScaleRect(r.x, r.y, r.width, r.height);
		}
		
		public static Rect ScaleRect(Texture2D tex)
		{
			if(tex)
			{
				return ScaleRect(0, 0, tex.width, tex.height);
			}
			
			return new Rect(0, 0, 0, 0);
		}
		
		public static float ConvertAngleTo180(float angle)
		{
			// Wraps into [-180, 180]: 370 becomes 10 and -190 becomes 170.
			while(angle > 180.0f)
			{
				angle -= 360.0f;	
			}
			
			while(angle < -180.0f)
			{
				angle += 360.0f;	
			}	
			
			return angle;
		}
		
		public static float ConvertAngleTo360(float angle)
		{
			// Wraps into [0, 360] with both ends kept, so -30 becomes 330 and 720 stops at 360.
			while(angle < 0)
			{
				angle += 360.0f;	
			}
			
			while(angle > 360.0f)
			{
				angle -= 360.0f;	
			}	
			
			return angle;
		}
		
		public static string IntArrayToString(int[] arr)
		{
			string s = string.Empty;
			
			// Digits are joined with no separator, so {1, 0, 1} gives "101"; StringToIntArray
			// reads one character per entry, so only single-digit values come back unchanged.
			for(int i = 0; i < arr.Length; i++)
			{
				s += arr[i].ToString();	
			}		
			
			return s;
		}
		
		public static string BoolArrayToString(bool[] arr)
		{
			string s = string.Empty;
			
			for(int i = 0; i < arr.Length; i++)
			{
				s += BoolToInt(arr[i]).ToString();	
			}		
			
			return s;
		}
		
		public static int BoolToInt(bool b)
		{
			return b ? 1 : 0;	
		}
		
		public static int StringToInt(string s)
		{
			return int.Parse(s);	
		}

		public static bool IntToBool(int d)
		{
			return d != 0 ? true : false;	
		}

		public static bool StringToBool(string s)
		{		
			// Any nonzero number is true, so "0" gives false and "2" gives true; int.Parse throws
			// on text that is not a number.
			return IntToBool(StringToInt(s));
		}
		
		public static int[] StringToIntArray(string s)
		{
			int[] arr = new int[s.Length];
			
			for(int i = 0; i < s.Length; i++)
			{
				arr[i] = int.Parse(s[i].ToString());	
			}
			
			return arr;
		}
		
		public static bool[] StringToBoolArray(string s)
		{
			int[] intArr = StringToIntArray(s);
			bool[] bArr = new bool[s.Length];
			
			for(int i = 0 ; i < s.Length; i++)
			{
				bArr[i] = IntToBool(intArr[i]);	
			}
			
			return bArr;
		}
		
		public static Texture2D GetColorTexture(Color col)
		{
			// Four pixels fill the 2x2 texture exactly.
			Color[] pixels= new Color[4];
			for(int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = col;	
			}
			
			Texture2D t = new Texture2D(2, 2);
			t.SetPixels(pixels);
			t.Apply();
			
			return t;
		}
		
		public static Transform[] GetChilds(Transform trm)
		{
			Transform[] childs = new Transform[trm.childCount];
			
			for(int i = 0; i < trm.childCount; i++)
			{
				childs[i] = trm.GetChild(i);	
			}
			
			return childs;
		}
		
		public static Vector2 GetTouchPos(Touch t)
		{
			Vector2 pos = t.position;
			// Touch positions have their origin at the bottom left; subtracting from Screen.height
			// moves it to the top left, as GUI uses.
			pos.y = Screen.height - pos.y;
			return pos;
		}
		
		public static Vector2 GetTouchDeltaPos(Touch t)
		{
			Vector2 delta = t.deltaPosition;
			delta.y *= -1;
			return delta;
		}
		
		public static Vector2 GetMousePos(Vector3 m)
		{		
			Vector2 mouse = new Vector2(m.x, Screen.height - m.y);
			return mouse;
		}
		
		public static float SafeRange(float f, float max, float min)
		{
			// max comes before min; SafeRange(5, 3, 0) gives 3, and if min exceeds max, the result
			// is min.
			f = Mathf.Min(max, f);
			f = Mathf.Max(min, f);
			
			return f;
		}
	}
}
