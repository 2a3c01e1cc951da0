// The start: does Unity's player's part for the game. Builds the scene, then reads commands (one a line) from standard input
// or a file and runs frames of 1/60 s. Usage: host [--platform PC|Android|iPhone] [--data DIR] [--language L] [--seed N] [--screen WxH] [--scene World|Demo|MarkSix] [FILE]
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Airport2015.Host {
  public static class Program {
    /// <summary>
    /// One frame is 1/60 s; every command step is run as a whole number of frames of this length.
    /// </summary>
    const float FrameTime = 1f / 60f;

    /// <summary>
    /// Each option reads its value from the next argument by advancing i; any other argument is
    /// taken as the command file, and a later one replaces an earlier one.
    /// </summary>
    public static int Main (string[] args) {
      var platform = RuntimePlatform.WindowsPlayer;
      var language = SystemLanguage.English;
      string data = null, scene = "World", file = null;
      // Unless --seed is given, the seed changes from run to run.
      int seed = Environment.TickCount;
      for (int i = 0; i < args.Length; i++) {
        switch (args[i]) {
          case "--platform":
            platform = Platform (args[++i]);
            break;
          case "--data":
            data = args[++i];
            break;
          case "--language":
            language = (SystemLanguage)Enum.Parse (typeof (SystemLanguage), args[++i], true);
            break;
          case "--seed":
            seed = int.Parse (args[++i]);
            break;
          case "--screen":
            string[] size = args[++i].Split ('x');
            Screen.width = int.Parse (size[0]);
            Screen.height = int.Parse (size[1]);
            break;
          case "--scene":
            scene = args[++i];
            break;
          default:
            file = args[i];
            break;
        }
      }
      // Without --data, each run gets a new, empty folder under the temp path, named with a
      // 32-hex-digit GUID.
      data = data ?? Path.Combine (Path.GetTempPath (), "airport2015-" + Guid.NewGuid ().ToString ("N"));
      Directory.CreateDirectory (data);
      Scenes.Start (scene, data, platform, language, seed);
      TextReader commands = file == null ? Console.In : new StreamReader (file);
      // The loop stops at the end of input or once the runtime reports a quit request; each
      // command line is echoed with "> " before it runs.
      for (string line; !Runtime.QuitRequested && (line = commands.ReadLine ()) != null;) {
        Console.WriteLine ("> " + line);
        // Touch input is added for every platform except WindowsPlayer, that is, for Android and
        // iPhone.
        Run (line.Trim ().Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), platform != RuntimePlatform.WindowsPlayer);
      }
      return 0;
    }

    /// <summary>
    /// Any unrecognised name falls back to WindowsPlayer.
    /// </summary>
    static RuntimePlatform Platform (string name) {
      switch (name) {
        case "Android":
          return RuntimePlatform.Android;
        case "iPhone":
          return RuntimePlatform.IPhonePlayer;
        default:
          return RuntimePlatform.WindowsPlayer;
      }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same way on any machine.
    /// </summary>
    static float Number (string text) { return float.Parse (text, CultureInfo.InvariantCulture); }

    public static void Run (string[] command, bool touch) {
      if (command.Length == 0) {
        return;
      }
      switch (command[0]) {
        case "run":
          RunFrames (Number (command[1]));
          break;
        case "key":
          Key (command[1], command[2] == "down");
          break;
        // After the release, one more frame runs so that the game sees the key going up.
        case "hold":
          Key (command[1], true);
          RunFrames (Number (command[2]));
          Key (command[1], false);
          RunFrames (FrameTime);
          break;
        // The press and the release fall in separate frames, because buttons take a press on one
        // frame and the release on a later frame.
        case "click":
          Mouse (Number (command[1]), Number (command[2]), true, touch);
          RunFrames (FrameTime);
          Mouse (Number (command[1]), Number (command[2]), false, touch);
          RunFrames (FrameTime);
          break;
        case "drag":
          Drag (Number (command[1]), Number (command[2]), Number (command[3]), Number (command[4]), Number (command[5]), touch);
          break;
        case "mouse":
          Mouse (Number (command[1]), Number (command[2]), command[3] == "down", touch);
          break;
        case "scroll":
          Input.Scroll (Number (command[1]));
          break;
        case "type":
          Input.Type (string.Join (" ", command.Skip (1)));
          break;
        case "screen":
          foreach (ScreenRecord.Item item in ScreenRecord.LastFrame) {
            Console.WriteLine (item);
          }
          break;
        case "objects":
          // An empty filter matches every object, because Contains("") is true.
          string filter = command.Length > 1 ? command[1] : "";
          foreach (GameObject g in UnityEngine.Object.FindObjectsOfType (typeof (GameObject)).Cast<GameObject> ().Where (g => g.name.Contains (filter))) {
            Console.WriteLine (g.name + " " + g.transform.position + " " + g.transform.eulerAngles + " [" + string.Join (", ", g.GetComponents<Component> ().Select (c => c.GetType ().Name)) + "]");
          }
          break;
        case "quit":
          Application.Quit ();
          break;
        default:
          Console.WriteLine ("unknown command: " + command[0]);
          break;
      }
    }

    public static void RunFrames (float seconds) {
      // The time is rounded to whole frames, with at least one frame: 0.5 s gives 30 frames and
      // 0.001 s gives 1. The loop stops early if a quit is requested.
      for (int frames = Math.Max (1, (int)Math.Round (seconds / FrameTime)); frames > 0 && !Runtime.QuitRequested; frames--) {
        Runtime.Frame (FrameTime);
      }
    }

    static void Key (string name, bool down) {
      if (down) {
        Input.Press (name);
      } else {
        Input.Release (name);
      }
    }

    // A point in screen pixels from the top left; on a phone it is a touch as well, as Unity simulates the mouse from the first touch.
    static void Mouse (float x, float y, bool down, bool touch) {
      // Command coordinates have y running down, but Unity's screen y runs up: with a height of
      // 1080, y = 100 becomes 980.
      var point = new Vector2 (x, Screen.height - y);
      Input.MoveMouse (point);
      // The left mouse button is pressed or released as the key Mouse0.
      Key ("Mouse0", down);
      if (touch) {
        Input.SetTouch (0, point, down);
      }
    }

    /// <summary>
    /// The drag presses at the start point and holds it for one frame. It then moves in equal
    /// steps, one per frame, and step i = frames lands exactly on the end point. Finally it
    /// releases there and runs one more frame. For 0.5 s this is 30 steps, with step 15 at the
    /// midpoint.
    /// </summary>
    static void Drag (float x1, float y1, float x2, float y2, float seconds, bool touch) {
      Mouse (x1, y1, true, touch);
      RunFrames (FrameTime);
      // Uses the same frame rounding as RunFrames.
      int frames = Math.Max (1, (int)Math.Round (seconds / FrameTime));
      for (int i = 1; i <= frames; i++) {
        var point = new Vector2 (x1 + (x2 - x1) * i / frames, Screen.height - (y1 + (y2 - y1) * i / frames));
        Input.MoveMouse (point);
        if (touch) {
          Input.SetTouch (0, point, true);
        }
        RunFrames (FrameTime);
      }
      Mouse (x2, y2, false, touch);
      RunFrames (FrameTime);
    }
  }
}
