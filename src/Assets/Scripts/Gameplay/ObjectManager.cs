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
                if (child.GetComponent<Collider>() != null && child.GetComponent<Collider>().isTrigger) continue;
                SetLayer(child, layerName);
            }
        }

        public static void IgnoreCollision(GameObject objA, GameObject objB, bool flag)
        {
            Collider[] cliders_A = objA.GetComponentsInChildren<Collider>();
            Collider[] cliders_B = objB.GetComponentsInChildren<Collider>();
            foreach (Collider colider_A in cliders_A)
            {
                foreach (Collider colider_B in cliders_B)
                {
                    if (!(colider_A.enabled) || !(colider_B.enabled)) continue;
                    Physics.IgnoreCollision(colider_A, colider_B, flag);
                }
            }
        }
    }
}
