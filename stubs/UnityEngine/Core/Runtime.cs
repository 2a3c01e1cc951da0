// Stand-in for Unity's player loop: the scene's objects, the frame (FixedUpdate, Update, coroutines, LateUpdate, OnGUI), messages by reflection,
// scene loading; stepped by the host or a test, never by a clock. Not part of Unity's API: the host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public static partial class Runtime {
    internal static readonly List<GameObject> Scene = new List<GameObject> ();
    static readonly List<Coroutine> coroutines = new List<Coroutine> ();
    static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>> ();
    static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action> ();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
    static float fixedTime;
    static List<GameObject> activeObjects;
    static string levelToLoad;

    // The folder that plays the part of Unity's Resources folder.
    public static string ResourcesPath { get; set; }

    public static string LoadedLevel { get; private set; } = "";

    // Ends the run (Application.Quit); the host reads it.
    public static bool QuitRequested { get; internal set; }

    // Forgets every object (references kept to them read as destroyed) and timer; the host and each test start from here.
    public static void Reset () {
      foreach (GameObject g in Scene) {
        g.destroyed = true;
        g.components.ForEach (c => c.destroyed = true);
      }
      Scene.Clear ();
      Changed ();
      coroutines.Clear ();
      pendingDestroys.Clear ();
      sceneBuilders.Clear ();
      fixedTime = 0f;
      levelToLoad = null;
      QuitRequested = false;
      Time.Reset ();
      Input.Reset ();
      Physics.Reset ();
      Resources.Reset ();
      ScreenRecord.EndFrame ();
    }

    // The scene builders play the part of Unity's scene files: Application.LoadLevel(name) runs the one registered under that name.
    public static void RegisterScene (string name, Action builder) { sceneBuilders[name] = builder; }

    // A level that isn't registered is reported, as Unity does, and the loaded one stays.
    public static void LoadScene (string name) {
      if (!sceneBuilders.TryGetValue (name, out Action builder)) {
        Debug.LogError ("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
        return;
      }
      foreach (GameObject g in Scene.Where (g => g.transform.parent == null && !g.keepOnLoad).ToArray ()) {
        g.DestroyNow ();
      }
      LoadedLevel = name;
      builder ();
      foreach (GameObject g in Scene.ToArray ()) {
        foreach (Component c in g.components.ToArray ()) {
          Call (c, "OnLevelWasLoaded", 0);
        }
      }
    }

    internal static void RequestLoad (string name) { levelToLoad = name; }

    // Runs one frame of the given length in seconds of real time.
    public static void Frame (float seconds) {
      Input.BeginFrame ();
      Time.Advance (seconds);
      while (fixedTime + Time.fixedDeltaTime <= Time.time) {
        fixedTime += Time.fixedDeltaTime;
        Time.inFixedStep = true;
        StartPending ();
        Broadcast ("FixedUpdate");
        Resume (c => c.wait is WaitForFixedUpdate);
        PhysicsStep (Time.fixedDeltaTime);
        Time.inFixedStep = false;
      }
      StartPending ();
      Broadcast ("Update");
      Resume (ReadyAfterUpdate);
      Broadcast ("LateUpdate");
      GuiPass ();
      UiPass.UiFrame ();
      Resume (c => c.wait is WaitForEndOfFrame);
      foreach (var pending in pendingDestroys.Where (p => p.Value <= Time.time).ToArray ()) {
        pendingDestroys.Remove (pending);
        pending.Key.DestroyNow ();
      }
      EndFrame ();
      ScreenRecord.EndFrame ();
      if (levelToLoad != null) {
        string name = levelToLoad;
        levelToLoad = null;
        LoadScene (name);
      }
    }

    static bool ReadyAfterUpdate (Coroutine c) {
      switch (c.wait) {
        case WaitForFixedUpdate _:
        case WaitForEndOfFrame _:
          return false;
        case WaitForSeconds seconds:
          return Time.time >= seconds.until;
        case Coroutine other:
          return other.done;
        case CustomYield custom:
          return !custom.keepWaiting;
        default:
          return c.yieldedFrame < Time.frameCount;
      }
    }

    static partial void EndFrame ();

    static partial void PhysicsStep (float step);

    // The OnGUI pass; the GUI stand-in wraps it with its own bookkeeping.
    static void GuiPass () {
      BeginGui ();
      Broadcast ("OnGUI");
      EndGui ();
    }

    static partial void BeginGui ();

    static partial void EndGui ();

    // The objects active in the hierarchy, parents before their children: each root's active subtree, walked once.
    // Kept until the scene changes (an object made, destroyed, (de)activated or moved in the hierarchy); never changed in place.
    internal static List<GameObject> ActiveObjects () {
      if (activeObjects == null) {
        activeObjects = new List<GameObject> ();
        foreach (GameObject g in Scene.ToArray ()) {
          if (g.transform.parentTransform == null) {
            AddActive (g, activeObjects);
          }
        }
      }
      return activeObjects;
    }

    internal static void Changed () { activeObjects = null; }

    static void AddActive (GameObject g, List<GameObject> found) {
      if (g.activeSelf && !g.destroyed) {
        found.Add (g);
        foreach (Transform child in g.transform.children.ToArray ()) {
          AddActive (child.gameObject, found);
        }
      }
    }

    internal static List<MonoBehaviour> ActiveBehaviours () {
      var found = new List<MonoBehaviour> ();
      foreach (GameObject g in ActiveObjects ()) {
        foreach (Component c in g.components.ToArray ()) {
          if (c is MonoBehaviour b && !b.destroyed && b.enabled && b.awoken) {
            found.Add (b);
          }
        }
      }
      return found;
    }

    static void StartPending () {
      foreach (MonoBehaviour behaviour in ActiveBehaviours ().Where (b => !b.started)) {
        if (!behaviour.started && behaviour.isActiveAndEnabled) {
          behaviour.started = true;
          if (Invoke (behaviour, "Start", null, out _) is IEnumerator routine) {
            StartCoroutine (behaviour, routine, null);
          }
        }
      }
    }

    static void Broadcast (string message) {
      foreach (MonoBehaviour behaviour in ActiveBehaviours ().Where (b => b.started)) {
        if (behaviour.isActiveAndEnabled) {
          Call (behaviour, message, null);
        }
      }
    }

    internal static void Register (GameObject gameObject) {
      Scene.Add (gameObject);
      Changed ();
    }

    internal static void Activated (Component component) {
      if (component.owner.asset || !component.owner.activeInHierarchy || component.destroyed) {
        return;
      }
      if (!component.awoken) {
        component.awoken = true;
        Call (component, "Awake", null);
      }
      if (component is Behaviour behaviour && behaviour.enabled && !component.destroyed) {
        Call (component, "OnEnable", null);
      }
    }

    internal static void Deactivated (Behaviour behaviour) {
      if (behaviour.awoken && behaviour.enabled) {
        Call (behaviour, "OnDisable", null);
      }
      if (behaviour is MonoBehaviour mono) {
        StopCoroutines (mono, c => true);
      }
    }

    internal static void ScheduleDestroy (Object obj, float when) { pendingDestroys.Add (new KeyValuePair<Object, float> (obj, when)); }

    // Calls a message method (any access, declared on the type or a base) with no argument or one; false when there is none.
    internal static bool Call (Object target, string name, object value) {
      Invoke (target, name, value, out bool found);
      return found;
    }

    internal static object Invoke (Object target, string name, object value, out bool found) {
      MethodInfo method = FindMethod (target.GetType (), name);
      found = method != null;
      if (method == null) {
        return null;
      }
      object[] arguments = method.GetParameters ().Length == 0 ? null : new[] { value };
      try {
        return method.Invoke (target, arguments);
      } catch (TargetInvocationException e) {
        Debug.LogException (e.InnerException);
        return null;
      }
    }

    static MethodInfo FindMethod (Type type, string name) {
      if (methods.TryGetValue ((type, name), out MethodInfo found)) {
        return found;
      }
      for (Type t = type; t != null && found == null; t = t.BaseType) {
        found = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
          .Where (m => m.Name == name && m.GetParameters ().Length <= 1 && !m.IsGenericMethod).OrderBy (m => m.GetParameters ().Length).FirstOrDefault ();
      }
      return methods[(type, name)] = found;
    }

    // Finds a class by its short or full name among the loaded assemblies (AddComponent(string), prefab files).
    public static Type FindType (string name) {
      return AppDomain.CurrentDomain.GetAssemblies ().SelectMany (a => {
        try {
          return a.GetTypes ();
        } catch (ReflectionTypeLoadException e) {
          return e.Types.Where (t => t != null).ToArray ();
        }
      }).Where (t => typeof (Component).IsAssignableFrom (t)).OrderBy (t => t.Assembly == typeof (Runtime).Assembly ? 1 : 0)
        .FirstOrDefault (t => t.FullName == name || t.Name == name);
    }

    internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string methodName) {
      var coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
      coroutine.stack.Push (routine);
      coroutines.Add (coroutine);
      Step (coroutine);
      return coroutine;
    }

    internal static void StopCoroutines (MonoBehaviour owner, Func<Coroutine, bool> match) {
      foreach (Coroutine c in coroutines.Where (c => c.owner == (object)owner && match (c)).ToArray ()) {
        c.done = true;
        coroutines.Remove (c);
      }
    }

    static void Resume (Func<Coroutine, bool> ready) {
      foreach (Coroutine c in coroutines.ToArray ()) {
        if (!c.done && c.owner && ready (c)) {
          Step (c);
        }
      }
    }

    // Runs a coroutine to its next yield; a yielded IEnumerator runs nested, a yielded Coroutine is waited for.
    static void Step (Coroutine c) {
      while (c.stack.Count > 0) {
        IEnumerator top = c.stack.Peek ();
        bool more;
        try {
          more = top.MoveNext ();
        } catch (Exception e) {
          Debug.LogException (e);
          more = false;
          c.stack.Clear ();
        }
        if (!more) {
          if (c.stack.Count > 0) {
            c.stack.Pop ();
          }
          continue;
        }
        object current = top.Current;
        if (current is IEnumerator nested) {
          c.stack.Push (nested);
          continue;
        }
        if (current is WaitForSeconds seconds) {
          seconds.until = Time.time + seconds.seconds;
        }
        c.wait = current;
        c.yieldedFrame = Time.frameCount;
        return;
      }
      c.done = true;
      coroutines.Remove (c);
    }
  }

  public class YieldInstruction {
  }

  public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string methodName;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
    internal object wait;
    internal int yieldedFrame;
    internal bool done;
  }

  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    internal float until;

    public WaitForSeconds (float seconds) { this.seconds = seconds; }
  }

  public sealed class WaitForFixedUpdate : YieldInstruction {
  }

  public sealed class WaitForEndOfFrame : YieldInstruction {
  }

  // What a coroutine can wait on until it says it is done (an AsyncOperation, a WWW).
  public abstract class CustomYield : YieldInstruction {
    internal abstract bool keepWaiting { get; }
  }
}
