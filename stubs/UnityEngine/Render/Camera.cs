// Stand-in for Unity's Camera (UnityEngine): keeps its settings and computes the perspective projection between world, viewport and screen (pixels, origin bottom left).
using System;

namespace UnityEngine {
  public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

  public sealed class Camera : Behaviour {
    float? aspectValue;

    // The first enabled camera on an active object tagged "MainCamera".
    public static Camera main {
      get {
        foreach (GameObject g in Runtime.Scene) {
          if (g.tag == "MainCamera" && g.activeInHierarchy) {
            Camera camera = g.GetComponent<Camera> ();
            if (camera != null && camera.enabled) {
              return camera;
            }
          }
        }
        return null;
      }
    }

    public float fieldOfView { get; set; } = 60f;

    public float nearClipPlane { get; set; } = 0.3f;

    public float farClipPlane { get; set; } = 1000f;

    public float depth { get; set; }

    public int cullingMask { get; set; } = -1;

    public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

    public RenderTexture targetTexture { get; set; }

    // Width over height of the screen, unless set.
    public float aspect { get { return aspectValue ?? (float)Screen.width / Screen.height; } set { aspectValue = value; } }

    // Half the view's extent at distance 1, vertically.
    float TanHalfFov { get { return MathF.Tan (fieldOfView * Mathf.Deg2Rad * 0.5f); } }

    public Vector3 WorldToScreenPoint (Vector3 position) {
      Vector3 local = Quaternion.Inverse (transform.rotation) * (position - transform.position);
      float x = local.x / (local.z * TanHalfFov * aspect), y = local.y / (local.z * TanHalfFov);
      return new Vector3 ((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
    }

    public Vector3 ScreenToViewportPoint (Vector3 position) {
      return new Vector3 (position.x / Screen.width, position.y / Screen.height, position.z);
    }

    // The ray from the near plane through the screen point, away from the camera.
    public Ray ScreenPointToRay (Vector3 position) {
      Vector3 viewport = ScreenToViewportPoint (position);
      var local = new Vector3 ((viewport.x * 2f - 1f) * TanHalfFov * aspect, (viewport.y * 2f - 1f) * TanHalfFov, 1f);
      Quaternion rotation = transform.rotation;
      return new Ray (transform.position + rotation * (local * nearClipPlane), rotation * local);
    }
  }
}
