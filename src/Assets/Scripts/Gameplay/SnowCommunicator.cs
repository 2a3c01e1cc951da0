/*
 * Caches the colliders of the child objects named Down and Up on Awake; a missing child leaves its
 * field unchanged.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class SnowCommunicator : MonoBehaviour
	{
		[HideInInspector]
		public MoveDirection		m_BreakDirection;
		public Collider m_DownSnow;
		public Collider m_AddSnow;
		public bool m_Zero;
		void Awake ()
		{
			Transform tDown = transform.FindChild ("Down");
			Transform tUp = transform.FindChild ("Up");
			if (tDown) {
				m_DownSnow = tDown.collider;
			}
			if (tUp) {
				m_AddSnow = tUp.collider;
			}
		}
	}
}
