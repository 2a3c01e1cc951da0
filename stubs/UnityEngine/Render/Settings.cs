// Stand-in for Unity's RenderSettings, QualitySettings, LightmapSettings and Gizmos (UnityEngine): settings that are kept and affect nothing; gizmos draw nothing.
namespace UnityEngine {
  public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

  public static class RenderSettings {
    public static bool fog { get; set; }

    public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;

    public static Color fogColor { get; set; }

    public static float fogDensity { get; set; } = 0.01f;

    public static float fogStartDistance { get; set; }

    public static float fogEndDistance { get; set; } = 300f;

    public static Color ambientLight { get; set; }

    public static Material skybox { get; set; }
  }

  public static class QualitySettings {
    // The game's settings have three levels (0 to 2); it resets to 1, its middle one.
    static int level = 1;

    public static int GetQualityLevel () { return level; }

    public static void SetQualityLevel (int index) { level = index; }

    /// <summary>
    /// Ignores applyExpensiveChanges; in Unity it decides whether costly changes, such as
    /// anti-aliasing, apply.
    /// </summary>
    public static void SetQualityLevel (int index, bool applyExpensiveChanges) { level = index; }
  }

  public sealed class LightmapData {
    public Texture2D lightmapFar { get; set; }

    public Texture2D lightmapNear { get; set; }
  }

  public static class LightmapSettings {
    public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
  }

  public static class Gizmos {
    public static void DrawWireSphere (Vector3 center, float radius) { }
  }
}
