/*
 * Static helpers that apply a layer across a transform hierarchy and toggle physics collisions
 * between every pair of enabled colliders on two objects.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class ObjectManager
    {
        public static void SetLayer(Transform trm, string layerName)
        {
            trm.gameObject.layer = LayerMask.NameToLayer(layerName);
            foreach (Transform child in trm)
            {
                // A child with a trigger collider keeps its layer, and because the recursion stops
                // here, its whole subtree is skipped too.
                if (child.GetComponent<Collider>() != null && child.GetComponent<Collider>().isTrigger) continue;
                SetLayer(child, layerName);
            }
        }

        public static void IgnoreCollision(GameObject objA, GameObject objB, bool flag)
        {
            // The roots' own colliders are included, and every A and B pair is visited, so the
            // cost grows with the product of the two counts.
            Collider[] colliders_A = objA.GetComponentsInChildren<Collider>();
            Collider[] colliders_B = objB.GetComponentsInChildren<Collider>();
            foreach (Collider collider_A in colliders_A)
            {
                foreach (Collider collider_B in colliders_B)
                {
                    if (!(collider_A.enabled) || !(collider_B.enabled)) continue;
                    Physics.IgnoreCollision(collider_A, collider_B, flag);
                }
            }
        }
    }
}
