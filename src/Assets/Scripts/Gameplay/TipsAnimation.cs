/*
 * Bobs the object between local height 0 and positionY, with each leg taking half of time, by
 * having each iTween move call the other when it completes. It can also spin about the up axis.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	/// <summary>
	/// 오브젝트를 상하로 움직이며 rotate가 켜진 경우 매 프레임마다 회전하도록한다.
	/// </summary>
	public class TipsAnimation : MonoBehaviour
	{
		public float RotateSpeed;
		public float positionY;
		public float time;
		public iTween.EaseType easeType;
		public bool rotate;
		void Start ()
		{
			// Zero means unset: the defaults are 5 seconds, a height of 2 and 180 degrees per
			// second.
			if (time == 0){
				time = 5f;
			}

			if (positionY == 0f) {
				positionY = 2f;
			}
			Up ();
			
			if (RotateSpeed == 0)
			{
				RotateSpeed = 180f;
			}
		}
		void Update ()
		{
			if (rotate) {
				transform.Rotate (Vector3.up, Time.deltaTime * RotateSpeed);
			}
		}
		void Up ()
		{
			iTween.MoveTo (gameObject, iTween.Hash ("islocal", true, "position", new Vector3 (0f, positionY, 0f), "time", time / 2f, "oncomplete", "Down", "easetype", easeType));
		}
		void Down ()
		{
			iTween.MoveTo (gameObject, iTween.Hash ("islocal", true, "position", new Vector3 (0f, 0f, 0f), "time", time / 2f, "oncomplete", "Up", "easetype", easeType));
		}
	}
}
