/*
 * Spawns a copy of explosionObject at each point where this object's particles hit another object,
 * and groups the copies under a RainGroup child created in Awake.
 */
using UnityEngine;

public class RainCollision : MonoBehaviour {
    
    public GameObject explosionObject;
    public GameObject rainGroup;
    ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[16];
	void Awake () {
        rainGroup = new GameObject();
        rainGroup.name = "RainGroup";
        rainGroup.transform.parent = transform;
	}

    void OnParticleCollision(GameObject other)
    {
        int safeLength = particleSystem.safeCollisionEventSize;
        // The event buffer only ever grows, to the size the particle system reports as safe, and
        // is reused across calls.
        if(collisionEvents.Length < safeLength)
            collisionEvents = new ParticleSystem.CollisionEvent[safeLength];
        int numCollisionEvents = particleSystem.GetCollisionEvents(other, collisionEvents);
        for (int i = 0; i < numCollisionEvents; i++)
        {
            Vector3 pos = collisionEvents[i].intersection;
            if (explosionObject)
            {
                // Parenting to rainGroup keeps every spawned effect together under this object.
                GameObject exp = Instantiate(explosionObject, pos, Quaternion.identity) as GameObject;
                exp.transform.parent = rainGroup.transform;
            }
        }
    }
}
