// Stand-in for Unity's Physics queries and settings (UnityEngine): raycasts against the colliders' turned boxes, sphere checks against their world boxes,
// collisions ignored by pair or by layer; RaycastHit, LayerMask, Collision and ContactPoint.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public static class Physics {
    const int defaultRaycastLayers = ~4;
    internal static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)> ();
    internal static readonly bool[,] ignoredLayers = new bool[32, 32];
    // The overlapping pairs of the last step (lower instance id first), and whether they meet as triggers.
    internal static HashSet<(Collider, Collider, bool)> contacts = new HashSet<(Collider, Collider, bool)> ();

    // Triggers are hit too, as in Unity 4; a ray that starts inside a box does not hit it.
    public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance) {
      hitInfo = RaycastAll (ray.origin, ray.direction, maxDistance).FirstOrDefault ();
      return hitInfo.collider != null;
    }

    // Nearest first.
    public static RaycastHit[] RaycastAll (Vector3 origin, Vector3 direction, float maxDistance) {
      var ray = new Ray (origin, direction);
      var hits = new List<RaycastHit> ();
      foreach (Collider c in Colliders (defaultRaycastLayers)) {
        var hit = new RaycastHit ();
        if (RayBox (ray, c, maxDistance, ref hit)) {
          hits.Add (hit);
        }
      }
      return hits.OrderBy (h => h.distance).ToArray ();
    }

    public static bool CheckSphere (Vector3 position, float radius) { return CheckSphere (position, radius, defaultRaycastLayers); }

    public static bool CheckSphere (Vector3 position, float radius, int layerMask) {
      return Colliders (layerMask).Any (c => (c.ClosestPointOnBounds (position) - position).sqrMagnitude <= radius * radius);
    }

    public static void IgnoreCollision (Collider collider1, Collider collider2) { IgnoreCollision (collider1, collider2, true); }

    public static void IgnoreCollision (Collider collider1, Collider collider2, bool ignore) {
      if (ignore) {
        ignoredPairs.Add ((collider1, collider2));
        ignoredPairs.Add ((collider2, collider1));
      } else {
        ignoredPairs.Remove ((collider1, collider2));
        ignoredPairs.Remove ((collider2, collider1));
      }
    }

    public static void IgnoreLayerCollision (int layer1, int layer2) {
      if (layer1 >= 0 && layer2 >= 0) {
        ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = true;
      }
    }

    // Forgets the contacts and the ignored pairs and layers: a fresh run (Runtime.Reset).
    internal static void Reset () {
      contacts.Clear ();
      ignoredPairs.Clear ();
      Array.Clear (ignoredLayers, 0, ignoredLayers.Length);
    }

    internal static IEnumerable<Collider> Colliders (int layerMask) {
      var found = new List<Collider> ();
      foreach (GameObject g in Runtime.ActiveObjects ()) {
        if ((layerMask & 1 << g.layer) != 0) {
          foreach (Component c in g.components) {
            if (c is Collider collider && collider.enabled && !collider.destroyed) {
              found.Add (collider);
            }
          }
        }
      }
      return found;
    }

    // The slab test of a ray against a collider's box, turned as its transform is (as Unity tests it, not its world-aligned bounds):
    // the entry point and its distance.
    internal static bool RayBox (Ray ray, Collider collider, float maxDistance, ref RaycastHit hit) {
      Bounds box = collider.LocalBox ();
      Vector3 scale = collider.transform.lossyScale, half = Vector3.Scale (box.extents, new Vector3 (Math.Abs (scale.x), Math.Abs (scale.y), Math.Abs (scale.z)));
      Quaternion inverse = Quaternion.Inverse (collider.transform.rotation);
      Vector3 from = inverse * (ray.origin - collider.transform.TransformPoint (box.center)), along = inverse * ray.direction;
      float[] origin = { from.x, from.y, from.z }, direction = { along.x, along.y, along.z };
      float[] lo = { -half.x, -half.y, -half.z }, hi = { half.x, half.y, half.z };
      float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
      for (int i = 0; i < 3; i++) {
        if (direction[i] == 0f) {
          if (origin[i] < lo[i] || origin[i] > hi[i]) {
            return false;
          }
          continue;
        }
        float t1 = (lo[i] - origin[i]) / direction[i], t2 = (hi[i] - origin[i]) / direction[i];
        enter = Math.Max (enter, Math.Min (t1, t2));
        exit = Math.Min (exit, Math.Max (t1, t2));
      }
      if (enter < 0f || enter > exit || enter > maxDistance) {
        return false;
      }
      hit = new RaycastHit { point = ray.GetPoint (enter), distance = enter, collider = collider };
      return true;
    }
  }

  public struct RaycastHit {
    public Vector3 point { get; internal set; }

    public float distance { get; internal set; }

    public Collider collider { get; internal set; }

    public Transform transform { get { return collider == null ? null : collider.transform; } }
  }

  public struct LayerMask {
    // Unity's built-in layers, then the project's own layers that the game names, from 8 up.
    static readonly string[] names = {
      "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
      "Player", "Npc", "Background", "Bound", "Ground", "Dolly", "RaycastMask", "DeiceParticle", "ParticleDetector", "PlayerCar", "Decoration"
    };

    public int value { get; set; }

    public static implicit operator int (LayerMask mask) { return mask.value; }

    public static implicit operator LayerMask (int value) { return new LayerMask { value = value }; }

    public static int NameToLayer (string layerName) { return string.IsNullOrEmpty (layerName) ? -1 : Array.IndexOf (names, layerName); }
  }

  // What a body's scripts are told about a collision with another collider.
  public class Collision {
    internal Collider collider;

    public GameObject gameObject { get { return collider.gameObject; } }

    public Transform transform { get { return collider.transform; } }

    public ContactPoint[] contacts { get; internal set; }
  }

  public struct ContactPoint {
    public Vector3 point { get; internal set; }

    public Vector3 normal { get; internal set; }
  }
}
