// Stand-in for Unity's GameObject.CreatePrimitive (UnityEngine): an object with a mesh filter, a renderer and the primitive's collider.
namespace UnityEngine {
  public enum PrimitiveType { Cube = 3, Quad = 5 }

  public sealed partial class GameObject {
    public static GameObject CreatePrimitive (PrimitiveType type) {
      var primitive = new GameObject (type.ToString ());
      primitive.AddComponent<MeshFilter> ();
      primitive.AddComponent<MeshRenderer> ();
      if (type == PrimitiveType.Cube) {
        primitive.AddComponent<BoxCollider> ();
      } else {
        primitive.AddComponent<MeshCollider> ();
      }
      return primitive;
    }
  }
}
