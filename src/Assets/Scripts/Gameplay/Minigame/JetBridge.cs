/*
 * Runs the jet bridge minigame. Once the bridge's receiver is reached, TaskBegin starts a
 * 10-second boarding timer at once and shows a popup whose dots and percentage follow that timer.
 * OnFixedConnected moves through the phases Boarding, then BoardingFinished. The finishing step
 * removes the popup, completes the operation task, disconnects the bridge, stops the ambience
 * sound and adds achievement progress by airplane type. While the airplane is still being
 * marshalled, the minigame cannot be made visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Airport2015.Data;
using Airport2015.Gameplay.UI.Dialog;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Data.XML;
using Manager = Airport2015.Data.XML.Manager;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay.Minigame
{
    public class JetBridge : Base
    {
        public enum Phase
        {
			None,
			TaskBegin,
			Boarding,
			BoardingFinished,
			TaskCompleted,
        }
        
        private Phase _phase;
		public Phase phase
		{
			get { return _phase; }
			set
			{
                Debug.Log("Phase["+value+"] ("+this.name+")");

				_phase = value;		

                // In the tutorial the phase is still stored, but no hint is shown.
                if (world.isTutorial) {
                    return;
                }

                if (Preferences.Global.hintEnabled)
                {
                    String key = Vehicle.Type.JetBridge.ToString()+"_"+_phase.ToString();
                    world.uiManager.AddDialogBox(Box.Alignment.Right, Manager.Global.ReadHint(key));
                }
			}
		}

		public override bool visible {
			get { return _visible; }
			set {
				// Any attempt to show the minigame while the airplane is marshalling is turned
				// into false, and a timed popup is shown instead.
				if(value && airplane!=null && airplane.isMarshalling) {
					Message message = new Message(Message.Emotion.Gentle, Manager.Global.localization["Popup_FollowmeFirst"], 5.0f, Message.EventType.Timer);
					world.uiManager.AddDialogBox(Box.Alignment.Center, new List<Message>{ message });
					value = false;
				}
				_visible = value;
			}
		}

        /// <summary>
        /// True only when visible and the world's current vehicle is a jet bridge.
        /// </summary>
        public override bool isVisible
        {
            get
            {
                if(!visible) {
                    return false;
                }
                
                if(world.vehicle == null) {
                    return false;
                }
                
                if(world.vehicle.type!=Vehicle.Type.JetBridge) {
                    return false;
                }
                
                return true;
            }
        }

		public float percentage
		{
			get
			{
				// The share of boardingTime already elapsed, as a percentage. Example: with 10 s
				// total and 4 s left, (1 - 4/10) × 100 = 60, clamped to 0 to 100.
				float _percentage = (1.0f - (nextBoarding - World.time) / boardingTime) * 100.0f;
				_percentage = Mathf.Clamp(_percentage, 0.0f, 100.0f);
				return _percentage;
			}
		}

		protected Dynamic.JetBridge jetBridge {
			get{return operation.gate.jetBridge;}
		}

		private float boardingTime;
		private float boardingRate;
		private float nextBoarding;
		public string boardingSound;
		public override void Awake()
		{
			base.Awake();
            
            _phase = Phase.None;
		}

		public override void Init()
		{
            base.Init();            
			AddReceiver(new Vector3(0.0f, 0.65f, 0.0f), Vector3.zero, new Vector3(1.8f, 1.8f, 2.8f), Vehicle.Type.JetBridge, new B2Range(-2.0f, 2.0f));
			
            AddFixedAnchor(new Vector3(6.2f, 2.7f, 7.2f), new Vector3(14.0f, 320.0f, 0.0f));
			AddAdjustAnchor(new Vector3( -0.04f, 0.52f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f));
            
			visible = false;
		}

		public override void OnDraw()
		{
           
		}
        
		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();

			if(!isVisible) {
				return;
			}

			if(world.mission.isTimesUp) {
				return;
			}

             InfoBoxFixedUpdate();
		}

		protected override void OnFixedConnected()
		{
			switch(phase)
			{
			case Phase.Boarding:
				OnBoarding();
				break;
			case Phase.BoardingFinished:
				OnBoardingFinish();
				break;
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			
			if(!isVisible) {
				return;
			}

			if(world.mission.isTimesUp) {
				return;
			}
            
		}
                
        public override void TaskBegin()
        {
			base.TaskBegin();

			// The TaskBegin phase lasts only until BoardingStart switches to Boarding, so both
			// hints are queued one after the other.
			phase = Phase.TaskBegin;
			Airplane airplane = body as Airplane;
            BoardingStart();
        }

        public void InfoBoxFixedUpdate()
        {
            Vector2 senderPosition   = new Vector2(jetBridge.sender.position.x, jetBridge.sender.position.z);
            Vector2 receiverPosition = new Vector2(receiver.position.x, receiver.position.z);
            // Horizontal gap from the bridge's sender to the receiver, shown multiplied by 100 and
            // rounded.
            float   dist             = Vector2.Distance(senderPosition, receiverPosition);

            world.uiManager.infoBoxes[0].infoBoxString = Manager.Global.localization["InfoBox_JetBridge_TargetDistance"] + "\n" + (dist * 100).ToString("0");
            
            // DeltaAngle gives the signed shortest difference in degrees. The arrow side follows
            // the sign of the bridge's tail yaw.
            float yawValue = Mathf.DeltaAngle(jetBridge.sender.transform.eulerAngles.y, receiver.transform.eulerAngles.y);
            if (jetBridge.tailYawValue < 0f){
                world.uiManager.infoBoxes[1].infoBoxString = Manager.Global.localization["InfoBox_JetBridge_TargetAngle"] + "\n" + "< " + Mathf.FloorToInt(yawValue) + "   ";           
            }
            else if(jetBridge.tailYawValue > 0f) {
                world.uiManager.infoBoxes[1].infoBoxString = Manager.Global.localization["InfoBox_JetBridge_TargetAngle"] + "\n" + "   " + Mathf.FloorToInt(yawValue) + " >";
            }
            else {
                world.uiManager.infoBoxes[1].infoBoxString = Manager.Global.localization["InfoBox_JetBridge_TargetAngle"] + "\n" + "   " + Mathf.FloorToInt(yawValue) + "   ";
            }
        }

		private void BoardingStart()
		{
			phase = Phase.Boarding;
			boardingTime = 10.0f;
			boardingRate = boardingTime/3.0f;
			nextBoarding = World.time + boardingTime;

			world.uiManager.AddPopupBox(PopupBox.Type.None, Manager.Global.localization["Popup_JetBridge_Boarding_Title"], new GUIContent(Resources.Load("GUI/PopupBusStop/loading_boarding") as Texture2D), null, gameObject, string.Empty);
						
			// The integer overload excludes its maximum, so r is 0, 1 or 2.
			int r = UnityEngine.Random.Range(0, 3);
			switch(r)
			{
			case 0: 
				boardingSound = "airport-indoors-ambience-A"; 
				break;
			case 1: 
				boardingSound = "airport-indoors-ambience-B"; 
				break;
			case 2: 
				boardingSound = "airport-indoors-ambience-C"; 
				break;
			default: 
				boardingSound = "airport-indoors-ambience-A"; 
				break;
			}
			
			world.audioManager.Play(boardingSound, jetBridge.tail.transform, false, 128);
		}

		private void OnBoarding()
		{
			// One dot per started 20 percent: 45 percent gives ceil(2.25) = 3 dots, 100 percent
			// gives 5.
			int split = Mathf.CeilToInt(percentage/20.0f);
			string dot = string.Empty;
			for(int i=0; i<(int)split; i++){
				dot += " . ";
			}
			dot += "\n" + percentage.ToString("0") + "%";
			world.uiManager.FindPopupBox(gameObject).content.text = dot;

			if(percentage < 100.0f) {
				return;
			}
			// Percentage reaches 100 only once World.time has passed nextBoarding, so the wait in
			// OnBoardingFinish normally passes on the next step.
			phase = Phase.BoardingFinished;
		}

        private void OnBoardingFinish()
        {
			if(World.time < nextBoarding) {
				return;
			}

            world.uiManager.RemovePopupBoxes(base.gameObject);
            phase = Phase.TaskCompleted;
            status = Status.Completed;
			// The operation task is completed before the bridge disconnects and the sound stops.
			operation.CompleteTask(Task.Type.JetBridge);
            
			jetBridge.Disconnect(receiver);
			visible = false;
			receiver.visible = false;
			            
			world.audioManager.Stop(boardingSound, jetBridge.tail.transform);

			Airplane airplane = body as Airplane;
			// Achievement progress is 605 for a 747, 2052 for an A380, and 0 for any other type.
			// The same value goes to all three bridge tiers.
			int value = 0;
			switch(airplane.type)
			{
			case Vehicle.Type.Jumbo747:
				value = 605;
				break;
			case Vehicle.Type.AirbusA380:
				value = 2052;
				break;
			}
			Preferences.Global.AddAchievementValues(Airport2015.Data.Achievement.Type.ACH_BRIDGE_BRONZE, value);
			Preferences.Global.AddAchievementValues(Airport2015.Data.Achievement.Type.ACH_BRIDGE_SILVER, value);
			Preferences.Global.AddAchievementValues(Airport2015.Data.Achievement.Type.ACH_BRIDGE_GOLD, value);
        }        

		public override  void Terminate()
		{

			base.Terminate();
		}
    }
}
