// Stand-in for Unity's legacy shortcuts to the physics components (UnityEngine): `rigidbody` and `collider` on components and game objects.
namespace UnityEngine {
  public partial class Component {
    public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }

    public Collider collider { get { return GetComponent<Collider> (); } }
  }

  public sealed partial class GameObject {
    public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }

    public Collider collider { get { return GetComponent<Collider> (); } }
  }
}
