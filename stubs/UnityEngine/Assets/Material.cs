// Stand-in for Unity's Material and Shader (UnityEngine): a material keeps its shader, colours, textures and texture offsets and scales by property name.
using System.Collections.Generic;

namespace UnityEngine {
  public class Material : Object {
    readonly Dictionary<string, object> properties = new Dictionary<string, object> ();

    public Material (Shader shader) { this.shader = shader; }

    public Shader shader { get; set; }

    public Color color { get { return properties.TryGetValue ("_Color", out object value) ? (Color)value : Color.white; } set { SetColor ("_Color", value); } }

    public void SetColor (string propertyName, Color color) { properties[propertyName] = color; }

    public void SetTexture (string propertyName, Texture texture) { properties[propertyName] = texture; }

    public Vector2 GetTextureOffset (string propertyName) { return properties.TryGetValue (propertyName + "_Offset", out object value) ? (Vector2)value : Vector2.zero; }

    public void SetTextureOffset (string propertyName, Vector2 offset) { properties[propertyName + "_Offset"] = offset; }

    public void SetTextureScale (string propertyName, Vector2 scale) { properties[propertyName + "_Scale"] = scale; }
  }

  public class Shader : Object {
    static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader> ();

    // Any name is found: the same Shader object for the same name.
    public static Shader Find (string name) {
      if (!found.TryGetValue (name, out Shader shader) || !shader) {
        found[name] = shader = new Shader { name = name };
      }
      return shader;
    }
  }
}
