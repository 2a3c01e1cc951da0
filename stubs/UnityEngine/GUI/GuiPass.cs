// Not part of Unity's API: the GUI's part of each frame: resets GUI's state before the OnGUI calls, then settles the mouse press they answered.
namespace UnityEngine {
  public static partial class Runtime {
    static partial void BeginGui () { GUI.Begin (); }

    static partial void EndGui () { GUI.End (); }
  }
}
