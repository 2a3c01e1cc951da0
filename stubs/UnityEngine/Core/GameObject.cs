// Stand-in for Unity's GameObject: components (AddComponent runs Awake and OnEnable at once), active state, tag, layer, Find, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public sealed partial class GameObject : Object {
    internal readonly List<Component> components = new List<Component> ();
    internal bool asset;
    internal bool keepOnLoad;
    bool selfActive = true;

    public GameObject () : this ("New Game Object") {
    }

    public GameObject (string name) : this (name, false) {
      Runtime.Register (this);
    }

    public GameObject (string name, params Type[] components) : this (name) {
      foreach (Type type in components) {
        AddComponent (type);
      }
    }

    internal GameObject (string name, bool unregistered) {
      this.name = name;
      components.Add (new Transform { owner = this });
    }

    public Transform transform { get { return (Transform)components[0]; } }

    public GameObject gameObject { get { return this; } }

    public string tag { get; set; } = "Untagged";

    public int layer { get; set; }

    public bool activeSelf { get { return selfActive; } internal set { selfActive = value; Runtime.Changed (); } }

    public bool activeInHierarchy { get { return !destroyed && selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

    public bool active { get { return activeInHierarchy; } set { SetActive (value); } }

    public bool CompareTag (string tag) { return this.tag == tag; }

    public void SetActive (bool value) {
      if (value == selfActive) {
        return;
      }
      bool wasActive = activeInHierarchy;
      selfActive = value;
      Runtime.Changed ();
      if (!wasActive && activeInHierarchy) {
        Activate ();
      } else if (wasActive && !activeInHierarchy) {
        foreach (Behaviour behaviour in SelfAndChildren ().Where (g => g.selfActive || g == this).SelectMany (g => g.components).OfType<Behaviour> ().ToArray ()) {
          Runtime.Deactivated (behaviour);
        }
      }
    }

    // Runs Awake and OnEnable on the components of this object and its children that have become active in the scene.
    internal void Activate () {
      if (!activeInHierarchy || asset) {
        return;
      }
      foreach (Component component in components.ToArray ()) {
        Runtime.Activated (component);
      }
      foreach (Transform child in transform.children.ToArray ()) {
        child.gameObject.Activate ();
      }
    }

    internal IEnumerable<GameObject> SelfAndChildren () {
      yield return this;
      foreach (Transform child in transform.children.ToArray ()) {
        foreach (GameObject g in child.gameObject.SelfAndChildren ()) {
          yield return g;
        }
      }
    }

    public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

    public Component AddComponent (Type type) {
      foreach (RequireComponent required in type.GetCustomAttributes (typeof (RequireComponent), true)) {
        if (GetComponent (required.type) == null) {
          AddComponent (required.type);
        }
      }
      var component = (Component)Activator.CreateInstance (type, true);
      component.owner = this;
      if (component is Transform rectTransform) {
        transform.ReplaceWith (rectTransform);
        return rectTransform;
      }
      components.Add (component);
      Runtime.Activated (component);
      return component;
    }

    public Component AddComponent (string className) { return AddComponent (Runtime.FindType (className)); }

    public T GetComponent<T> () { return (T)(object)GetComponent (typeof (T)); }

    public Component GetComponent (Type type) { return components.FirstOrDefault (c => !c.destroyed && type.IsInstanceOfType (c)); }

    public Component GetComponent (string type) { return components.FirstOrDefault (c => !c.destroyed && c.GetType ().Name == type); }

    public T[] GetComponents<T> () {
      var found = new List<T> ();
      foreach (Component component in components) {
        if (!component.destroyed && component is T match) {
          found.Add (match);
        }
      }
      return found.ToArray ();
    }

    public T GetComponentInChildren<T> () { return GetComponentsInChildren<T> ().FirstOrDefault (); }

    public T[] GetComponentsInChildren<T> () { return GetComponentsInChildren<T> (false); }

    public T[] GetComponentsInChildren<T> (bool includeInactive) {
      return SelfAndChildren ().Where (g => includeInactive || g.activeInHierarchy).SelectMany (g => g.GetComponents<T> ()).ToArray ();
    }

    public void SendMessage (string methodName) { SendMessage (methodName, null, SendMessageOptions.RequireReceiver); }

    public void SendMessage (string methodName, object value) { SendMessage (methodName, value, SendMessageOptions.RequireReceiver); }

    public void SendMessage (string methodName, object value, SendMessageOptions options) {
      bool received = false;
      foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour> ().ToArray ()) {
        received |= Runtime.Call (behaviour, methodName, value);
      }
      if (!received && options == SendMessageOptions.RequireReceiver) {
        Debug.LogError ("SendMessage " + methodName + " has no receiver!");
      }
    }

    public void BroadcastMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
      bool received = false;
      foreach (GameObject g in SelfAndChildren ().Where (g => g.activeInHierarchy).ToArray ()) {
        foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour> ().ToArray ()) {
          received |= Runtime.Call (behaviour, methodName, value);
        }
      }
      if (!received && options == SendMessageOptions.RequireReceiver) {
        Debug.LogError ("BroadcastMessage " + methodName + " has no receiver!");
      }
    }

    internal override void DestroyNow () {
      if (destroyed) {
        return;
      }
      foreach (Transform child in transform.children.ToArray ()) {
        child.gameObject.DestroyNow ();
      }
      bool wasActive = activeInHierarchy;
      foreach (Component component in components.ToArray ()) {
        if (wasActive && component is Behaviour behaviour) {
          Runtime.Deactivated (behaviour);
        }
        // Every component gets OnDestroy, even one never awoken because its object was never
        // active, unlike Unity, which calls OnDestroy only on objects that have been active.
        Runtime.Call (component, "OnDestroy", null);
        component.destroyed = true;
      }
      transform.parentTransform?.children.Remove (transform);
      destroyed = true;
      Runtime.Scene.Remove (this);
      Runtime.Changed ();
    }

    // Finds an active object by name, or by a path "a/b" from a root object.
    public static GameObject Find (string name) {
      if (name.Contains ("/")) {
        // A slash name with nothing after the first part, such as "/Hand", splits into one
        // element, so path[1] on the next line throws, unlike Unity, which then finds a root
        // object of that name.
        string[] path = name.TrimStart ('/').Split (new[] { '/' }, 2);
        GameObject root = Runtime.Scene.FirstOrDefault (g => g.transform.parent == null && g.name == path[0] && g.activeInHierarchy);
        Transform found = root == null ? null : root.transform.Find (path[1]);
        return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
      }
      return Runtime.Scene.FirstOrDefault (g => g.name == name && g.activeInHierarchy);
    }

    public static GameObject FindWithTag (string tag) { return FindGameObjectsWithTag (tag).FirstOrDefault (); }

    public static GameObject FindGameObjectWithTag (string tag) { return FindWithTag (tag); }

    /// <summary>
    /// A tag that no object carries gives an empty array here, and so null from FindWithTag, unlike
    /// Unity, which throws when the tag is not defined in the tag list.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag (string tag) { return Runtime.Scene.Where (g => g.tag == tag && g.activeInHierarchy).ToArray (); }
  }

  public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
