// Stand-in for Unity's particles (UnityEngine): the legacy ParticleEmitter and ParticleAnimator and the ParticleSystem keep their settings; no particle is simulated.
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
