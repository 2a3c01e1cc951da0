/*
 * Supplies camera presets for cars. Each getter builds a new CameraInfo on every call, so a caller
 * can change it without affecting later callers. The normal preset keeps the camera 2 to 10 units
 * away and tilted between 25 and 30 degrees. The first-person preset allows -90 to 90 degrees of
 * horizontal turn and has no distance range.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarSetting
	{
		public static CameraInfo NormalCam
		{
			get
			{
				CameraInfo cam = new CameraInfo();
				cam.m_CameraType = CameraType.NORMAL;
				cam.m_MinAngleH = 0;
				cam.m_MaxAngleH = 0;
				cam.m_MinAngleV = 25;
				cam.m_MaxAngleV = 30;
				cam.m_MinDisance = 2;
				cam.m_MaxDisance = 10;
				cam.m_RotSpeed = 0.1f;
				cam.m_ZoomSpeed = 1f;
				cam.m_FlyTo = true;
				cam.m_ZeroIsUnlimited = true;
				return cam;
			}
		}

		public static CameraInfo FirstCam
		{
			get
			{
				CameraInfo cam = new CameraInfo();
				cam.m_CameraType = CameraType.FIRSTPERSON;
				cam.m_MinAngleH = -90;
				cam.m_MaxAngleH = 90;
				cam.m_MinAngleV = 0;
				cam.m_MaxAngleV = 0;
				cam.m_MinDisance = 0;
				cam.m_MaxDisance = 0;
				cam.m_RotSpeed = 0.1f;
				cam.m_ZoomSpeed = 1f;
				cam.m_FlyTo = true;
				cam.m_ZeroIsUnlimited = false;
				return cam;
			}
		}

		/// <summary>
		/// The same preset is returned whatever CarType is passed.
		/// </summary>
		public static CameraInfo GetNormalCamInfo(CarType type)
		{
			return NormalCam;
		}

		public static CameraInfo GetFirstPersonCamInfo(CarType type)
		{
			return FirstCam;
		}
	}
}
