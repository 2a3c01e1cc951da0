/*
 * Each Start makes a new temp folder named with a GUID, hands it to the host's Scenes.Start and
 * then stores the saved language; a null savedLanguage writes nothing. Run, Click, Find and Shows
 * then step frames, send clicks and inspect the scene and the last recorded frame.
 */
using System;
using System.IO;
using System.Linq;
using Airport2015.Host;
using UnityEngine;

namespace Airport2015.Tests {
  // Starts the game as the host does, on a fresh data folder, and steps its frames.
  public static class TestGame {
    public static string Start (RuntimePlatform platform = RuntimePlatform.WindowsPlayer, SystemLanguage language = SystemLanguage.English, int? savedLanguage = 0, string scene = "World") {
      string data = Path.Combine (Path.GetTempPath (), "airport2015-test-" + Guid.NewGuid ().ToString ("N"));
      Directory.CreateDirectory (data);
      Scenes.Start (scene, data, platform, language, 1);
      if (savedLanguage.HasValue) {
        PlayerPrefs.SetInt ("Language", savedLanguage.Value);
      }
      return data;
    }

    public static void Run (float seconds) { Program.RunFrames (seconds); }

    /// <summary>
    /// The second argument is true on every platform except WindowsPlayer.
    /// </summary>
    public static void Click (float x, float y) { Program.Run (new[] { "click", x.ToString (), y.ToString () }, Application.platform != RuntimePlatform.WindowsPlayer); }

    public static T Find<T> () where T : Component { return (T)UnityEngine.Object.FindObjectOfType (typeof (T)); }

    /// <summary>
    /// Needs an exact, whole match with an item's text in the last recorded frame.
    /// </summary>
    public static bool Shows (string text) { return ScreenRecord.LastFrame.Any (item => item.text == text); }
  }
}
