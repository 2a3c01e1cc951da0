/*
 * Remembers the most recent non-trigger collider to enter this object's trigger volume. Any
 * non-trigger exit clears both fields, even while another collider is still inside.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
    public class CameraAvoider : MonoBehaviour {
        public bool m_HasCollision = false;
        public Collider m_EnterCollider;
        void OnTriggerEnter(Collider other)
        {
            if (other.isTrigger == true)
                return;

            m_EnterCollider = other;
            m_HasCollision = true;
        }

        void OnTriggerExit(Collider other)
        {
            if(other.isTrigger == true)
                return;

            m_EnterCollider = null;
            m_HasCollision = false;
        }
    }
}
