// Stand-in for Unity's Time: game time that follows the frames the host or a test steps.
namespace UnityEngine {
  public static class Time {
    internal static bool inFixedStep;
    static float frameDelta;

    public static float time { get; private set; }

    public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

    public static float fixedDeltaTime { get; set; } = 0.02f;

    public static float timeScale { get; set; } = 1f;

    /// <summary>
    /// Grows only by stepped seconds here, unlike Unity, where it follows the wall clock.
    /// </summary>
    public static float realtimeSinceStartup { get; private set; }

    public static int frameCount { get; private set; }

    internal static void Advance (float seconds) {
      frameDelta = seconds * timeScale;
      time += frameDelta;
      realtimeSinceStartup += seconds;
      frameCount++;
    }

    internal static void Reset () {
      time = frameDelta = realtimeSinceStartup = 0f;
      frameCount = 0;
      fixedDeltaTime = 0.02f;
      timeScale = 1f;
    }
  }
}
