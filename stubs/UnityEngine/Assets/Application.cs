// Stand-in for Unity's Application and SystemInfo (UnityEngine): platform, language and data folder as the host sets them, level loading through Runtime,
// Quit (OnApplicationQuit, then the host ends), a blank PNG for a screenshot.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine {
  public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

  public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Turkish = 37 }

  public enum LogType { Error, Assert, Warning, Log, Exception }

  public enum DeviceType { Unknown, Handheld, Console, Desktop }

  public static class Application {
    public delegate void LogCallback (string condition, string stackTrace, LogType type);

    static string dataFolder;
    static LogCallback logCallback;

    // A 1x1 black PNG.
    static readonly byte[] blankPng = Convert.FromBase64String ("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNgYGD4DwABBAEAgLvRWwAAAABJRU5ErkJggg==");

    // The platform the player was built for; settable (unlike Unity) so that the host and the tests choose it.
    public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

    // Settable (unlike Unity) so that the host and the tests choose it.
    public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

    // The folder for saved data; settable (unlike Unity) by the host and the tests, and setting it reads the PlayerPrefs saved there.
    // Never set, it is a fresh temporary folder.
    public static string persistentDataPath {
      get {
        if (dataFolder == null) {
          persistentDataPath = Path.Combine (Path.GetTempPath (), "Airport2015-" + Guid.NewGuid ().ToString ("N"));
        }
        return dataFolder;
      }
      set {
        Directory.CreateDirectory (value);
        dataFolder = value;
        PlayerPrefs.Load (value);
      }
    }

    // The game's Assets folder: the one that holds the Resources folder.
    public static string dataPath { get { return Path.GetDirectoryName (Path.GetFullPath (Runtime.ResourcesPath).TrimEnd ('/', '\\')); } }

    public static int targetFrameRate { get; set; } = -1;

    // The level is loaded at the end of the frame (Runtime.Frame).
    public static void LoadLevel (string name) { Runtime.RequestLoad (name); }

    public static AsyncOperation LoadLevelAsync (string name) {
      Runtime.RequestLoad (name);
      return new AsyncOperation ();
    }

    // Sends OnApplicationQuit to every active behaviour, then asks the host to end (Runtime.QuitRequested).
    public static void Quit () {
      foreach (MonoBehaviour behaviour in Runtime.ActiveBehaviours ().ToArray ()) {
        Runtime.Call (behaviour, "OnApplicationQuit", null);
      }
      Runtime.QuitRequested = true;
    }

    // Nothing is drawn: writes a blank PNG; a relative file name is taken from persistentDataPath.
    public static void CaptureScreenshot (string filename, int superSize) {
      File.WriteAllBytes (Path.Combine (persistentDataPath, filename), blankPng);
    }

    // Kept only: the stand-in's Debug writes to standard output.
    public static void RegisterLogCallback (LogCallback handler) { logCallback = handler; }
  }

  public static class SystemInfo {
    public static DeviceType deviceType {
      get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ? DeviceType.Handheld : DeviceType.Desktop; }
    }
  }

  // What Application.LoadLevelAsync returns: done at once (the level itself is loaded at the end of the frame).
  public sealed class AsyncOperation : CustomYield {
    public bool isDone { get { return true; } }

    public float progress { get { return 1f; } }

    internal override bool keepWaiting { get { return false; } }
  }
}
