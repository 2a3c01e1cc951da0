/*
 * Moves, spins, shrinks and fades one textured sprite each fixed step until its energy runs out.
 * Init registers two linear B2Transitions tweens keyed by the object's name, one for alpha and one
 * for scale, and Alpha and Scale read them back each step. Lifetime and gravity come from the
 * parent ParticleSystem, which also removes the particle once its energy reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;
using Airport2015;
using Airport2015.B2Transitions;

namespace Airport2015.Gameplay.UI
{
	public class Particle : B2Base2D
	{
		#region Variables
		public Texture2D texture;

		public Vector2 linearVelocity;
		public float angularVelocity;
		
		public float birthAlpha;
		public float deathAlpha;

		public float birthScale;
		public float deathScale;
		
		public bool useGravity;
		public float energy;
		#endregion
		#region Properties
		private Vector2 gravity
		{
			get
			{
				return particleSystem.gravity;
			}
		}

		private float lifetime
		{
			get
			{
				return particleSystem.lifetime;
			}
		}

		public ParticleSystem particleSystem
		{
			get
			{
				return this.parent as ParticleSystem;
			}
		}
		#endregion
		#region MonoBehaviour
		public override void Awake()
		{
			linearVelocity = new Vector2(0f, 0f);
			angularVelocity = 0f;
		}
		
		public override void Init()
		{
			// Energy starts at the parent's lifetime and EnergyLoss subtracts fixedDeltaTime each
			// step; with lifetime 1 and a 0.02 step it reaches zero after 50 steps.
			energy = lifetime;
			
			size *= birthScale;
			alpha = birthAlpha;
		
			base.Init();
			
			B2Transitions.Manager.Add(name + "|alpha", new Tween(birthAlpha, deathAlpha, lifetime, Easing.Linear, B2Transitions.WrapMode.Once));
			B2Transitions.Manager.Add(name + "|scale", new Tween(birthScale, deathScale, lifetime, Easing.Linear, B2Transitions.WrapMode.Once));
			
			visible = true;
		}
		
		public override void OnDraw()
		{
			if (!isVisible)
			{
				return;
			}

			Rect rect_ = new Rect(x + offset.x, y + offset.y, width, height);
			rect_ = MultipleScreens.Rescale(rect_, false);
			
			Matrix4x4 oldMatrix_ = GUI.matrix;
			
			if (rotation != 0f)
			{
				GUIUtility.RotateAroundPivot(rotation, MultipleScreens.Rescale(center, false));
			}
			GUI.BeginGroup(rect_);
			
			GUI.color = new Color(1f, 1f, 1f, alpha);
			
			GUI.enabled = true;
			rect_ = new Rect(0f, 0f, rect_.width, rect_.height);
			GUI.DrawTexture(rect_, texture);

			GUI.EndGroup();

			GUI.matrix = oldMatrix_;
		}

		public override void OnFixedUpdate()
		{
			if (!visible)
			{
				return;
			}
			
			Translate();
			Rotate();
			Scale();
			Alpha();
			EnergyLoss();
		}
		#endregion
		#region Main
		protected virtual void Translate()
		{
			if (useGravity)
			{
				// Gravity is added to velocity once per fixed step without scaling by the step
				// length, so with the parent's (0, 5) the y speed grows by 5 each step.
				linearVelocity += gravity;
			}
			position += linearVelocity * Time.fixedDeltaTime;
		}
		
		protected virtual void Rotate()
		{
			rotation += angularVelocity * Time.fixedDeltaTime;
		}
		
		protected virtual void Alpha()
		{
			Tween tween_ = B2Transitions.Manager.Find(name + "|alpha");
			if (tween_ == null)
			{
				return;
			}
			alpha = tween_.floatValue;
		}
		
		protected virtual void EnergyLoss()
		{
			energy -= Time.fixedDeltaTime;
		}
		
		protected virtual void Scale()
		{
			Tween tween_ = B2Transitions.Manager.Find(name + "|scale");
			if (tween_ == null)
			{
				return;
			}
			// Scale is relative to the texture size, not to the size set before Init: a scale of
			// 0.5 on a 32x32 texture gives 16x16.
			size = new Vector2(texture.width, texture.height) * tween_.floatValue;
		}
		
		protected virtual void Suicide()
		{
			if (Time.time < energy)
			{
				return;
			}
			particleSystem.Remove(this);
		}
		#endregion
	}
}
