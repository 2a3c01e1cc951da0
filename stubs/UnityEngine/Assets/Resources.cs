// Stand-in for Unity's Resources (UnityEngine): Load and LoadAll read the files under Runtime.ResourcesPath; the file's extension decides the asset.
//
// A path is as in Unity, "Folder/Name" without the extension, letter case ignored; a path with no file gives null. Each file gives one asset,
// the same object at every load (UnloadUnusedAssets keeps them). Extensions:
//   .xml .txt .json .bytes, or none (e.g. "Data/settings")  TextAsset (the file's text)
//   .png .jpg                   Texture2D, width and height read from the file's header (Load<Sprite> gives a Sprite of the whole texture)
//   .prefab                     GameObject built from the placeholder format below: an asset, outside the scene; no Awake runs
//                               until Object.Instantiate copies it into the scene
//   .mat                        Material (no shader)
//   .shader                     Shader
//   .ttf .otf                   Font
//   .wav .ogg .mp3              AudioClip; length: a .wav's from its header; an .ogg or .mp3 placeholder may hold just a number,
//                               its length in seconds (e.g. "2.5"), otherwise it is 1 second
//   any other extension         the stand-in's class of that name, letter case ignored, made empty (.cubemap -> Cubemap,
//                               .flare -> Flare), if the stand-in has such a class; other files (.cs, .meta) are no assets
//
// Prefab placeholder format (a .prefab file, plain UTF-8 text), one line per GameObject:
//   <indent><Name>[: <Component>, <Component>...][ @ <x>,<y>,<z>][ | <flag> <flag>...]
// - indent: two spaces per level. The first line, not indented, is the root (the only line without indent); its name is replaced
//   by the file's name, as in Unity. Any other line is a child of the nearest line above it with one level less.
// - components: class names, short ("BoxCollider", "Vehicle") or full ("Airport2015.Gameplay.Vehicle"), of the stand-in or of the game;
//   each object has its Transform already. A name that no loaded class has is skipped with a warning. A component may be followed by
//   values the prefab gives its plain properties, "(name=value name=value)", e.g. ParticleEmitter(emit=false).
// - @ x,y,z: the local position (numbers with a dot); otherwise 0,0,0.
// - flags: tag=<Tag>, layer=<number>, inactive (the object is inactive itself), anim=<state>,<state>... (the named states, of 1 s,
//   of the object's Animation).
// - blank lines and lines starting with # (after the indent) are skipped.
// Example, A380.prefab:
//   A380: Rigidbody
//     Lamps
//       Head: Light @ 0,2.5,30
//       Rear | inactive
//     Colliders: BoxCollider | tag=Airplane layer=9
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
  public static class Resources {
    static readonly Dictionary<string, Object> assets = new Dictionary<string, Object> ();
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite> ();
    static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type> ();

    public static Object Load (string path) { return Load (path, typeof (Object)); }

    internal static void Reset () {
      assets.Clear ();
      sprites.Clear ();
    }

    public static T Load<T> (string path) where T : Object { return (T)Load (path, typeof (T)); }

    // The first file at the path whose asset is of the type; null if there is none.
    public static Object Load (string path, Type systemTypeInstance) {
      return Files (path).Select (file => AssetOfType (file, systemTypeInstance)).FirstOrDefault (asset => asset != null);
    }

    public static Object[] LoadAll (string path) { return LoadAll (path, typeof (Object)); }

    // The assets of the type in the folder and its subfolders.
    public static Object[] LoadAll (string path, Type systemTypeInstance) {
      string folder = Folder (path.Split (new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
      if (folder == null) {
        return new Object[0];
      }
      return Directory.EnumerateFiles (folder, "*", SearchOption.AllDirectories).OrderBy (file => file, StringComparer.Ordinal)
        .Select (file => AssetOfType (file, systemTypeInstance)).Where (asset => asset != null).ToArray ();
    }

    // Every loaded asset is kept.
    public static AsyncOperation UnloadUnusedAssets () { return new AsyncOperation (); }

    // The scene's objects (active or not) and the loaded assets of the type, in an array of that type.
    public static Object[] FindObjectsOfTypeAll (Type type) {
      IEnumerable<GameObject> objects = Runtime.Scene.Concat (assets.Values.OfType<GameObject> ().SelectMany (g => g.SelfAndChildren ()));
      Object[] found = objects.SelectMany (g => g.components.Prepend<Object> (g)).Concat (assets.Values.Where (a => !(a is GameObject))).Concat (sprites.Values)
        .Where (o => o && type.IsInstanceOfType (o)).Distinct ().ToArray ();
      var result = Array.CreateInstance (type, found.Length);
      Array.Copy (found, result, found.Length);
      return (Object[])result;
    }

    // The files at a path ("Folder/Name", no extension), letter case ignored.
    static IEnumerable<string> Files (string path) {
      string[] parts = path.Split (new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
      string folder = parts.Length == 0 ? null : Folder (parts.Take (parts.Length - 1));
      if (folder == null) {
        return Enumerable.Empty<string> ();
      }
      string name = parts[parts.Length - 1];
      return Directory.EnumerateFiles (folder).Where (file => Same (Path.GetFileNameWithoutExtension (file), name)).OrderBy (file => file, StringComparer.Ordinal);
    }

    static string Folder (IEnumerable<string> parts) {
      // Unlike Unity, any load before Runtime.ResourcesPath is set throws instead of giving null.
      string folder = Runtime.ResourcesPath ?? throw new InvalidOperationException ("Runtime.ResourcesPath is not set.");
      foreach (string part in parts) {
        folder = Directory.Exists (folder) ? Directory.EnumerateDirectories (folder).OrderBy (d => d, StringComparer.Ordinal).FirstOrDefault (d => Same (Path.GetFileName (d), part)) : null;
        if (folder == null) {
          return null;
        }
      }
      return Directory.Exists (folder) ? folder : null;
    }

    static bool Same (string a, string b) { return string.Equals (a, b, StringComparison.OrdinalIgnoreCase); }

    static Object AssetOfType (string file, Type type) {
      Object asset = Asset (file);
      if (asset != null && type.IsInstanceOfType (asset)) {
        return asset;
      }
      if (asset is Texture2D texture && type == typeof (Sprite)) {
        if (!sprites.TryGetValue (file, out Sprite sprite) || !sprite) {
          sprites[file] = sprite = Sprite.Create (texture, new Rect (0f, 0f, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
          sprite.name = texture.name;
        }
        return sprite;
      }
      return null;
    }

    static Object Asset (string file) {
      if (assets.TryGetValue (file, out Object asset) && asset) {
        return asset;
      }
      asset = Read (file);
      if (asset != null) {
        asset.name = Path.GetFileNameWithoutExtension (file);
        assets[file] = asset;
      }
      return asset;
    }

    static Object Read (string file) {
      string extension = Path.GetExtension (file).ToLowerInvariant ();
      switch (extension) {
        case "":
        case ".xml":
        case ".txt":
        case ".json":
        case ".bytes":
          return new TextAsset { content = File.ReadAllBytes (file) };
        case ".png":
        case ".jpg":
          return Texture (file);
        case ".prefab":
          return Prefab (file);
        case ".mat":
          return new Material ((Shader)null);
        case ".shader":
          return new Shader ();
        case ".ttf":
        case ".otf":
          return new Font ();
        case ".wav":
        case ".ogg":
        case ".mp3":
          return new AudioClip { length = ClipLength (file, extension) };
      }
      Type type = typeof (Object).Assembly.GetTypes ().FirstOrDefault (t => Same ("." + t.Name, extension) && typeof (Object).IsAssignableFrom (t)
        && !typeof (Component).IsAssignableFrom (t) && t != typeof (GameObject) && !t.IsAbstract);
      return type == null ? null : (Object)Activator.CreateInstance (type, true);
    }

    // Width and height from a PNG's IHDR chunk or a JPEG's frame header.
    static Texture2D Texture (string file) {
      byte[] b = File.ReadAllBytes (file);
      if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G') {
        return new Texture2D (BigEndian (b, 16, 4), BigEndian (b, 20, 4));
      }
      for (int i = 2; b.Length > 1 && b[0] == 0xFF && b[1] == 0xD8 && i + 9 < b.Length && b[i] == 0xFF; i += 2 + BigEndian (b, i + 2, 2)) {
        if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xCF && b[i + 1] != 0xC4 && b[i + 1] != 0xC8 && b[i + 1] != 0xCC) {
          return new Texture2D (BigEndian (b, i + 7, 2), BigEndian (b, i + 5, 2));
        }
      }
      Debug.LogWarning ("Resources: " + file + " is not a PNG or JPEG image; the texture has no size.");
      return new Texture2D (0, 0);
    }

    static int BigEndian (byte[] b, int at, int count) {
      int value = 0;
      for (int i = 0; i < count; i++) {
        value = value << 8 | b[at + i];
      }
      return value;
    }

    // A WAV's length from its "fmt " byte rate and "data" size; an .ogg/.mp3 placeholder's from the number it holds, else 1 second.
    static float ClipLength (string file, string extension) {
      byte[] b = File.ReadAllBytes (file);
      if (extension != ".wav") {
        string text = System.Text.Encoding.UTF8.GetString (b).Trim ();
        return text.Length < 32 && float.TryParse (text, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) ? seconds : 1f;
      }
      int byteRate = 0;
      for (int i = 12, size; i + 8 <= b.Length && (size = BitConverter.ToInt32 (b, i + 4)) >= 0; i += 8 + size + (size & 1)) {
        string chunk = System.Text.Encoding.ASCII.GetString (b, i, 4);
        if (chunk == "fmt " && i + 20 <= b.Length) {
          byteRate = BitConverter.ToInt32 (b, i + 16);
        } else if (chunk == "data" && byteRate > 0) {
          return (float)size / byteRate;
        }
      }
      Debug.LogWarning ("Resources: " + file + " is not a WAV file with a format and data; its length is 0.");
      return 0f;
    }

    // Builds a prefab's hierarchy from a placeholder file (format at the top of this file), as asset objects outside the scene.
    static GameObject Prefab (string file) {
      var chain = new List<GameObject> ();
      string[] lines = File.ReadAllLines (file);
      for (int i = 0; i < lines.Length; i++) {
        string where = file + ":" + (i + 1) + ": ";
        string content = lines[i].TrimEnd ().TrimStart (' ');
        if (content.Length == 0 || content.StartsWith ("#")) {
          continue;
        }
        int indent = lines[i].Length - lines[i].TrimStart (' ').Length, depth = indent / 2;
        // A malformed line makes Load throw InvalidDataException, with the file and line in the
        // message; Unity's Load never throws this.
        if (indent % 2 != 0 || depth > chain.Count || (depth == 0) != (chain.Count == 0)) {
          throw new InvalidDataException (where + (chain.Count == 0 ? "the first line must be the root, not indented" : depth == 0 ? "a second root" : "indent by two spaces per level"));
        }
        string[] flags = Cut (ref content, '|').Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string position = Cut (ref content, '@');
        string[] components = Cut (ref content, ':').Split (',').Select (s => s.Trim ()).Where (s => s.Length > 0).ToArray ();
        var gameObject = new GameObject (depth == 0 ? Path.GetFileNameWithoutExtension (file) : content.Trim (), true) { asset = true };
        chain.RemoveRange (depth, chain.Count - depth);
        if (depth > 0) {
          gameObject.transform.parentTransform = chain[depth - 1].transform;
          chain[depth - 1].transform.children.Add (gameObject.transform);
        }
        chain.Add (gameObject);
        if (position.Length > 0) {
          float[] xyz = position.Split (',').Select (s => float.TryParse (s.Trim (), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray ();
          if (xyz.Length != 3 || xyz.Any (float.IsNaN)) {
            throw new InvalidDataException (where + "a position is written @ x,y,z");
          }
          gameObject.transform.localPosition = new Vector3 (xyz[0], xyz[1], xyz[2]);
        }
        foreach (string entry in components) {
          string settings = entry.Contains ("(") ? entry.Substring (entry.IndexOf ('(') + 1).TrimEnd (')') : "", name = entry.Split ('(')[0].Trim ();
          if (!componentTypes.TryGetValue (name, out Type type)) {
            componentTypes[name] = type = Runtime.FindType (name);
          }
          if (type == null) {
            Debug.LogWarning (where + "no component class '" + name + "'; skipped.");
          } else if (type != typeof (Transform)) {
            Component component = gameObject.AddComponent (type);
            foreach (string setting in settings.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
              string[] pair = setting.Split ('=');
              System.Reflection.PropertyInfo property = type.GetProperty (pair[0]);
              if (property == null || pair.Length != 2) {
                throw new InvalidDataException (where + "no property '" + setting + "' on " + name);
              }
              property.SetValue (component, System.Convert.ChangeType (pair[1], property.PropertyType, CultureInfo.InvariantCulture));
            }
          }
        }
        foreach (string flag in flags) {
          if (flag == "inactive") {
            gameObject.activeSelf = false;
          } else if (flag.StartsWith ("tag=")) {
            gameObject.tag = flag.Substring (4);
          } else if (flag.StartsWith ("layer=") && int.TryParse (flag.Substring (6), out int layer)) {
            gameObject.layer = layer;
          } else if (flag.StartsWith ("anim=") && gameObject.GetComponent<Animation> () != null) {
            foreach (string state in flag.Substring (5).Split (',')) {
              gameObject.GetComponent<Animation> ().AddClip (new AnimationClip { name = state, length = 1f }, state);
            }
          } else {
            throw new InvalidDataException (where + "unknown flag '" + flag + "' (tag=, layer=, inactive, anim= on an Animation)");
          }
        }
      }
      if (chain.Count == 0) {
        throw new InvalidDataException (file + ": an empty prefab");
      }
      return chain[0];
    }

    // Removes from the text what follows the separator (its first occurrence) and returns that, trimmed; "" when there is no separator.
    static string Cut (ref string text, char separator) {
      int at = text.IndexOf (separator);
      if (at < 0) {
        return "";
      }
      string tail = text.Substring (at + 1).Trim ();
      text = text.Substring (0, at);
      return tail;
    }
  }
}
