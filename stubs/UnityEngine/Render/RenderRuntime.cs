// Stand-in for the part of Unity's player loop that plays animations and sounds: at the end of each frame, the states of active Animations and active AudioSources advance by the frame's game time.
namespace UnityEngine {
  public static partial class Runtime {
    static partial void EndFrame () {
      float seconds = Time.deltaTime;
      foreach (GameObject g in ActiveObjects ()) {
        foreach (Component c in g.components) {
          if (c is Animation animation && animation.enabled) {
            animation.Advance (seconds);
          } else if (c is AudioSource source && source.enabled) {
            source.Advance (seconds);
          }
        }
      }
    }
  }
}
