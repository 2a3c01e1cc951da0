// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): while one is active in the scene, the UI pass answers clicks and drags.
using System.Linq;

namespace UnityEngine.EventSystems {
  public class EventSystem : MonoBehaviour {
    // The first enabled EventSystem on an active object of the scene.
    public static EventSystem current {
      get { return Runtime.Scene.Where (g => g.activeInHierarchy).Select (g => g.GetComponent<EventSystem> ()).FirstOrDefault (e => e != null && e.enabled); }
    }
  }
}
