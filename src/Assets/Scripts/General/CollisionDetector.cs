/*
 * Tracks the objects this body is touching, ignoring parts of its own hierarchy. Init must run
 * first, since until then both callbacks return at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionDetector : MonoBehaviour
{
    public int m_CollisionCount;
    /// <summary>
    /// Kept index-aligned with m_Collision, with one entry per contact start.
    /// </summary>
    public List<GameObject> m_CollisionObject;
    public List<Collision> m_Collision;

    void OnCollisionEnter(Collision collision)
    {
        if (m_Collision == null)
        {
            return;
        }

        if (collision.transform.root == transform.root)
        {
            return;
        }

        m_Collision.Add(collision);
        m_CollisionObject.Add(collision.gameObject);
        m_CollisionCount = m_Collision.Count;
    }

    void OnCollisionExit(Collision collision)
    {
        if (m_Collision == null)
        {
            return;
        }

        Collision[] _collisions = m_Collision.ToArray();
        // Walks from the end so that RemoveAt keeps the indices still to be visited valid; every
        // entry for the exiting object is removed.
        for (int i = _collisions.Length - 1; i >= 0; --i)
        {
            if (_collisions[i] == null)
            {
                m_Collision.RemoveAt(i);
            }
            else if (collision.gameObject == _collisions[i].gameObject)
            {
                m_Collision.RemoveAt(i);
                m_CollisionObject.RemoveAt(i);
            }
        }
        m_CollisionCount = m_Collision.Count;
    }

    public void Init()
    {
        m_Collision = new List<Collision>();
        m_CollisionObject = new List<GameObject>();
    }

    public void Clear()
    {
        // Needs Init to have created the lists.
        m_Collision.Clear();
        m_CollisionObject.Clear();
    }
}
