/*
 * Init adds a child named Halo, 0.02 units above this object's origin, and gives it a Halo
 * component added by type name.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class FlashLight : MonoBehaviour
    {
        private GameObject haloObj;

        public void Init()
        {
            Vector3 position = new Vector3(0, 0.02f, 0);
            AddHalo(position);
        }

        public void AddHalo(Vector3 position)
        {
            haloObj = new GameObject("Halo");
            haloObj.transform.parent = transform;
            haloObj.transform.localPosition = position;

            haloObj.AddComponent("Halo");
        }
    }
}
