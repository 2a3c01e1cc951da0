/*
 * A jet-bridge trigger that records a collider on entry only if it carries a TriggerPoint. On
 * exit, every stored entry of the leaving collider is removed before the release is decided.
 */
using UnityEngine;

using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay
{
    public class MinigameTriggerJetBridge : MinigameTrigger
    {
        public override void OnTriggerEnter(Collider other)
        {
            TriggerPoint triggerPoint = other.transform.GetComponent<TriggerPoint>();
            if (triggerPoint == null)
            {
                return;
            }

            m_EnterCollider.Add(other);
            AddObject(other.transform);
        }

        public override void OnTriggerExit(Collider other)
        {
            Collider[] cs = m_EnterCollider.ToArray();
            // Walks a copy backwards so RemoveAt(i) on the list keeps the remaining indices
            // aligned with the copy.
            for (int i = cs.Length - 1; i >= 0; --i)
            {
                if (cs[i] == other)
                {
                    m_EnterCollider.RemoveAt(i);
                }
            }

            if (IsLastOne(other))
            {
                ReleaseObject(other.transform);
            }
        }
    }
}
