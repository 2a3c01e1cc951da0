// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the owner object, enabled state, messages and coroutines.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine {
  public partial class Component : Object {
    internal GameObject owner;
    internal bool awoken;
    internal bool started;

    public GameObject gameObject { get { return owner; } }

    public Transform transform { get { return owner.transform; } }

    public override string name { get { return owner.name; } set { owner.name = value; } }

    public string tag { get { return owner.tag; } set { owner.tag = value; } }

    public T GetComponent<T> () { return owner.GetComponent<T> (); }

    public Component GetComponent (Type type) { return owner.GetComponent (type); }

    public Component GetComponent (string type) { return owner.GetComponent (type); }

    public T[] GetComponents<T> () { return owner.GetComponents<T> (); }

    public T GetComponentInChildren<T> () { return owner.GetComponentInChildren<T> (); }

    public T[] GetComponentsInChildren<T> () { return owner.GetComponentsInChildren<T> (); }

    public T[] GetComponentsInChildren<T> (bool includeInactive) { return owner.GetComponentsInChildren<T> (includeInactive); }

    public bool CompareTag (string tag) { return owner.CompareTag (tag); }

    public void SendMessage (string methodName) { owner.SendMessage (methodName); }

    public void SendMessage (string methodName, object value) { owner.SendMessage (methodName, value); }

    public void SendMessage (string methodName, object value, SendMessageOptions options) { owner.SendMessage (methodName, value, options); }

    public void BroadcastMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.BroadcastMessage (methodName, value, options); }

    internal override void DestroyNow () {
      if (destroyed) {
        return;
      }
      // Destroying a Transform here destroys its whole GameObject, unlike Unity, which refuses to
      // destroy a Transform and logs an error.
      if (this is Transform) {
        owner.DestroyNow ();
        return;
      }
      if (this is Behaviour behaviour && owner.activeInHierarchy) {
        Runtime.Deactivated (behaviour);
      }
      // OnDestroy is called even on a component whose Awake never ran, unlike Unity, which calls
      // it only on objects that have been active.
      Runtime.Call (this, "OnDestroy", null);
      owner.components.Remove (this);
      destroyed = true;
    }
  }

  public class Behaviour : Component {
    bool isEnabled = true;

    public bool enabled {
      get { return isEnabled; }
      set {
        if (value == isEnabled) {
          return;
        }
        isEnabled = value;
        if (awoken && owner.activeInHierarchy) {
          Runtime.Call (this, value ? "OnEnable" : "OnDisable", null);
        }
      }
    }

    public bool isActiveAndEnabled { get { return isEnabled && owner != null && owner.activeInHierarchy; } }
  }

  public class MonoBehaviour : Behaviour {
    public bool useGUILayout { get; set; } = true;

    public Coroutine StartCoroutine (IEnumerator routine) { return Runtime.StartCoroutine (this, routine, null); }

    public Coroutine StartCoroutine (string methodName) { return StartCoroutine (methodName, null); }

    public Coroutine StartCoroutine (string methodName, object value) {
      var routine = Runtime.Invoke (this, methodName, value, out bool found) as IEnumerator;
      if (!found || routine == null) {
        Debug.LogError ("Coroutine '" + methodName + "' couldn't be started!");
        return null;
      }
      return Runtime.StartCoroutine (this, routine, methodName);
    }

    public void StopCoroutine (IEnumerator routine) { Runtime.StopCoroutines (this, c => c.routine == routine); }

    public void StopCoroutine (Coroutine routine) { Runtime.StopCoroutines (this, c => c == routine); }

    public void StopCoroutine (string methodName) { Runtime.StopCoroutines (this, c => c.methodName == methodName); }

    public void StopAllCoroutines () { Runtime.StopCoroutines (this, c => true); }

    public static void print (object message) { Debug.Log (message); }
  }
}
