/*
 * Adds ground-service minigames for this airplane type, each at a fixed offset and only when the
 * operation holds the matching task, then opens doors for the operation's tasks. The lifecycle
 * overrides only pass through to Airplane.
 */
using Airport2015.Gameplay.Mission;
using UnityEngine;

namespace Airport2015.Gameplay.Dynamic
{
	public class JetC550 : Airplane
	{
		public JetC550()
		{
		}
		
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Init()
		{
			base.Init();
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
				AddPushback( new Vector3(0, 0, 5.35f), Vector3.zero );

			if( operation.HasTask( Task.Type.Catering ) )
				AddCatering( new Vector3(3, 0, 1.8f), new Vector3(0, -90, 0) );
			
			if( operation.HasTask( Task.Type.Deice ) )
				AddDeice( new Vector3(0, 0, 0), Vector3.zero );			
			
			if( operation.HasTask( Task.Type.Passenger ) )
			{
				// Only Arrival and Departure gates get a bus, and the two calls differ only in the
				// final flag; any other gate purpose adds no bus.
				switch( operation.gate.purpose )
				{
					case Gate.Purpose.Arrival:
					AddPassengerBus( new Vector3(2, 0, 4), new Vector3(0, 180, 0), true );
					break;
					
					case Gate.Purpose.Departure:
					AddPassengerBus( new Vector3(2, 0, 4), new Vector3(0, 180, 0), false );
					break;
				}
			}
			
			// The else governs the foreach below, so doors open for each task only when there is
			// no FollowMe task.
			if( operation.HasTask( Task.Type.FollowMe ) )
				AddFollowMe( new Vector3(0, 0, 7.5f), Vector3.zero );
			else 

			foreach( Task _task in operation.tasks )
				operation.airplane.OpenDoor( _task.type );
		}
	}
}
