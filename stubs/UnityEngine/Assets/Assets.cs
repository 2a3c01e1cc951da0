// Stand-in for Unity's plain assets (UnityEngine): TextAsset (the file's text), Font and AudioClip (names and lengths; nothing is drawn or heard).
using System.IO;
using System.Text;

namespace UnityEngine {
  public class TextAsset : Object {
    internal byte[] content;

    // The file's text; a byte order mark chooses the encoding, UTF-8 otherwise.
    public string text { get { return new StreamReader (new MemoryStream (content), Encoding.UTF8, true).ReadToEnd (); } }
  }

  public class Font : Object {
  }

  public class AudioClip : Object {
    public float length { get; internal set; }
  }
}
