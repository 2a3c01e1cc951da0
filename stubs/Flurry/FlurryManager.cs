// Stand-in for the Flurry Analytics plugin behind API.Manager.flurryManager: no service; each event is written to the log.
using UnityEngine;

public class FlurryManager {
  public void LogEvent (string eventName) {
    Debug.Log ("Flurry: " + eventName);
  }

  public void LogEvent (string eventName, string key, string value) {
    Debug.Log ("Flurry: " + eventName + " (" + key + ": " + value + ")");
  }
}
