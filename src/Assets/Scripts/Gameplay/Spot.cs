/*
 * Tracks which vehicles occupy a spot and whether it can take another. Enter and Exit keep
 * vehicles free of duplicates, and isAvailable also checks the blocked flag and nearby physics.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Gameplay.Dynamic;

namespace Airport2015.Gameplay
{
	/// <summary>
	/// Spot.
	/// </summary>
	public class Spot : B2Base
	{
		public enum Type
		{
			None,
			Land,
			Air
		}
		public string id;
		public Type type;
		public List<Vehicle> vehicles;
		
		public bool Contains (Vehicle vehicle)
		{
			return !(vehicles.IndexOf (vehicle) == -1);
		}

		public bool blocked;
		public bool isAvailable {
			get {
				if (blocked) {
					return false;
				}
				if (vehicles.Count > 0) {
					return false;
				}

				// Unavailable if any collider on the Player or Npc layers lies within 3 units of
				// the spot, even one not listed in vehicles.
				LayerMask mask = (LayerMask)((1 << LayerMask.NameToLayer("Player")) | (1 << LayerMask.NameToLayer("Npc")));
				if( Physics.CheckSphere( position, 3f, mask ) ) {
					return false;
				}
				return true;
			}
		}

		public override void Awake ()
		{
			id = string.Empty;
			type = Type.None;
			// vehicles is created here, so Contains, Enter and Exit work before Init.
			vehicles = new List<Vehicle> ();
		}
		public override void Init ()
		{
			blocked = false;
			base.Init ();
			visible = true;
		}
		public override void OnFixedUpdate ()
		{
			base.OnFixedUpdate ();
		}
		public override void OnUpdate ()
		{
			base.OnUpdate ();
		}
		public void Enter (Vehicle _vehicle)
		{
			if (Contains (_vehicle)) {
				return;
			}
			vehicles.Add (_vehicle);
		}
		public void Exit (Vehicle _vehicle)
		{
			if (!Contains (_vehicle)) {
				return;
			}
			vehicles.Remove (_vehicle);
		}
	}
}
