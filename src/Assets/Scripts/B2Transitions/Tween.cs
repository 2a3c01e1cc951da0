/*
 * Moves a value from begin to finish over a set duration by stepping velocity and constant
 * acceleration once per physics step, not by interpolating on elapsed time. Init works out the
 * speeds for the chosen easing, then Rewind places current at the start and loads the starting
 * velocity. At the end of each run the wrap mode marks the tween Completed, rewinds it, or inverts
 * it. Float and Vector2 inputs live in the x and x,y components of a Vector3.
 */
using UnityEngine;

namespace Airport2015.B2Transitions
{
	public class Tween
	{
		public string id;
		
		public enum State
		{
			None,
			Stop,
			Play,
			Completed
		};
		public State state;
		
		private Vector3 begin;
		private Vector3 current;
		private Vector3 finish;
		private float duration;
		
		private Easing easing;
		private WrapMode wrapMode;
		
		public float direction;
		public float initialSpeed;
		public float finalSpeed;
		public Vector3 velocity;
		public float distance;
		public float acceleration;
		public float time;
		public Vector3 delta;
		
		public Tween(float _begin, float _finish, float _duration, Easing _easing = Easing.Linear, WrapMode _wrapMode = WrapMode.Once){
			Init(
				new Vector3(_begin, 0f, 0f),
				new Vector3(_finish, 0f, 0f),
				_duration,
				_easing,
				_wrapMode);
		}
		
		public Tween(Vector2 _begin, Vector2 _finish, float _duration, Easing _easing = Easing.Linear, WrapMode _wrapMode = WrapMode.Once){
			Init(
				new Vector3(_begin.x, _begin.y, 0f),
				new Vector3(_finish.x, _finish.y, 0f),
				_duration,
				_easing,
				_wrapMode);
		}
		
		public Tween(Vector3 _begin, Vector3 _finish, float _duration, Easing _easing = Easing.Linear, WrapMode _wrapMode = WrapMode.Once){
			Init(
				_begin,
				_finish,
				_duration,
				_easing,
				_wrapMode);
		}
		
		public float floatValue{ get{return current.x;}} 
		public Vector2 vector2Value{ get{return new Vector2(current.x, current.y);}}
		public Vector3 vector3Value{ get{return current;}}
		
		/// <summary>
		/// Rates come from the easing call before Rewind runs, because Rewind reads delta and
		/// initialSpeed. A duration of zero makes the divisions yield infinite or NaN speeds.
		/// </summary>
		private void Init(Vector3 _begin, Vector3 _finish, float _duration, Easing _easing = Easing.Linear, WrapMode _wrapMode = WrapMode.Once){
			begin = _begin;
			current = _begin;
			finish = _finish;
			duration = _duration;
			easing = _easing;
			wrapMode = _wrapMode;
			
			state = State.Play;
			
			direction = 1f;
			
			//Init Easing
			switch(_easing){
				case Easing.Linear:
					Linear();
					break;
				case Easing.EaseIn:
					EaseIn();
					break;
				case Easing.EaseOut:
					EaseOut();
					break;
			}
			
			Rewind();
		}
		
		/// <summary>
		/// The position step uses the velocity from before this step's acceleration is added.
		/// </summary>
		public void OnFixedUpdate(){
			TimeFlow();
			current += velocity * Time.fixedDeltaTime;
			velocity += delta.normalized * acceleration * Time.fixedDeltaTime;
		}
		
		public void TimeFlow(){
			if( time + Time.fixedDeltaTime < duration ){
				time += Time.fixedDeltaTime;
			}
			else{
				switch(wrapMode){
					case WrapMode.Once:
						state = State.Completed;
						break;
					case WrapMode.Loop:
						Rewind();
						break;
					case WrapMode.PingPong:
						Invert();
						break;
				}
			}
		}
		
		public void Update(){
		}
		
		public void Reset(){
			// Direction 1 restarts at begin, and any other value restarts at finish.
			current = (direction == 1f) ? begin : finish;
		}
		
		public void Rewind(){
			Reset();
			time = 0f;
			velocity = delta.normalized * initialSpeed;
		}
		
		/// <summary>
		/// Flipping direction and swapping EaseIn with EaseOut makes the return leg mirror the
		/// outward one. An EaseIn run out to finish comes back as EaseOut, starting fast at finish
		/// and slowing toward begin.
		/// </summary>
		public void Invert(){
			direction = -direction;
			
			Reset();
			
			switch(easing){
				case Easing.Linear:
					Linear();
					break;
				case Easing.EaseIn:
					easing = Easing.EaseOut;
					EaseOut();
					break;
				case Easing.EaseOut:
					easing = Easing.EaseIn;
					EaseIn();
					break;
			}
			
			time = 0f;
			velocity = delta.normalized * initialSpeed;
		}
		
		
		protected void Linear(){
			delta 			= finish - begin;
			distance 		= delta.magnitude;
			initialSpeed 	= distance / duration;
			initialSpeed 	*= direction;
			finalSpeed 		= initialSpeed;
			acceleration 	= 0f;
		}
		
		/// <summary>
		/// Under constant acceleration, ending at twice the average speed covers exactly the
		/// distance. For example, distance 10 over 2 s gives finalSpeed 10 and acceleration 5, and
		/// 0.5·5·2² = 10.
		/// </summary>
		protected void EaseIn(){
			delta 			= finish - begin;
			distance 		= delta.magnitude;
			initialSpeed 	= 0f;
			finalSpeed 		= distance * 2f / duration;
			finalSpeed 		*= direction;
			acceleration 	= finalSpeed / duration;
		}
		
		/// <summary>
		/// Distance 10 over 2 s starts at speed 10 and decelerates at 5. With direction -1 both
		/// signs flip, so velocity is negative and acceleration positive, and the speed still
		/// shrinks.
		/// </summary>
		protected void EaseOut(){
			delta 			= finish - begin;
			distance 		= delta.magnitude;
			initialSpeed 	= distance * 2f / duration;
			initialSpeed 	*= direction;
			finalSpeed 		= 0f;
			acceleration 	= (-initialSpeed) / duration;
		}
	}	
}
