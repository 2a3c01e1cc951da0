/*
 * Holds a single camera controller on the main camera and drives it once per frame. Global creates
 * it on first access by adding this component and a CameraBase to Camera.main. MainUpdate does
 * nothing in the None and LevelMap phases, applies zoom and rotation input only when no flight is
 * running, then lets CameraBase place the camera. CameraInfo holds one camera setup, with raw
 * values whose readable properties clamp them to the configured limits.
 */
using UnityEngine;

namespace Airport2015.Gameplay{
    public class CameraHandle : MonoBehaviour {
        private static CameraHandle g_CameraHandle;
        public CameraBase cameraBase;
        /// <summary>
        /// Init stores the new component as the singleton, so later reads return it without adding
        /// another.
        /// </summary>
        public static CameraHandle Global{
            get{
                if(g_CameraHandle == null)
                {
                    GameObject obj = Camera.main.gameObject;
                    g_CameraHandle = obj.AddComponent<CameraHandle>();
                    g_CameraHandle.Init();
                }
                return g_CameraHandle;
            }
        }

		/// <summary>
		/// True while CameraBase is flying to a new pose after a mode switch.
		/// </summary>
		public static bool Transiting{
			get{
				return Global.cameraBase.m_Flying;
			}
		}
        public void Init()
        {
            g_CameraHandle = this;

            cameraBase = gameObject.AddComponent<CameraBase>();
            cameraBase.Init();
        }
        /// <summary>
        /// Passing the same CameraInfo instance again is ignored, so re-sending the current setup
        /// does not restart the transition.
        /// </summary>
        public void SetInfo(CameraInfo info)
        {
            if (info == null)
                return;
            if (cameraBase.cameraInfo != info)
            {
                cameraBase.SetCameraInfo(info);
            }
        }
		
		
        public void PreUpdate()
        {
        }

        public void MainUpdate()
        {
            switch(World.Global.phase)
            {
                case World.Phase.None:
                case World.Phase.LevelMap:
                return;
            }

			// Input is ignored during a transition so it does not pile up in the raw fields while
			// the camera flies.
			if(Transiting == false){
				cameraBase.Zoom(InputBase.InputManager.CameraZoom);
				cameraBase.Rotate(InputBase.InputManager.CameraRotation);
			}
            cameraBase.MainUpdate();
        }
        
    }
    /// <summary>
    /// Raw m_ fields can hold out-of-range values. The Curr properties return them clamped, and
    /// SafeRange() stores the clamped values back.
    /// </summary>
    [System.Serializable]
    public class CameraInfo
    {
        public CameraType m_CameraType;

        public float m_CurrAngleH;
        //角度
        public float m_CurrAngleV;
        public float m_CurrDistance;

        public float m_RotSpeed;
        public float m_ZoomSpeed;
        /// <summary>
        /// When true, a limit of zero means unlimited on that side. When false, zero is a real
        /// limit.
        /// </summary>
        public bool m_ZeroIsUnlimited = true;
        public float m_MoveDirection;
         


        public bool m_FlyTo;

        public Transform m_TargetPos;
        public Transform m_LookAt;

        public GameObject m_LookTarget;

        public float m_MaxAngleH;
        public float m_MinAngleH;

        public float m_MaxAngleV;
        public float m_MinAngleV;

        //距離
        public float m_MaxDisance;
        public float m_MinDisance;

        /// <summary>
        /// m_LookAt takes priority, then m_LookTarget's transform. Unity's object truth test treats
        /// destroyed objects as missing.
        /// </summary>
        public Transform LookAt
        {
            get
            {
                if (m_LookAt)
                {
                    return m_LookAt;
                }
                if (m_LookTarget)
                {
                    return m_LookTarget.transform;
                }
                return null;
            }
            set
            {
                this.m_LookAt = value;
            }
        }

        public void SafeRange()
        {
            m_CurrAngleH = CurrAngleH;
            m_CurrAngleV = CurrAngleV;
            m_CurrDistance = CurrDistance;
            m_ZoomSpeed = ZoomSpeed;
            m_RotSpeed = RotateSpeed;


        }
        /// <summary>
        /// The maximum is applied before the minimum, so the minimum wins if they cross. With min
        /// 2, max 0 and value 50, zero-is-unlimited gives 50, otherwise 0 and then 2.
        /// </summary>
        public float SafeRange(float curr,float min, float max)
        {
            if (!m_ZeroIsUnlimited)
            {
                curr = Mathf.Min(max, curr);
                curr = Mathf.Max(min, curr);
            }
            else
            {
                if (max != 0)
                {
                    curr = Mathf.Min(max, curr);
                }
                if (min != 0)
                {
                    curr = Mathf.Max(min, curr);
                }
            }
            return curr;
        }

        public float CurrAngleH
        {
            get
            {
                return SafeRange(m_CurrAngleH, m_MinAngleH, m_MaxAngleH);
            }
        }
        public float CurrAngleV
        {
            get
            {
                return SafeRange(m_CurrAngleV, m_MinAngleV, m_MaxAngleV);
            }
        }

        public float CurrDistance
        {
            get
            {
                return SafeRange(m_CurrDistance, m_MinDisance, m_MaxDisance);
            }
        }
        /// <summary>
        /// Both speeds have a floor of 0.01, so zero or negative settings still allow slow zoom and
        /// rotation.
        /// </summary>
        public float ZoomSpeed
        {
            get
            {
                return Mathf.Max(0.01f, m_ZoomSpeed);
            }
        }
        public float RotateSpeed
        {
            get
            {
                return Mathf.Max(0.01f, m_RotSpeed);
            }
        }

        /// <summary>
        /// Sets a starting distance of 4, then clamps it and the other values to the configured
        /// limits.
        /// </summary>
        public void Init()
        {
            m_CurrDistance = 4;
            SafeRange();
        }
    }
}
