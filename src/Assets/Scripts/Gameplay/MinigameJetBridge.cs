/*
 * Runs the jet bridge boarding minigame as a timed wait. While waiting, each update looks up the
 * JetBridge behind the parked trigger point. A stabilize press marks that bridge stabilized and
 * connects, which starts boarding. Boarding lasts a random 10 to 12 seconds and refreshes a
 * progress popup every fixed step. At the end it resets the bridge, completes the task and removes
 * the popup.
 */
using static Airport2015.Gameplay.InputBase;
using UnityEngine;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Dynamic;

namespace Airport2015.Gameplay
{
	public class MinigameJetBridge : MinigameBackup
	{
		public enum Phase
		{
			None,
			Boarding,
			TaskFinished,
		}

		public JetBridge jetBridge;
		[SerializeField] private Phase _phase;
		public Phase phase
		{
			get { return _phase; }
			set { _phase = value; }
		}
		
		public float totalTime;
		public float nextFinish;
		public float percentage
		{
			get
			{
				// Gives the share of totalTime already elapsed. With totalTime 10 and 2.5 s left,
				// (1 - 0.25) * 100 = 75. The clamp holds the value at 100 once nextFinish has
				// passed.
				float p = (1f - (nextFinish-World.time)/totalTime) * 100f;
				p = Mathf.Clamp(p,0f,100f);
				return p;
			}
		}

		public override void Awake()
		{
			phase = Phase.None;
		}

		public override void Init()
		{
			base.Init();
		}
		
		public override void MinigameStart()
		{
			Debug.Log("Minigame JetBridge Start");
			phase = Phase.Boarding;
			totalTime = Random.Range(10f, 12f);
			nextFinish = World.time + totalTime;
			airplane.OpenDoor(Task.Type.JetBridge);
			world.uiManager.AddPopupBox(PopupBox.Type.None, "Jet Bridge", new GUIContent("Pessenger Boarding..."), null, gameObject, string.Empty);
		}
		
		private void FixedUpdate()
		{
			switch (phase) {
			case Phase.Boarding:
				Boarding();
				break;
			}
		}

		public void Boarding()
		{
			// The popup is found by this gameObject, which MinigameStart passed when adding it.
			// The "###.00" format prints 75 as 75.00 and 0.5 as .50.
			world.uiManager.FindPopupBox(gameObject).content.text = "Pessenger Boarding...\n("+percentage.ToString("###.00")+"%)";
			if (World.time >= nextFinish)
			{
				jetBridge.status = JetBridge.Status.None;
				phase = Phase.TaskFinished;
				operation.CompleteTask(Task.Type.JetBridge);
				world.uiManager.RemovePopupBoxes(gameObject);
			}
		}
		
		public override void Update()
		{
			base.Update();
		}
		
		public override void DisableUpdate()
		{
			if (!m_Trigger.enabled)
				return;
			
			m_Status = MinigameStatus.WAITING_CONNECT;
		}
		
		public override void WaitingConnectUpdate()
		{	
			// A disabled trigger returns the minigame to DISABLE, turns stabilize off on the car
			// and releases it.
			if (!m_Trigger.enabled)
			{
				SetEnableStabilize(m_MinigameCar, false);
				m_Status = MinigameStatus.DISABLE;
				m_MinigameCar = null;
				return;
			}
			
			if (m_Trigger.ParkCorrectTransform == null)
				return;
			
			TriggerPoint triggerPoint = m_Trigger.ParkCorrectTransform.GetComponent<TriggerPoint>();
			if (triggerPoint == null)
			{
				Debug.LogError("TriggerPoint is not existed!");
				return;
			}
			
			// jetBridge is reassigned on every waiting update, so it refers to the bridge at the
			// current park point when stabilize is pressed.
			jetBridge = triggerPoint.obj.GetComponent<JetBridge>();
			if (jetBridge == null)
			{
				Debug.LogError("JetBridge is not existed!");
				return;
			}
			
			if (InputManager.StabilizeClicked)
			{
				jetBridge.status = JetBridge.Status.Stabilized;
				Connected();
			}
		}
		
		public override void ConnectedUpdate()
		{
			if (IsMinigameFinished())
			{
				m_Status = MinigameStatus.WAITING_DISCONNECT;
			}
		}
		
		public override bool IsEnableTips()
		{
			if(mission == null || !mission.HasTask(Task.Type.JetBridge))
				return false;
			
			if(mission.IsTaskFinished(Task.Type.JetBridge))
				return false;
			
			return false;
		}
		
		protected override void Connected()
		{
			// Sets CONNECTED and starts boarding directly, without calling base.Connected.
			m_Status = MinigameStatus.CONNECTED;
			MinigameStart();
		}
		
		protected override void CheckMinigameEnable() {}
	}
}
