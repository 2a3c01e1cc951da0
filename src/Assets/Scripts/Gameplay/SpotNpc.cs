/*
 * An NPC spot that holds the ids of its possible next spots and picks one of them at random.
 */
using UnityEngine;
using System.Collections.Generic;

using Airport2015.Gameplay.Traffic;

namespace Airport2015.Gameplay
{
	public class SpotNpc : Spot
	{
		public List<string> nextIds;

		public void SetNextIds (params string[] _ids)
		{
			foreach (string _id in _ids) {
				nextIds.Add (_id);
			}
		}
		/// <summary>
		/// Blocked spots are skipped and the rest are drawn uniformly, so an id listed twice counts
		/// double. Returns null when none remain.
		/// </summary>
		public SpotNpc GetRandomNext ()
		{
			List<SpotNpc> _spots = new List<SpotNpc> ();
			foreach (string _id in nextIds) {
				SpotNpc _spot = Manager.Global.FindSpot (_id);

				if (_spot.blocked) {
					continue;
				}
				_spots.Add (_spot);
			}
			
			if (_spots.Count == 0) {
				UnityEngine.Debug.LogWarning ("No available spot is existed!");
				return null;
			}

			int rand = Random.Range (0, _spots.Count);
			
			return _spots [rand];
		}
		public override void Init ()
		{
			base.Init ();
			// Replaces the list, so any ids added before Init are lost.
			nextIds = new List<string> ();
		}
	}
}
