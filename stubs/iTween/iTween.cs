// Stand-in for iTween (Bob Berkebile's tweening library): MoveTo, RotateTo, ScaleTo, ValueTo, the *Update helpers and their easing, tweened frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// One running tween: a component on the target that moves it a step each frame and, at the end, sends its callbacks.
public class iTween : MonoBehaviour {
  public enum EaseType { easeInQuad, easeOutQuad, easeOutCubic, easeInQuart, easeOutQuart, easeOutExpo, linear, easeOutBack }

  string type;
  Hashtable args;
  bool isLocal;
  float time = 1f, delay, runningTime;
  Func<float, float, float, float> ease = EaseOutExpo;
  Vector3 from, to;
  Vector3[] path;
  bool isRunning;

  public static Hashtable Hash (params object[] args) {
    Hashtable hash = new Hashtable (args.Length / 2);
    if (args.Length % 2 != 0) {
      Debug.LogError ("Tween Error: Hash requires an even number of arguments!");
      return null;
    }
    for (int i = 0; i < args.Length - 1; i += 2) {
      hash.Add (args[i], args[i + 1]);
    }
    return hash;
  }

  public static void MoveTo (GameObject target, Vector3 position, float time) { MoveTo (target, Hash ("position", position, "time", time)); }

  public static void MoveTo (GameObject target, Hashtable args) { Launch (target, "move", args); }

  public static void RotateTo (GameObject target, Vector3 rotation, float time) { RotateTo (target, Hash ("rotation", rotation, "time", time)); }

  public static void RotateTo (GameObject target, Hashtable args) { Launch (target, "rotate", args); }

  public static void ScaleTo (GameObject target, Vector3 scale, float time) { ScaleTo (target, Hash ("scale", scale, "time", time)); }

  public static void ScaleTo (GameObject target, Hashtable args) { Launch (target, "scale", args); }

  public static void ValueTo (GameObject target, Hashtable args) { Launch (target, "value", args); }

  // Eases a value towards its target by speed per second; called each frame by the caller.
  public static Vector3 Vector3Update (Vector3 currentValue, Vector3 targetValue, float speed) {
    return currentValue + (targetValue - currentValue) * speed * Time.deltaTime;
  }

  public static Vector2 Vector2Update (Vector2 currentValue, Vector2 targetValue, float speed) {
    return currentValue + (targetValue - currentValue) * speed * Time.deltaTime;
  }

  public static Rect RectUpdate (Rect currentValue, Rect targetValue, float speed) {
    return new Rect (FloatUpdate (currentValue.x, targetValue.x, speed), FloatUpdate (currentValue.y, targetValue.y, speed),
      FloatUpdate (currentValue.width, targetValue.width, speed), FloatUpdate (currentValue.height, targetValue.height, speed));
  }

  static float FloatUpdate (float currentValue, float targetValue, float speed) {
    return currentValue + (targetValue - currentValue) * speed * Time.deltaTime;
  }

  static void Launch (GameObject target, string type, Hashtable args) {
    iTween tween = target.AddComponent<iTween> ();
    tween.type = type;
    tween.args = args;
    // Besides islocal, time, delay and easetype, only path, movetopath, speed and the onupdate and
    // oncomplete callbacks are read; keys such as looptype, onstart, orienttopath or
    // ignoretimescale have no effect here, unlike iTween, which loops, sends onstart and can run
    // in unscaled time.
    tween.isLocal = args.Contains ("islocal") && (bool)args["islocal"];
    if (args.Contains ("time")) {
      tween.time = Convert.ToSingle (args["time"]);
    }
    if (args.Contains ("delay")) {
      tween.delay = Convert.ToSingle (args["delay"]);
    }
    if (args.Contains ("easetype")) {
      tween.ease = Easing ((EaseType)args["easetype"]);
    }
  }

  IEnumerator Start () {
    if (delay > 0f) {
      yield return new WaitForSeconds (delay);
    }
    // A new move, rotation or scale of an object stops the one it already runs; the same one asked again is dropped.
    if (type != "value") {
      foreach (iTween other in GetComponents<iTween> ()) {
        if (other == this || !other.isRunning || other.type != type) {
          continue;
        }
        if (SameArgs (other.args)) {
          Destroy (this);
          yield break;
        }
        other.isRunning = false;
        Destroy (other);
      }
    }
    switch (type) {
      case "move":
        from = isLocal ? transform.localPosition : transform.position;
        if (args.Contains ("path")) {
          path = PathPoints (from);
          to = path[path.Length - 2];
        } else {
          to = Target (from, "position");
        }
        if (args.Contains ("speed")) {
          time = PathLength () / Convert.ToSingle (args["speed"]);
        }
        break;
      case "rotate":
        from = isLocal ? transform.localEulerAngles : transform.eulerAngles;
        to = Target (from, "rotation");
        to = new Vector3 (Clerp (from.x, to.x, 1f), Clerp (from.y, to.y, 1f), Clerp (from.z, to.z, 1f));
        break;
      case "scale":
        from = transform.localScale;
        to = Target (from, "scale");
        break;
      case "value":
        // Only float values are tweened here, passed to onupdate as a float; iTween's ValueTo also
        // tweens Vector2, Vector3, Color and Rect values.
        from = new Vector3 (Convert.ToSingle (args["from"]), 0f, 0f);
        to = new Vector3 (Convert.ToSingle (args["to"]), 0f, 0f);
        break;
    }
    isRunning = true;
  }

  void Update () {
    if (!isRunning) {
      return;
    }
    if (runningTime < time) {
      Apply (runningTime / time);
      CallBack ("onupdate");
      runningTime += Time.deltaTime;
      return;
    }
    isRunning = false;
    Apply (1f);
    if (type == "value") {
      CallBack ("onupdate");
    }
    Destroy (this);
    CallBack ("oncomplete");
  }

  void Apply (float percentage) {
    Vector3 value = new Vector3 (ease (from.x, to.x, percentage), ease (from.y, to.y, percentage), ease (from.z, to.z, percentage));
    switch (type) {
      case "move":
        if (path != null) {
          value = Interp (Mathf.Clamp01 (ease (0f, 1f, percentage)));
        }
        if (isLocal) {
          transform.localPosition = value;
        } else {
          transform.position = value;
        }
        break;
      case "rotate":
        if (isLocal) {
          transform.localRotation = Quaternion.Euler (value);
        } else {
          transform.rotation = Quaternion.Euler (value);
        }
        break;
      case "scale":
        transform.localScale = value;
        break;
      case "value":
        args["onupdateparams"] = value.x;
        break;
    }
  }

  // Sends "onupdate"/"oncomplete" to its target object (or this one) with its params, as iTween does.
  void CallBack (string callbackType) {
    if (!args.Contains (callbackType)) {
      return;
    }
    GameObject target = args.Contains (callbackType + "target") ? (GameObject)args[callbackType + "target"] : gameObject;
    if (target != null) {
      target.SendMessage ((string)args[callbackType], args[callbackType + "params"], SendMessageOptions.DontRequireReceiver);
    }
  }

  bool SameArgs (Hashtable other) {
    if (other.Count != args.Count) {
      return false;
    }
    foreach (DictionaryEntry entry in args) {
      if (!other.Contains (entry.Key) || !Equals (other[entry.Key], entry.Value)) {
        return false;
      }
    }
    return true;
  }

  // The end value: a Vector3 or a Transform under the key, or single axes under "x", "y", "z".
  Vector3 Target (Vector3 current, string key) {
    Vector3 value = current;
    if (args[key] is Transform) {
      Transform t = (Transform)args[key];
      value = key == "position" ? t.position : key == "rotation" ? t.eulerAngles : t.localScale;
    } else if (args.Contains (key)) {
      value = (Vector3)args[key];
    }
    if (args.Contains ("x")) value.x = Convert.ToSingle (args["x"]);
    if (args.Contains ("y")) value.y = Convert.ToSingle (args["y"]);
    if (args.Contains ("z")) value.z = Convert.ToSingle (args["z"]);
    return value;
  }

  // Catmull-Rom control points through the path (Vector3s or Transforms), from the current position when "movetopath" (the default).
  Vector3[] PathPoints (Vector3 current) {
    List<Vector3> points = new List<Vector3> ();
    if (args["path"] is Transform[]) {
      foreach (Transform t in (Transform[])args["path"]) {
        points.Add (isLocal ? t.localPosition : t.position);
      }
    } else {
      points.AddRange ((Vector3[])args["path"]);
    }
    if (points[0] != current && (!args.Contains ("movetopath") || (bool)args["movetopath"])) {
      points.Insert (0, current);
    }
    points.Insert (0, points[0] + (points[0] - points[1]));
    int last = points.Count - 1;
    points.Add (points[last] + (points[last] - points[last - 1]));
    return points.ToArray ();
  }

  float PathLength () {
    if (path == null) {
      return Vector3.Distance (from, to);
    }
    float length = 0f;
    Vector3 previous = Interp (0f);
    for (int i = 1; i <= path.Length * 20; i++) {
      Vector3 point = Interp ((float)i / (path.Length * 20));
      length += Vector3.Distance (previous, point);
      previous = point;
    }
    return length;
  }

  Vector3 Interp (float t) {
    int sections = path.Length - 3;
    int current = Mathf.Min (Mathf.FloorToInt (t * sections), sections - 1);
    float u = t * sections - current;
    Vector3 a = path[current], b = path[current + 1], c = path[current + 2], d = path[current + 3];
    return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
  }

  // The shortest way round from one angle to another.
  static float Clerp (float start, float end, float value) {
    if (end - start < -180f) return start + (360f - start + end) * value;
    if (end - start > 180f) return start - (360f - end + start) * value;
    return start + (end - start) * value;
  }

  static Func<float, float, float, float> Easing (EaseType easeType) {
    switch (easeType) {
      case EaseType.easeInQuad: return (s, e, v) => (e - s) * v * v + s;
      case EaseType.easeOutQuad: return (s, e, v) => -(e - s) * v * (v - 2f) + s;
      case EaseType.easeOutCubic: return (s, e, v) => { v--; return (e - s) * (v * v * v + 1f) + s; };
      case EaseType.easeInQuart: return (s, e, v) => (e - s) * v * v * v * v + s;
      case EaseType.easeOutQuart: return (s, e, v) => { v--; return -(e - s) * (v * v * v * v - 1f) + s; };
      case EaseType.linear: return (s, e, v) => s + (e - s) * v;
      case EaseType.easeOutBack: return (s, e, v) => { v--; return (e - s) * (v * v * (2.70158f * v + 1.70158f) + 1f) + s; };
      default: return EaseOutExpo;
    }
  }

  // iTween's default easing.
  static float EaseOutExpo (float start, float end, float value) {
    return (end - start) * (-Mathf.Pow (2f, -10f * value) + 1f) + start;
  }
}
