/*
 * Sets up a parking area: a large trigger box, a look-at point 5 units up, and a camera setting
 * aimed at that point. Init must add the look-at before SetCameraInfo, which reads it, and it
 * leaves the component disabled. OnFixedUpdate only calls SafeRange on the camera setting while
 * active is true.
 */
using UnityEngine;

namespace Airport2015.Gameplay.Dynamic
{
    public class Garage : B2Base
    {
        public Transform lookAt;
        public CameraInfo normalCamInfo;
        public CameraInfo fpCamInfo;

        public bool active { get; set; }

        public Visuals.Weather weather { get { return world.weather; } }

        public void Init()
        {
            AddTrigger();

            AddLookAt();
            SetCameraInfo();

            enabled = false;
        }

        public void OnFixedUpdate()
        {
            if (!active) return;

            normalCamInfo.SafeRange();
        }

        #region Add Elements

        public void AddTrigger()
        {
            BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
            // Local bounds are x -19..19, y 0..10 and z -25..13.
            boxCollider.center = new Vector3(0, 5, -6);
            boxCollider.size = new Vector3(38, 10, 38);
            boxCollider.isTrigger = true;
        }

        public void AddLookAt()
        {
            GameObject obj = new GameObject("LookAt");
            obj.transform.parent = transform;
            obj.transform.localPosition = new Vector3(0, 5, 0);

            lookAt = obj.transform;
        }

        public void SetCameraInfo()
        {
            normalCamInfo = new CameraInfo();
            normalCamInfo.m_CameraType = CameraType.NORMAL;
            // Each minimum equals its maximum: horizontal angle 0, vertical 20, distance 0.1.
            normalCamInfo.m_MinAngleH = 0;
            normalCamInfo.m_MaxAngleH = 0;
            normalCamInfo.m_MinAngleV = 20;
            normalCamInfo.m_MaxAngleV = 20;
            normalCamInfo.m_MinDisance = 0.1f;
            normalCamInfo.m_MaxDisance = 0.1f;
            normalCamInfo.m_RotSpeed = 0.1f;
            normalCamInfo.m_ZoomSpeed = 1.0f;
            normalCamInfo.m_FlyTo = true;
            normalCamInfo.m_ZeroIsUnlimited = true;
            normalCamInfo.m_LookAt = lookAt;
            normalCamInfo.m_LookTarget = lookAt.gameObject;
        }

        #endregion
    }
}
