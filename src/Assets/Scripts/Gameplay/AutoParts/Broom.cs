/*
 * Snow-broom attachment for a SnowBroom vehicle. Init builds a solid box collider child, a trigger
 * child and a smoke particle child from a prefab. OnUpdate turns left and right input into a yaw
 * rate. Each fixed step eases the spin toward spinRate, turns the "Broom02" child by that spin,
 * applies the yaw within ±yawLimit degrees, and emits smoke while the vehicle's status is
 * Stabilized. vehicle must be a SnowBroom, because snowBroom casts with as and the result is
 * dereferenced on every fixed step.
 */
using UnityEngine;
using System;

using Airport2015;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay.AutoParts
{
	public class Broom : B2Base
	{
		public Trigger			baseTrigger					= null;
		/// <summary>
		/// spinRate is the target and spin the current value, in degrees per second about the
		/// broom's local x axis.
		/// </summary>
		public float			spinRate					= 0;
		public float			spin						= 0;
		
		protected float			yawLimit					= 0;
		public Vector3			angularVelocity				= new Vector3();
		public ParticleSystem	smoke						= null;
		
		public Dynamic.Vehicle vehicle;
		public Dynamic.SnowBroom snowBroom { get { return vehicle as Dynamic.SnowBroom; } }
		
		public override void Awake()
		{
			base.Awake();
		}
		
		/// <summary>
		/// world must be assigned before Init, because the new trigger receives it here. yawLimit
		/// is in degrees.
		/// </summary>
		public override void Init()
		{
			base.Init();
			
			spinRate	= 0;
			spin		= 0;
			yawLimit	= 10;
			
			AddCollider();
			
			AddTriggers();
			
			AddSmoke();
			
			visible = true;
		}
		
		public override void OnDraw()
		{
			if(!isVisible)
				return;
			
			base.OnDraw();
		}
		
		public override void OnFixedUpdate()
		{
			if(!isVisible)
				return;
			
			base.OnFixedUpdate();
			
			// The spin is updated before Rotate, so the broom turns by this step's spin value.
			CalculateSpeed();
			
			Rotate();
			
			switch(snowBroom.status)
			{
			case Dynamic.Vehicle.Status.Normal:
				break;
			case Dynamic.Vehicle.Status.Stabilized:
				Emit();
				break;
			}
		}
		
		/// <summary>
		/// Eases spin toward spinRate, changing it by at most 120 degrees per second per second.
		/// With fixedDeltaTime 0.02 the largest step is 2.4: starting from 0 toward 100, spin takes
		/// about 42 steps, and a gap of 1.5 is closed in a single step.
		/// </summary>
		protected void CalculateSpeed()
		{
			float acceleration = spinRate - spin;
			spin += Mathf.Abs(acceleration) > 120 * Time.fixedDeltaTime ? 120 * Time.fixedDeltaTime * Mathf.Sign(acceleration) : acceleration;
		}
		
		protected void Rotate()
		{
			// The child is looked up on every step, and a missing "Broom02" throws here.
			GameObject child = transform.Find("Broom02").gameObject;
			child.transform.Rotate(new Vector3(-spin * Time.fixedDeltaTime, 0, 0), Space.Self);
			
			Vector3 rotation = localRotation;
			rotation += angularVelocity * Time.fixedDeltaTime;
			
			// DeltaAngle maps the stored angle into -180..180 so that the clamp works across the
			// wrap. A yaw of 340 gives -20 and is set to -10; a yaw of 15 is set to 10.
			float delta = Mathf.DeltaAngle(0, rotation.y);
			if(Mathf.Abs(delta) > yawLimit)
			{
				rotation.y = Mathf.Sign(delta) * yawLimit;
			}
			
			localRotation = rotation;
		}
		
		public override void OnUpdate()
		{
			if(!isVisible)
				return;
			
			base.OnUpdate();
			
			GetInput();
		}
		
		public void GetInput()
		{
			float right			= world.b2Input.values[Key.Right_Device];
			float left			= world.b2Input.values[Key.Left_Device];
			
			// Full right input alone gives a yaw rate of 5 degrees per second. Equal left and
			// right input cancel out.
			angularVelocity = new Vector3(0, (right - left) * 5, 0);
		}
		
		private void AddCollider()
		{
			GameObject child = new GameObject();
			// The hash code keeps the names of these children distinct.
			child.name = "Collider (" + child.GetHashCode() + ")";
			child.transform.parent = this.transform;
			child.transform.localPosition = new Vector3(0, 0, 0.05f);
			child.transform.localEulerAngles = Vector3.zero;
			child.transform.localScale = new Vector3(2.3f, 0.5f, 0.6f);
			BoxCollider childCollider = child.AddComponent<BoxCollider>();
			childCollider.center = Vector3.zero;
			childCollider.size = Vector3.one;
		}
		
		private void AddTriggers()
		{
			AddBaseTrigger();
		}
		
		private void AddBaseTrigger()
		{
			GameObject child = new GameObject();
			child.name = "BaseTrigger (" + child.GetHashCode() + ")";
			// By default Physics raycasts skip the Ignore Raycast layer, so this trigger does not
			// block them.
			child.layer = LayerMask.NameToLayer("Ignore Raycast");
			child.transform.parent = this.transform;
			child.transform.localPosition = new Vector3(0, 0, 0.3f);
			child.transform.localEulerAngles = Vector3.zero;
			child.transform.localScale = new Vector3(2.3f, 0.6f, 1.2f);
			BoxCollider childCollider = child.AddComponent<BoxCollider>();
			childCollider.isTrigger = true;
			childCollider.center = Vector3.zero;
			childCollider.size = Vector3.one;
			baseTrigger = child.AddComponent<Trigger>();
			baseTrigger.world = world;
			baseTrigger.Init();
		}
		
		protected void AddSmoke()
		{
			UnityEngine.Object prefab = Resources.Load("Commons/Prefabs/broomSmokeFX");
			GameObject child = GameObject.Instantiate(prefab) as GameObject;
			child.name = "Smoke (" + child.GetHashCode() + ")";
			child.transform.parent = this.transform;
			child.transform.localPosition = Vector3.zero;
			child.transform.localEulerAngles = Vector3.zero;
			child.transform.localScale = Vector3.one;
			smoke = child.GetComponent<ParticleSystem>();
		}
		
		public void Emit()
		{
			// The puff starts 0.5 below and 0.5 ahead of the broom, at a random sideways offset
			// between -1 and 1.
			Vector3 p = position + transform.up * -0.5f + transform.forward * 0.5f + transform.right * UnityEngine.Random.Range(-1f, 1f);
			// The particles take the vehicle's rigidbody velocity plus 1 unit per second forward.
			// Each has size 0.75, lives 2 seconds and is white at quarter alpha.
			Vector3 v = snowBroom.rigidbody.velocity + transform.forward * 1;
			smoke.Emit(p, v, 0.75f, 2f, new Color(1, 1, 1, 0.25f));
		}
	}
}
