// Stand-in for Unity's textures (UnityEngine): Texture, Texture2D, Cubemap, RenderTexture keep their size, name and pixels and draw nothing.
namespace UnityEngine {
  public enum FilterMode { Point, Bilinear }

  public enum TextureFormat { RGB24 = 3 }

  public class Texture : Object {
    public int width { get; internal set; }

    public int height { get; internal set; }

    public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
  }

  public class Texture2D : Texture {
    Color[] pixels;

    public Texture2D (int width, int height) {
      this.width = width;
      this.height = height;
    }

    public Texture2D (int width, int height, TextureFormat format, bool mipmap) : this (width, height) {
    }

    public void SetPixel (int x, int y, Color color) {
      if (x >= 0 && y >= 0 && x < width && y < height) {
        Pixels ()[y * width + x] = color;
      }
    }

    public void SetPixels (Color[] colors) { System.Array.Copy (colors, Pixels (), System.Math.Min (colors.Length, width * height)); }

    public void Apply () {
    }

    // Nothing is drawn, so there is nothing to read back: the pixels stay as they are.
    public void ReadPixels (Rect source, int destX, int destY, bool recalculateMipMaps) {
    }

    Color[] Pixels () { return pixels ?? (pixels = new Color[width * height]); }
  }

  public class Cubemap : Texture {
  }

  public class RenderTexture : Texture {
    public RenderTexture (int width, int height, int depth) {
      this.width = width;
      this.height = height;
    }

    public bool Create () { return true; }
  }
}
