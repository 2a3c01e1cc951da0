// Stand-in for Unity's GUILayout (UnityEngine): labels and buttons flow down the current group, one under the other, at their own or the asked size.
namespace UnityEngine {
  public static class GUILayout {
    public static void Label (string text, params GUILayoutOption[] options) { Label (text, GUI.plain, options); }

    public static void Label (string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Label (Next (text, style, options), text, style); }

    public static bool Button (string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button (Next (text, style, options), text, style); }

    public static GUILayoutOption Width (float width) { return new GUILayoutOption { width = width }; }

    public static GUILayoutOption Height (float height) { return new GUILayoutOption { height = height }; }

    // Takes what room is left over, which a plain flow has none of.
    public static void FlexibleSpace () {
    }

    static Rect Next (string text, GUIStyle style, GUILayoutOption[] options) {
      Vector2 size = style.CalcSize (new GUIContent (text));
      foreach (GUILayoutOption option in options) {
        size = new Vector2 (option.width ?? size.x, option.height ?? size.y);
      }
      return GUI.LayoutRect (size.x, size.y);
    }
  }

  public sealed class GUILayoutOption {
    internal float? width, height;
  }
}
