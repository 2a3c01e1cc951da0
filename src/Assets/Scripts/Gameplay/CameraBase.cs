/*
 * Places the camera each frame according to the mode in its CameraInfo. In orbiting modes it works
 * out a point at a distance and pitch from the look target, optionally pulls that point in front
 * of obstacles, and moves toward it. SetCameraInfo moves the camera to the new mode's starting
 * pose, either instantly or with a one-second iTween flight. During the flight m_Flying is true,
 * which stops MainUpdate until the iTween completion callback clears it.
 */
using UnityEngine;

namespace Airport2015.Gameplay{
    public class CameraBase : MonoBehaviour {
        public Transform avoider;
        public CameraInfo cameraInfo;
        public bool m_Flying = false;
        public void Init()
        {
        }
        void CreateAvoider()
        {
            GameObject obj = new GameObject("Avoider");
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.AddComponent<CameraAvoider>();
            obj.AddComponent<BoxCollider>();
            obj.collider.isTrigger = true;
            avoider = obj.transform;
        }
        /// <summary>
        /// Nothing is placed while a flight is running, so the iTween animation and the per-frame
        /// placement never fight over the transform.
        /// </summary>
        public void MainUpdate()
        {
            if (m_Flying == true)
                return;

           if(cameraInfo != null)
            switch (cameraInfo.m_CameraType)
            {
                case CameraType.NORMAL:
                NormalCamUpdate();
                break;

                case CameraType.FIXED:
                FixCamUpdate();
                break;

                case CameraType.LIMITED:
                LimitCamUpdate();
                break;

                case CameraType.FIRSTPERSON:
                FirstPersonCamUpdate();
                break;
                case CameraType.PUSHBACK:
                    PushbackUpdate();
                break;
                case CameraType.AUTOMOVE:
                AutoMoveUpdate();
                break;

            }
        }

        /// <summary>
        /// A throwaway GameObject is used only to turn the target point and a LookAt into Euler
        /// angles. FlyTo and JumpTo copy its position and angles out as values, so destroying it at
        /// once is fine.
        /// </summary>
        void NormalCamSwitch(bool avoid = true)
        {
            
                Vector3 vPos = GetNewPos();
                if (avoid)
                    vPos = AvoidObstacle(vPos);
                GameObject trm = new GameObject();
                trm.transform.position = vPos;
                trm.transform.LookAt(cameraInfo.LookAt);
                if (cameraInfo.m_FlyTo)
                {
                    FlyTo(trm.transform);
                }
                else
                {
                    JumpTo(trm.transform);
                }
                DestroyImmediate(trm);
        }
        /// <summary>
        /// AUTOMOVE has no case here, so switching to it leaves the camera where it is apart from
        /// the parenting below.
        /// </summary>
        public void SetCameraInfo(CameraInfo info)
        {
            cameraInfo = info;
            switch (info.m_CameraType)
            {
                case CameraType.LIMITED:
                NormalCamSwitch(false);
				break;
                case CameraType.NORMAL:
                NormalCamSwitch(true);
				break;
                
				case CameraType.FIXED:
                case CameraType.FIRSTPERSON:
				case CameraType.PUSHBACK:
                if (info.m_FlyTo)
                {
                    FlyTo(info.m_TargetPos);
                }
                else
                {
                    JumpTo(info.m_TargetPos);
                }
				break;
            }

            // In first-person mode the camera is parented to the target, so FirstPersonCamUpdate's
            // local yaw turns it relative to that target. All other modes detach it.
            if (info.m_CameraType == CameraType.FIRSTPERSON)
            {
                transform.parent = info.m_TargetPos;
            }
            else
            {
                transform.parent = null;
            }
        }

        /// <summary>
        /// A bound of zero means no limit on that side. For example, min 0 and max 0 return curr
        /// unchanged.
        /// </summary>
        private float SafeRange(float curr, float min, float max)
        {
            if (max != 0)
            {
                curr = Mathf.Min(max, curr);
            }
            if(min!= 0)
            {
                curr = Mathf.Max(min, curr);
            }

            return curr;
        }
		
		/// <summary>
		/// Only the raw field grows here. Clamping to the distance limits happens when it is read
		/// through CurrDistance or written back by CameraInfo.SafeRange.
		/// </summary>
		public void Zoom(float dir){
			if(cameraInfo != null){
				cameraInfo.m_CurrDistance += dir * cameraInfo.ZoomSpeed * Time.deltaTime;
			}
		}
		
		public void Rotate(float dir){
			if(cameraInfo != null){
				cameraInfo.m_CurrAngleH += dir * cameraInfo.RotateSpeed * Time.deltaTime;
			}
		}
		
        void NormalCamUpdate()
        {
            UpdatePosition();
        }

        void FixCamUpdate()
        {
        }

        /// <summary>
        /// Writing the clamped values back first keeps the raw fields from drifting past their
        /// limits while input keeps pushing them.
        /// </summary>
        void LimitCamUpdate()
        {
            cameraInfo.SafeRange();
          
            cameraInfo.m_CurrAngleH = myMaths.ConvertAngleTo180(cameraInfo.m_CurrAngleH);

            // The allowed yaw arc grows with zoom distance. Distance 5 with a maximum of 20 gives
            // 90°, so the yaw is clamped to -45°..45°.
            float maxLimit = cameraInfo.CurrDistance / cameraInfo.m_MaxDisance * 360;
        
            float minAngle = -maxLimit / 2;
            float maxAngle = maxLimit / 2;

            // At full distance the arc reaches 360° and no clamp is applied. At distance 0 both
            // bounds are zero, which SafeRange also treats as unlimited.
            if (maxAngle - minAngle<360)
            {
                float safeAngle = SafeRange(cameraInfo.CurrAngleH,minAngle,maxAngle);
                cameraInfo.m_CurrAngleH = safeAngle;
            }
            UpdatePosition(false);
        }

        /// <summary>
        /// Pitch and roll are held at zero, and yaw follows the clamped CurrAngleH relative to the
        /// parent set in SetCameraInfo.
        /// </summary>
        void FirstPersonCamUpdate()
        {
            float angle =  myMaths.ConvertAngleTo180(transform.localEulerAngles.y);
			angle = cameraInfo.CurrAngleH;
            transform.localEulerAngles = new Vector3(0, angle, 0);
        }

        /// <summary>
        /// Looks straight down from 40 units above the target, with yaw 180. m_LookTarget must be
        /// set in this mode.
        /// </summary>
        void PushbackUpdate()
        {
            GameObject objLook = cameraInfo.m_LookTarget;
            Vector3 pos = objLook.transform.position;
            pos.y += 40;
            Vector3 eulerAngle = new Vector3(90, 180, 0);
            transform.position = pos;
            transform.eulerAngles = eulerAngle;
        }

        void AutoMoveUpdate()
        {

        }
        /// <summary>
        /// Only m_LookAt is checked for the root named "Human", not the m_LookTarget fallback. Such
        /// targets are tracked exactly, and other targets are eased toward pos a little each call.
        /// </summary>
        void UpdatePosition(bool avoid = true)
        {
            Vector3 pos = GetNewPos();
            pos = avoid ? AvoidObstacle(pos) : pos;
            if (cameraInfo.m_LookAt != null && cameraInfo.m_LookAt.transform.root.name == "Human")
            {
                transform.position = pos;
            }
            else
                transform.position = iTween.Vector3Update(transform.position, pos, 5);
            if (cameraInfo != null)
            {
                transform.LookAt(cameraInfo.LookAt);
            }
        }
        Vector3 GetNewPos()
        {
            if(cameraInfo != null)
            return GetNewPos(cameraInfo.m_CameraType);

            return Vector3.zero;
        }
        /// <summary>
        /// LIMITED orbits m_TargetPos but still aims at LookAt. Every other mode orbits the look
        /// target itself.
        /// </summary>
        Vector3 GetNewPos(CameraType type)
        {
            switch (type)
            {
                case CameraType.LIMITED:
                    return GetNewPos(cameraInfo.m_TargetPos, cameraInfo.LookAt, cameraInfo.CurrAngleH, cameraInfo.CurrDistance,
                        cameraInfo.m_MaxDisance, cameraInfo.m_MaxAngleV, cameraInfo.m_MinAngleV);
                
				case CameraType.NORMAL:
				case CameraType.FIXED:
				default:
				return GetNewPos(cameraInfo.LookAt, cameraInfo.CurrAngleH, cameraInfo.CurrDistance, cameraInfo.m_MaxDisance,
                        cameraInfo.m_MaxAngleV, cameraInfo.m_MinAngleV);
            }
        }

        Vector3 GetNewPos(Transform look, float currHorAngle, float currDis, float maxDis, float maxVerAngle, float minVerAngle)
        {
            return GetNewPos(look, look, currHorAngle, currDis, maxDis, maxVerAngle, minVerAngle);
        }
        /// <summary>
        /// A missing look target returns the current position, so the camera stays put.
        /// </summary>
        Vector3 GetNewPos(Transform basepos, Transform look, float currHorAngle, float currDis, float maxDis, float maxVerAngle, float minVerAngle)
        {

            if (look == null)
            {
                return transform.position;
            }
            // Pitch grows with distance and is clamped between the vertical limits. Distance 10,
            // maximum 20 and max pitch 60 give 30°, which places the camera about 8.66 units back
            // horizontally and 5 units up.
            float angle = currDis/ maxDis * maxVerAngle;
            angle = Mathf.Max(angle, minVerAngle);
            angle = Mathf.Min(angle, maxVerAngle);

            float calH = currDis;
            float calZ = calH * Mathf.Cos(angle * Mathf.Deg2Rad);
            float calY = calH * Mathf.Sin(angle * Mathf.Deg2Rad);

            // The orbit yaw is the base's own yaw plus the player's horizontal angle. The look
            // vector is negated so the camera sits behind, opposite that heading.
            float dir = basepos.eulerAngles.y;

            Vector3 dirlook = myMaths.GetLook(dir + currHorAngle);
            dirlook = dirlook * -1;

            Vector3 lookpos = basepos.position;
            Vector3 currpos = lookpos + dirlook * calZ;
            currpos.y += calY;

            return currpos;
        }

        void JumpTo(Transform trm)
        {
            if (trm)
            {
                transform.position = trm.position;
                transform.eulerAngles = trm.eulerAngles;
            }
        }
        void FlyTo(Transform trm)
        {
            if (trm)
            {
                FlyTo(trm.position, trm.eulerAngles);
            }
        }
        /// <summary>
        /// The move lasts one second, and its completion sends OnCameraTransitionFinish to this
        /// object. Only this tween has the callback, so it alone ends the flight.
        /// </summary>
        void FlyTo(Vector3 pos)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", pos,
                "time", 1,
                "oncomplete", "OnCameraTransitionFinish",
                "easetype", iTween.EaseType.easeOutCubic));
            m_Flying = true;

        }
        void FlyTo(Vector3 pos, Vector3 vRot)
        {
            FlyTo(pos);
            iTween.RotateTo(gameObject, iTween.Hash("rotation", vRot,
                "time", 1));
        }

        /// <summary>
        /// All iTween components on the camera are removed, including a RotateTo that may still be
        /// running.
        /// </summary>
        void OnCameraTransitionFinish()
        {
            m_Flying = false;
            CancelAllTween();
        }
        void CancelAllTween()
        {
            iTween[] currTweens = transform.GetComponents<iTween>();
            foreach (iTween it in currTweens)
            {
                GameObject.Destroy(it);
            }
        }
        /// <summary>
        /// A ray is cast from the look target toward the wanted position, no farther than that
        /// position. The nearest hit that is not part of the target's own hierarchy becomes the new
        /// position.
        /// </summary>
        Vector3 AvoidObstacle(Vector3 position)
        {
            if (cameraInfo.LookAt == null)
                return position;
            Vector3 dir0 = cameraInfo.LookAt.position;
            Vector3 dir = position - dir0;
            float dist = Vector3.Distance(position, dir0);

            RaycastHit[] rhs = Physics.RaycastAll(dir0, dir, dist);
            if (rhs.Length == 0)
                return position;

            Vector3 safePos = position;
            float safeDist = float.MaxValue;
            foreach (RaycastHit rh in rhs)
            {
                // Colliders under the same root as the look target are ignored, so the target's
                // own body never pushes the camera in.
                if (rh.transform.root == cameraInfo.LookAt.root)
                    continue;
                if (rh.distance < safeDist)
                {
                    safePos = rh.point;
                    safeDist = rh.distance;
                }


            }

            // The result is pulled back toward the target by a tenth of the full offset, since dir
            // is not normalised; a 10-unit offset moves it 1 unit in. This applies even when every
            // hit was skipped.
            return safePos - dir * 0.1f;
        }
    }
}
