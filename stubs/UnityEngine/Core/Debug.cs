// Stand-in for Unity's Debug: log lines go to standard output; lines drawn for the editor draw nothing.
using System;

namespace UnityEngine {
  public static class Debug {
    public static void Log (object message) { Console.WriteLine (message); }

    public static void LogWarning (object message) { Console.WriteLine ("Warning: " + message); }

    public static void LogError (object message) { Console.WriteLine ("Error: " + message); }

    public static void LogException (Exception exception) { Console.WriteLine ("Exception: " + exception); }

    public static void DrawLine (Vector3 start, Vector3 end, Color color = default (Color), float duration = 0f) {
    }

    public static void DrawRay (Vector3 start, Vector3 direction, Color color = default (Color), float duration = 0f) {
    }
  }
}
