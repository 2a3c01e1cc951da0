// Stand-in for Unity's particles (UnityEngine): the legacy ParticleEmitter and ParticleAnimator and the ParticleSystem keep their settings; no particle is
// drawn. A legacy emitter's stream collides with the world, as with the world particle collider of the game's spray prefab.
using System.Linq;

namespace UnityEngine {
  public class ParticleEmitter : Component {
    public bool emit { get; set; } = true;

    public float minSize { get; set; } = 0.1f;

    public float maxSize { get; set; } = 0.1f;

    public float minEnergy { get; set; } = 3f;

    public float maxEnergy { get; set; } = 3f;

    public float maxEmission { get; set; } = 50f;

    public Vector3 localVelocity { get; set; }

    public Vector3 rndVelocity { get; set; }

    public void Emit (Vector3 pos, Vector3 velocity, float size, float energy, Color color) { }

    // Each fixed step while it emits (the frame loop calls it): the stream is traced as a ray along the emitter's forward axis; the first
    // solid collider it meets and the emitter are both sent OnParticleCollision with the other's GameObject, as Unity's legacy particles do.
    internal void Collide () {
      var ray = new Ray (transform.position, transform.forward);
      RaycastHit nearest = new RaycastHit ();
      foreach (Collider c in Physics.Colliders (~0).Where (c => !c.isTrigger && c.gameObject != gameObject)) {
        var hit = new RaycastHit ();
        if (Physics.RayBox (ray, c, float.PositiveInfinity, ref hit) && (nearest.collider == null || hit.distance < nearest.distance)) {
          nearest = hit;
        }
      }
      if (nearest.collider == null) {
        return;
      }
      GameObject other = nearest.collider.gameObject;
      foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour> ().Where (b => b.isActiveAndEnabled)) {
        Runtime.Call (behaviour, "OnParticleCollision", other);
      }
      foreach (MonoBehaviour behaviour in other.GetComponents<MonoBehaviour> ().Where (b => b.isActiveAndEnabled)) {
        Runtime.Call (behaviour, "OnParticleCollision", gameObject);
      }
    }
  }

  public sealed class ParticleAnimator : Component {
    public float damping { get; set; } = 1f;
  }

  public sealed class ParticleSystem : Component {
    // Particles never collide here, so there is never a collision event.
    public struct CollisionEvent {
      public Vector3 intersection { get; }
    }

    public bool enableEmission { get; set; } = true;

    public int maxParticles { get; set; } = 1000;

    public int safeCollisionEventSize { get { return 0; } }

    public int GetCollisionEvents (GameObject go, CollisionEvent[] collisionEvents) { return 0; }

    public void Stop () { }

    public void Emit (Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) { }
  }
}
