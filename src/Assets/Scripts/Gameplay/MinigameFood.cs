/*
 * Runs the catering minigame for a food truck as a phase machine that FixedUpdate steps. The
 * player raises the truck's platform, then extends it, by driving two clips' normalized time with
 * an input axis. Full extension spawns a cart and aims the camera at the machine's container. Each
 * cart is pushed forward until it passes a depth mark, then tweened along the transit points,
 * counted and replaced until a random target is met. The platform then retracts and lowers by
 * itself, the catering task is completed and control returns to the driver.
 */
using System.Collections.Generic;
using static Airport2015.Gameplay.InputBase;
using UnityEngine;
using Airport2015.Gameplay.Capture;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay
{
	public class MinigameFood: MinigameBackup
	{
		public enum Phase
		{
			None,
			RisePlatform,
			ExtendPlatform,
			DeliverCart,
			TransitCart,
			ExtendPlatformInvert,
			RisePlatformInvert,
			TaskFinished,
		}
		
		[SerializeField] private Phase _phase;
		public Phase phase
		{
			get { return _phase; }
			// Assigning a phase seeds the matching clip. Forward phases start their clip at 0 and
			// the invert phases start it at 1, so each phase scrubs the whole clip from its own
			// end. Other phases leave the clips untouched.
			set
			{
				_phase = value;
				switch(phase)
				{
				case Phase.RisePlatform: m_MinigameCar.animation["ws747"].normalizedTime = 0f;break;
				case Phase.RisePlatformInvert: m_MinigameCar.animation["ws747"].normalizedTime = 1f;break;
				case Phase.ExtendPlatform: m_MinigameCar.animation["space"].normalizedTime = 0f;break;
				case Phase.ExtendPlatformInvert: m_MinigameCar.animation["space"].normalizedTime = 1f;break;
				}
			}
		}
		
		/// <summary>
		/// Path followed by every delivered cart. Awake creates the list and AddTransitPoints fills
		/// it, so Awake must run before Init.
		/// </summary>
		public List<Transform> transitPoints;
		public int receivedQuantity;
		public int targetQuantity;
		
		public override void Awake()
		{
			phase = Phase.None;
			transitPoints = new List<Transform>();
		}
		
		public override void Init()
		{
			base.Init();
			
			AddTransitPoints(new Vector3(0f,2.3f,0f), new Vector3(0f,2.3f,1.5f), new Vector3(0f,2.3f,1.5f), new Vector3(-2,2.3f,1.5f));
		}
		
		/// <summary>
		/// Adds a TransitPoints child under this object, with one child per given local position.
		/// Each child's transform is appended to transitPoints, so a later call extends the path
		/// instead of replacing it.
		/// </summary>
		public void AddTransitPoints(params Vector3[] localPositions)
		{
			GameObject tp = new GameObject("TransitPoints");
			tp.transform.parent = transform;
			tp.transform.localPosition = Vector3.zero;
			tp.transform.localEulerAngles = Vector3.zero;
			tp.transform.localScale = Vector3.one;
			for(int i=0; i<localPositions.Length; ++i)
			{
				GameObject tpi = new GameObject("TransitPoint["+i+"]");
				tpi.transform.parent = tp.transform;
				tpi.transform.localPosition = localPositions[i];
				tpi.transform.localEulerAngles = Vector3.zero;
				tpi.transform.localScale = Vector3.one;
				transitPoints.Add(tpi.transform);
			}
		}
		
		public override void MinigameStart()
		{
			Debug.Log("Minigame Food Start");
			phase = Phase.RisePlatform;
			receivedQuantity = 0;
			// The integer Range excludes its upper bound, so 2, 3 or 4 carts are needed.
			targetQuantity = Random.Range(2,5);
			airplane.OpenDoor(Task.Type.Catering);
			// With speed 0 the clips do not advance on their own, so they move only through the
			// normalized time that the phase steps write.
			m_MinigameCar.animation["ws747"].speed = 0f;
			m_MinigameCar.animation["space"].speed = 0f;
		}
		
		private void FixedUpdate()
		{
			// None, TransitCart and TaskFinished do nothing here. TransitCart waits for the tween
			// callback.
			switch (phase) {
			case Phase.RisePlatform:
				RisePlatform();
				break;
			case Phase.ExtendPlatform:
				ExtendPlatform();
				break;
			case Phase.DeliverCart:
				DeliverCart();
				break;
			case Phase.ExtendPlatformInvert:
				ExtendPlatformInvert();
				break;
			case Phase.RisePlatformInvert:
				RisePlatformInvert();
				break;
			}
		}
		
		public override void Update()
		{
			base.Update();
		}
		
		public void RisePlatform()
		{
			float v = InputManager.MachineVertical2;
			float n = m_MinigameCar.animation["ws747"].normalizedTime;
			// At full input the platform moves 0.5 of its clip per second. With v = 1 and a 0.02 s
			// step, n gains 0.01 per step and reaches 1 after about 2 seconds. Negative input
			// lowers the platform, and the clamp holds it at 0.
			n += 0.5f * v * Time.fixedDeltaTime;
			n = Mathf.Clamp(n, 0f, 1f);
			m_MinigameCar.animation["ws747"].normalizedTime = n;
			m_MinigameCar.animation.Play("ws747");
			
			if (n >= 1.0f)
			{
				Debug.Log("Phase (ExtendPlatform)");
				phase = Phase.ExtendPlatform;
			}
		}
		
		public void ExtendPlatform()
		{
			float v = InputManager.MachineVertical2;
			float n = m_MinigameCar.animation["space"].normalizedTime;
			n += 0.5f * v * Time.fixedDeltaTime;
			n = Mathf.Clamp(n, 0f, 1f);
			m_MinigameCar.animation["space"].normalizedTime = n;
			m_MinigameCar.animation.Play("space");
			
			// If the car has no CarMachine_Food, the phase stays ExtendPlatform and this check
			// repeats every step.
			if (n >= 1f)
			{
				CarMachine_Food machine = m_MinigameCar.GetComponent<CarMachine_Food>();
				if (machine == null)
				{
					Debug.LogError("CarMachine_Food is not existed!");
					return;
				}
				
				Debug.Log("Phase (DeliverCart)");
				phase = Phase.DeliverCart;
				machine.AddCart();
				World.Global.b2Camera.mode	= B2Camera.Mode.Fixed;
				World.Global.b2Camera.yawRange		= new B2Range(float.NaN, float.NaN);
				World.Global.b2Camera.yaw			= 90f;
				World.Global.b2Camera.pitchRange		= new B2Range(10f, 80f);
				World.Global.b2Camera.pitch			= 30f;
				World.Global.b2Camera.distanceRange	= new B2Range(3f, 5f);
				World.Global.b2Camera.distance		= 4f;
				World.Global.b2Camera.Focus(machine.container.gameObject, true, true);
			}
		}
		
		public void DeliverCart()
		{
			CarMachine_Food machine = m_MinigameCar.GetComponent<CarMachine_Food>();
			if (machine == null)
			{
				Debug.LogError("CarMachine_Food is not existed!");
				return;
			}
			
			float v1 = InputManager.MachineVertical1;
			float h1 = InputManager.MachineHorizontal1;
			Vector3 dir = new Vector3(h1,0,v1);
			machine.cart.Move(dir);
			
			// Past 0.75 on local z the cart is handed to iTween. Switching to TransitCart first
			// stops FixedUpdate from feeding input while the 3-second linear tween runs.
			// OnTransitCartComplete on this object continues the flow.
			if (machine.cart.localPosition.z >= 0.75f)
			{
				phase = Phase.TransitCart;
				
				iTween.MoveTo(machine.cart.gameObject,iTween.Hash("path", transitPoints.ToArray(), "time", 3f, "oncomplete", "OnTransitCartComplete", "oncompletetarget", gameObject, "easetype", iTween.EaseType.linear));
			}
		}
		
		public void OnTransitCartComplete()
		{
			CarMachine_Food machine = m_MinigameCar.GetComponent<CarMachine_Food>();
			if (machine == null)
			{
				Debug.LogError("CarMachine_Food is not existed!");
				return;
			}
			
			// Example: with targetQuantity 3, the first two completions spawn a new cart and
			// return to DeliverCart, and the third starts the retraction.
			receivedQuantity++;
			machine.RemoveCart(machine.cart);
			if(receivedQuantity < targetQuantity)
			{
				phase = Phase.DeliverCart;
				machine.AddCart();
			}
			else
			{
				Debug.Log("Phase (ExtendPlatformInvert)");
				phase = Phase.ExtendPlatformInvert;
			}
		}
		
		public void ExtendPlatformInvert()
		{
			float n = m_MinigameCar.animation["space"].normalizedTime;
			// Retraction needs no input: starting from 1 at 0.5 per second, it reaches 0 in about
			// 2 seconds.
			n += -0.5f * Time.fixedDeltaTime;
			n = Mathf.Clamp(n, 0f, 1f);
			m_MinigameCar.animation["space"].normalizedTime = n;
			m_MinigameCar.animation.Play("space");
			
			if (n <= 0f)
			{
				CarMachine_Food machine = m_MinigameCar.GetComponent<CarMachine_Food>();
				if (machine == null)
				{
					Debug.LogError("CarMachine_Food is not existed!");
					return;
				}
				
				Debug.Log("Phase (RisePlatformInvert)");
				phase = Phase.RisePlatformInvert;
			}
		}
		
		public void RisePlatformInvert()
		{
			float n = m_MinigameCar.animation["ws747"].normalizedTime;
			n += -0.5f * Time.fixedDeltaTime;
			n = Mathf.Clamp(n, 0f, 1f);
			m_MinigameCar.animation["ws747"].normalizedTime = n;
			m_MinigameCar.animation.Play("ws747");
			
			if (n <= 0f)
			{	
				Debug.Log("Phase (TaskFinished)");
				phase = Phase.TaskFinished;
				// The task is completed before the CarDriver lookup, so it is recorded even when
				// that component is missing.
				operation.CompleteTask(Task.Type.Catering);
				
				CarDriver driver = m_MinigameCar.GetComponent<CarDriver>();
				if (driver == null)
				{
					Debug.LogError("CarDriver is not existed!");
					return;
				}
				
				world.ChangeControl(CarType.FOOD);
				driver.DriverHaveControl();
				driver.m_EnableStabilize = false;
			}
		}
		
		public override void DisableUpdate()
		{
			if (!m_Trigger.enabled)
				return;
			
			m_Status = MinigameStatus.WAITING_CONNECT;
		}
		
		public override bool IsEnableTips()
		{
			// Tips show only while a driver exists, the mission has an unfinished catering task
			// and that driver's car is a FOOD truck.
			if(!World.CurrDriver)
				return false;
			
			if(mission == null || !mission.HasTask(Task.Type.Catering))
				return false;
			
			if(mission.IsTaskFinished(Task.Type.Catering))
				return false;
			
			CarType type = World.CurrDriver.m_CarBase.m_CarType;
			
			if(type == CarType.FOOD)
				return true;
			
			return false;
		}
		
		protected override void Connected()
		{
			base.Connected();
			SkinToPos();
		}
		
		/// <summary>
		/// Tweens the car to m_SkinPos's world position and rotation over one second. m_SkinningPos
		/// stays true until the move's callback clears it; the rotation tween has no callback.
		/// </summary>
		public virtual void SkinToPos()
		{
			m_SkinningPos = true;
			Vector3 pos = m_SkinPos.position;
			Vector3 e = m_SkinPos.eulerAngles;
			iTween.MoveTo(m_MinigameCar.gameObject, iTween.Hash("position", pos, "time", 1, "oncomplete", "OnSkinPosComplete", "oncompletetarget", gameObject));
			iTween.RotateTo(m_MinigameCar.gameObject, iTween.Hash("rotation", e, "time", 1));
		}
		
		protected virtual void OnSkinPosComplete()
		{
			m_SkinningPos = false;
		}
		
		protected override void CheckMinigameEnable() {}
	}
}
