/*
 * Moves or turns its GameObject from an original pose to a target pose over a set duration,
 * stepping in FixedUpdate. Init works out the speeds for the transition, snaps the transform to
 * the start with Reset and begins a run with Rewind. Each FixedUpdate first advances time through
 * TimeFlow, which at the end of a run restarts, reverses or halts it according to wrapMode. It
 * then moves the transform by velocity and bends velocity by acceleration along delta. original
 * and target exist only after Awake, and must be filled in before Init.
 */
using UnityEngine;

namespace Airport2015 {
   public class B2Tween : MonoBehaviour {
		public enum Type {
			Translate,
			Rotation,
			Scale
		};
		public enum Direction {
			Forward = 1,
			Backward = -1
		};
		public enum Transition {
			None,
			Linear,
			EaseIn,
			EaseOut
		};
		
		public Type type;
		public Transition transition;
		public WrapMode wrapMode;
		
		/// <summary>
		/// Its value (+1 or -1) multiplies the speeds in Linear, EaseIn and EaseOut, so a Backward
		/// run heads along delta from target back to original.
		/// </summary>
		public Direction direction;
		public bool isLocal;
		public float initialSpeed;
		public float finalSpeed;
		public Vector3 velocity;
		public float distance;
		public float acceleration;
		public float duration;
		public float time;
		/// <summary>
		/// Target minus original, as a position or as Euler angles. It stays zero for Scale, and
		/// FixedUpdate has no Scale case, so a Scale tween is only ever set by Reset.
		/// </summary>
		public Vector3 delta;
		
		public B2Transform original;
		public B2Transform target;
		
		public virtual void Awake () {
			isLocal = false;
			
			original = new B2Transform();		
			target = new B2Transform();
		}
		
        public virtual void Init () {       
			direction = Direction.Forward;
			
			switch(transition){
				case Transition.Linear:
					Linear();
					break;
				case Transition.EaseIn:
					EaseIn();
					break;
				case Transition.EaseOut:
					EaseOut();
					break;
			}
			
			Reset();
			
			Rewind();
		}
		
		public virtual void FixedUpdate () {
			// Time advances before the move, so on the step that ends a run the move uses the
			// velocity TimeFlow just set: zero for a halting run, or the new run's start velocity.
			TimeFlow();
			switch(type){
				case Type.Translate:
					if(isLocal){
						transform.localPosition += velocity * Time.fixedDeltaTime;
					}
					else{
						transform.position += velocity * Time.fixedDeltaTime;
					}
					
					velocity += delta.normalized * acceleration * Time.fixedDeltaTime;			
			
					break;
				case Type.Rotation:
					if(isLocal){
						transform.localEulerAngles += velocity * Time.fixedDeltaTime;
					}
					else{
						transform.eulerAngles += velocity * Time.fixedDeltaTime;
					}
					
					velocity += delta.normalized * acceleration * Time.fixedDeltaTime;	
					break;
			}
		}
		
		public virtual void TimeFlow(){
			// A run moves only while time plus one step stays below duration. With a 0.02 s step
			// and a 1 s duration, about 49 steps move, so a 10-unit Linear run stops near 9.8.
			if( time + Time.fixedDeltaTime < duration ){
				time += Time.fixedDeltaTime;
			}
			else{
				switch(wrapMode){
					case WrapMode.Loop:
						Rewind();
						break;
					case WrapMode.PingPong:
						Invert();
						break;
					default:
						velocity = Vector3.zero;
						acceleration = 0f;
						break;
				}
			}
		}
		
		public virtual void Update () {
		}
		
		public virtual void Reset () {
			switch(direction){
				case Direction.Backward:
					switch(type){
						case Type.Translate:
							if(isLocal){
								transform.localPosition = target.position;
							}
							else{
								transform.position = target.position;
							}
						break;
						case Type.Rotation:
							if(isLocal){
								transform.localEulerAngles = target.rotation;
							}
							else{
								transform.eulerAngles = target.rotation;
							}
						break;	
						case Type.Scale:
							transform.localScale = target.scale;
						break;
					}
					break;
				case Direction.Forward:
					switch(type){
						case Type.Translate:
							if(isLocal){
								transform.localPosition = original.position;
							}
							else{
								transform.position = original.position;
							}
						break;
						case Type.Rotation:
							if(isLocal){
								transform.localEulerAngles = original.rotation;
							}
							else{
								transform.eulerAngles = original.rotation;
							}
						break;	
						case Type.Scale:
							transform.localScale = original.scale;
						break;
					}
					break;
			}
		}
		
		public virtual void Rewind() {
			Reset ();
			time = 0f;
			velocity = delta.normalized * initialSpeed;
		}
		
		/// <summary>
		/// Used for PingPong: flips direction, snaps to the new start and swaps EaseIn with EaseOut
		/// so the return eases the other way, then recomputes the speeds with the new sign.
		/// </summary>
		public virtual void Invert () {
			switch(direction){
				case Direction.Forward:
					direction = Direction.Backward;
					break;
				case Direction.Backward:
					direction = Direction.Forward;
					break;
			}
			
			Reset ();
			
			switch(transition){
				case Transition.Linear:
					Linear();
					break;
				case Transition.EaseIn:
					transition = Transition.EaseOut;
					EaseOut();
					break;
				case Transition.EaseOut:
					transition = Transition.EaseIn;
					EaseIn();
					break;
			}
			
			time = 0f;
			velocity = delta.normalized * initialSpeed;
		}
								
		protected void Linear(){
			delta = Vector3.zero;
			switch(type){
				case Type.Translate:
					delta = target.position - original.position;
					break;
				case Type.Rotation:
					delta = target.rotation - original.rotation;
					break;
			}
			distance = delta.magnitude;
			initialSpeed = distance / duration;
			initialSpeed *= (int)direction;
			finalSpeed = initialSpeed;
			acceleration = 0f;
		}

		protected void EaseIn(){
			delta = Vector3.zero;
			switch(type){
				case Type.Translate:
					delta = target.position - original.position;
					break;
				case Type.Rotation:
					delta = target.rotation - original.rotation;
					break;
			}
			distance = delta.magnitude;
			initialSpeed = 0f;
			// Starts from rest and speeds up evenly, covering half of finalSpeed times duration.
			// For 10 units over 1 s that gives finalSpeed 20 and acceleration 20.
			finalSpeed = distance * 2f / duration;
			finalSpeed *= (int)direction;
			acceleration = finalSpeed / duration;
		}

		protected void EaseOut(){
			delta = Vector3.zero;
			switch(type){
				case Type.Translate:
					delta = target.position - original.position;
					break;
				case Type.Rotation:
					delta = target.rotation - original.rotation;
					break;
			}
			distance = delta.magnitude;
			// The mirror of EaseIn: 10 units over 1 s start at 20 and slow to 0, with acceleration
			// of the opposite sign.
			initialSpeed = distance * 2f / duration;
			initialSpeed *= (int)direction;
			finalSpeed = 0f;
			acceleration = (-initialSpeed) / duration;
		}
	}	
}
