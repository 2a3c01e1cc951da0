/*
 * Provides a box trigger that accepts only TriggerPoint colliders of the target type and tests
 * whether any of them is parked at the required heading. OnTriggerEnter filters colliders before
 * the TriggerArea base can track them, and Physics.IgnoreCollision stops rejected colliders from
 * reaching this trigger again. Each update, MainUpdate stores the first correctly parked transform
 * and the result in public fields. The angle test compares the tracked object's yaw with the
 * trigger's own yaw plus MeetAngle, and may also try the reverse heading, which sets m_Flip.
 */
using UnityEngine;
using Airport2015.Gameplay;

namespace Airport2015.Gameplay
{
    [RequireComponent(typeof(BoxCollider))]
    public class MinigameTrigger : TriggerArea
    {
        #region Static class member declarations

        #endregion

        #region Instance member declarations
        /// <summary>
        /// Only a TriggerPoint whose m_PointType equals this value is handed to the base trigger
        /// logic.
        /// </summary>
        public TriggerPoint.Type m_Target;
        public bool m_CheckAngle;
        public bool m_EnableFlip;
        public float m_MeetAngle;
        /// <summary>
        /// Total width of the accepted window in degrees, split evenly around zero by MinAngle and
        /// MaxAngle.
        /// </summary>
        public float m_MeetAngleRange;
        public Transform m_EnteredTransform;
        public bool m_ParkCorrectly;
        /// <summary>
        /// Set as a side effect of IsParkCorrect(Transform); true only when the match came from the
        /// reversed heading.
        /// </summary>
        public bool m_Flip;

        public Minigame.Tips m_Tips;

        public Transform ParkCorrectTransform
        {
            get { return GetCorrectTransform(); }
        }
        public bool ParkCorrectly
        {
            get { return IsParkCorrect(); }
        }
        public float MeetAngle
        {
            get
            {
                return myMaths.ConvertAngleTo180(m_MeetAngle);
            }
        }
        public float MinAngle
        {
            get
            {
                // The lower bound is negative, but Vector3.Angle never returns less than 0, so in
                // practice it acts as 0.
                return -m_MeetAngleRange * 0.5f;
            }
        }
        public float MaxAngle
        {
            get
            {
                return m_MeetAngleRange * 0.5f;
            }
        }
        #endregion

        #region Static methods
        #endregion

        #region Instance methods

        #region Virtual Method

        public override void MainAwake()
        {
            // A negative or oversized setting is normalised, so -30 becomes 30 and 500 becomes
            // 360.
            m_MeetAngleRange = Mathf.Clamp(Mathf.Abs(m_MeetAngleRange), 0, 360);
            if (collider == null)
            {
                BoxCollider buff = gameObject.AddComponent<BoxCollider>();
                buff.isTrigger = true;
                enabled = true;
            }
        }

        public override void MainUpdate()
        {
            // Both getters scan the tracked transforms again; m_Flip is left reflecting the last
            // scan.
            m_EnteredTransform = ParkCorrectTransform;
            m_ParkCorrectly = ParkCorrectly;
        }

        public virtual void SetEnable(bool flag)
        {
            enabled = flag;
            collider.enabled = flag;
            // Clearing the base lists and cached results on disable stops stale entries from
            // counting as parked when the trigger is enabled again.
            if (!flag)
            {
                m_EnterCollider.Clear();
                m_EnterTransform.Clear();
                m_EnteredTransform = null;
                m_Flip = false;
                m_ParkCorrectly = false;
            }
        }

        public override void OnTriggerEnter(Collider c)
        {
            TriggerPoint check = c.transform.GetComponent<TriggerPoint>();
            if (check)
            {
                if (check.m_PointType == m_Target)
                {
                    base.OnTriggerEnter(c);       
                }
                else
                {
                    // A collider with no TriggerPoint, or with the wrong point type, is never
                    // passed to the base and is excluded from further contact with this collider.
                    IgnoreCollision(c);
                }
            }
            else
            {
                IgnoreCollision(c);
            }
        }

        public override void OnTriggerExit(Collider other)
        {
            base.OnTriggerExit(other);
        }
        #endregion

        #region My Method
        private void IgnoreCollision(Collider c)
        {
            print("MinigameTrigger - [" + transform.root.name + "] Collision Ignored with " + c.name + " of " + c.transform.root.name);
            Physics.IgnoreCollision(c, collider);
        }

        public bool IsParkCorrect(float angle1, float angle2)
        {
            Vector3 dir1 = myMaths.GetLook(angle1);
            Vector3 dir2 = myMaths.GetLook(angle2);
            // Vector3.Angle gives the unsigned angle, 0 to 180, between the two directions; with a
            // range of 10, a result of 3 passes and 7 fails.
            float angle = Vector3.Angle(dir1, dir2);
            if (MetAngle(angle, MinAngle, MaxAngle))
            {
                return true;
            }
            return false;
        }

        public bool IsParkCorrect(Transform trm)
        {
            m_Flip = false;
            if (!m_CheckAngle)
            {
                // With angle checking off, any tracked transform counts as correctly parked and
                // m_Flip stays false.
                return true;
            }
            if (IsParkCorrect(transform.eulerAngles.y + MeetAngle, trm.eulerAngles.y))
            {
                return true;
            }
            if (m_EnableFlip)
            {
                // The heading offset by 180 degrees is tried only after the direct heading fails,
                // so m_Flip is true only when the direct test did not pass.
                if (IsParkCorrect(transform.eulerAngles.y + MeetAngle + 180, trm.eulerAngles.y))
                {
                    m_Flip = true;
                    return true;
                }
            }
            return false;
        }

        public bool MetAngle(float angle, float min, float max)
        {
            return angle >= min && angle <= max;
        }

        public bool IsParkCorrect()
        {
            for (int i = 0; i < m_EnterTransform.Count; i++)
            {
                if (IsParkCorrect(m_EnterTransform[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same test and order as IsParkCorrect(), returning the first transform that
        /// passes, or null when none does.
        /// </summary>
        public Transform GetCorrectTransform()
        {
            for (int i = 0; i < m_EnterTransform.Count; i++)
            {
                if (IsParkCorrect(m_EnterTransform[i]))
                {
                    return m_EnterTransform[i];
                }
            }
            return null;
        }
        #endregion
        #endregion
    }
}
