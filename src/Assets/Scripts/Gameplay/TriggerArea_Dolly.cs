/*
 * Trigger area that admits only objects whose root is on the Dolly layer. It judges a dolly parked
 * correctly when its yaw lines up with, or is opposite to, the area's yaw. MainAwake sets the
 * bands at 0 and 180 degrees with a 25-degree width, which replaces any inspector values.
 * MainUpdate refreshes m_IsParkCorrect every frame.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
	public class TriggerArea_Dolly : TriggerArea {
		public bool m_IsParkCorrect;
		public int m_Layer;
		public float m_OffsetAngle;
		public float m_MeetAngle1, m_MeetAngle2;
		public float m_MaxAngle1, m_MinAngle1;
		public float m_MaxAngle2, m_MinAngle2;

		/// <summary>
		/// True only for the reversed band, for example an angle of 175 degrees.
		/// </summary>
		public bool IsFilp(Transform trm) {
			Vector3 _look = myMaths.GetLook(trm.eulerAngles.y);
			Vector3 _own = myMaths.GetLook(transform.eulerAngles.y);
			float _angle = Vector3.Angle(_look, _own);
			if (_angle >= m_MinAngle2 && _angle <= m_MaxAngle2)
				return true;
			return false;
		}
		public bool IsParkCorrect(Transform trm) {
			Vector3 _look = myMaths.GetLook(trm.eulerAngles.y);
			Vector3 _own = myMaths.GetLook(transform.eulerAngles.y);
			float _angle = Vector3.Angle(_look, _own);
			if (_angle >= m_MinAngle1 && _angle <= m_MaxAngle1)
				return true;
			if (_angle >= m_MinAngle2 && _angle <= m_MaxAngle2)
				return true;
			return false;
		}
		public bool IsParkCorrect() {
			for (int i = 0; i < m_EnterTransform.Count; i++)
				if (IsParkCorrect(m_EnterTransform[i]))
					return true;
			return false;
		}
		/// <summary>
		/// Returns the first tracked dolly, in entry order, that passes the test, or null if none
		/// does.
		/// </summary>
		public Transform GetCorrectDolly() {
			for (int i = 0; i < m_EnterTransform.Count; i++)
				if (IsParkCorrect(m_EnterTransform[i]))
					return m_EnterTransform[i];
			return null;
		}
		public bool IsDolly(Transform trm) {
			if (trm.gameObject.layer == m_Layer)
				return true;
			return false;
		}
		public override void MainAwake() {
			m_Layer = LayerMask.NameToLayer("Dolly");
			m_MeetAngle1 = 0;
			m_MeetAngle2 = 180;
			m_OffsetAngle = 25;
			// The bands become -12.5..12.5 and 167.5..192.5 degrees. Vector3.Angle returns 0 to
			// 180, so the usable ranges are 0..12.5 and 167.5..180, with the bounds included.
			m_MaxAngle1 = m_MeetAngle1 + m_OffsetAngle / 2f;
			m_MinAngle1 = m_MeetAngle1 - m_OffsetAngle / 2f;
			m_MaxAngle2 = m_MeetAngle2 + m_OffsetAngle / 2f;
			m_MinAngle2 = m_MeetAngle2 - m_OffsetAngle / 2f;
			base.MainAwake();
		}
		public override void MainUpdate() {
			m_IsParkCorrect = IsParkCorrect();
		}
		public override void OnTriggerEnter(Collider other) {
			if (IsDolly(other.transform.root))
				base.OnTriggerEnter(other);
		}
		public override void OnTriggerExit(Collider other) {
			// List.Remove drops only the first entry that matches this collider.
			m_EnterCollider.Remove(other);
			if (IsLastOne(other))
				ReleaseObject(other.transform.root);
		}
		public bool IsControllingEnableTypeOfCar() {
			return false;
		}
	}
}
