// Stand-in for Unity's RectTransform (UnityEngine): anchors, pivot, size and position, and the screen rectangle they give inside the parent's rectangle.
namespace UnityEngine {
  public sealed class RectTransform : Transform {
    public Vector2 anchorMin { get; set; } = new Vector2 (0.5f, 0.5f);

    public Vector2 anchorMax { get; set; } = new Vector2 (0.5f, 0.5f);

    public Vector2 anchoredPosition { get; set; }

    public Vector2 sizeDelta { get; set; } = new Vector2 (100f, 100f);

    public Vector2 pivot { get; set; } = new Vector2 (0.5f, 0.5f);

    // The nearest RectTransform above (plain Transforms between are passed over); a root canvas has none.
    RectTransform RectParent () {
      Canvas canvas = GetComponent<Canvas> ();
      if (canvas != null && canvas.isRootCanvas) {
        return null;
      }
      Transform t = parent;
      while (t != null && !(t is RectTransform)) {
        t = t.parent;
      }
      return (RectTransform)t;
    }

    // The rectangle in its own units, with the pivot at the origin (Unity's rect).
    internal Rect LocalRect () {
      RectTransform rectParent = RectParent ();
      Vector2 size = sizeDelta;
      if (rectParent != null) {
        Rect area = rectParent.LocalRect ();
        size += new Vector2 (area.width * (anchorMax.x - anchorMin.x), area.height * (anchorMax.y - anchorMin.y));
      }
      return new Rect (-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
    }

    // Maps a point of LocalRect to screen pixels (origin bottom left): screen = origin + axisX * point.x + axisY * point.y
    // (the axes carry the scale and the rotation about z of each RectTransform up the chain).
    internal void ToScreen (out Vector2 origin, out Vector2 axisX, out Vector2 axisY) {
      RectTransform rectParent = RectParent ();
      origin = Vector2.zero;
      axisX = new Vector2 (1f, 0f);
      axisY = new Vector2 (0f, 1f);
      Vector2 reference = Vector2.zero;
      if (rectParent != null) {
        rectParent.ToScreen (out origin, out axisX, out axisY);
        Rect area = rectParent.LocalRect ();
        reference = new Vector2 (area.x + area.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x), area.y + area.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
      }
      Vector2 at = reference + anchoredPosition;
      origin += axisX * at.x + axisY * at.y;
      float angle = localEulerAngles.z * Mathf.Deg2Rad, cos = Mathf.Cos (angle), sin = Mathf.Sin (angle);
      Vector2 x = axisX * cos + axisY * sin, y = axisY * cos - axisX * sin;
      axisX = x * localScale.x;
      axisY = y * localScale.y;
    }

    // Moves it by a distance in screen pixels (a drag).
    internal void MoveOnScreen (Vector2 delta) {
      RectTransform rectParent = RectParent ();
      Vector2 origin, axisX = new Vector2 (1f, 0f), axisY = new Vector2 (0f, 1f);
      rectParent?.ToScreen (out origin, out axisX, out axisY);
      float det = axisX.x * axisY.y - axisY.x * axisX.y;
      anchoredPosition += det == 0f ? Vector2.zero : new Vector2 ((delta.x * axisY.y - axisY.x * delta.y) / det, (axisX.x * delta.y - delta.x * axisX.y) / det);
    }

    // The rectangle on the screen in pixels, origin bottom left (of a turned one, the box around its corners).
    internal Rect ScreenRect () {
      ToScreen (out Vector2 origin, out Vector2 axisX, out Vector2 axisY);
      Rect local = LocalRect ();
      Vector2 a = origin + axisX * local.xMin + axisY * local.yMin, b = origin + axisX * local.xMax + axisY * local.yMin;
      Vector2 c = origin + axisX * local.xMin + axisY * local.yMax, d = origin + axisX * local.xMax + axisY * local.yMax;
      return Rect.MinMaxRect (Mathf.Min (Mathf.Min (a.x, b.x), Mathf.Min (c.x, d.x)), Mathf.Min (Mathf.Min (a.y, b.y), Mathf.Min (c.y, d.y)),
        Mathf.Max (Mathf.Max (a.x, b.x), Mathf.Max (c.x, d.x)), Mathf.Max (Mathf.Max (a.y, b.y), Mathf.Max (c.y, d.y)));
    }
  }
}
