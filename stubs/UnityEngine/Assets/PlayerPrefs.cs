// Stand-in for Unity's PlayerPrefs (UnityEngine): integer preferences kept in "playerprefs.txt" (lines "key=value") in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
  public static class PlayerPrefs {
    static readonly Dictionary<string, int> values = new Dictionary<string, int> ();

    public static int GetInt (string key) { return GetInt (key, 0); }

    public static int GetInt (string key, int defaultValue) { return values.TryGetValue (key, out int value) ? value : defaultValue; }

    public static void SetInt (string key, int value) {
      string folder = Application.persistentDataPath;
      values[key] = value;
      File.WriteAllLines (FilePath (folder), values.Select (pair => pair.Key + "=" + pair.Value));
    }

    // Forgets the preferences in memory and reads those saved in the given data folder (Application.persistentDataPath's setter).
    internal static void Load (string folder) {
      values.Clear ();
      string path = FilePath (folder);
      if (!File.Exists (path)) {
        return;
      }
      foreach (string line in File.ReadAllLines (path)) {
        int split = line.LastIndexOf ('=');
        if (split > 0 && int.TryParse (line.Substring (split + 1), out int value)) {
          values[line.Substring (0, split)] = value;
        }
      }
    }

    static string FilePath (string folder) { return Path.Combine (folder, "playerprefs.txt"); }
  }
}
