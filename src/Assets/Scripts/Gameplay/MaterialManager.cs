/*
 * Sets one texture scale and offset on a named texture property of every loaded material whose
 * shader matches the given shader name.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class MaterialManager : MonoBehaviour
    {
        public static void SetMaterials(string shader, string propertyName, Vector2 scale, Vector2 offset)
        {
            Material[] materials = (Material[])Resources.FindObjectsOfTypeAll(typeof(Material));
            foreach (var mat in materials)
            {
                // The shader is looked up once for each material; materials with a different
                // shader are left untouched.
                if (mat.shader != Shader.Find(shader))
                {
                    continue;
                }

                mat.SetTextureScale(propertyName, scale);
                mat.SetTextureOffset(propertyName, offset);
            }
        }
    }
}
