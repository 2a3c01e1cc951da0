// Stand-in for Unity's GUI (UnityEngine): the OnGUI controls; each draw is recorded in ScreenRecord (after the groups' offsets and GUI.matrix),
// and buttons, toggles, toolbars, sliders, text areas and window drags answer the fed mouse and typed text.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public static class GUI {
    public delegate void WindowFunction (int id);

    // A group, scroll view or window: where its origin lies on the (untransformed) screen and what of the screen it shows.
    struct Clip {
      public Vector2 offset;
      public Rect visible;
      public float layoutY;
    }

    static readonly Rect everywhere = new Rect (-1e9f, -1e9f, 2e9f, 2e9f);
    // The skin's styles, as far as they show here: no background.
    internal static readonly GUIStyle plain = new GUIStyle ();
    static readonly Stack<Clip> clips = new Stack<Clip> ();
    static Clip clip;
    static Dictionary<string, int> names = new Dictionary<string, int> (), lastNames = new Dictionary<string, int> ();
    static string nextName;
    static int controlCount, candidate, candidateDepth, focused;
    static bool candidateTakesKeys;
    static Rect window;
    static Vector2 lastMouse;

    internal static int pressed;

    public static bool enabled { get; set; } = true;

    public static Color color { get; set; } = Color.white;

    public static Color backgroundColor { get; set; } = Color.white;

    public static bool changed { get; set; }

    public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

    public static int depth { get; set; }

    // The tooltip of the last drawn control under the mouse.
    public static string tooltip { get; private set; } = "";

    // Per frame, before the first OnGUI; a run that starts again (frame 1) forgets the press and the focus too.
    internal static void Begin () {
      matrix = Matrix4x4.identity;
      color = backgroundColor = Color.white;
      enabled = true;
      changed = false;
      depth = 0;
      tooltip = "";
      clips.Clear ();
      clip = new Clip { visible = everywhere };
      (lastNames, names) = (names, lastNames);
      names.Clear ();
      nextName = null;
      controlCount = candidate = 0;
      if (Time.frameCount <= 1) {
        pressed = focused = 0;
      }
    }

    // After the last OnGUI: a press goes to the control it chose (and gives the keyboard to it if it takes text); a release ends it.
    internal static void End () {
      if (Input.GetMouseButtonDown (0)) {
        pressed = candidate;
        focused = candidateTakesKeys ? candidate : 0;
      }
      if (!Input.GetMouseButton (0)) {
        pressed = 0;
      }
      lastMouse = Mouse ();
    }

    public static void Label (Rect position, string text) { Label (position, new GUIContent (text), plain); }

    public static void Label (Rect position, string text, GUIStyle style) { Label (position, new GUIContent (text), style); }

    public static void Label (Rect position, GUIContent content, GUIStyle style) { Draw ("GUI.Label", position, content, style, 0, false); }

    public static void Box (Rect position, string text, GUIStyle style) { Draw ("GUI.Box", position, new GUIContent (text), style, 0, false); }

    public static void Box (Rect position, Texture image, GUIStyle style) { Draw ("GUI.Box", position, new GUIContent (image), style, 0, false); }

    public static void DrawTexture (Rect position, Texture image) { DrawTexture (position, image, ScaleMode.StretchToFill); }

    // The rect is recorded as given, whatever the scale mode: the placeholder art's proportions are not the game's.
    public static void DrawTexture (Rect position, Texture image, ScaleMode scaleMode) {
      if (image == null) {
        Debug.LogWarning ("null texture passed to GUI.DrawTexture");
        return;
      }
      Record ("GUI.DrawTexture", position, null, image);
    }

    public static bool Button (Rect position, string text) { return Button (position, new GUIContent (text), plain); }

    public static bool Button (Rect position, string text, GUIStyle style) { return Button (position, new GUIContent (text), style); }

    public static bool Button (Rect position, Texture image, GUIStyle style) { return Button (position, new GUIContent (image), style); }

    public static bool Button (Rect position, GUIContent content) { return Button (position, content, plain); }

    public static bool Button (Rect position, GUIContent content, GUIStyle style) {
      int id = Control (position, false, out bool clicked);
      Draw ("GUI.Button", position, content, style, id, false);
      return clicked;
    }

    public static bool Toggle (Rect position, bool value, string text) { return Toggle (position, value, text, plain); }

    public static bool Toggle (Rect position, bool value, string text, GUIStyle style) {
      int id = Control (position, false, out bool clicked);
      if (clicked) {
        value = !value;
        changed = true;
      }
      Draw ("GUI.Toggle", position, new GUIContent (text), style, id, value);
      return value;
    }

    // The buttons side by side, as wide as the rect allows with the style's margin between them; a click selects one.
    public static int Toolbar (Rect position, int selected, string[] texts, GUIStyle style) {
      float spacing = Mathf.Max (style.margin.left, style.margin.right);
      float width = (position.width - spacing * (texts.Length - 1)) / texts.Length;
      int result = selected;
      for (int i = 0; i < texts.Length; i++) {
        var rect = new Rect (position.x + i * (width + spacing), position.y, width, position.height);
        int id = Control (rect, false, out bool clicked);
        if (clicked) {
          result = i;
          changed = true;
        }
        Draw ("GUI.Toolbar", rect, new GUIContent (texts[i]), style, id, i == selected);
      }
      return result;
    }

    public static string TextArea (Rect position, string text) { return TextArea (position, text, -1, plain); }

    public static string TextArea (Rect position, string text, GUIStyle style) { return TextArea (position, text, -1, style); }

    // Takes the typed text while it has the keyboard (a click on it gives it the keyboard); a backspace removes the last character.
    public static string TextArea (Rect position, string text, int maxLength, GUIStyle style) {
      int id = Control (position, true, out _);
      string old = text = text ?? "";
      if (id == focused && enabled) {
        foreach (char c in Input.inputString) {
          if (c == '\b') {
            text = text.Length > 0 ? text.Substring (0, text.Length - 1) : text;
          } else {
            text += c == '\r' ? '\n' : c;
          }
        }
      }
      if (maxLength >= 0 && text.Length > maxLength) {
        text = text.Substring (0, maxLength);
      }
      if (text != old) {
        changed = true;
      }
      Draw ("GUI.TextArea", position, new GUIContent (text), style, id, false);
      return text;
    }

    // The value follows the held mouse along the track (from the press on); the thumb is the thumb style's fixed width, or square.
    public static float HorizontalSlider (Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) {
      int id = Control (position, false, out _);
      float size = thumb.fixedWidth > 0f ? thumb.fixedWidth : position.height;
      if (Dragging (id, position)) {
        float t = position.width > size ? Mathf.Clamp01 ((LocalMouse ().x - position.x - size / 2f) / (position.width - size)) : 0f;
        value = Slide (value, leftValue + (rightValue - leftValue) * t);
      }
      float at = Mathf.Clamp01 (rightValue != leftValue ? (value - leftValue) / (rightValue - leftValue) : 0f);
      Draw ("GUI.HorizontalSlider", position, new GUIContent (), slider, id, false);
      Draw ("GUI.HorizontalSliderThumb", new Rect (position.x + at * (position.width - size), position.y, size, position.height), new GUIContent (), thumb, id, false);
      return value;
    }

    public static float VerticalSlider (Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb) {
      int id = Control (position, false, out _);
      float size = thumb.fixedHeight > 0f ? thumb.fixedHeight : position.width;
      if (Dragging (id, position)) {
        float t = position.height > size ? Mathf.Clamp01 ((LocalMouse ().y - position.y - size / 2f) / (position.height - size)) : 0f;
        value = Slide (value, topValue + (bottomValue - topValue) * t);
      }
      float at = Mathf.Clamp01 (bottomValue != topValue ? (value - topValue) / (bottomValue - topValue) : 0f);
      Draw ("GUI.VerticalSlider", position, new GUIContent (), slider, id, false);
      Draw ("GUI.VerticalSliderThumb", new Rect (position.x, position.y + at * (position.height - size), position.width, size), new GUIContent (), thumb, id, false);
      return value;
    }

    public static void BeginGroup (Rect position) { Push (position, Vector2.zero); }

    public static void BeginGroup (Rect position, string text) { BeginGroup (position, new GUIContent (text)); }

    public static void BeginGroup (Rect position, Texture image) { BeginGroup (position, new GUIContent (image)); }

    // Later rects are relative to the group's corner; what lies outside it is not hit. Its text or image, if any, is drawn first.
    static void BeginGroup (Rect position, GUIContent content) {
      if (!string.IsNullOrEmpty (content.text) || content.image != null) {
        Draw ("GUI.BeginGroup", position, content, plain, 0, false);
      }
      Push (position, Vector2.zero);
    }

    public static void EndGroup () { Pop (); }

    // The view's content is offset by the scroll position; the scroll position stays as the caller keeps it.
    public static Vector2 BeginScrollView (Rect position, Vector2 scrollPosition, Rect viewRect) {
      Push (position, -scrollPosition - viewRect.position);
      return scrollPosition;
    }

    public static void EndScrollView () { Pop (); }

    // Draws the window and runs its function at once, inside it; DragWindow moves it.
    public static Rect Window (int id, Rect clientRect, WindowFunction func, string text) {
      Draw ("GUI.Window", clientRect, new GUIContent (text), plain, 0, false);
      Rect outer = window;
      window = clientRect;
      Push (clientRect, Vector2.zero);
      func (id);
      Pop ();
      Rect moved = window;
      window = outer;
      return moved;
    }

    // A press in this part of the window drags the window with the mouse while held.
    public static void DragWindow (Rect position) {
      int id = Control (position, false, out _);
      if (id == pressed && Input.GetMouseButton (0)) {
        Vector3 delta = matrix.inverse.MultiplyVector (Mouse () - lastMouse);
        window.position += new Vector2 (delta.x, delta.y);
      }
    }

    public static void SetNextControlName (string name) { nextName = name; }

    public static string GetNameOfFocusedControl () {
      foreach (var named in names.Concat (lastNames)) {
        if (focused != 0 && named.Value == focused) {
          return named.Key;
        }
      }
      return "";
    }

    // Gives the keyboard to the control of that name (this frame's or the last), or to none.
    public static void FocusControl (string name) {
      focused = !string.IsNullOrEmpty (name) && (names.TryGetValue (name, out int id) || lastNames.TryGetValue (name, out id)) ? id : 0;
    }

    // The mouse in GUI space: pixels, origin top left, before GUI.matrix.
    static Vector2 Mouse () { return new Vector2 (Input.mousePosition.x, Screen.height - Input.mousePosition.y); }

    // The mouse in untransformed screen space (through GUI.matrix's inverse); nowhere if the matrix flattens the GUI.
    static Vector2 Unmapped () {
      Matrix4x4 inverse = matrix.inverse;
      if (inverse.m33 == 0f) {
        return new Vector2 (float.NaN, float.NaN);
      }
      Vector3 p = inverse.MultiplyPoint3x4 (Mouse ());
      return new Vector2 (p.x, p.y);
    }

    static Vector2 LocalMouse () { return Unmapped () - clip.offset; }

    static bool Over (Rect position) {
      Vector2 p = Unmapped ();
      return clip.visible.Contains (p) && position.Contains (p - clip.offset);
    }

    // An interactive control takes the next id; a press over it makes it the press's choice (the last drawn at the lowest depth wins);
    // it is clicked in the frame the mouse goes up over it, having gone down on it. A disabled GUI answers nothing.
    static int Control (Rect position, bool takesKeys, out bool clicked) {
      int id = ++controlCount;
      if (nextName != null) {
        names[nextName] = id;
        nextName = null;
      }
      clicked = false;
      if (!enabled || !Over (position)) {
        return id;
      }
      if (Input.GetMouseButtonDown (0) && (candidate == 0 || depth <= candidateDepth)) {
        candidate = id;
        candidateDepth = depth;
        candidateTakesKeys = takesKeys;
      }
      clicked = Input.GetMouseButtonUp (0) && id == pressed;
      return id;
    }

    // A slider follows the mouse from the frame it is pressed on it until the button is released.
    static bool Dragging (int id, Rect position) {
      return enabled && ((id == pressed && Input.GetMouseButton (0)) || (Input.GetMouseButtonDown (0) && Over (position)));
    }

    static float Slide (float value, float to) {
      if (to != value) {
        changed = true;
      }
      return to;
    }

    // Records a control with the style's background for its state (on; else hovered or pressed, where the style has one) unless the content has an image.
    static void Draw (string kind, Rect position, GUIContent content, GUIStyle style, int id, bool on) {
      bool over = enabled && Over (position);
      if (over && !string.IsNullOrEmpty (content.tooltip)) {
        tooltip = content.tooltip;
      }
      GUIStyleState state = on && style.onNormal.background != null ? style.onNormal : style.normal;
      if (!on && over && style.hover.background != null) {
        state = style.hover;
      }
      if (!on && over && id != 0 && id == pressed && style.active.background != null) {
        state = style.active;
      }
      Record (kind, position, content.text, content.image ?? state.background);
    }

    // The rect's corners go through the groups' offsets and GUI.matrix; their bounding box is what is recorded.
    static void Record (string kind, Rect position, string text, Texture texture) {
      float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
      foreach (Vector2 corner in new[] { position.position, new Vector2 (position.xMax, position.y), new Vector2 (position.x, position.yMax), new Vector2 (position.xMax, position.yMax) }) {
        Vector3 p = matrix.MultiplyPoint3x4 (corner + clip.offset);
        xMin = Mathf.Min (xMin, p.x);
        yMin = Mathf.Min (yMin, p.y);
        xMax = Mathf.Max (xMax, p.x);
        yMax = Mathf.Max (yMax, p.y);
      }
      ScreenRecord.Add (kind, Rect.MinMaxRect (xMin, yMin, xMax, yMax), string.IsNullOrEmpty (text) ? null : text, texture != null ? texture.name : null);
    }

    static void Push (Rect position, Vector2 scroll) {
      clips.Push (clip);
      var corner = new Vector2 (position.x, position.y) + clip.offset;
      Rect visible = Rect.MinMaxRect (Mathf.Max (corner.x, clip.visible.xMin), Mathf.Max (corner.y, clip.visible.yMin), Mathf.Min (corner.x + position.width, clip.visible.xMax), Mathf.Min (corner.y + position.height, clip.visible.yMax));
      clip = new Clip { offset = corner + scroll, visible = visible };
    }

    static void Pop () {
      if (clips.Count > 0) {
        clip = clips.Pop ();
      }
    }

    // A point of the current group in untransformed screen space.
    internal static Vector2 Unclip (Vector2 point) { return point + clip.offset; }

    // GUILayout's flow: a rect under the last one in the current group.
    internal static Rect LayoutRect (float width, float height) {
      var rect = new Rect (0f, clip.layoutY, width, height);
      clip.layoutY += height;
      return rect;
    }
  }
}
