// Stand-in for Unity's Renderer, MeshRenderer, MeshFilter and Mesh (UnityEngine): keep the materials and mesh data given to them and draw nothing.
using System;
using System.Linq;

namespace UnityEngine {
  public class Renderer : Component {
    public bool enabled { get; set; } = true;

    // One material shared by `material` and `sharedMaterial` (nothing is drawn, so no per-renderer copy is made); a default one to begin with.
    public Material sharedMaterial { get; set; } = new Material ((Shader)null);

    public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }

    public bool castShadows { get; set; } = true;

    public bool receiveShadows { get; set; } = true;

    // Seen by a camera: enabled, on an active object of a layer the camera draws, its position inside the camera's view.
    public bool isVisible {
      get {
        if (!enabled || !gameObject.activeInHierarchy) {
          return false;
        }
        foreach (Camera camera in Runtime.Scene.Where (g => g.activeInHierarchy).SelectMany (g => g.GetComponents<Camera> ())) {
          Vector3 p = camera.WorldToScreenPoint (transform.position);
          if (camera.enabled && (camera.cullingMask & (1 << gameObject.layer)) != 0 && p.z >= camera.nearClipPlane && p.z <= camera.farClipPlane
            && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height) {
            return true;
          }
        }
        return false;
      }
    }
  }

  public class MeshRenderer : Renderer {
  }

  public sealed class MeshFilter : Component {
    Mesh meshValue;
    [NonSerialized] bool ownMesh;

    // As in Unity, asking for the mesh makes this filter's own copy of a mesh it shares (with the object it was cloned from),
    // or an empty mesh when it has none.
    public Mesh mesh {
      get {
        if (!ownMesh || meshValue == null) {
          meshValue = meshValue == null ? new Mesh () : Instantiate (meshValue);
          ownMesh = true;
        }
        return meshValue;
      }
      set {
        meshValue = value;
        ownMesh = true;
      }
    }
  }

  public sealed class Mesh : Object {
    Vector3[] vertexArray = new Vector3[0];

    public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone (); } set { vertexArray = (Vector3[])value.Clone (); } }

    public int[] triangles { get; set; } = new int[0];

    public Vector2[] uv { get; set; } = new Vector2[0];

    public int vertexCount { get { return vertexArray.Length; } }

    // The box around the vertices.
    public Bounds bounds {
      get {
        if (vertexArray.Length == 0) {
          return new Bounds ();
        }
        var box = new Bounds (vertexArray[0], Vector3.zero);
        foreach (Vector3 v in vertexArray) {
          box.Encapsulate (v);
        }
        return box;
      }
    }

    public void Clear () {
      vertexArray = new Vector3[0];
      triangles = new int[0];
      uv = new Vector2[0];
    }

    public void RecalculateNormals () { }

    public void Optimize () { }

    public void MarkDynamic () { }
  }
}
