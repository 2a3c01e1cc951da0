/*
 * Tracks the colliders inside this trigger and the distinct root objects they belong to, so one
 * object with several colliders counts once. Entering adds the collider and its root. Leaving
 * removes the collider, and it drops the root only when none of that root's other colliders
 * remain. Subclasses hook in through MainAwake and MainUpdate, which run after the lists exist.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015.Gameplay {
	public class TriggerArea : MonoBehaviour {
		public List<Collider> m_EnterCollider;
		public List<Transform> m_EnterTransform;

		private void Awake() {
			// Without a collider the component disables itself, which stops Update.
			if (collider)
				collider.isTrigger = true;
			else
				enabled = false;
			
			m_EnterCollider = new List<Collider>();
			m_EnterTransform = new List<Transform>();

			MainAwake();
		}
		private void Update() {
			MainUpdate();
		}

		public virtual void MainAwake() {
		}
		public virtual void MainUpdate() {
		}
		public virtual void OnTriggerEnter(Collider other) {
			m_EnterCollider.Add(other);
			AddObject(other.transform.root);
		}
		public virtual void OnTriggerExit(Collider other) {
			Collider[] _colliders = m_EnterCollider.ToArray();
			// Walks backward over a snapshot so that RemoveAt keeps the earlier indices valid and
			// every copy of this collider is removed.
			for (int i = _colliders.Length - 1; i >= 0; i--) {
				if (_colliders[i] == other)
					m_EnterCollider.RemoveAt(i);
			}

			if (IsLastOne(other))
				ReleaseObject(other.transform.root);
		}

		public virtual void AddObject(Transform trm) {
			if (!IsDuplicate(trm))
				m_EnterTransform.Add(trm);
		}
		public virtual void ReleaseObject(Transform trm) {
			m_EnterTransform.Remove(trm);
		}
		public virtual bool IsDuplicate(Transform trm) {
			for (int i = 0; i < m_EnterTransform.Count; i++)
				if (trm.root == m_EnterTransform[i])
					return true;
			return false;
		}
		public virtual bool IsLastOne(Collider other) {
			Collider[] _colliders = m_EnterCollider.ToArray();
			for (int i = _colliders.Length - 1; i >= 0; i--) {
				// Destroyed colliders test false, and they are pruned from the live list here.
				if (_colliders[i]) {
					if (other.transform.root == _colliders[i].transform.root)
						return false;
				} else
					m_EnterCollider.RemoveAt(i);
			}
			return true;
		}
	}
}
