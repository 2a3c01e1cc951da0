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

    // Maps a point of LocalRect to screen pixels (origin bottom left): screen = origin + scale * point.
    internal void ToScreen (out Vector2 origin, out Vector2 scale) {
      RectTransform rectParent = RectParent ();
      origin = Vector2.zero;
      scale = new Vector2 (1f, 1f);
      Vector2 reference = Vector2.zero;
      if (rectParent != null) {
        rectParent.ToScreen (out origin, out scale);
        Rect area = rectParent.LocalRect ();
        reference = new Vector2 (area.x + area.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x), area.y + area.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
      }
      Vector2 at = reference + anchoredPosition;
      origin += new Vector2 (scale.x * at.x, scale.y * at.y);
      scale = new Vector2 (scale.x * localScale.x, scale.y * localScale.y);
    }

    // Moves it by a distance in screen pixels (a drag).
    internal void MoveOnScreen (Vector2 delta) {
      RectTransform rectParent = RectParent ();
      Vector2 origin, scale = new Vector2 (1f, 1f);
      rectParent?.ToScreen (out origin, out scale);
      anchoredPosition += new Vector2 (scale.x == 0f ? 0f : delta.x / scale.x, scale.y == 0f ? 0f : delta.y / scale.y);
    }

    // The rectangle on the screen in pixels, origin bottom left.
    internal Rect ScreenRect () {
      ToScreen (out Vector2 origin, out Vector2 scale);
      Rect local = LocalRect ();
      float x1 = origin.x + scale.x * local.xMin, x2 = origin.x + scale.x * local.xMax;
      float y1 = origin.y + scale.y * local.yMin, y2 = origin.y + scale.y * local.yMax;
      return Rect.MinMaxRect (Mathf.Min (x1, x2), Mathf.Min (y1, y2), Mathf.Max (x1, x2), Mathf.Max (y1, y2));
    }
  }
}
