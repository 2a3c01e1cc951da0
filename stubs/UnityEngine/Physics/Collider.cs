// Stand-in for Unity's colliders (UnityEngine): each is a world axis-aligned box made from its shape's size and centre and its transform;
// the physics step and the queries test those boxes.
namespace UnityEngine {
  public class Collider : Component {
    public bool enabled { get; set; } = true;

    public bool isTrigger { get; set; }

    public PhysicMaterial sharedMaterial { get; set; }

    // The Rigidbody on this object or the nearest parent.
    public Rigidbody attachedRigidbody {
      get {
        for (Transform t = transform; t != null; t = t.parent) {
          var body = t.GetComponent<Rigidbody> ();
          if (body != null) {
            return body;
          }
        }
        return null;
      }
    }

    // The box around the eight transformed corners of the shape's local box.
    public Bounds bounds {
      get {
        Bounds local = LocalBox ();
        Matrix4x4 toWorld = transform.localToWorldMatrix;
        Vector3 c = local.center, e = local.extents;
        var box = new Bounds (toWorld.MultiplyPoint3x4 (c - e), Vector3.zero);
        for (int i = 1; i < 8; i++) {
          box.Encapsulate (toWorld.MultiplyPoint3x4 (c + new Vector3 ((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
        }
        return box;
      }
    }

    internal virtual Bounds LocalBox () { return new Bounds (Vector3.zero, Vector3.one); }

    public Vector3 ClosestPointOnBounds (Vector3 position) {
      Bounds box = bounds;
      Vector3 lo = box.min, hi = box.max;
      return new Vector3 (Mathf.Clamp (position.x, lo.x, hi.x), Mathf.Clamp (position.y, lo.y, hi.y), Mathf.Clamp (position.z, lo.z, hi.z));
    }

    // This collider only, whatever its layer.
    public bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance) {
      hitInfo = new RaycastHit ();
      return enabled && gameObject.activeInHierarchy && Physics.RayBox (ray, this, maxDistance, ref hitInfo);
    }
  }

  public class BoxCollider : Collider {
    public Vector3 center { get; set; }

    public Vector3 size { get; set; } = Vector3.one;

    internal override Bounds LocalBox () { return new Bounds (center, size); }
  }

  public class SphereCollider : Collider {
    public Vector3 center { get; set; }

    public float radius { get; set; } = 0.5f;

    internal override Bounds LocalBox () { return new Bounds (center, Vector3.one * (2f * radius)); }
  }

  public class CapsuleCollider : Collider {
    public Vector3 center { get; set; }

    public float radius { get; set; } = 0.5f;

    public float height { get; set; } = 2f;

    // The capsule stands along the local Y axis.
    internal override Bounds LocalBox () { return new Bounds (center, new Vector3 (2f * radius, Mathf.Max (height, 2f * radius), 2f * radius)); }
  }

  // The box around the mesh of the object's MeshFilter, or a unit box when it has none.
  public class MeshCollider : Collider {
    internal override Bounds LocalBox () {
      var filter = GetComponent<MeshFilter> ();
      return filter != null && filter.mesh.vertexCount > 0 ? filter.mesh.bounds : base.LocalBox ();
    }
  }

  // The box around a wheel of Unity's default radius, 0.5: the unit box.
  public class WheelCollider : Collider {
  }

  // Its data has no size here, so it has no box to touch: an empty one at its origin.
  public class TerrainCollider : Collider {
    public TerrainData terrainData { get; set; }

    internal override Bounds LocalBox () { return new Bounds (); }
  }

  public class PhysicMaterial : Object {
  }
}
