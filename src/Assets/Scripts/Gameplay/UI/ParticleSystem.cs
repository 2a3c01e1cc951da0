/*
 * Owns and drives a set of Particle children. Emit creates each particle on its own GameObject,
 * configures and initialises it, and adds it to the list. The system forwards draw, fixed-step and
 * update calls to every particle and, after each fixed step, discards those whose energy has
 * reached zero. The Init values set the lifetime, the random velocity and spin ranges, and the
 * gravity that particles read through their parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Airport2015;

namespace Airport2015.Gameplay.UI
{
	public class ParticleSystem : B2Base2D
	{
		#region Variables
		public List<Particle> particles;
		public float lifetime;

		public Vector2 linearVelocityMin;
		public Vector2 linearVelocityMax;

		public float angularVelocityMin;
		public float angularVelocityMax;

		public float sizeMin;
		public float sizeMax;

		public Vector2 gravity;
		#endregion
		#region MonoBehaviour
		public override void Awake()
		{
			particles = new List<Particle>();
		}
		
		public override void Init()
		{
			// Particles read lifetime at their own Init and gravity on every step, so these values
			// must be set before any Emit.
			lifetime = 1f;
			
			linearVelocityMin = new Vector2(-200f, -200f);
			linearVelocityMax = new Vector2(200f, 100f);
			
			angularVelocityMin = -360f;
			angularVelocityMax = 360f;
			
			sizeMin = 16f;
			sizeMax = 32f;
			
			gravity = new Vector2(0f, 5f);
			
			base.Init();
			
			visible = true;
		}

		public override void OnDraw()
		{
			if (!isVisible)
			{
				return;
			}
			
			foreach (Particle particle_ in particles)
			{
				particle_.OnDraw();
			}
		}

		public override void OnFixedUpdate()
		{
			if (!isVisible)
			{
				return;
			}
			
			foreach (Particle particle_ in particles)
			{
				particle_.OnFixedUpdate();
			}
			
			Discard();
		}

		private void Discard()
		{
			// Collects expired particles first, because removing from particles while a foreach
			// walks it would throw.
			List<Particle> list_ = particles.FindAll(delegate(Particle particle) { return particle.energy <= 0f; });
			
			for (int index_ = 0, length_ = list_.Count; index_ < length_; index_++)
			{
				Remove(list_[index_]);
			}
		}

		public override void OnUpdate()
		{
			if (!isVisible)
			{
				return;
			}
			
			foreach (Particle particle_ in particles)
			{
				particle_.OnUpdate();
			}
		}
		#endregion
		#region Main
		public void Emit(Texture2D texture, Vector2 position)
		{
			GameObject gameObject_ = new GameObject();
			// The name also keys the particle's alpha and scale tweens in B2Transitions.
			gameObject_.name = "Particle (" + gameObject_.GetHashCode() + ")";
			gameObject_.transform.parent = transform;
			
			float size_ = UnityEngine.Random.Range(sizeMin, sizeMax);
			
			Particle particle_ = gameObject_.AddComponent<Particle>();
			particle_.world = world;
			particle_.parent = this;
			particle_.texture = texture;
			particle_.position = position;
			particle_.size = new Vector2(texture.width, texture.height);
			particle_.birthScale = 1f;
			particle_.deathScale = 0f;
			particle_.birthAlpha = 1f;
			particle_.deathAlpha = 0f;
			particle_.rotation = UnityEngine.Random.Range(0f, 360f);
			particle_.useGravity = true;
			particle_.pivot = SpriteAlignment.Center;
			// Init runs before the velocities are set and the particle's Awake already zeroed
			// them, so the random values below are the ones it moves with: x is drawn from
			// -200..200 and y from -200..100.
			particle_.Init();
			
			particle_.linearVelocity.x = UnityEngine.Random.Range(linearVelocityMin.x, linearVelocityMax.x);
			particle_.linearVelocity.y = UnityEngine.Random.Range(linearVelocityMin.y, linearVelocityMax.y);
			
			particle_.angularVelocity = UnityEngine.Random.Range(angularVelocityMin, angularVelocityMax);
			
			particles.Add(particle_);
		}
		
		public void Emit(Texture2D texture, Vector2 position, float birthScale, float deathScale, float birthAlpha, float deathAlpha, float rotation, bool useGravity, Vector2 linearVelocity, float angularVelocity)
		{
			GameObject gameObject_ = new GameObject();
			gameObject_.name = "Particle (" + gameObject_.GetHashCode() + ")";
			gameObject_.transform.parent = transform;
			
			Particle particle_ = gameObject_.AddComponent<Particle>();
			particle_.world = world;
			particle_.parent = this;
			particle_.texture = texture;
			particle_.position = position;
			particle_.size = new Vector2(texture.width, texture.height);
			particle_.birthScale = birthScale;
			particle_.deathScale = deathScale;
			particle_.birthAlpha = birthAlpha;
			particle_.deathAlpha = deathAlpha;
			particle_.rotation = rotation;
			particle_.useGravity = useGravity;
			particle_.pivot = SpriteAlignment.Center;
			particle_.Init();
			
			particle_.linearVelocity = linearVelocity;
			particle_.angularVelocity = angularVelocity;
			
			particles.Add(particle_);
		}

		/// <summary>
		/// Emits length particles with the random defaults; a length of zero or less emits none.
		/// </summary>
		public void Burst(Texture2D texture, Vector2 position, int length)
		{
			for (int index_ = 0; index_ < length; index_++)
			{
				Emit(texture, position);
			}
		}

		/// <summary>
		/// Captures the GameObject first, then removes the particle from the list and destroys both
		/// the component and its GameObject.
		/// </summary>
		public void Remove(Particle particle)
		{
			GameObject gameObject_ = particle.gameObject;			
			particles.Remove(particle);
			Destroy(particle);
			Destroy(gameObject_);
		}
		#endregion
	}
}
