// Stand-in for Unity's Matrix4x4 (UnityEngine): a 4x4 float matrix (fields mRowColumn, column vectors) for transforms, GUI.matrix and projection.
using System;

namespace UnityEngine {
  /// <summary>
  /// Unlike Unity's Matrix4x4, this stub has no [row, column] indexer, no zero, transpose or
  /// determinant, no GetColumn or GetRow, no == or != and no product with a Vector4. Code that uses
  /// any of these will not compile against it. It also does not override ToString, so printing a
  /// matrix gives its type name where Unity would print its four rows.
  /// </summary>
  public struct Matrix4x4 {
    public float m00, m01, m02, m03;
    public float m10, m11, m12, m13;
    public float m20, m21, m22, m23;
    public float m30, m31, m32, m33;

    public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; } }

    // Translation * rotation * scale.
    public static Matrix4x4 TRS (Vector3 pos, Quaternion q, Vector3 s) {
      float xx = q.x * q.x * 2f, yy = q.y * q.y * 2f, zz = q.z * q.z * 2f;
      float xy = q.x * q.y * 2f, xz = q.x * q.z * 2f, yz = q.y * q.z * 2f;
      float wx = q.w * q.x * 2f, wy = q.w * q.y * 2f, wz = q.w * q.z * 2f;
      Matrix4x4 m;
      m.m00 = (1f - (yy + zz)) * s.x; m.m01 = (xy - wz) * s.y; m.m02 = (xz + wy) * s.z; m.m03 = pos.x;
      m.m10 = (xy + wz) * s.x; m.m11 = (1f - (xx + zz)) * s.y; m.m12 = (yz - wx) * s.z; m.m13 = pos.y;
      m.m20 = (xz - wy) * s.x; m.m21 = (yz + wx) * s.y; m.m22 = (1f - (xx + yy)) * s.z; m.m23 = pos.z;
      m.m30 = 0f; m.m31 = 0f; m.m32 = 0f; m.m33 = 1f;
      return m;
    }

    // Unity's (OpenGL-style) projection matrix; fov is the vertical field of view in degrees.
    public static Matrix4x4 Perspective (float fov, float aspect, float zNear, float zFar) {
      float f = 1f / MathF.Tan (fov * Mathf.Deg2Rad * 0.5f);
      float depth = zNear - zFar;
      return new Matrix4x4 { m00 = f / aspect, m11 = f, m22 = (zFar + zNear) / depth, m23 = 2f * zFar * zNear / depth, m32 = -1f };
    }

    // The inverse, or the zero matrix when there is none.
    public Matrix4x4 inverse {
      get {
        float s0 = m00 * m11 - m10 * m01, s1 = m00 * m12 - m10 * m02, s2 = m00 * m13 - m10 * m03;
        float s3 = m01 * m12 - m11 * m02, s4 = m01 * m13 - m11 * m03, s5 = m02 * m13 - m12 * m03;
        float c5 = m22 * m33 - m32 * m23, c4 = m21 * m33 - m31 * m23, c3 = m21 * m32 - m31 * m22;
        float c2 = m20 * m33 - m30 * m23, c1 = m20 * m32 - m30 * m22, c0 = m20 * m31 - m30 * m21;
        float det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
        if (det == 0f) {
          return new Matrix4x4 ();
        }
        float k = 1f / det;
        Matrix4x4 r;
        r.m00 = (m11 * c5 - m12 * c4 + m13 * c3) * k;
        r.m01 = (-m01 * c5 + m02 * c4 - m03 * c3) * k;
        r.m02 = (m31 * s5 - m32 * s4 + m33 * s3) * k;
        r.m03 = (-m21 * s5 + m22 * s4 - m23 * s3) * k;
        r.m10 = (-m10 * c5 + m12 * c2 - m13 * c1) * k;
        r.m11 = (m00 * c5 - m02 * c2 + m03 * c1) * k;
        r.m12 = (-m30 * s5 + m32 * s2 - m33 * s1) * k;
        r.m13 = (m20 * s5 - m22 * s2 + m23 * s1) * k;
        r.m20 = (m10 * c4 - m11 * c2 + m13 * c0) * k;
        r.m21 = (-m00 * c4 + m01 * c2 - m03 * c0) * k;
        r.m22 = (m30 * s4 - m31 * s2 + m33 * s0) * k;
        r.m23 = (-m20 * s4 + m21 * s2 - m23 * s0) * k;
        r.m30 = (-m10 * c3 + m11 * c1 - m12 * c0) * k;
        r.m31 = (m00 * c3 - m01 * c1 + m02 * c0) * k;
        r.m32 = (-m30 * s3 + m31 * s1 - m32 * s0) * k;
        r.m33 = (m20 * s3 - m21 * s1 + m22 * s0) * k;
        return r;
      }
    }

    // A point through the full matrix, with the perspective divide.
    public Vector3 MultiplyPoint (Vector3 p) {
      float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
      Vector3 r = MultiplyPoint3x4 (p);
      return new Vector3 (r.x / w, r.y / w, r.z / w);
    }

    // A point through the affine part (rotation, scale, translation).
    public Vector3 MultiplyPoint3x4 (Vector3 p) {
      return new Vector3 (
        m00 * p.x + m01 * p.y + m02 * p.z + m03,
        m10 * p.x + m11 * p.y + m12 * p.z + m13,
        m20 * p.x + m21 * p.y + m22 * p.z + m23);
    }

    // A direction through the 3x3 part (no translation).
    public Vector3 MultiplyVector (Vector3 v) {
      return new Vector3 (
        m00 * v.x + m01 * v.y + m02 * v.z,
        m10 * v.x + m11 * v.y + m12 * v.z,
        m20 * v.x + m21 * v.y + m22 * v.z);
    }

    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
      Matrix4x4 r;
      r.m00 = a.m00 * b.m00 + a.m01 * b.m10 + a.m02 * b.m20 + a.m03 * b.m30;
      r.m01 = a.m00 * b.m01 + a.m01 * b.m11 + a.m02 * b.m21 + a.m03 * b.m31;
      r.m02 = a.m00 * b.m02 + a.m01 * b.m12 + a.m02 * b.m22 + a.m03 * b.m32;
      r.m03 = a.m00 * b.m03 + a.m01 * b.m13 + a.m02 * b.m23 + a.m03 * b.m33;
      r.m10 = a.m10 * b.m00 + a.m11 * b.m10 + a.m12 * b.m20 + a.m13 * b.m30;
      r.m11 = a.m10 * b.m01 + a.m11 * b.m11 + a.m12 * b.m21 + a.m13 * b.m31;
      r.m12 = a.m10 * b.m02 + a.m11 * b.m12 + a.m12 * b.m22 + a.m13 * b.m32;
      r.m13 = a.m10 * b.m03 + a.m11 * b.m13 + a.m12 * b.m23 + a.m13 * b.m33;
      r.m20 = a.m20 * b.m00 + a.m21 * b.m10 + a.m22 * b.m20 + a.m23 * b.m30;
      r.m21 = a.m20 * b.m01 + a.m21 * b.m11 + a.m22 * b.m21 + a.m23 * b.m31;
      r.m22 = a.m20 * b.m02 + a.m21 * b.m12 + a.m22 * b.m22 + a.m23 * b.m32;
      r.m23 = a.m20 * b.m03 + a.m21 * b.m13 + a.m22 * b.m23 + a.m23 * b.m33;
      r.m30 = a.m30 * b.m00 + a.m31 * b.m10 + a.m32 * b.m20 + a.m33 * b.m30;
      r.m31 = a.m30 * b.m01 + a.m31 * b.m11 + a.m32 * b.m21 + a.m33 * b.m31;
      r.m32 = a.m30 * b.m02 + a.m31 * b.m12 + a.m32 * b.m22 + a.m33 * b.m32;
      r.m33 = a.m30 * b.m03 + a.m31 * b.m13 + a.m32 * b.m23 + a.m33 * b.m33;
      return r;
    }
  }
}
