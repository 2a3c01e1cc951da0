/*
 * Runs the shared state machine for a gameplay minigame tied to a body. Each tick is skipped while
 * the minigame is not visible or mission time is up; otherwise Standby passes the tick to the
 * receiver and Connected passes it to virtual hooks that subclasses override. Init must run first,
 * since it moves status from None to Standby and makes the minigame visible.
 */
using System;

using UnityEngine;

namespace Airport2015.Gameplay.Minigame
{
	public class Base : B2Base
	{
		/*
		 * Fields
		 */ 
		public Status status;
		public Mission.Task.Type taskType;
		/// <summary>
		/// Trigger built by AddReceiver; while it is null, Standby ticks do nothing.
		/// </summary>
		public Receiver receiver;
		public Transform adjustAnchor;
		public Transform fixedAnchor;

		public Dynamic.Body body;
		public Mission.Operation operation;

		/*
		 * Properties
		 */
		public Dynamic.Vehicle vehicle
		{
			get { return body as Dynamic.Vehicle; }
		}
		public Dynamic.Airplane airplane
		{
			get { return body as Dynamic.Airplane; }
		}
		public Mission.InProgress mission
		{
			get { return world.mission; }
		}

		/// <summary>
		/// Stores the flag with no side effects; subclasses override the setter to refuse being
		/// shown.
		/// </summary>
		public override bool visible
		{
			set
			{
				_visible = value;
			}
			get
			{
				return _visible;
			}
		}

		/*
		 * Functions
		 */
		public override void Awake()
		{
			status = Status.None;
		}

		public override void Init()
		{
			base.Init();

			status = Status.Standby;
			_visible = true;
		}

		public override void OnDraw()
		{

		}

		public override void OnFixedUpdate()
		{
			if (!isVisible)
				return;

			if (world.mission.isTimesUp == true)
				return;

			switch (status)
			{
				case Status.Standby:
					if (receiver != null)
						receiver.OnFixedUpdate();
					break;

				case Status.Connected:
					OnFixedConnected();
					break; 
			}
		}

		protected virtual void OnFixedConnected()
		{

		}

		public override void OnUpdate()
		{
			if (!isVisible)
				return;

			if (world.mission.isTimesUp == true)
				return;
			
			switch (status)
			{
				case Status.Standby:
					if (receiver != null)
						receiver.OnUpdate();
					break;

				case Status.Connected:
					OnConnected();
					break; 
			}
		}

		protected virtual void OnConnected()
		{
			
		}

		/*
		 * Receiver Method
		 */
		public virtual void AddReceiver(
			Vector3 _localPosition, Vector3 _localRotation, Vector3 _localScale, Dynamic.Vehicle.Type _type, 
			B2Range _angularRange, bool _bilateral = false, Transform _parent = null)
		{
			//add obj
			GameObject obj = new GameObject();
			obj.name = "Receiver[" + _type + "] (" + obj.GetHashCode() + ")";
			obj.layer = LayerMask.NameToLayer("Ignore Raycast");
			// Parented to this minigame unless another parent is given, so the receiver moves with
			// it.
			obj.transform.parent = (_parent == null) ? transform : _parent;
			obj.transform.localPosition = _localPosition;
			obj.transform.localEulerAngles = _localRotation;
			// The scale argument sizes only the collider below and the transform keeps unit scale;
			// a scale of (2, 1, 1) gives a trigger of (2.2, 1.1, 1.1).
			obj.transform.localScale = Vector3.one;

			//add collider
			BoxCollider collider = obj.AddComponent<BoxCollider>();
			collider.isTrigger = true;
			collider.center = Vector3.zero;
			collider.size = _localScale * 1.1f;

			//add receiver
			receiver = obj.AddComponent<Receiver>();
			// The receiver gets this minigame's world and body and a reference back to this
			// minigame, and Init runs only after every field is set.
			receiver.world = world;
			receiver.body = body;
			receiver.minigame = this;
			receiver.type = _type;
			receiver.angularRange = _angularRange;
			receiver.bilateral = _bilateral;
			receiver.Init();
		}

		public virtual void RemoveReceiver()
		{
			if (receiver == null)
				return;

			// Terminate runs while the component still exists, before either destroy call.
			receiver.Terminate();

			// The GameObject is kept in a local so it can still be destroyed after the field is
			// cleared; the cleared field makes later ticks and repeat calls skip the receiver.
			GameObject temp = receiver.gameObject;
			GameObject.Destroy(receiver);
			receiver = null;
			GameObject.Destroy(temp);
		}

		/*
		 * Anchor Method
		 */
		protected virtual void AddFixedAnchor(Vector3 localPosition, Vector3 localRotation)
		{
			GameObject obj = new GameObject();
			obj.name = "FixedAnchor (" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			obj.transform.localPosition = localPosition;
			obj.transform.localEulerAngles = localRotation;
			obj.transform.localScale = Vector3.one;

			fixedAnchor = obj.transform;
		}

		protected virtual void AddAdjustAnchor(Vector3 localPosition, Vector3 localRotation)
		{
			GameObject obj = new GameObject();
			obj.name = "AdjustAnchor (" + obj.GetHashCode() + ")";
			obj.transform.parent = transform;
			obj.transform.localPosition = localPosition;
			obj.transform.localEulerAngles = localRotation;	
			obj.transform.localScale = Vector3.one;

			adjustAnchor = obj.transform;
		}

		/*
		 * Task (Call From World) 
		 */
		public virtual void TaskBegin()
		{
			Debug.Log("Task[" + receiver.type + "] Begin");
		}

		/*
		 * (override) B2Base
		 */
		public override void Terminate()
		{
			visible = false;
			RemoveReceiver();
		}
	}
}
