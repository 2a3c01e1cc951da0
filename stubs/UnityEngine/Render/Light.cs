// Stand-in for Unity's Light, LensFlare, Flare, Projector and Halo (UnityEngine): components that keep their settings and light nothing.
namespace UnityEngine {
  /// <summary>
  /// Every property here only stores what is set, so setting a light's range, shadows or cookie, a
  /// flare's brightness or a projector's material changes nothing, unlike in Unity.
  /// </summary>
  public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

  public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }

  public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

  public sealed class Light : Behaviour {
    public LightType type { get; set; } = LightType.Point;

    public Color color { get; set; } = Color.white;

    public float intensity { get; set; } = 1f;

    public float range { get; set; } = 10f;

    public float spotAngle { get; set; } = 30f;

    public int cullingMask { get; set; } = -1;

    public LightRenderMode renderMode { get; set; }

    public LightShadows shadows { get; set; }

    public float shadowStrength { get; set; } = 1f;

    public float shadowSoftness { get; set; } = 4f;

    public float shadowSoftnessFade { get; set; } = 1f;

    public Texture cookie { get; set; }
  }

  public sealed class Flare : Object {
  }

  public sealed class LensFlare : Behaviour {
    public Flare flare { get; set; }

    public float brightness { get; set; } = 1f;

    public Color color { get; set; } = Color.white;
  }

  public sealed class Projector : Behaviour {
    public float nearClipPlane { get; set; } = 0.1f;

    public float farClipPlane { get; set; } = 100f;

    public float aspectRatio { get; set; } = 1f;

    public bool orthographic { get; set; }

    public float orthographicSize { get; set; } = 2f;

    public Material material { get; set; }
  }

  public sealed class Halo : Behaviour {
  }
}
