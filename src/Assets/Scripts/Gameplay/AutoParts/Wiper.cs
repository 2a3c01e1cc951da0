/*
 * A windscreen wiper driven by a "swing" animation in PingPong mode. Setting the status to On
 * plays the animation and starts the looping wiper sound on the vehicle. After the status is set
 * to Off, the current swing is allowed to finish: when normalizedTime reaches 2, OnFixedUpdate
 * stops the animation and the sound. In both states it rewinds normalizedTime to 0 at that point.
 */
using UnityEngine;

using Airport2015;
using Airport2015.Gameplay;

namespace Airport2015.Gameplay.AutoParts
{
	public class Wiper : B2Base
	{
		public enum Status
		{
			None						= -1,
			Off							= 0,
			On							= 1
		}
		
		private Status									_status					= new Status();
		public Dynamic.Vehicle vehicle;
		
		public Status status {
			get {
				return _status;
			}
			set {
				// Every assignment is logged and handled, even when the value is unchanged.
				// Setting On again replays the animation.
				Debug.Log("Status." + value + " (" + name + ")");
				
				_status = value;
				switch(_status)
				{
				case Status.Off:
					break;
				case Status.On:
					animation.Play("swing");
					
					if(!world.audioManager.IsPlaying("car_wiper", vehicle.transform))
						world.audioManager.Play("car_wiper", vehicle.transform, true, 128);
					break;
				}
			}
		}
		
		public override void Awake()
		{
			base.Awake();
			status = Status.None;
		}
		
		public override void Init()
		{
			// Off is set before base.Init, and the sound is only touched for On, so world is not
			// needed at this point.
			status = Status.Off;
			base.Init();
			
			// In PingPong, normalizedTime goes from 0 to 1 on the forward sweep and from 1 to 2 on
			// the way back.
			animation["swing"].wrapMode = WrapMode.PingPong;
			
			visible = true;
			
			// Fix to Unity 3D bugs.
			animation["swing"].clip.SetCurve(string.Empty, typeof(Transform), "m_LocalPosition", null);
			// A null curve removes that property's curve from the clip, so after these two calls
			// the swing no longer drives local position or local scale.
			animation["swing"].clip.SetCurve(string.Empty, typeof(Transform), "m_LocalScale", null);
		}
		
		public override void OnDraw()
		{
		}
		
		public override void OnFixedUpdate()
		{
			if(!isVisible)
				return;
			
			// A normalizedTime of 2 is the end of one full back-and-forth, so the wiper stops back
			// at its starting pose.
			if(animation["swing"].normalizedTime >= 2f)
			{
				switch(status)
				{
				case Status.Off:
					animation.Stop("swing");
					
					if(world.audioManager.IsPlaying("car_wiper", vehicle.transform))
						world.audioManager.Stop("car_wiper", vehicle.transform);
					break;
				case Status.On:
					break;
				}
				
				animation["swing"].normalizedTime = 0.0f;
			}
		}
		
		public void Invert()
		{
		}
	}
}
