/*
 * Moves one particle by its velocity on each MainUpdate call and sets m_IsDead, which is never
 * cleared here, once its life in seconds runs out or it falls below y 0.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class ParticleDetector : MonoBehaviour
	{
		public float m_Life;
		public Vector3 m_Velocity;
		public bool m_IsDead;
		public bool m_Render;

		public void Init (float hp, Vector3 vec)
		{
			m_Life = hp;
			m_Velocity = vec;
		}
		public void MainUpdate ()
		{
			m_Life -= Time.deltaTime;
			if (m_Life < 0f) {
				m_IsDead = true;
			}
			if (transform.position.y < 0f) {
				m_IsDead = true;
			}

			transform.position += m_Velocity * Time.deltaTime;

			renderer.enabled = m_Render;
		}
	}
}
