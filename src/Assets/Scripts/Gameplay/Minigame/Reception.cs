/*
 * Receiver variant that waits for a Human instead of a Sender. When the stored human faces within
 * the angular range, it advances the ElectricityTransporter minigame to LocatePlug, replaces its
 * walls with charge tools, strips the human's plug, fixes the camera on a set view, removes the
 * human and hides itself.
 */
using UnityEngine;
using Airport2015.Data;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay.Minigame
{
	public class Reception : Receiver
	{
		protected Human human;
		
		/// <summary>
		/// Unlike the base setter, this uses no minimap mark or refresh loop, and tips must already
		/// exist.
		/// </summary>
		public override bool visible 
			{ get { return _visible; }
			  set
				{
					_visible = value;
					
					tips.visible = value;
				}
			}
			
		/// <summary>
		/// Visibility alone decides; the minigame status is not checked.
		/// </summary>
		public override bool isVisible 
		{
			get
			{
				if (!visible) return false;
				
				return true;
			}
		}
		
		/// <summary>
		/// Left empty, so the base senders list is not created here.
		/// </summary>
		public override void Awake()
		{
		}
		
		public override void Init()
		{			
			base.Init();
		}

		public override void OnFixedUpdate()
		{
			if (!isVisible) return;
			
			if (tips != null) tips.OnFixedUpdate();
			
			Verification();
		}
		
		public override void Verification()
		{
			if (human == null) return;
			
			// Only the facing is tested here; being inside the trigger is what set human.
			if (!IsAngleVerified(human)) return;

			// minigame must be an ElectricityTransporter, since the result of the as cast is used
			// directly.
			ElectricityTransporter minigame = this.minigame as ElectricityTransporter;
			minigame.phase = ElectricityTransporter.Phase.LocatePlug;
			
			minigame.RemoveWalls();
			minigame.AddChargeTools();
			
			human.action = Human.Action.None;
			human.RemovePlug();
			
			World.Global.b2Camera.mode = Capture.B2Camera.Mode.Fixed;
			World.Global.b2Camera.Focus(new Vector3(-0.06f, 100.5f, -0.3f), new Vector3(330, 0, 0));
			
			world.RemoveHuman();
			
			// Hiding ends further checks because OnFixedUpdate returns early; the human field
			// itself is not cleared here.
			visible = false;
		}
		
		/// <summary>
		/// One-sided version of the base angle check using the human's yaw; bilateral is ignored.
		/// </summary>
		public virtual bool IsAngleVerified(Human human)
		{
			if (angularRange.isUnlimited) return true;
			
			float angularDifference1 = Mathf.DeltaAngle(rotation.y      , human.rotation.y);
			
			
			return (angularRange.Include(angularDifference1));
		}
		
		public override void OnUpdate()
		{
		}

		public void OnTriggerEnter(Collider other)
		{
			Human human = other.GetComponent<Human>();
			if (human == null) return;

			
			Debug.Log("OnTriggerEnter (" + name + ")");
			
			// Any Human that enters replaces the stored one, and any Human that exits clears it.
			this.human = human;
		}
		
		public void OnTriggerExit(Collider other)
		{
			Human human = other.GetComponent<Human>();
			if (human == null) return;
			
			Debug.Log("OnTriggerExit (" + name + ")");
		
			this.human = null;
		}
		
		/// <summary>
		/// Declared virtual without override, so it hides the base method and Receiver.Init still
		/// calls Receiver's version; both build the same child.
		/// </summary>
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
	}
}
