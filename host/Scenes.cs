// The scenes as Unity's scene files would hold them (the first commit has none): the host and the tests build them from here.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Airport2015.Host {
  public static class Scenes {
    // Starts the engine stand-in afresh: the Resources folder of the game, a data folder, the platform and language of the player;
    // numbers are read and written as Unity's player does, whatever the machine's culture.
    public static void Start (string scene, string dataPath, RuntimePlatform platform, SystemLanguage language, int seed) {
      CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
      Runtime.Reset ();
      Runtime.ResourcesPath = FindResources ();
      Application.platform = platform;
      Application.systemLanguage = language;
      Application.persistentDataPath = dataPath;
      UnityEngine.Random.InitState (seed);
      Runtime.RegisterScene ("World", BuildWorld);
      Runtime.LoadScene (scene);
    }

    // "World": a main camera with an audio listener, an event system, and the object holding Initialize.
    static void BuildWorld () {
      var camera = new GameObject ("Main Camera");
      camera.tag = "MainCamera";
      camera.AddComponent<Camera> ();
      camera.AddComponent<AudioListener> ();
      new GameObject ("EventSystem").AddComponent<EventSystem> ();
      new GameObject ("Initialize").AddComponent<Initialize> ();
    }

    static string FindResources () {
      for (var dir = new DirectoryInfo (AppContext.BaseDirectory); dir != null; dir = dir.Parent) {
        string path = Path.Combine (dir.FullName, "src", "Assets", "Resources");
        if (Directory.Exists (path)) {
          return path;
        }
      }
      throw new DirectoryNotFoundException ("src/Assets/Resources not found above " + AppContext.BaseDirectory);
    }
  }
}
