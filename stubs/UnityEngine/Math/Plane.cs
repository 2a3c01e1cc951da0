// Stand-in for Unity's Plane (UnityEngine): a plane by unit normal and distance from the origin, for ray casts.
using System;

namespace UnityEngine {
  public struct Plane {
    private Vector3 m_Normal;
    private float m_Distance;

    public Plane (Vector3 inNormal, Vector3 inPoint) {
      m_Normal = inNormal.normalized;
      m_Distance = -Vector3.Dot (m_Normal, inPoint);
    }

    // True when the ray meets the plane in front of its origin; enter is the distance along the ray
    // (negative when the plane is behind, 0 when the ray runs parallel to it).
    public bool Raycast (Ray ray, out float enter) {
      float along = Vector3.Dot (ray.direction, m_Normal);
      float toPlane = -Vector3.Dot (ray.origin, m_Normal) - m_Distance;
      if (MathF.Abs (along) < 1E-06f) {
        enter = 0f;
        return false;
      }
      enter = toPlane / along;
      return enter > 0f;
    }
  }
}
