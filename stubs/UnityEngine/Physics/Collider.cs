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
    // The world box around the 8 transformed corners: the centre transformed, the extents through the matrix's absolute values.
    public Bounds bounds {
      get {
        Bounds local = LocalBox ();
        Matrix4x4 m = transform.localToWorldMatrix;
        Vector3 e = local.extents;
        var extents = new Vector3 (Mathf.Abs (m.m00) * e.x + Mathf.Abs (m.m01) * e.y + Mathf.Abs (m.m02) * e.z,
          Mathf.Abs (m.m10) * e.x + Mathf.Abs (m.m11) * e.y + Mathf.Abs (m.m12) * e.z,
          Mathf.Abs (m.m20) * e.x + Mathf.Abs (m.m21) * e.y + Mathf.Abs (m.m22) * e.z);
        return new Bounds (m.MultiplyPoint3x4 (local.center), extents * 2f);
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
