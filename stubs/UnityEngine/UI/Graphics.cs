// Stand-in for Unity's UI graphics (UnityEngine.UI): Graphic, Image, Text and Mask keep what is set on them; the UI pass records them and tests clicks against them.
namespace UnityEngine.UI {
  [RequireComponent (typeof (RectTransform))]
  public abstract class Graphic : MonoBehaviour {
    internal float fadeAlpha = 1f;

    public Color color { get; set; } = Color.white;

    public bool raycastTarget { get; set; } = true;

    public RectTransform rectTransform { get { return (RectTransform)transform; } }

    // The fade is not animated: the graphic takes the target alpha at once.
    public void CrossFadeAlpha (float alpha, float duration, bool ignoreTimeScale) { fadeAlpha = alpha; }
  }

  public class Image : Graphic {
    public enum Type { Simple, Sliced, Filled }

    public enum FillMethod { Horizontal }

    public Sprite sprite { get; set; }

    public Type type { get; set; }

    public bool fillCenter { get; set; } = true;

    public FillMethod fillMethod { get; set; }

    public float fillAmount { get; set; } = 1f;
  }

  public class Text : Graphic {
    public string text { get; set; } = "";

    public Font font { get; set; }

    public int fontSize { get; set; } = 14;

    public TextAnchor alignment { get; set; }

    public bool resizeTextForBestFit { get; set; }

    public int resizeTextMinSize { get; set; } = 10;

    public int resizeTextMaxSize { get; set; } = 40;
  }

  // Clips what its children show, and where they can be clicked, to its own rectangle.
  [RequireComponent (typeof (RectTransform))]
  public class Mask : MonoBehaviour {
    public bool showMaskGraphic { get; set; } = true;

    public RectTransform rectTransform { get { return (RectTransform)transform; } }
  }
}
