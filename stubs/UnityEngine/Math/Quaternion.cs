// Stand-in for Unity's Quaternion (UnityEngine): rotations with Unity's conventions (left-handed, Euler order Z, X, Y; degrees).
using System;

namespace UnityEngine {
  /// <summary>
  /// Only part of Unity's Quaternion is here: normalized, Angle, FromToRotation, RotateTowards and
  /// the == and != operators, among others, are not defined.
  /// </summary>
  public struct Quaternion {
    public float x;
    public float y;
    public float z;
    public float w;

    public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity { get { return new Quaternion (0f, 0f, 0f, 1f); } }

    // Degrees in [0, 360), read off the rotation matrix R = Ry * Rx * Rz.
    public Vector3 eulerAngles {
      // Only read here, whereas Unity's eulerAngles can also be set.
      get {
        float sinX = -2f * (y * z - w * x);
        float m10 = 2f * (x * y + w * z), m11 = 1f - 2f * (x * x + z * z);
        float cosX = MathF.Sqrt (m10 * m10 + m11 * m11);
        float ex = MathF.Atan2 (sinX, cosX), ey, ez;
        if (cosX > 1E-04f) {
          ey = MathF.Atan2 (2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
          ez = MathF.Atan2 (m10, m11);
        } else {
          // Gimbal lock: X is +-90 degrees, Z is folded into Y.
          ey = MathF.Atan2 (-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
          ez = 0f;
        }
        return new Vector3 (WrapDegrees (ex * Mathf.Rad2Deg), WrapDegrees (ey * Mathf.Rad2Deg), WrapDegrees (ez * Mathf.Rad2Deg));
      }
    }

    private static float WrapDegrees (float angle) {
      angle %= 360f;
      if (angle < 0f) {
        angle += 360f;
      }
      return angle >= 360f || angle == 0f ? 0f : angle;
    }

    // Rotates z degrees around Z, then x around X, then y around Y.
    public static Quaternion Euler (float x, float y, float z) {
      return AngleAxis (y, Vector3.up) * AngleAxis (x, Vector3.right) * AngleAxis (z, Vector3.forward);
    }

    public static Quaternion Euler (Vector3 euler) { return Euler (euler.x, euler.y, euler.z); }

    public static Quaternion AngleAxis (float angle, Vector3 axis) {
      Vector3 n = axis.normalized;
      float half = angle * Mathf.Deg2Rad * 0.5f;
      float s = MathF.Sin (half);
      return new Quaternion (n.x * s, n.y * s, n.z * s, MathF.Cos (half));
    }

    public static Quaternion Inverse (Quaternion q) {
      float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
      return n > 0f ? new Quaternion (-q.x / n, -q.y / n, -q.z / n, q.w / n) : q;
    }

    public static Quaternion LookRotation (Vector3 forward) { return LookRotation (forward, Vector3.up); }

    // The rotation whose Z axis points along forward and whose Y axis leans towards upwards.
    public static Quaternion LookRotation (Vector3 forward, Vector3 upwards) {
      Vector3 zAxis = forward.normalized;
      if (zAxis.sqrMagnitude < 1E-10f) {
        return identity;
      }
      Vector3 xAxis = Vector3.Cross (upwards, zAxis);
      if (xAxis.sqrMagnitude < 1E-10f) {
        // Looking along upwards: keep X as close to world X (or Z) as the direction allows.
        Vector3 reference = MathF.Abs (zAxis.x) < 0.9f ? Vector3.right : Vector3.forward;
        xAxis = reference - zAxis * Vector3.Dot (zAxis, reference);
      }
      xAxis = xAxis.normalized;
      Vector3 yAxis = Vector3.Cross (zAxis, xAxis);
      return FromBasis (xAxis, yAxis, zAxis);
    }

    // Rotation matrix with the given columns to a quaternion.
    private static Quaternion FromBasis (Vector3 c0, Vector3 c1, Vector3 c2) {
      float m00 = c0.x, m10 = c0.y, m20 = c0.z;
      float m01 = c1.x, m11 = c1.y, m21 = c1.z;
      float m02 = c2.x, m12 = c2.y, m22 = c2.z;
      float trace = m00 + m11 + m22;
      float s;
      if (trace > 0f) {
        s = MathF.Sqrt (trace + 1f) * 2f;
        return new Quaternion ((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
      }
      if (m00 > m11 && m00 > m22) {
        s = MathF.Sqrt (1f + m00 - m11 - m22) * 2f;
        return new Quaternion (0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
      }
      if (m11 > m22) {
        s = MathF.Sqrt (1f + m11 - m00 - m22) * 2f;
        return new Quaternion ((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
      }
      s = MathF.Sqrt (1f + m22 - m00 - m11) * 2f;
      return new Quaternion ((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
    }

    /// <summary>
    /// Private here, while Unity's Quaternion.Dot is public.
    /// </summary>
    private static float Dot (Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

    /// <summary>
    /// Private here, while Unity's Quaternion.Normalize is public.
    /// </summary>
    private static Quaternion Normalize (Quaternion q) {
      float n = MathF.Sqrt (Dot (q, q));
      return n < 1E-10f ? identity : new Quaternion (q.x / n, q.y / n, q.z / n, q.w / n);
    }

    // Normalised linear interpolation along the shorter way, t clamped to [0, 1].
    public static Quaternion Lerp (Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01 (t);
      float sign = Dot (a, b) < 0f ? -1f : 1f;
      float u = 1f - t;
      float v = t * sign;
      return Normalize (new Quaternion (a.x * u + b.x * v, a.y * u + b.y * v, a.z * u + b.z * v, a.w * u + b.w * v));
    }

    // Spherical interpolation along the shorter way, t clamped to [0, 1].
    public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01 (t);
      float cos = Dot (a, b);
      if (cos < 0f) {
        cos = -cos;
        b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
      }
      if (cos > 0.9995f) {
        return Lerp (a, b, t);
      }
      float angle = MathF.Acos (cos);
      float sin = MathF.Sin (angle);
      float u = MathF.Sin ((1f - t) * angle) / sin;
      float v = MathF.Sin (t * angle) / sin;
      return Normalize (new Quaternion (a.x * u + b.x * v, a.y * u + b.y * v, a.z * u + b.z * v, a.w * u + b.w * v));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) {
      return new Quaternion (
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      float xx = q.x * q.x * 2f, yy = q.y * q.y * 2f, zz = q.z * q.z * 2f;
      float xy = q.x * q.y * 2f, xz = q.x * q.z * 2f, yz = q.y * q.z * 2f;
      float wx = q.w * q.x * 2f, wy = q.w * q.y * 2f, wz = q.w * q.z * 2f;
      return new Vector3 (
        (1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
        (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
        (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
    }
  }
}
