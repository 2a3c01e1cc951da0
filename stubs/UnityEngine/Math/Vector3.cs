// Stand-in for Unity's Vector3 (UnityEngine): a 3D float vector (left-handed, Y up) with Unity's approximate equality.
using System;
using System.Globalization;

namespace UnityEngine {
  public struct Vector3 {
    public float x;
    public float y;
    public float z;

    public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3 (float x, float y) : this (x, y, 0f) { }

    public static Vector3 zero { get { return new Vector3 (0f, 0f, 0f); } }
    public static Vector3 one { get { return new Vector3 (1f, 1f, 1f); } }
    public static Vector3 up { get { return new Vector3 (0f, 1f, 0f); } }
    public static Vector3 forward { get { return new Vector3 (0f, 0f, 1f); } }
    public static Vector3 right { get { return new Vector3 (1f, 0f, 0f); } }

    public float sqrMagnitude { get { return x * x + y * y + z * z; } }
    public float magnitude { get { return MathF.Sqrt (x * x + y * y + z * z); } }
    public Vector3 normalized { get { return Normalize (this); } }

    public void Set (float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }

    public static Vector3 Normalize (Vector3 value) {
      float m = value.magnitude;
      return m > 1E-05f ? value / m : zero;
    }

    public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

    public static Vector3 Cross (Vector3 a, Vector3 b) {
      return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }

    public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }

    // Unsigned angle in degrees between two directions (90 when one is zero, as in Unity 4 and 5).
    public static float Angle (Vector3 from, Vector3 to) {
      return MathF.Acos (Mathf.Clamp (Dot (Normalize (from), Normalize (to)), -1f, 1f)) * Mathf.Rad2Deg;
    }

    public static Vector3 Reflect (Vector3 inDirection, Vector3 inNormal) { return -2f * Dot (inNormal, inDirection) * inNormal + inDirection; }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator -(Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator *(float d, Vector3 a) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator /(Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
    public static bool operator ==(Vector3 lhs, Vector3 rhs) { return (lhs - rhs).sqrMagnitude < 9.99999944E-11f; }
    public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

    public override bool Equals (object other) { return other is Vector3 v && x.Equals (v.x) && y.Equals (v.y) && z.Equals (v.z); }
    public override int GetHashCode () { return HashCode.Combine (x, y, z); }

    public override string ToString () {
      return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }
  }
}
