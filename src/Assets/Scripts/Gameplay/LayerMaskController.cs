/*
 * Holds three inspector-set layer masks behind a lazily created shared instance. On Awake it turns
 * off physics collisions between the Default and DeiceParticle layers.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class LayerMaskController : MonoBehaviour
    {
        public LayerMask m_Mask1;
        public LayerMask m_Mask2;
        public LayerMask m_Mask3;

        private static LayerMaskController g_LayerController;
        public static LayerMaskController LayerController
        {
            get
            {
                // If no instance exists yet, one is created on a new GameObject. Its Awake
                // registers it, and a later-awakened instance replaces the stored reference.
                if (g_LayerController == null)
                {
                    GameObject controller = new GameObject("LayerMaskController");
                    g_LayerController = controller.AddComponent<LayerMaskController>();
                }
                return g_LayerController;
            }
        }

        void Awake()
        {
            g_LayerController = this;

            print(3);

            // Deicer
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("DeiceParticle"));
        }

        LayerMask Combine(params object[] args)
        {
            LayerMask mask = 0;
            foreach (var arg in args)
            {
                LayerMask temp = (LayerMask)arg;
                mask = mask | temp;
            }
            return mask;
        }

        LayerMask GetLayer(string name)
        {
            return GetLayer(LayerMask.NameToLayer(name));
        }

        LayerMask GetLayer(int layer)
        {
            return 1 << layer;
        }
    }
}
