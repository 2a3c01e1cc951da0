/*
 * Counts deicing particle hits on a piece of ice. Each hit spawns smoke for 3 s, placed 0.1 units
 * against the contact normal, and marks the particle dead, which DeiceEmitter checks before
 * destroying it. When m_Lift reaches 0 the ice is deactivated and every MinigameDeice under the
 * linked minigame is told.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class Ice : MonoBehaviour
    {
        public GameObject m_HandledMinigame;
        public GameObject m_SmokePrefab;
        public int m_Lift = 1;

        void OnCollisionEnter(Collision collision)
        {
            ParticleDetector detector = collision.gameObject.GetComponent<ParticleDetector>();
            if (detector == null) return;

            GameObject smokePrefab = (GameObject)GameObject.Instantiate(m_SmokePrefab);
            smokePrefab.transform.position = collision.contacts[0].point + collision.contacts[0].normal * (-0.1f);
            Destroy(smokePrefab, 3f);

            detector.m_IsDead = true;

            m_Lift--;

            // With the default m_Lift of 1, the first hit does this.
            if (m_Lift <= 0)
            {
                gameObject.active = false;

                if (m_HandledMinigame != null)
                {
                    MinigameDeice[] deices = m_HandledMinigame.GetComponentsInChildren<MinigameDeice>();
                    foreach (var deice in deices)
                    {
                        deice.IceDetected();
                    }
                }
            }
        }

        public void SetMinigame(Transform root)
        {
            m_HandledMinigame = root.gameObject;
        }
    }
}
