/*
 * Plain data containers for properties: a transform with world and local vectors, driving
 * parameters, vehicle data, machine value lists, tutorial steps and dialog messages. The
 * constructors give strings and lists non-null defaults, so readers can append to the lists and
 * compare strings directly.
 */
using UnityEngine;
using System.Collections.Generic;

using Airport2015.Gameplay;

namespace Airport2015.Properties
{
	/// <summary>
	/// Inside this namespace the name Transform refers to this class, not to UnityEngine.Transform.
	/// Positions and rotations start at zero and scales start at one.
	/// </summary>
	public class Transform
	{
		public Vector3 position;
		public Vector3 rotation;
		public Vector3 scale;
		
		public Vector3 localPosition;
		public Vector3 localRotation;
		public Vector3 localScale;
		
		public Transform()
		{
			position      = Vector3.zero;
			rotation      = Vector3.zero;
			scale         = Vector3.one;
			
			localPosition = Vector3.zero;
			localRotation = Vector3.zero;
			localScale    = Vector3.one;
		}
	}
	
	public class Driver
	{
		public float topSpeed;
		public float wheelMaximumTurn;
		public float wheelMinimumTurn;
		public float rotateAroundTime;
		public float enginePower;
		public float skidWidth;
		public string physicMaterial;
		public float mass;
		public float drag;
		public float angularDrag;
		
		/// <summary>
		/// Every numeric setting starts at zero and physicMaterial starts as an empty string.
		/// </summary>
		public Driver( )
		{
			topSpeed         = 0f;
			wheelMaximumTurn = 0f;
			wheelMinimumTurn = 0f;
			rotateAroundTime = 0f;
			enginePower      = 0f;
			skidWidth        = 0f;
			physicMaterial   = string.Empty;
			mass             = 0f;
			drag             = 0f;
			angularDrag      = 0f;
		}
	}
	
	public class Vehicle
	{
		public string id;
		public string description;
		
		/* Properties Transform */
		public Transform centerOfMass;
		public Transform lookAtAnchor;
		public Transform firstPersonAnchor;
		public List<Transform> colliders;
		public Transform headlight;
		public List<Transform> flares;
		
		public Driver propsDriver;
		
		/// <summary>
		/// Each single Transform gets a default instance and each list starts empty. propsDriver is
		/// not assigned here, so it stays null.
		/// </summary>
		public Vehicle()
		{
			id = string.Empty;
			description = string.Empty;
			
			centerOfMass = new Transform ();
			lookAtAnchor = new Transform ();
			firstPersonAnchor = new Transform ();
			colliders = new List<Transform> ();
			headlight = new Transform ();
			flares = new List<Transform> ();
		}
	}
	
	public class Machine
	{
		public string id;
		public List<float> costs;
		public List<float> speeds;
		public List<float> bonuses;
		
		/// <summary>
		/// All three lists start empty, so an index is valid only after values have been added.
		/// </summary>
		public Machine()
		{
			id = string.Empty;
			costs = new List<float> ();
			speeds = new List<float> ();
			bonuses = new List<float> ();
		}
	}
	
	public class Tutorial
	{
		public string id;
		
		public List<Gameplay.Tutorial.Step> steps;
		
		/// <summary>
		/// steps starts empty, ready for steps to be appended.
		/// </summary>
		public Tutorial()
		{
			id = string.Empty;

			steps = new List<Gameplay.Tutorial.Step> ();
		}
	}
	
	public class Dialog
	{	
		public Gameplay.UI.Dialog.Box.Alignment alignment;
		public List<Gameplay.UI.Dialog.Message> messages;
		
		/// <summary>
		/// alignment starts at None and messages starts as an empty list.
		/// </summary>
		public Dialog()
		{
			alignment = Gameplay.UI.Dialog.Box.Alignment.None;

			messages = new List<Gameplay.UI.Dialog.Message> ();
		}
	}
}
