/*
 * Converts between actual screen pixels and a virtual 1920x1080 layout whose height is always 1080
 * while its width follows the screen's aspect ratio.
 */
using UnityEngine;
namespace Airport2015{
    public class MultipleScreens  {
    public static Vector2 standard = new Vector2(1920f,1080f);
		public static float worldHeight = 1000f;
	
	public static float ratio{
			// For a 2048x1536 screen, ratio is 1536/1080, about 1.422, so the virtual width is
			// about 1440 and the height 1080.
			get{return Screen.height/standard.y;}
	}
	public static float width{
		get{return Screen.width/ratio;}
	}
	public static float height{
		get{return Screen.height/ratio;}
	}
	public static Vector2 center{
		get{return new Vector2((left+right)/2f,(top+bottom)/2f);}
	}
	public static Vector3 center3D{
		get{return new Vector3(center.x,center.y,0f);}
	}
	public static float left{
			get{ return 0f;}
	}
	public static float top{
			get{ return 0f;}
	}
	public static float right{
			get{ return Screen.width / ratio;}
	}	
	public static float bottom{
			get{ return Screen.height / ratio;}
	}
	
	public static Vector3 Rescale (Vector3 point, bool flip = false){
		// Without flip this scales virtual units up to screen pixels; with flip it scales pixels
		// back down to virtual units.
		point*= flip?1f/ratio: ratio;
		return point;
	}
	public static float Rescale(float val, bool flip = false){
		val *= flip ?1f/ ratio: ratio;
		return val;
	}
	
	public static Rect Rescale(Rect rect, bool flip=false){
		rect.x *= flip?1f/ratio: ratio;
		rect.y *=flip?1f/ratio: ratio;
		rect.width *=flip? 1f/ratio:ratio;
		rect.height*= flip? 1f/ratio: ratio;
		return rect;
	}
		public static float worldRatio{
			// 1000/1080, about 0.926.
			get{return worldHeight/standard.y;}
		}
            
  }
}
