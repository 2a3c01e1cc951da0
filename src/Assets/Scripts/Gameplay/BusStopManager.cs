/*
 * Assigns each passenger operation of the current mission to a bus stop, with departures going to
 * boarding points and arrivals going to dropoff points. Awake registers this instance as the
 * global one and wraps every object tagged "BusStation" in a BusStation. BusStation adds the
 * boarding and dropoff components to the station's children. When a world is set, the operations
 * are sorted into two lists and each list is dealt out at random over the stations. The stations
 * must exist before the dealing starts, because the dealing reads m_BusStation.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay
{
	[System.Serializable]
	public class BusStation
	{
		public BusStopBoarding m_Boarding;
		public BusStopDropoff m_Dropoff;
		
		/// <summary>
		/// A null station leaves both fields null; otherwise each child named "Boarding" or
		/// "Dropoff" gets a newly added component.
		/// </summary>
		public BusStation( Transform station )
		{
			if( station )
			{
				Transform boarding = station.FindChild( "Boarding" );
				m_Boarding = boarding.gameObject.AddComponent<BusStopBoarding>();
				
				Transform dropoff = station.FindChild( "Dropoff" );
				m_Dropoff = dropoff.gameObject.AddComponent<BusStopDropoff>();
			}
		}
	}

	public class BusStopManager : MonoBehaviour 
	{
		private static BusStopManager g_BusStopManager;
		public BusStation[] m_BusStation;
		
		public List<Operation> m_Boarding;
		public List<Operation> m_Dropoff;
		public MissionTask[] m_MissionTask;
		
		public World world;

		/// <summary>
		/// AddComponent runs Awake at once, so a manager made here has no world set and skips
		/// FindOperations.
		/// </summary>
		public static BusStopManager Global 
		{ 
			get 
			{
				if ( g_BusStopManager == null ) {
					GameObject go = new GameObject ( "BusStopManager" );
					g_BusStopManager = go.AddComponent<BusStopManager> ();
				}
				return g_BusStopManager;
			} 	
		}

		public InProgress mission
		{
			get { return world.mission; }
		}

		void Awake () {
			g_BusStopManager = this;

			m_Boarding = new List<Operation> ();
			m_Dropoff = new List<Operation> ();

			GameObject[] station = GameObject.FindGameObjectsWithTag( "BusStation");
			m_BusStation = new BusStation[station.Length];
			for( int i=0; i<station.Length; i++ )
			{
				m_BusStation[i] = new BusStation( station[i].transform );
			}

			if( world != null )
			{
				FindOperations ();
			}
		}

		public void Init(){

		}

		private void FindOperations(){
			List<Operation> operations = mission.operations;

			foreach( Operation operation in operations )
			{
				// An operation with a passenger task that is neither a departure nor an arrival is
				// left out of both lists.
				if( operation.HasTask( Task.Type.Passenger ) )
				{
					if( operation.IsDeparture )
					{
						m_Boarding.Add( operation );
					}
					else if( operation.IsArrival )
					{
						m_Dropoff.Add( operation );
					}
				}
			}

			RandomBoarding ();
			RandomDropoff ();
		}

		/// <summary>
		/// Deals operations like cards: the pool is refilled with every station only when empty, so
		/// no station gets a second operation before all have one. For example, 3 stations and 5
		/// operations give three distinct stations, then two more distinct ones.
		/// </summary>
		private void RandomBoarding(){
			List<BusStopBoarding> list = new List<BusStopBoarding> ();

			for( int i = 0, j = m_Boarding.Count; i < j; i ++)
			{
				if( list.Count == 0 )
				{
					foreach( BusStation station in m_BusStation )
					{
						list.Add( station.m_Boarding );
					}
				}

				// The integer overload excludes the upper bound, so num is always a valid index
				// into the pool.
				int num = Random.Range( 0, list.Count );
				list[num].SetOperatingGate ( m_Boarding[i] );
				list.RemoveAt( num );
			}
		}

		/// <summary>
		/// Same dealing as RandomBoarding, using the dropoff points and arrival operations.
		/// </summary>
		private void RandomDropoff(){
			List<BusStopDropoff> list = new List<BusStopDropoff> ();
			
			for( int i = 0, j = m_Dropoff.Count; i < j; i ++)
			{
				if( list.Count == 0 )
				{
					foreach( BusStation station in m_BusStation )
					{
						list.Add( station.m_Dropoff );
					}
				}
				
				int num = Random.Range( 0, list.Count );
				list[num].SetOperatingGate ( m_Dropoff[i] );
				list.RemoveAt( num );
			}
		}
	}
}
