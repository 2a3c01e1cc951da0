/*
 * Trigger volume that collects Sender colliders of its own type. On each fixed step while its
 * minigame is on standby, it marks each collected sender as verified when the sender's yaw is in
 * range and its vertices lie inside the volume. A change in verification turns the tips child
 * yellow or green and completes tutorial steps, and the sender property returns the first verified
 * sender. While visible, it shows a minimap mark and once a second drops destroyed senders from
 * the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Tutorial;
using Airport2015.Gameplay.Minigame;
using Airport2015.Gameplay.UI.Minimap;

// Do not add Receiver Component directly to GameObject.

namespace Airport2015.Gameplay.Minigame
{
	public class Receiver : Trigger
	{
		public Tips tips;		
		public B2Range angularRange;
		public bool bilateral;
		public List<Sender> senders;
		
		public Base minigame;

		public Sender sender 
		{ get { return senders.Find(_sender => _sender.vertified); } }
		
		public override bool visible
			{ get { return _visible; }
			  set
				{
					_visible = value;				
				
					if (tips != null) tips.visible = value;
					
					switch (visible)
					{
						case false:
						{
							world.minimap.RemoveMark(gameObject, Resources.Load<Sprite>("UI/Minimap/minimap_target"));
							// The refresh loop is started and stopped by name, which is what lets
							// StopCoroutine reach it.
							StopCoroutine("WaitAndRefresh");
						
							break;
						}
						
						case true:
						{
							world.minimap.AddMark(gameObject, Resources.Load<Sprite>("UI/Minimap/minimap_target"), Mark.Type.Receiver, Mark.Orientation.Fixed, new Vector2(0.5f, 0));
						
							StartCoroutine("WaitAndRefresh", 1f);
							
							break;
						}
					}
				}
			}
			
		private IEnumerator WaitAndRefresh(float _waitTime)
		{
			yield return new WaitForSeconds(_waitTime);
			
			// Comparing with null also catches destroyed Unity objects. The coroutine restarts
			// itself, so it runs every second until hiding stops it.
			senders.RemoveAll(_sender => _sender == null);
			
			StartCoroutine("WaitAndRefresh", 1f);
		}
			
		public override bool isVisible 
		{
			get
			{
				if (!visible) return false;
				if (minigame.status != Status.Standby) return false;
				
				return true;
			}
		}
		
		public override void Awake()
		{
			// Created here so the list exists before Init and before any trigger events.
			senders = new List<Sender>();
		}
		
		public override void Init()
		{			
			base.Init();
		
			// Tips are created before visible is set. A subclass setter that forwards to tips
			// without a null check relies on this order.
			AddTips(Tips.Type.Both);

			visible = false;
		}

		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();
		
			if (!isVisible) return;
			
			if (tips != null) tips.OnFixedUpdate();
			
			Verification();
		}
		
		public virtual void Verification()
		{
			if (senders.Count == 0) return;
			foreach (Sender sender in senders)
			{
				if (sender == null) continue;
				
				// A sender is flipped only when its flag disagrees with the combined angle and
				// bounds test, so colors and tutorial completion fire on changes, not on every
				// step.
				if (sender.vertified == (IsAngleVerified(sender) && IsBoundsVerified(sender))) continue;
				
				sender.vertified = !sender.vertified;
				
				switch (sender.vertified)
				{
					case false:
					{
						tips.color = Color.yellow;
						
						break;
					}
					
					case true:
					{
						tips.color = Color.green;
						world.tutorialManager.Complete(Step.Type.Vehicle_ReachReceiver);
						
						break;
					}
				}
			}			
		}
		
		/// <summary>
		/// Compares yaw differences; bilateral also accepts the opposite heading. For example,
		/// receiver yaw 0 and sender yaw 170 give 170 and -10, and -10 passes a ±15 range.
		/// </summary>
		public virtual bool IsAngleVerified(Sender _sender)
		{
			if (angularRange.isUnlimited) return true;
			
			float angularDifference1 = Mathf.DeltaAngle(rotation.y      , _sender.rotation.y);
			float angularDifference2 = Mathf.DeltaAngle(rotation.y + 180, _sender.rotation.y);
			
			if (bilateral)
				return (angularRange.Include(angularDifference1) || angularRange.Include(angularDifference2));
			else
				return (angularRange.Include(angularDifference1));
		}
		
		public virtual bool IsBoundsVerified(Sender _sender)
		{
			return Contains(_sender.vertices);
		}
		
		public override void OnUpdate()
		{
		}

		/// <summary>
		/// Accepts only senders of this receiver's type, each one once, and points the sender back
		/// at this receiver.
		/// </summary>
		public void OnTriggerEnter(Collider _other)
		{
			Sender sender = _other.GetComponent<Sender>();
			if (sender == null) return;
			
			if (sender.type != type) return;
			
			if (senders.IndexOf(sender) != -1) return;
			
			Debug.Log("OnTriggerEnter - Collider: " + _other.name + "| Sender: " + sender.name + " (" + name + ")");

			sender.receiver = this;
			senders.Add(sender);
			world.tutorialManager.Complete(Step.Type.Vehicle_HitReceiver);
		}
		
		/// <summary>
		/// Exit ignores type but removes only senders that are in the list.
		/// </summary>
		public void OnTriggerExit(Collider _other)
		{
			Sender sender = _other.GetComponent<Sender>();
			if (sender == null) return;

			if (senders.Contains(sender) == false) return;
			
			Debug.Log("OnTriggerExit - Collider: " + _other.name + "| Sender: " + sender.name + " (" + name + ")");
		
			sender.receiver = null;
			senders.Remove(sender);
		}
		
		protected virtual void AddTips(Tips.Type type)
		{
			GameObject child = new GameObject();
			child.name = "Tips";
			
			child.transform.parent        = transform;
			child.transform.localPosition = Vector3.zero;
			child.transform.localEulerAngles      = Vector3.zero;
			child.transform.localScale    = Vector3.one;
			
			tips = child.AddComponent<Tips>();
			tips.world    = world;
			tips.receiver = this;
			tips.type     = type;
			
			tips.Init();
		}
		
		protected virtual void RemoveTips()
		{
			tips.Terminate();
			
			GameObject gameObject = tips.gameObject;
			Destroy(tips); tips = null;
			Destroy(gameObject);
		}

		public override void Terminate()
		{
			// Hiding first removes the minimap mark and stops the refresh loop; then the tips
			// component and its object are destroyed.
			visible = false;

			RemoveTips();
		}
	}
}
