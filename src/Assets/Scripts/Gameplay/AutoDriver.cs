/*
 * Drives a kinematic vehicle through a queue of spots, one step per fixed update. OnFixedUpdate
 * dispatches on status: Idle calls MoveTo for the first spot, which switches to Move and sets the
 * leg's path length and turn rate. Movement then accelerates or brakes, advances along the heading
 * and turns the yaw in step with distance. When distanceMoved reaches distanceRequired,
 * ReachDestination snaps to the spot, drops it and returns to Idle. Init must run first, since it
 * creates the destination list and the child sensor whose blocked state forces braking.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Airport2015;

using Airport2015.Gameplay.Dynamic;

namespace Airport2015.Gameplay
{
	public class AutoDriver : MonoBehaviour 
	{
		public enum Status
		{
			None = 0,
			Idle,
			Move,
			Landing,
			Deceleration
		}

		public enum Type
		{
			None = 0,
			Airplane,
			FollowMe,
			Npc
		}

		#region [Basic]
		public World world { get; set; }
		public Vehicle vehicle { get; set;}
		public Status status;
		#endregion
		#region [Movement Info]
		public float nextIdle;
		public float distanceMoved;
		public float distanceRequired;
		public float moveSpeed;
		public float moveSpeedMax;
		public float accelerate;
		public float decelerate;
		/// <summary>
		/// Degrees of yaw per unit of distance, not per second; Movement multiplies it by moveSpeed
		/// and the step time.
		/// </summary>
		public float rotateSpeed;
		#endregion
		#region [Movement Nodes]
		public List<Spot> destinations;
		#endregion
		#region [Sensor]
		public Sensor sensor;
		#endregion
		#region [Common]
		public bool visible;
		/// <summary>
		/// -1 means not deviated; any other value is a Time.time after which isDepose turns true.
		/// </summary>
		public float nextDepose;
		#endregion
		#region [Unity Info]
		public Vector3 position
		{ 
			get 
			{ 
				return gameObject.transform.position; 
			}
			set
			{
				gameObject.transform.position = value;
			}
		}
		public Vector3 rotation
		{
			get
			{ 
				return gameObject.transform.eulerAngles; 
			}
			set 
			{
				gameObject.transform.eulerAngles = value;
			}
		}
		#endregion
		#region [Set]
		public void SetDestinations(params Spot[] spots)
		{
			foreach(Spot node in spots)
			{
				destinations.Add(node);
			}
		}

		public void SetDestinations(List<Spot> spots)
		{
			foreach(Spot node in spots)
			{
				destinations.Add(node);
			}
		}
		#endregion
		#region [Propeties]
		public bool isDepose
		{
			get
			{
				return isDeviated && (Time.time >= nextDepose);
			}
		}
		public bool isDeviated
		{
			get
			{
				return nextDepose != -1;
			}
		}
		/// <summary>
		/// True only on the last leg, once the stopping distance v²/(2a) covers what remains; at
		/// speed 5 with decelerate 10 that is 1.25 units.
		/// </summary>
		bool isBrake
		{
			get
			{
				if(destinations.Count != 1)
					return false;
				if(distanceMoved + GetDecelerateDistance(moveSpeed, decelerate)
				   < distanceRequired)
					return false;
				return true;
			}
		}
		#endregion
		#region [Initialization]
		public virtual void Init()
		{
			// Init movement
			status = Status.Idle;
			moveSpeed = 0.0f;
			// A max speed of 5 gives accelerate 2.5 (2 s from rest to full speed) and decelerate
			// 10 (0.5 s from full speed to a stop).
			moveSpeedMax = 5.0f;
			accelerate = moveSpeedMax * 0.5f;
			decelerate = moveSpeedMax * 2.0f;
			rotateSpeed = 0.0f;
			
			// Init node
			destinations = new List<Spot>();
			
			// Init untile plane ready to operate. 
			nextDepose = -1;
			
			// Add sensor
			AddSensor (new Vector3 (0.0f, 0.75f, 3.0f), new Vector3 (0f, 0f, 0.0f), new Vector3 (1.0f, 1.5f, 4.0f));
			
			// Kinematic, so physics never moves the body; Movement drives the transform directly.
			rigidbody.isKinematic = true;
			
			visible = true;
		}
		#endregion
		#region [Action Callback]
		public virtual void OnFixedUpdate()
		{
			if(!visible)
				return;
			
			PerformAction (status);
		}

		public virtual void OnUpdate()
		{
			
		}
		#endregion
		#region [Actions]
		public virtual void PerformAction(Status status)
		{
			switch(status)
			{
			case Status.Idle:
				if(destinations.Count > 0)
					MoveTo(destinations[0]);
				break;
			case Status.Deceleration:
				Deceleration();
				break;
			case Status.Move:
				Movement();
				break;
			}
		}

		public void AddSensor (Vector3 position, Vector3 rotation, Vector3 scale)
		{
			GameObject obj = new GameObject ("Sensor");
			obj.layer = LayerMask.NameToLayer ("Ignore Raycast");
			obj.transform.parent = gameObject.transform;
			obj.transform.localPosition = position;
			obj.transform.localEulerAngles = rotation;
			obj.transform.localScale = scale;
			BoxCollider sensor = obj.AddComponent <BoxCollider> ();
			sensor.isTrigger = true;
			this.sensor = obj.AddComponent <Sensor> ();
			this.sensor.Init ();
		}

		void Acceleration()
		{
			if(moveSpeed + Time.fixedDeltaTime * accelerate < moveSpeedMax)
			{
				moveSpeed +=  Time.fixedDeltaTime * accelerate;
			}
			else moveSpeed = moveSpeedMax;
		}
		void Deceleration()
		{
			if(moveSpeed - Time.fixedDeltaTime * decelerate > 0)
			{
				moveSpeed -=  Time.fixedDeltaTime * decelerate;
			}
			else moveSpeed = 0;
		}
		protected float GetDecelerateDistance(float initialSpeed, float deceleration)
		{
			return Mathf.Pow (initialSpeed, 2) / (2 * deceleration);
		}

		/// <summary>
		/// If braking stops the vehicle short, the stopping distance falls to zero, isBrake turns
		/// false and it accelerates again, so it creeps on to distanceRequired unless the sensor
		/// stays blocked. A zero distanceRequired arrives on the first call.
		/// </summary>
		public virtual void Movement()
		{
			// arrival
			if(distanceMoved >= distanceRequired)
			{
				ReachDestination();
				return;
			}
			
			// only one destination or be blocked
			if(isBrake || sensor.isBlocked)
				Deceleration();
			else 
				Acceleration();
			
			// V.x = cos(angle) * moveSpeed
			// V.y = 0
			// V.z = sin(angle) * moveSpeed
			float angle = (rotation.y - 90.0f) * Mathf.Deg2Rad;
			Vector3 direction = Vector3.zero;
			direction.x = Mathf.Cos (angle) * moveSpeed;
			direction.z = Mathf.Sin (angle) * moveSpeed;
			
			// Negating z makes the step (sin yaw, 0, cos yaw) × speed, the transform's forward
			// axis: yaw 0 moves along +z and yaw 90 along +x.
			direction.z = -direction.z;
			
			// step = direction * deltaTime * moveSpeed
			direction *= Time.fixedDeltaTime;
			
			// record each step for arrival judgement
			distanceMoved += Time.fixedDeltaTime * moveSpeed;
			
			// direction.y is zero, maintain a height
			position += direction;
			
			Vector3 r = rotation;
			// Turning by distance rather than by time makes the total yaw change over the leg
			// equal the angle MoveTo measured.
			r.y += rotateSpeed * moveSpeed * Time.fixedDeltaTime;
			rotation = r;
		}
		
		public virtual void ReachDestination()
		{
			// Must run before RemoveAt, since it reads destinations[0].
			Adjustment ();
			
			status = Status.Idle;
			destinations.RemoveAt(0);
			
			ResetDriver ();
		}

		void Adjustment()
		{
			MeshRenderer mesh = gameObject.GetComponentInChildren <MeshRenderer> ();
			// Position is snapped only while this mesh is seen by no camera; rotation is always
			// snapped.
			if(!mesh.isVisible)
			{
				position = destinations[0].position;
			}
			rotation = destinations[0].rotation;
		}
		
		protected void ResetDriver()
		{
			distanceMoved = 0.0f;
			
			distanceRequired = 0.0f;
		}
		
		public virtual void MoveTo(Spot spot)
		{
			status = Status.Move;
			
			float l = Vector3.Distance(spot.position, position);
			// Signed shortest difference, in the range −180 to 180; its sign sets the turn
			// direction of rotateSpeed.
			float x = Mathf.DeltaAngle(rotation.y, spot.rotation.y);
			
			// go straight
			if(x == 0) 
			{
				distanceRequired = l;
				rotateSpeed = 0;
			}
			else
			{
				// Fits a circular arc whose central angle is the heading change: for l = 10 and x
				// = 90, R ≈ 7.07, the arc ≈ 11.11 and rotateSpeed ≈ 8.1 degrees per unit.
				float angle = Mathf.Abs(x) * Mathf.Deg2Rad;
				// R = l / 2 / sin(alpha / 2)
				float r = l / 2.0f / Mathf.Sin (angle / 2.0f);
				// C = 2 * pi * R * A / 360 (degree)
				float distance = Mathf.Abs(x) * Mathf.Deg2Rad * r;
				distanceRequired = distance;
				
				// w = (alpha / 180 * pi) / (C / v)
				// w = (alpha / 180 * pi) / ((2 * pi * r / 360 * alpha) / v
				// w = (alpha / 180 * pi) / ((pi * r / 180 * alpha) / v
				// w = alpha * v / (180 * r)
				float rs = x / distance;
				rotateSpeed = rs;
			}
		}
		#endregion
	}
}
