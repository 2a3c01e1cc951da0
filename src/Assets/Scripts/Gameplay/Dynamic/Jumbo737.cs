/*
 * Configures a larger airplane type. Init starts an engine animation at partial weight, and
 * AddMinigames places task minigames at this model's own offsets. OpenDoor and CloseDoor play one
 * shared passenger clip forward or backward.
 */
using Airport2015.Gameplay.Mission;
using UnityEngine;

namespace Airport2015.Gameplay.Dynamic
{
	public class Jumbo737 : Airplane
	{
		public Jumbo737()
		{
		}

		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Init()
		{
			base.Init();

			// Models without an engine clip skip the animation instead of indexing a missing
			// state.
			if ( animation[ "engine" ] == null ) return;
			
			animation.Play ( "engine" );
			animation[ "engine" ].weight = 0.25f;
		}

		public override void OnDraw()
		{
		}
		
		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
		}
		
		
		public override void AddMinigames()
		{
			base.AddMinigames();
			
			if( operation.HasTask( Task.Type.Pushback ) )
				AddPushback( new Vector3(0, 0, 7.0f), Vector3.zero );
			
			if( operation.HasTask( Task.Type.Catering ) )
				AddCatering( new Vector3(-2.6f, 0, 3.2f), new Vector3(0, 90, 0) );
			
			if( operation.HasTask( Task.Type.Deice ) )
				AddDeice( new Vector3(0, 0, -1), Vector3.zero );
						
			if( operation.HasTask( Task.Type.Passenger ) )
				AddPassengerStair( new Vector3(-2f, 0, 3.2f), new Vector3(0, 90, 0) );
			
			// The else governs the foreach, so doors open only when no FollowMe task is present.
			if( operation.HasTask( Task.Type.FollowMe ) )
				AddFollowMe( new Vector3(0, 0, 9.5f), Vector3.zero );
			else 
			
			foreach( Task _task in operation.tasks )
				operation.airplane.OpenDoor( _task.type );
		}
		
		public override void OpenDoor( Task.Type _type ) 
		{
			string  _clipName    = string.Empty;
			int     _layerIndex  = -1;
			
			// JetBridge, Catering and Passenger all share one door clip on layer 1; any other type
			// leaves the layer at -1 and returns without playing anything.
			switch( _type )
			{
				case Task.Type.JetBridge:
				case Task.Type.Catering:
				case Task.Type.Passenger:
				_clipName = "passenger";
				_layerIndex  = 1;
				break;
			}
			
			if ( _layerIndex == -1 ) return;
			
			animation[ _clipName ].layer = _layerIndex;
			animation[ _clipName ].weight = 0.25f;   
			// Starting at normalized time 0 with speed 1 plays the door opening from its first
			// frame.
			animation[ _clipName ].normalizedTime = 0;
			animation[ _clipName ].speed = 1;
			animation.Play( _clipName );
		}
		
		public override void CloseDoor( Task.Type _type )
		{       
			string  _clipName    = string.Empty;
			int     _layerIndex  = -1;
			
			switch( _type )
			{
				case Task.Type.JetBridge:
				case Task.Type.Catering:
				case Task.Type.Passenger:
				_clipName = "passenger";
				_layerIndex  = 1;
				break;
			}
			
			if ( _layerIndex == -1 ) return;
			
			animation[ _clipName ].layer = _layerIndex;
			animation[ _clipName ].weight = 0.25f;
			// Starting at normalized time 1 with speed -1 runs the same clip backwards from its
			// last frame, so closing reuses the opening animation.
			animation[ _clipName ].normalizedTime = 1;
			animation[ _clipName ].speed = -1;
			animation.Play( _clipName );
		}
	}
}
