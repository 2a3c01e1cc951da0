// Stand-in for Unity's UnityEngine.Object: names, Unity's null rule for destroyed objects, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    static int nextId = 1;
    internal int instanceId = nextId++;
    internal bool destroyed;
    string objectName = "";

    public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }

    public int GetInstanceID () { return instanceId; }

    public override string ToString () { return name + " (" + GetType ().FullName + ")"; }

    public override bool Equals (object other) { return (other == null && destroyed) || ReferenceEquals (this, other); }

    public override int GetHashCode () { return instanceId; }

    public static bool operator == (Object a, Object b) {
      bool aNull = ReferenceEquals (a, null) || a.destroyed, bNull = ReferenceEquals (b, null) || b.destroyed;
      if (aNull || bNull) {
        return aNull && bNull;
      }
      return ReferenceEquals (a, b);
    }

    public static bool operator != (Object a, Object b) { return !(a == b); }

    public static implicit operator bool (Object o) { return !ReferenceEquals (o, null) && !o.destroyed; }

    public static void Destroy (Object obj) { Destroy (obj, 0f); }

    public static void Destroy (Object obj, float t) {
      if (obj) {
        Runtime.ScheduleDestroy (obj, Time.time + t);
      }
    }

    public static void DestroyImmediate (Object obj) {
      if (obj) {
        obj.DestroyNow ();
      }
    }

    internal virtual void DestroyNow () { destroyed = true; }

    public static void DontDestroyOnLoad (Object target) {
      GameObject go = target as GameObject ?? (target as Component)?.gameObject;
      if (go) {
        go.transform.root.gameObject.keepOnLoad = true;
      }
    }

    public static Object Instantiate (Object original) {
      return Clone (original, null, null, null);
    }

    public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
      return Clone (original, position, rotation, null);
    }

    public static T Instantiate<T> (T original) where T : Object {
      return (T)Clone (original, null, null, null);
    }

    public static T FindObjectOfType<T> () where T : Object { return (T)FindObjectOfType (typeof (T)); }

    public static Object FindObjectOfType (Type type) { return FindObjectsOfType (type).FirstOrDefault (); }

    public static Object[] FindObjectsOfType (Type type) {
      return Runtime.Scene.Where (g => g.activeInHierarchy).SelectMany (g => type == typeof (GameObject) ? new Object[] { g } : g.components.Where (type.IsInstanceOfType).ToArray ()).ToArray ();
    }

    // Copies an object; a GameObject (or a component's GameObject) is copied with its children and their components,
    // references inside the copied hierarchy pointing at the copies.
    static Object Clone (Object original, Vector3? position, Quaternion? rotation, Transform parent) {
      if (!original) {
        throw new ArgumentException ("The Object you want to instantiate is null.");
      }
      GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
      if (sourceObject == null) {
        // The copy is shallow: reference-typed fields, such as a Material's property table, stay
        // shared with the original, unlike Unity, whose copy is independent.
        Object copy = (Object)original.MemberwiseClone ();
        copy.instanceId = nextId++;
        copy.name = original.name + "(Clone)";
        return copy;
      }
      var map = new Dictionary<Object, Object> ();
      GameObject rootCopy = CopyHierarchy (sourceObject, parent, map);
      rootCopy.name = sourceObject.name + "(Clone)";
      foreach (var pair in map) {
        if (pair.Key is Component) {
          CopyFields (pair.Key, pair.Value, map);
        }
      }
      if (position.HasValue) {
        rootCopy.transform.position = position.Value;
      }
      if (rotation.HasValue) {
        rootCopy.transform.rotation = rotation.Value;
      }
      rootCopy.Activate ();
      return map[original];
    }

    static GameObject CopyHierarchy (GameObject source, Transform parent, Dictionary<Object, Object> map) {
      var copy = new GameObject (source.name, true);
      Runtime.Register (copy);
      map[source] = copy;
      if (source.transform.GetType () != typeof (Transform)) {
        copy.AddComponent (source.transform.GetType ());
      }
      map[source.transform] = copy.transform;
      copy.tag = source.tag;
      copy.layer = source.layer;
      copy.activeSelf = source.activeSelf;
      copy.transform.parentTransform = parent;
      parent?.children.Add (copy.transform);
      copy.transform.localPosition = source.transform.localPosition;
      copy.transform.localRotation = source.transform.localRotation;
      copy.transform.localScale = source.transform.localScale;
      foreach (Component component in source.components) {
        if (!(component is Transform)) {
          var componentCopy = (Component)Activator.CreateInstance (component.GetType (), true);
          componentCopy.owner = copy;
          copy.components.Add (componentCopy);
          map[component] = componentCopy;
        }
      }
      foreach (Transform child in source.transform.children.ToArray ()) {
        CopyHierarchy (child.gameObject, copy.transform, map);
      }
      return copy;
    }

    static void CopyFields (Object source, Object target, Dictionary<Object, Object> map) {
      for (Type t = source.GetType (); t != typeof (Component); t = t.BaseType) {
        if (t == typeof (MonoBehaviour) || t == typeof (Transform)) {
          continue;
        }
        // Every instance field not marked NonSerialized is copied, private unmarked fields and
        // non-serializable types included, unlike Unity, which copies only serialized fields and
        // leaves the rest as a new instance has them.
        foreach (FieldInfo field in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (!field.IsDefined (typeof (NonSerializedAttribute))) {
            field.SetValue (target, Remap (field.GetValue (source), map));
          }
        }
      }
    }

    static object Remap (object value, Dictionary<Object, Object> map) {
      if (value is Object unityObject) {
        return map.TryGetValue (unityObject, out Object copy) ? copy : value;
      }
      // Arrays of primitive elements, like other values that are neither Objects, arrays nor
      // List<T> (a serializable class instance, say), come back as the same reference, so the
      // original and the copy share them, unlike Unity, which copies serialized data by value.
      if (value is Array array && !array.GetType ().GetElementType ().IsPrimitive) {
        var copy = (Array)array.Clone ();
        for (int i = 0; i < copy.Length; i++) {
          copy.SetValue (Remap (copy.GetValue (i), map), i);
        }
        return copy;
      }
      if (value is IList list && value.GetType ().IsGenericType && value.GetType ().GetGenericTypeDefinition () == typeof (List<>)) {
        var copy = (IList)Activator.CreateInstance (value.GetType ());
        foreach (object item in list) {
          copy.Add (Remap (item, map));
        }
        return copy;
      }
      return value;
    }
  }
}
