/*
 * Trigger area that tracks each collider's own transform instead of its root. Because it replaces
 * the entry handler, it takes any collider without the car-type filter and never sets m_EnterCar.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
	public class TriggerArea_JetBridge : TriggerArea_SpecificCar {
		public override void OnTriggerEnter(Collider other) {
			m_EnterCollider.Add(other);
			AddObject(other.transform);
		}
		public override void OnTriggerExit(Collider other) {
			Collider[] _colliders = m_EnterCollider.ToArray();
			for (int i = _colliders.Length - 1; i >= 0; i--) {
				if (_colliders[i] == other)
					m_EnterCollider.RemoveAt(i);
			}

			if (IsLastOne(other))
				ReleaseObject(other.transform);
		}
		public override void MainAwake() {
			base.MainAwake();
		}

		public override bool IsParkCorrect() {
			if (m_EnterCar) {
			}
			return false;
		}
	}
}
