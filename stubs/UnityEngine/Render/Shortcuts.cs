// Stand-in for Unity's legacy shortcut properties (UnityEngine) to the rendering, audio, animation and particle components: each is GetComponent of its type.
namespace UnityEngine {
  public partial class Component {
    public Renderer renderer { get { return GetComponent<Renderer> (); } }

    public AudioSource audio { get { return GetComponent<AudioSource> (); } }

    public Animation animation { get { return GetComponent<Animation> (); } }

    public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem> (); } }
  }

  public sealed partial class GameObject {
    public Renderer renderer { get { return GetComponent<Renderer> (); } }

    public AudioSource audio { get { return GetComponent<AudioSource> (); } }

    public Animation animation { get { return GetComponent<Animation> (); } }

    public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem> (); } }
  }
}
