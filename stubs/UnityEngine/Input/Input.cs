// Stand-in for Unity's Input: keys, mouse, touches and typed text, fed by the host or a test (Press, Release, MoveMouse, Touch, Type) for the next frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

  public struct Touch {
    public int fingerId { get; internal set; }

    public Vector2 position { get; internal set; }

    public Vector2 deltaPosition { get; internal set; }

    public TouchPhase phase { get; internal set; }
  }

  public static class Input {
    static readonly HashSet<string> held = new HashSet<string> (), down = new HashSet<string> (), up = new HashSet<string> ();
    static readonly List<KeyValuePair<string, bool>> pendingKeys = new List<KeyValuePair<string, bool>> ();
    static readonly Dictionary<int, Vector2> pendingTouches = new Dictionary<int, Vector2> ();
    static readonly List<Touch> currentTouches = new List<Touch> ();
    static Vector3 pendingMouse;
    static float pendingScroll, scroll;
    static string pendingText = "";

    public static Vector3 mousePosition { get; private set; }

    public static string inputString { get; private set; } = "";

    public static bool anyKeyDown { get { return down.Count > 0; } }

    public static int touchCount { get { return currentTouches.Count; } }

    public static Touch[] touches { get { return currentTouches.ToArray (); } }

    public static Touch GetTouch (int index) { return currentTouches[index]; }

    public static bool GetKey (KeyCode key) { return held.Contains (key.ToString ()); }

    public static bool GetKeyDown (KeyCode key) { return down.Contains (key.ToString ()); }

    public static bool GetKeyUp (KeyCode key) { return up.Contains (key.ToString ()); }

    /// <summary>
    /// An unknown name reads as false here, whereas Unity throws an ArgumentException for it.
    /// </summary>
    public static bool GetKey (string name) { return held.Contains (KeyName (name)); }

    public static bool GetKeyDown (string name) { return down.Contains (KeyName (name)); }

    public static bool GetKeyUp (string name) { return up.Contains (KeyName (name)); }

    public static bool GetMouseButton (int button) { return held.Contains ("Mouse" + button); }

    public static bool GetMouseButtonDown (int button) { return down.Contains ("Mouse" + button); }

    public static bool GetMouseButtonUp (int button) { return up.Contains ("Mouse" + button); }

    /// <summary>
    /// Every axis but "Mouse ScrollWheel" reads 0 here, with no error for an unknown name, whereas
    /// Unity reads its configured axes and throws for an undefined one.
    /// </summary>
    public static float GetAxis (string axis) { return axis == "Mouse ScrollWheel" ? scroll : 0f; }

    // "left ctrl", "up", "a" as Unity names keys, or a KeyCode's own name.
    static string KeyName (string name) {
      switch (name) {
        case "up": return "UpArrow";
        case "down": return "DownArrow";
        case "left": return "LeftArrow";
        case "right": return "RightArrow";
        case "space": return "Space";
        case "left ctrl": return "LeftControl";
        case "right ctrl": return "RightControl";
        case "left shift": return "LeftShift";
        case "escape": return "Escape";
        case "return": return "Return";
        // A single character is only upper-cased, so "1" stays "1" and never matches
        // KeyCode.Alpha1, though Unity reads "1" as that key.
        default: return name.Length == 1 ? name.ToUpperInvariant () : name;
      }
    }

    // What the host and tests feed: each takes effect at the start of the next frame.
    public static void Press (string key) { pendingKeys.Add (new KeyValuePair<string, bool> (KeyName (key), true)); }

    public static void Release (string key) { pendingKeys.Add (new KeyValuePair<string, bool> (KeyName (key), false)); }

    public static void MoveMouse (Vector2 position) { pendingMouse = position; }

    public static void Scroll (float delta) { pendingScroll += delta; }

    public static void Type (string text) { pendingText += text; }

    // A finger at a screen point (origin bottom left) while down; up lifts it.
    public static void SetTouch (int fingerId, Vector2 position, bool isDown) {
      if (isDown) {
        pendingTouches[fingerId] = position;
      } else {
        pendingTouches.Remove (fingerId);
      }
    }

    internal static void BeginFrame () {
      down.Clear ();
      up.Clear ();
      foreach (var key in pendingKeys) {
        if (key.Value && held.Add (key.Key)) {
          down.Add (key.Key);
        } else if (!key.Value && held.Remove (key.Key)) {
          up.Add (key.Key);
        }
      }
      pendingKeys.Clear ();
      mousePosition = pendingMouse;
      scroll = pendingScroll;
      pendingScroll = 0f;
      inputString = pendingText;
      pendingText = "";
      TouchScreenKeyboard.Feed (inputString, down.Contains ("Return"));
      var touchesNow = new List<Touch> ();
      foreach (Touch last in currentTouches.Where (t => t.phase != TouchPhase.Ended)) {
        bool stillDown = pendingTouches.TryGetValue (last.fingerId, out Vector2 position);
        touchesNow.Add (new Touch { fingerId = last.fingerId, position = stillDown ? position : last.position, deltaPosition = stillDown ? position - last.position : Vector2.zero, phase = !stillDown ? TouchPhase.Ended : position.Equals (last.position) ? TouchPhase.Stationary : TouchPhase.Moved });
      }
      foreach (var finger in pendingTouches.Where (p => !touchesNow.Any (t => t.fingerId == p.Key))) {
        touchesNow.Add (new Touch { fingerId = finger.Key, position = finger.Value, phase = TouchPhase.Began });
      }
      currentTouches.Clear ();
      currentTouches.AddRange (touchesNow);
    }

    internal static void Reset () {
      held.Clear ();
      down.Clear ();
      up.Clear ();
      pendingKeys.Clear ();
      pendingTouches.Clear ();
      currentTouches.Clear ();
      pendingMouse = mousePosition = Vector3.zero;
      pendingScroll = scroll = 0f;
      pendingText = inputString = "";
    }
  }

  public enum TouchScreenKeyboardType { Default }

  // The phone's on-screen keyboard: text typed by the host goes into the open one; the Return key closes it as done.
  public class TouchScreenKeyboard {
    static TouchScreenKeyboard open;

    public string text { get; set; }

    public bool done { get; private set; }

    /// <summary>
    /// Never set true in this stub, unlike Unity, where cancelling the keyboard sets it.
    /// </summary>
    public bool wasCanceled { get; private set; }

    /// <summary>
    /// Every argument but text is ignored here, whereas Unity uses them to choose the keyboard's
    /// layout and behaviour.
    /// </summary>
    public static TouchScreenKeyboard Open (string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder) {
      return open = new TouchScreenKeyboard { text = text };
    }

    internal static void Feed (string typed, bool returnPressed) {
      if (open == null) {
        return;
      }
      open.text += typed;
      if (returnPressed) {
        open.done = true;
        open = null;
      }
    }
  }
}
