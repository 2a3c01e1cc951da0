// Stand-in for Unity's Rigidbody (UnityEngine): a body that each fixed step moves by its velocity and angular velocity (no gravity, no collision response).
using System;

namespace UnityEngine {
  public class Rigidbody : Component {
    const float maxAngularVelocity = 7f;

    public float mass { get; set; } = 1f;

    public float drag { get; set; }

    public float angularDrag { get; set; } = 0.05f;

    // Kept only: there is no ground, so nothing falls.
    public bool useGravity { get; set; } = true;

    public bool isKinematic { get; set; }

    public bool detectCollisions { get; set; } = true;

    public RigidbodyConstraints constraints { get; set; }

    public int solverIterationCount { get; set; } = 6;

    public float sleepVelocity { get; set; } = 0.14f;

    public float sleepAngularVelocity { get; set; } = 0.14f;

    // World space, in units per second.
    public Vector3 velocity { get; set; }

    // World space, in radians per second.
    public Vector3 angularVelocity { get; set; }

    // Local to the transform; the body turns about it.
    public Vector3 centerOfMass { get; set; }

    // One fixed step of a non-kinematic body: constraints, drag, then the move.
    internal void Step (float dt) {
      velocity = Freeze (velocity, RigidbodyConstraints.FreezePositionX) * Mathf.Clamp01 (1f - drag * dt);
      Vector3 spin = Freeze (angularVelocity, RigidbodyConstraints.FreezeRotationX) * Mathf.Clamp01 (1f - angularDrag * dt);
      angularVelocity = spin.magnitude > maxAngularVelocity ? spin.normalized * maxAngularVelocity : spin;
      if (velocity == Vector3.zero && angularVelocity == Vector3.zero) {
        return;
      }
      Transform t = transform;
      Vector3 pivot = t.position + t.rotation * centerOfMass;
      Quaternion turn = Quaternion.AngleAxis (angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity);
      t.position = pivot + velocity * dt + turn * (t.position - pivot);
      t.rotation = turn * t.rotation;
    }

    // Zeroes the components whose freeze flags are set; x names the flag of the X axis, the Y and Z flags follow it.
    Vector3 Freeze (Vector3 v, RigidbodyConstraints x) {
      int flags = (int)constraints, bit = (int)x;
      return new Vector3 ((flags & bit) != 0 ? 0f : v.x, (flags & bit << 1) != 0 ? 0f : v.y, (flags & bit << 2) != 0 ? 0f : v.z);
    }
  }

  [Flags]
  public enum RigidbodyConstraints {
    None = 0,
    FreezePositionX = 2,
    FreezePositionY = 4,
    FreezePositionZ = 8,
    FreezeRotationX = 16,
    FreezeRotationY = 32,
    FreezeRotationZ = 64,
    FreezePosition = 14,
    FreezeRotation = 112,
    FreezeAll = 126
  }
}
