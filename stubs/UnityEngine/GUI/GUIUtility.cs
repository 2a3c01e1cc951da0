// Stand-in for Unity's GUIUtility and Event (UnityEngine): the control the mouse holds, rotation of GUI.matrix, and the one event of the single OnGUI pass (a repaint).
namespace UnityEngine {
  public static class GUIUtility {
    // Not 0 while the mouse button, pressed on a control, is held (from the OnGUI of the press to the OnGUI of the release).
    public static int hotControl { get { return GUI.pressed; } }

    // Rotates what follows about a point of the current group, in degrees, clockwise on the screen.
    public static void RotateAroundPivot (float angle, Vector2 pivotPoint) {
      Vector2 pivot = GUI.Unclip (pivotPoint);
      float radians = angle * Mathf.Deg2Rad, cos = Mathf.Cos (radians), sin = Mathf.Sin (radians);
      Matrix4x4 rotation = Matrix4x4.identity;
      rotation.m00 = cos;
      rotation.m01 = -sin;
      rotation.m10 = sin;
      rotation.m11 = cos;
      rotation.m03 = pivot.x - cos * pivot.x + sin * pivot.y;
      rotation.m13 = pivot.y - sin * pivot.x - cos * pivot.y;
      GUI.matrix = rotation * GUI.matrix;
    }
  }

  public enum EventType { Repaint = 7 }

  // OnGUI runs once a frame here, as the repaint.
  public sealed class Event {
    public static Event current { get; } = new Event ();

    public EventType type { get { return EventType.Repaint; } }
  }
}
