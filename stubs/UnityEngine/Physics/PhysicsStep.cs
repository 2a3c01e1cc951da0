// Stand-in for Unity's physics simulation (UnityEngine): each fixed step moves the bodies, holds the joints' connected bodies, then sends
// OnTrigger/OnCollision Enter, Stay and Exit for the collider boxes that overlap, and lets the emitting particle emitters collide.
// Not part of Unity's API: the frame loop calls it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public static partial class Runtime {
    static partial void PhysicsStep (float step) {
      GameObject[] live = ActiveObjects ().ToArray ();
      foreach (Rigidbody body in live.SelectMany (g => g.GetComponents<Rigidbody> ()).ToArray ()) {
        if (!body.destroyed && !body.isKinematic) {
          body.Step (step);
        }
      }
      ConfigurableJoint[] joints = live.SelectMany (g => g.GetComponents<ConfigurableJoint> ()).ToArray ();
      var held = new HashSet<ConfigurableJoint> ();
      foreach (ConfigurableJoint joint in joints) {
        Hold (joint, joints, held);
      }
      Touch (live);
      foreach (ParticleEmitter emitter in live.SelectMany (g => g.GetComponents<ParticleEmitter> ()).Where (e => e.emit).ToArray ()) {
        emitter.Collide ();
      }
    }

    // A chain is held from its first body on: the joints that carry this joint's body come first.
    static void Hold (ConfigurableJoint joint, ConfigurableJoint[] joints, HashSet<ConfigurableJoint> held) {
      if (!held.Add (joint)) {
        return;
      }
      foreach (ConfigurableJoint carrier in joints.Where (j => j.connectedBody != null && j.connectedBody.gameObject == joint.gameObject)) {
        Hold (carrier, joints, held);
      }
      joint.Hold ();
    }

    struct Shape {
      public Collider collider;
      public Bounds box;
      public Rigidbody body;
    }

    static void Touch (GameObject[] live) {
      Shape[] shapes = live.SelectMany (g => g.GetComponents<Collider> ()).Where (c => c.enabled)
        .Select (c => new Shape { collider = c, box = c.bounds, body = c.attachedRigidbody }).Where (s => s.body == null || s.body.detectCollisions).ToArray ();
      var now = new HashSet<(Collider, Collider, bool)> ();
      // Sweep along x: only boxes whose x ranges overlap are tested; a pair counts where one side has a body the other doesn't share.
      Shape[] sorted = shapes.OrderBy (s => s.box.min.x).ToArray ();
      for (int i = 0; i < sorted.Length; i++) {
        for (int j = i + 1; j < sorted.Length && sorted[j].box.min.x <= sorted[i].box.max.x; j++) {
          Shape a = sorted[i].body == null ? sorted[j] : sorted[i], b = sorted[i].body == null ? sorted[i] : sorted[j];
          if (a.body == null || ReferenceEquals (b.body, a.body) || !a.box.Intersects (b.box) || !Oriented (a.collider, b.collider)
            || Physics.ignoredLayers[a.collider.gameObject.layer, b.collider.gameObject.layer] || Physics.ignoredPairs.Contains ((a.collider, b.collider))) {
            continue;
          }
          bool trigger = a.collider.isTrigger || b.collider.isTrigger;
          if (trigger || !a.body.isKinematic || (b.body != null && !b.body.isKinematic)) {
            now.Add (a.collider.instanceId < b.collider.instanceId ? (a.collider, b.collider, trigger) : (b.collider, a.collider, trigger));
          }
        }
      }
      foreach (var pair in Physics.contacts.Where (p => !now.Contains (p)).ToArray ()) {
        // As in Unity, a collider disabled, deactivated or destroyed while touching sends no Exit.
        if (Gone (pair.Item1) || Gone (pair.Item2)) {
          continue;
        }
        Notify (pair.Item1, pair.Item2, pair.Item3, "Exit");
        Notify (pair.Item2, pair.Item1, pair.Item3, "Exit");
      }
      foreach (var pair in now) {
        string phase = Physics.contacts.Contains (pair) ? "Stay" : "Enter";
        Notify (pair.Item1, pair.Item2, pair.Item3, phase);
        Notify (pair.Item2, pair.Item1, pair.Item3, phase);
      }
      Physics.contacts = now;
    }

    // The boxes themselves, turned as their objects are, touch: no axis (a face normal or an edge cross) separates them, as in Unity;
    // the world boxes around them, which overlap first, are wider where an object is turned.
    static bool Oriented (Collider a, Collider b) {
      Vector3[] ha = HalfEdges (a, out Vector3 ca), hb = HalfEdges (b, out Vector3 cb);
      var axes = new List<Vector3> ();
      for (int i = 0; i < 3; i++) {
        axes.Add (Vector3.Cross (ha[i], ha[(i + 1) % 3]));
        axes.Add (Vector3.Cross (hb[i], hb[(i + 1) % 3]));
        for (int j = 0; j < 3; j++) {
          axes.Add (Vector3.Cross (ha[i], hb[j]));
        }
      }
      foreach (Vector3 axis in axes.Where (x => x.sqrMagnitude > 1e-12f).Select (x => x.normalized)) {
        float ra = ha.Sum (h => Mathf.Abs (Vector3.Dot (h, axis))), rb = hb.Sum (h => Mathf.Abs (Vector3.Dot (h, axis)));
        if (Mathf.Abs (Vector3.Dot (cb - ca, axis)) > ra + rb + 1e-4f) {
          return false;
        }
      }
      return true;
    }

    static Vector3[] HalfEdges (Collider collider, out Vector3 center) {
      Bounds local = collider.LocalBox ();
      Matrix4x4 toWorld = collider.transform.localToWorldMatrix;
      center = toWorld.MultiplyPoint3x4 (local.center);
      return new[] { toWorld.MultiplyVector (new Vector3 (local.extents.x, 0f, 0f)), toWorld.MultiplyVector (new Vector3 (0f, local.extents.y, 0f)),
        toWorld.MultiplyVector (new Vector3 (0f, 0f, local.extents.z)) };
    }

    static bool Gone (Collider collider) { return collider.destroyed || !collider.enabled || !collider.gameObject.activeInHierarchy; }

    // Tells the scripts on the collider's object, and on its body's object, about the other collider (a Collision when neither is a trigger).
    static void Notify (Collider self, Collider other, bool trigger, string phase) {
      if (self.destroyed || !self.gameObject.activeInHierarchy) {
        return;
      }
      object argument = trigger ? other : Collide (self, other);
      string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
      Rigidbody body = self.attachedRigidbody;
      foreach (GameObject receiver in body == null || body.gameObject == self.gameObject ? new[] { self.gameObject } : new[] { self.gameObject, body.gameObject }) {
        foreach (MonoBehaviour behaviour in receiver.GetComponents<MonoBehaviour> ()) {
          Call (behaviour, message, argument);
        }
      }
    }

    // One contact at the middle of the boxes' overlap, its normal along the axis of least overlap, pointing from the other collider to this one.
    static Collision Collide (Collider self, Collider other) {
      Bounds a = self.bounds, b = other.bounds;
      Vector3 lo = new Vector3 (Mathf.Max (a.min.x, b.min.x), Mathf.Max (a.min.y, b.min.y), Mathf.Max (a.min.z, b.min.z));
      Vector3 hi = new Vector3 (Mathf.Min (a.max.x, b.max.x), Mathf.Min (a.max.y, b.max.y), Mathf.Min (a.max.z, b.max.z));
      Vector3 overlap = hi - lo, away = a.center - b.center;
      Vector3 normal = overlap.x <= overlap.y && overlap.x <= overlap.z ? new Vector3 (away.x < 0f ? -1f : 1f, 0f, 0f)
        : overlap.y <= overlap.z ? new Vector3 (0f, away.y < 0f ? -1f : 1f, 0f) : new Vector3 (0f, 0f, away.z < 0f ? -1f : 1f);
      var contact = new ContactPoint { point = (lo + hi) * 0.5f, normal = normal };
      return new Collision { collider = other, contacts = new[] { contact } };
    }
  }
}
