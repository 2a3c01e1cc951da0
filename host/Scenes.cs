// The scenes as Unity's scene files would hold them (the first commit has none): the host and the tests build them from here.
using System;
using System.Globalization;
using System.IO;
using Airport2015.Gameplay;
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
      Runtime.RegisterScene ("Demo", () => BuildDemo (typeof (GameMain_Demo)));
      Runtime.RegisterScene ("Loading", BuildLoading);
      Runtime.RegisterScene ("MarkSix", BuildMarkSix);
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

    // "Demo", the demo build's scene: a main camera, the snow plough the demo drives (its placeholder prefab with the old generation's
    // car components, as the scene held them) and the start, GameMain_Demo, whose m_ControlCar the inspector gave; GameMain_Temp,
    // the bare driving harness, can stand in its place (its Car is the same car).
    public static void BuildDemo (Type start) {
      var camera = new GameObject ("Main Camera");
      camera.tag = "MainCamera";
      camera.AddComponent<Camera> ();
      camera.AddComponent<AudioListener> ();
      _ = InputBase.InputManager; // made before GameMain: the car's input widgets see a touch before InputHandle's camera takes it
      var car = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("iOS/Prefabs/08SP"));
      car.name = "08SP";
      car.AddComponent<CarBase> ().m_CarType = CarType.SNOW_PLOW;
      car.AddComponent<CarMachine_Plow> ();
      var driver = car.AddComponent<CarDriver_Snow> ();
      var main = new GameObject ("GameMain");
      if (start == typeof (GameMain_Temp)) {
        main.AddComponent<GameMain_Temp> ().Car = driver;
      } else {
        main.AddComponent<GameMain_Demo> ().m_ControlCar = car;
      }
    }

    // "Loading", the demo's loading screen: Loading_Demo, which loads Loading_Demo.m_NextLevel.
    static void BuildLoading () {
      new GameObject ("Loading").AddComponent<Loading_Demo> ();
    }

    // "MarkSix": the object holding MarkSixGen, which prints its seven bets.
    static void BuildMarkSix () {
      new GameObject ("MarkSixGen").AddComponent<MarkSixGen> ();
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
