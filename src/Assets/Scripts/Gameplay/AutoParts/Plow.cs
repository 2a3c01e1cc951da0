/*
 * Snow-plow blade for a SnowPlow vehicle. Init builds a solid collider and three trigger children:
 * base, push-up and push-down. OnUpdate turns the four directional keys into pitch and yaw rates
 * and starts the plow sound while any of them is held. Each fixed step first moves the base and
 * push-up triggers ahead of or behind the blade according to the vehicle's direction of travel,
 * and sideways in proportion to yaw. Then it applies the rotation, limited to ±25 degrees of yaw
 * and ±5 degrees of pitch. Because the triggers are placed before Rotate, they use the previous
 * step's yaw.
 */
using UnityEngine;

using Airport2015;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay.AutoParts
{
	public class Plow : B2Base
	{
		public Trigger			baseTrigger					= null;
		public Trigger			pushUpTrigger				= null;
		public Trigger			pushDownTrigger				= null;
		
		protected float			yawLimit					= 0;
		protected float			pitchLimit					= 0;
		
		public Vector3			angularVelocity				= new Vector3();
		
		public Dynamic.Vehicle vehicle;
		public Dynamic.SnowPlow snowPlow { get { return vehicle as Dynamic.SnowPlow; } }
		
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Init()
		{
			base.Init();
			
			// Both limits are in degrees.
			yawLimit	= 25;
			pitchLimit	= 5;
			
			AddCollider();
			AddTriggers();
			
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
			
			base.OnFixedUpdate ();
			
			CalculateTriggerPositions();
			Rotate();
		}
		
		protected void CalculateTriggerPositions()
		{
			Vector3 inverseVelocity = vehicle.transform.InverseTransformDirection(vehicle.rigidbody.velocity);
			// The vehicle's velocity is expressed along its own axes, so sign is +1 when
			// travelling forward and -1 when reversing. Mathf.Sign(0) returns 1, so a stationary
			// vehicle counts as moving forward.
			float sign = Mathf.Sign(inverseVelocity.z);
			
			// Moving forward puts the base trigger at z 0.5 and the push-up trigger at 0.7,
			// matching their Init positions. Reversing moves them to 0.1 and -0.1. The push-down
			// trigger is never moved.
			baseTrigger.localPosition = new Vector3(0, 0.7f, 0.3f) + new Vector3(0, 0, 0.2f) * sign;
			pushUpTrigger.localPosition = new Vector3(0, 0.7f, 0.3f) + new Vector3(0, 0, 0.4f) * sign;
			
			float delta = Mathf.DeltaAngle(0, localRotation.y);
			// While the yaw is within its limit, ratio runs from -1 to 1. A yaw of 12.5 gives 0.5,
			// which shifts both triggers to x 0.1.
			float ratio = delta / yawLimit;
			Vector3 localPosition = baseTrigger.localPosition;
			localPosition.x = 0.2f * ratio;
			baseTrigger.localPosition = localPosition;
			
			localPosition = pushUpTrigger.localPosition;
			localPosition.x = 0.2f * ratio;
			pushUpTrigger.localPosition = localPosition;
		}
		
		protected void Rotate()
		{
			Vector3 rotation = localRotation;
			rotation += angularVelocity * Time.fixedDeltaTime;
			
			// Yaw and pitch are clamped the same way after DeltaAngle maps them into -180..180. A
			// pitch of 7 becomes 5, and a pitch of 350 (-10) becomes -5.
			float delta = Mathf.DeltaAngle(0, rotation.y);
			if(Mathf.Abs(delta) > yawLimit)
			{
				rotation.y = Mathf.Sign(delta) * yawLimit;
			}
			
			delta = Mathf.DeltaAngle(0, rotation.x);
			
			if(Mathf.Abs(delta) > pitchLimit)
			{
				rotation.x = Mathf.Sign(delta) * pitchLimit;
			}
			
			localRotation = rotation;
		}
		
		public override void OnUpdate()
		{
			if(!isVisible)
				return;

			base.OnUpdate();
			
			if(world.b2Input.GetKey(Key.Right_Device)
				|| world.b2Input.GetKey(Key.Left_Device)
				|| world.b2Input.GetKey(Key.Up_Device)
				|| world.b2Input.GetKey(Key.Down_Device))
			{
				// The sound is started only when it is not already playing, so holding a key does
				// not restart it every frame.
				if(!world.audioManager.IsPlaying("plow_01", Camera.main.transform))
					world.audioManager.Play("plow_01", null, false, 128);
			}
			
			GetInput();
		}
		
		public void GetInput()
		{
			float right			= world.b2Input.values[Key.Right_Device];
			float left			= world.b2Input.values[Key.Left_Device];
			float down			= world.b2Input.values[Key.Down_Device];
			float up			= world.b2Input.values[Key.Up_Device];
			
			// Down minus up drives pitch about x, and right minus left drives yaw about y, each at
			// 5 degrees per second per unit of input.
			angularVelocity = new Vector3((down - up) * 5, (right - left) * 5, 0);
		}
		
		private void AddCollider()
		{
			GameObject child = new GameObject();
			child.name = "Collider (" + child.GetHashCode() + ")";
			child.transform.parent = this.transform;
			child.transform.localPosition = new Vector3(0, 0.05f, 0.25f);
			child.transform.localEulerAngles = Vector3.zero;
			child.transform.localScale = new Vector3(2.5f, 0.6f, 0.5f);
			BoxCollider childCollider = child.AddComponent<BoxCollider>();
			childCollider.center = Vector3.zero;
			childCollider.size = Vector3.one;
		}
		
		private void AddTriggers()
		{
			AddBaseTrigger();
			AddPushUpTrigger();
			AddPushDownTrigger();
		}
		
		private void AddBaseTrigger()
		{
			GameObject child = new GameObject();
			child.name = "BaseTrigger (" + child.GetHashCode() + ")";
			child.layer = LayerMask.NameToLayer("Ignore Raycast");
			child.transform.parent = this.transform;
			child.transform.localPosition = new Vector3(0, 0.7f, 0.5f);
			child.transform.localEulerAngles = Vector3.zero;
			// The base trigger gets its size from the transform scale on a unit box. The push
			// triggers below keep unit scale and size the box collider instead.
			child.transform.localScale = new Vector3(3.2f, 2f, 0.8f);
			BoxCollider childCollider = child.AddComponent<BoxCollider>();
			childCollider.isTrigger = true;
			childCollider.center = Vector3.zero;
			childCollider.size = Vector3.one;
			baseTrigger = child.AddComponent<Trigger>();
			baseTrigger.world = world;
			baseTrigger.Init();
		}
		
		private void AddPushUpTrigger()
		{
			GameObject child = new GameObject();
			child.name = "PushUpTrigger (" + child.GetHashCode() + ")";
			child.layer = LayerMask.NameToLayer("Ignore Raycast");
			child.transform.parent = this.transform;
			child.transform.localPosition = new Vector3(0, 0.7f, 0.7f);
			child.transform.localEulerAngles = Vector3.zero;
			child.transform.localScale = Vector3.one;
			BoxCollider childCollider = child.AddComponent<BoxCollider>();
			childCollider.isTrigger = true;
			childCollider.center = Vector3.zero;
			childCollider.size = new Vector3(3.2f, 2f, 0.4f);
			pushUpTrigger = child.AddComponent<Trigger>();
			pushUpTrigger.world = world;
			pushUpTrigger.Init();
		}
		
		private void AddPushDownTrigger()
		{
			GameObject child = new GameObject();
			child.name = "PushDownTrigger (" + child.GetHashCode() + ")";
			child.layer = LayerMask.NameToLayer("Ignore Raycast");
			child.transform.parent = this.transform;
			child.transform.localPosition = new Vector3(0, 0.7f, 0.3f);
			child.transform.localEulerAngles = Vector3.zero;
			child.transform.localScale = Vector3.one;
			BoxCollider childCollider = child.AddComponent<BoxCollider>();
			childCollider.isTrigger = true;
			childCollider.center = Vector3.zero;
			// Narrower than the push-up trigger at 2.5 wide, and it stays at its Init position.
			childCollider.size = new Vector3(2.5f, 2f, 0.4f);
			pushDownTrigger = child.AddComponent<Trigger>();
			pushDownTrigger.world = world;
			pushDownTrigger.Init();
		}
	}
}
