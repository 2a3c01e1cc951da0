// Stand-in for Unity's GUIStyle, GUIStyleState, GUIContent and RectOffset (UnityEngine): they keep what is set on them; sizes are estimated from the text's length and the font size.
using System;
using System.Linq;

namespace UnityEngine {
  /// <summary>
  /// Unity's TextAnchor also has LowerRight, which this stub does not define.
  /// </summary>
  public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter }

  /// <summary>
  /// Unity's FontStyle also has Italic and BoldAndItalic, but this stub has only these two.
  /// </summary>
  public enum FontStyle { Normal, Bold }

  public enum TextClipping { Overflow, Clip }

  /// <summary>
  /// Unity's ScaleMode also has ScaleAndCrop, as 1, which this stub leaves out, though it keeps
  /// Unity's numbers for the other two.
  /// </summary>
  public enum ScaleMode { StretchToFill = 0, ScaleToFit = 2 }

  public class RectOffset {
    public int left { get; set; }

    public int right { get; set; }

    public int top { get; set; }

    public int bottom { get; set; }

    public RectOffset () {
    }

    public RectOffset (int left, int right, int top, int bottom) {
      this.left = left;
      this.right = right;
      this.top = top;
      this.bottom = bottom;
    }

    internal RectOffset Copy () { return new RectOffset (left, right, top, bottom); }
  }

  public class GUIStyleState {
    public Texture2D background { get; set; }

    public Color textColor { get; set; } = Color.black;

    internal GUIStyleState Copy () { return new GUIStyleState { background = background, textColor = textColor }; }
  }

  public class GUIContent {
    public string text { get; set; } = "";

    public Texture image { get; set; }

    public string tooltip { get; set; } = "";

    public GUIContent () {
    }

    public GUIContent (string text) { this.text = text; }

    public GUIContent (Texture image) { this.image = image; }

    public GUIContent (string text, Texture image) {
      this.text = text;
      this.image = image;
    }
  }

  public class GUIStyle {
    // Unity's default font size, when the style leaves it at 0.
    const int DefaultFontSize = 13;

    public GUIStyleState normal { get; set; } = new GUIStyleState ();

    public GUIStyleState hover { get; set; } = new GUIStyleState ();

    public GUIStyleState active { get; set; } = new GUIStyleState ();

    public GUIStyleState onNormal { get; set; } = new GUIStyleState ();

    public Font font { get; set; }

    public int fontSize { get; set; }

    public FontStyle fontStyle { get; set; }

    public TextAnchor alignment { get; set; }

    public bool wordWrap { get; set; }

    public TextClipping clipping { get; set; }

    public RectOffset padding { get; set; } = new RectOffset ();

    public RectOffset margin { get; set; } = new RectOffset ();

    public RectOffset border { get; set; } = new RectOffset ();

    public float fixedWidth { get; set; }

    public float fixedHeight { get; set; }

    public GUIStyle () {
    }

    public GUIStyle (GUIStyle other) {
      normal = other.normal.Copy ();
      hover = other.hover.Copy ();
      active = other.active.Copy ();
      onNormal = other.onNormal.Copy ();
      font = other.font;
      fontSize = other.fontSize;
      fontStyle = other.fontStyle;
      alignment = other.alignment;
      wordWrap = other.wordWrap;
      clipping = other.clipping;
      padding = other.padding.Copy ();
      margin = other.margin.Copy ();
      border = other.border.Copy ();
      fixedWidth = other.fixedWidth;
      fixedHeight = other.fixedHeight;
    }

    // A style of the skin by its name ("box"); the skin's styles look alike here.
    public static implicit operator GUIStyle (string styleName) { return new GUIStyle (); }

    // Half the font size per character, 1.2 times it per line, plus the image and the padding; a fixed size wins.
    public Vector2 CalcSize (GUIContent content) {
      string[] lines = (content.text ?? "").Split ('\n');
      // Font and fontStyle play no part in this estimate, so a bold or other font measures the
      // same here, unlike Unity, which measures the glyphs of the font in use.
      var size = new Vector2 (lines.Max (l => l.Length) * CharWidth, lines.Length * LineHeight);
      if (content.image != null) {
        size = new Vector2 (size.x + content.image.width, Mathf.Max (size.y, content.image.height));
      }
      return new Vector2 (fixedWidth > 0f ? fixedWidth : size.x + padding.left + padding.right, fixedHeight > 0f ? fixedHeight : size.y + padding.top + padding.bottom);
    }

    // With word wrap, each line takes as many lines as its width needs in the given width.
    public float CalcHeight (GUIContent content, float width) {
      if (!wordWrap) {
        return CalcSize (content).y;
      }
      if (fixedHeight > 0f) {
        return fixedHeight;
      }
      float room = Mathf.Max (width - padding.left - padding.right, CharWidth);
      int lines = (content.text ?? "").Split ('\n').Sum (l => Math.Max (1, Mathf.CeilToInt (l.Length * CharWidth / room)));
      return lines * LineHeight + padding.top + padding.bottom;
    }

    public void CalcMinMaxWidth (GUIContent content, out float minWidth, out float maxWidth) { minWidth = maxWidth = CalcSize (content).x; }

    float CharWidth { get { return (fontSize > 0 ? fontSize : DefaultFontSize) * 0.5f; } }

    float LineHeight { get { return (fontSize > 0 ? fontSize : DefaultFontSize) * 1.2f; } }
  }
}
