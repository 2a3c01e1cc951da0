// Stand-in for Unity's Vector4 (UnityEngine): a plain four-float vector.
namespace UnityEngine {
  public struct Vector4 {
    public float x;
    public float y;
    public float z;
    public float w;

    public Vector4 (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Vector4 zero { get { return new Vector4 (0f, 0f, 0f, 0f); } }
  }
}
