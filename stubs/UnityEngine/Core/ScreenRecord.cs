// Not part of Unity's API: what the last frame showed (each GUI draw and UI text or image), recorded so the host can print the screen.
using System.Collections.Generic;

namespace UnityEngine {
  public static class ScreenRecord {
    public struct Item {
      public string kind;
      public Rect rect;
      public string text;
      public string texture;

      public override string ToString () { return kind + " " + rect + (text != null ? " \"" + text + "\"" : "") + (texture != null ? " [" + texture + "]" : ""); }
    }

    static List<Item> current = new List<Item> ();

    public static IReadOnlyList<Item> LastFrame { get; private set; } = new List<Item> ();

    // rect in screen pixels, origin top left.
    public static void Add (string kind, Rect rect, string text, string texture) {
      current.Add (new Item { kind = kind, rect = rect, text = text, texture = texture });
    }

    internal static void EndFrame () {
      LastFrame = current;
      current = new List<Item> ();
    }
  }
}
