/*
 * Trigger area that admits only roots carrying a CarBase whose m_CarType is listed in
 * m_EnableCarType. It remembers the most recently admitted root as m_EnterCar and checks every
 * frame whether that car is parked. The check combines an optional yaw-angle window around
 * m_MeetAngle with an optional distance limit. m_EnterCar is cleared once the car's last collider
 * leaves.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
	public class TriggerArea_SpecificCar : TriggerArea {
		public CarType[] m_EnableCarType;
		public Transform m_EnterCar;
		public bool m_CheckParking;
		public bool m_CheckDistance;
		public float m_MeetAngle;
		public float m_MeetDistance;

		public float m_AllowOffsetAngle;
		public float m_MinAngle;
		public float m_MaxAngle;

		public bool m_IsParkCorrect;

		/// <summary>
		/// A check that is turned off counts as passed, so with both flags off any non-null car is
		/// correct. A null car always gives false.
		/// </summary>
		public virtual bool IsParkCorrect(Transform enterCar) {
			bool _isParkCorrect = false;
			if (enterCar) {
				bool _checkAngle = false;
				bool _checkDistance = false;

				if (!m_CheckParking)
					_checkAngle = true;
				else {
					Vector3 _fromReceiver = myMaths.GetLook(enterCar.eulerAngles.y);
					Vector3 _fromOrigin = myMaths.GetLook(transform.eulerAngles.y);
					float _angle = Vector3.Angle(_fromOrigin, _fromReceiver);
					// The bounds are strict: m_MeetAngle 90 with an offset of 20 gives 80..100,
					// and an angle of exactly 80 or 100 fails.
					if (_angle > m_MinAngle && _angle < m_MaxAngle)
						_checkAngle = true;
				}

				if (!m_CheckDistance)
					_checkDistance = true;
				else {
					float _distance = Vector3.Distance(enterCar.position, transform.position);
					// The distance is measured between pivot positions.
					if (_distance < m_MeetDistance)
						_checkDistance = true;
				}

				if (_checkDistance && _checkAngle)
					_isParkCorrect = true;
			}
			return _isParkCorrect;
		}
		public virtual bool IsParkCorrect() {
			return IsParkCorrect(m_EnterCar);
		}

		public override void MainAwake() {
			base.MainAwake();
			// The window is computed only here, so later changes to m_MeetAngle or
			// m_AllowOffsetAngle have no effect until the next Awake.
			m_MinAngle = m_MeetAngle - m_AllowOffsetAngle / 2;
			m_MaxAngle = m_MeetAngle + m_AllowOffsetAngle / 2;
		}
		public float GetAngle() {
			if (m_EnterCar) {
				Vector3 _fromReceiver = myMaths.GetLook(m_EnterCar.eulerAngles.y);
				Vector3 _fromOrigin = myMaths.GetLook(transform.eulerAngles.y);
				float _angle = Vector3.Angle(_fromOrigin, _fromReceiver);
				print("angle:" + _angle);
				return _angle;
			}
			return 0;
		}

		public override void MainUpdate() {
			m_IsParkCorrect = IsParkCorrect();
		}
		public override void OnTriggerEnter(Collider other) {
			if (IsEnableCarType(other.transform.root)) {
				base.OnTriggerEnter(other);

				// Each admitted entry replaces the previous car, so with two cars inside, the
				// later one is the one checked.
				m_EnterCar = other.transform.root;
			}
		}
		public override void OnTriggerExit(Collider other) {
			base.OnTriggerExit(other);

			// base.OnTriggerExit has already removed this collider, so IsLastOne looks only at the
			// colliders that remain.
			if (IsLastOne(other))
				m_EnterCar = null;

		}

		/// <summary>
		/// Each overload returns false when its object is missing, so a root without a CarBase is
		/// rejected.
		/// </summary>
		private bool IsEnableCarType(Transform trm) {
			if (trm)
				return IsEnableCarType(trm.gameObject);
			return false;
		}
		private bool IsEnableCarType(GameObject go) {
			if (go)
				return IsEnableCarType(go.GetComponent<CarBase>());
			return false;
		}
		private bool IsEnableCarType(CarBase car) {
			if (car) {
				for (int i = 0; i < m_EnableCarType.Length; i++)
					if (car.m_CarType == m_EnableCarType[i])
						return true;
			}
			return false;
		}
		public virtual bool IsControllingEnableTypeOfCar() {
			for (int i = 0; i < m_EnableCarType.Length; i++) {
			}

			return false;
		}
	}
}
