/*
 * Tracks which bodies overlap a trigger collider, so isBlocked is true while anything relevant is
 * inside it. Trigger enter and exit add and remove each collider's GameObject once. They ignore
 * other triggers, objects outside the Player and Npc layers and a set of named objects. Init must
 * run first, because it creates the list and starts a coroutine that drops destroyed entries every
 * second, since those get no exit callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Airport2015;

namespace Airport2015.Gameplay
{
	public class Sensor : MonoBehaviour 
	{
		public List <GameObject> objs;
		public bool isBlocked
		{
			get
			{
				return objs.Count > 0;
			}
		}

		public void Init()
		{
			objs = new List<GameObject> ();
			
			StartCoroutine ("WaitAndRefresh", 1.0f);
		}

		private IEnumerator WaitAndRefresh(float _waitTime)
		{
			yield return new WaitForSeconds(_waitTime);

			// Unity's == null is true for destroyed objects, so this removes them; restarting by
			// name keeps the pruning going every second.
			objs.RemoveAll (_obj => _obj == null);

			StartCoroutine ("WaitAndRefresh", 1.0f);
		}
		
		void OnTriggerEnter(Collider other)
		{
			GameObject enter = other.transform.gameObject;
			
			if(other.isTrigger)
				return;
			
			if(IsIgnore(enter))
				return;
			
			if(objs.IndexOf(enter) == -1)
				objs.Add(enter);
		}
		void OnTriggerExit(Collider other)
		{
			GameObject enter = other.transform.gameObject;
			
			if(other.isTrigger)
				return;
			
			if(IsIgnore(enter))
				return;
			
			if(objs.IndexOf(enter) != -1)
				objs.Remove(enter);
		}
		
		bool IsIgnore(GameObject obj)
		{
			// Skips objects whose hierarchy root is this sensor's own GameObject.
			if(obj.transform.root.gameObject == this.gameObject)
				return true;
			if(obj.layer != LayerMask.NameToLayer("Player")
			   && obj.layer != LayerMask.NameToLayer("Npc"))
				return true;
			if(obj.name == "Sensor")
				return true;
			if(obj.name == "Terrain")
				return true;
			if(IsBounds(obj))
				return true;
			return false;
		}
		bool IsBounds(GameObject obj)
		{
			if(obj.name == "Top")
				return true;
			if(obj.name == "Bottom")
				return true;
			if(obj.name == "Left")
				return true;
			if(obj.name == "Right")
				return true;
			if(obj.name == "Terminal")
				return true;
			if(obj.name == "Land")
				return true;
			if(obj.name == "Permanent")
				return true;
			return false;
		}
	}
}
