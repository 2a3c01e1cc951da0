// Stand-in for Unity's Sprite and SpriteAlignment (UnityEngine): a named part of a texture; nothing is drawn.
namespace UnityEngine {
  public enum SpriteAlignment { Center, TopLeft, TopCenter, TopRight, LeftCenter, RightCenter, BottomLeft, BottomCenter, BottomRight }

  public sealed class Sprite : Object {
    public Texture2D texture { get; private set; }

    public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
  }
}
