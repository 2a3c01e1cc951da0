// Stand-in for the Facebook SDK for Unity (FB): no service; never signed in, a login does not succeed, nothing is posted.
using System;
using UnityEngine;

public static class FB {
  public static bool IsLoggedIn { get { return false; } }

  public static void Login (string scope, Action<bool> callback) {
    Debug.Log ("Facebook: login (" + scope + ") did not succeed");
    if (callback != null) {
      callback (false);
    }
  }

  public static void Logout () {
    Debug.Log ("Facebook: logout (not signed in)");
  }

  public static void Feed (string linkName, string linkDescription, Action<bool> callback) {
    Debug.Log ("Facebook: feed \"" + linkName + "\" not posted (not signed in)");
    if (callback != null) {
      callback (false);
    }
  }
}
