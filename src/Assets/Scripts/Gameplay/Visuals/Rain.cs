/*
 * A weather effect that follows the main camera and, for every particle collision of its own
 * system, emits one splash particle from a separate spit emitter at the hit point. The spit
 * emitter is created stopped, so it shows particles only through these explicit Emit calls.
 */
using UnityEngine;

namespace Airport2015.Gameplay.Visuals{
public class Rain : Weather {
	
	public ParticleSystem spitSystem;
	ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[16];
	
	public override void Init (){
		
		Focus(Camera.main.gameObject);
		
		AddSpitEmitter();
	}

	public void OnParticleCollision(GameObject other) {
		int safeLength = particleSystem.safeCollisionEventSize;
		// Grows the reusable buffer to Unity's safe size so GetCollisionEvents can return every
		// event for this collider. The buffer never shrinks.
		if(collisionEvents.Length<safeLength)
			collisionEvents = new ParticleSystem.CollisionEvent[safeLength];
	
		int numCollisionEvents = particleSystem.GetCollisionEvents(other, collisionEvents);		
		for(int i=0; i<numCollisionEvents; i++){
			Vector3 pos = collisionEvents[i].intersection;
			// Each hit gives one white particle rising at 0.5 units per second, with size 0.5 and
			// lifetime 0.5.
			if(spitSystem)
				spitSystem.Emit(pos, new Vector3(0f, 0.5f, 0f), 0.5f, 0.5f, (Color32)new Color(1f, 1f, 1f, 1f));		
		}
	}
	
	public void AddSpitEmitter(){
		GameObject obj = (GameObject)Instantiate(Resources.Load("Commons/Weathers/FX_spit"));
		obj.name = "SpitEmitter";
		spitSystem = obj.GetComponent<ParticleSystem>();
		spitSystem.Stop();
	}
}
}
