/*
 * Runs the aircraft refuelling minigame as a chain of phases driven from two callbacks.
 * OnFixedConnected steps the timed phases: raising the platform, the refuel countdown, the
 * completion pause and lowering. It also refreshes the two info boxes. OnConnected routes pointer
 * input for dragging each oil pipe into its slot and then turning it. TaskBegin must run first,
 * since it sets the first phase and resets the lamp counter. Raising the platform builds a
 * temporary RefuelTools hierarchy (wing, two pipes, an invisible raycast plane, lamps) that later
 * phases find by object name; it is destroyed after refuelling or by Terminate.
 */
using UnityEngine;
using System.Collections.Generic;
using static Airport2015.Data.Preferences;
using Airport2015.Data.XML;
using Manager = Airport2015.Data.XML.Manager;
using Airport2015.Data;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.UI.Dialog;
using Type = Airport2015.Data.Achievement.Type;
namespace Airport2015.Gameplay.Minigame
{
	public class Refuel : Base
	{
		// Type
		public enum Phase
	    {
	        /// <summary>
	        /// Phases are entered in declaration order; values after LocateFirstPipe are numbered
	        /// implicitly from 3 on, and each name also forms part of the hint key built in the
	        /// phase setter.
	        /// </summary>
	        None			= 0,
			RisePlatform	= 1,
	        LocateFirstPipe	= 2,	// 1st oil pipe to fit the slot
			RotateFirstPipe,
	        LocateSecondPipe,	// 2nd oil pipe to fit the slot
			RotateSecondPipe,
			Refuel,				// Refuel minigame start when 2nd oil pipe fits the slot
			
			RefuelComplete,		// Refueling Complete
			RisePlatformInvert,
			TaskCompleted
		}
		
		/// <summary>
		/// Backing field; Awake writes it directly, so the initial None phase logs nothing and
		/// shows no hint.
		/// </summary>
		private Refuel.Phase	_phase;
		
		private int			pipeIndex;
		private Material	redLampOff, yellowLampOn;
		/// <summary>
		/// Lamp objects in the order of their child names "1", "2", ...; TurnLightOn indexes into
		/// this list and lights indices 0 to 6, so it needs at least seven entries.
		/// </summary>
		private List<GameObject>	lightObjs;
		/// <summary>
		/// Index of the next lamp to light: 0 once the platform is up, 4 after both pipes are
		/// placed and turned, and 7 when refuelling ends.
		/// </summary>
		private int			lightIndex;
		/// <summary>
		/// Refuel duration in seconds (10) and the lamp interval, a third of it (about 3.33 s),
		/// both set by RefuelStart.
		/// </summary>
		private float		refuelTime, refuelRate;
		/// <summary>
		/// World.time at which OnRefuel lights the next lamp.
		/// </summary>
		private float		nextLight;
		/// <summary>
		/// World.time at which refuelling reaches 100%; percentage counts toward it.
		/// </summary>
		private float		nextRefuel;
		/// <summary>
		/// Measured with Time.time, unlike the World.time refuel timers, and set two seconds after
		/// the last lamp lights.
		/// </summary>
		public float		nextComplete;
        /// <summary>
        /// Whether the dragged pipe was last pushed above the 0.4 height limit; assigned through
        /// the isNozzleCollision setter.
        /// </summary>
        private bool		_isNozzleCollision;
		
		// Properties
		public Refuel.Phase phase
		{
			get
			{
				return _phase;
			}
			
			set
			{
                Debug.Log("Phase[" + value + "] (" + name + ")");
				_phase = value;
				
                // The hint key is "Refuel_" plus the name of the phase just assigned, e.g.
                // "Refuel_LocateFirstPipe".
                if(Global.hintEnabled == true)
		        {
                    string		whichHint = Vehicle.Type.Refuel.ToString() + "_" + _phase.ToString();
                    world.uiManager.AddDialogBox(Box.Alignment.Right, Manager.Global.ReadHint(whichHint));
	            }
			}
		}
		
		public override bool visible
		{
		    get
		    {
		        return _visible;
		    }
		    set
		    {
				// While the airplane is still marshalling, a request to show the minigame is
				// turned into false and the Popup_FollowmeFirst text is shown on a five-second
				// timer.
				if(value == true && airplane != null)
		        if(airplane.isMarshalling == true)
		        {
		            Message				message = new Message(Message.Emotion.Gentle, Manager.Global.localization["Popup_FollowmeFirst"], 5, Message.EventType.Timer);
		            world.uiManager.AddDialogBox(Box.Alignment.Right, new List<Message>{ message });
		            value = false;
		        }
		        _visible = value;
		    }
		}
		
		public override bool isVisible
		{
			// True only when visible is set and the current vehicle is of type
			// Vehicle.Type.Refuel.
			get
		    {
		        // Condition: Visible
		        if(visible == false)
		            return false;
				
				// Condition: Vehicle
				if(world.vehicle == null)
					return false;
				
				if(world.vehicle.type != Vehicle.Type.Refuel)
					return false;
				
		        return true;
		    }
		}
		
		public float percentage
		{
			get
			{
				// Share of refuelTime elapsed: with refuelTime 10 and nextRefuel 6 s away, (1 -
				// 6/10) * 100 = 40; once nextRefuel has passed the clamp holds it at 100.
				float		percent	= (1 - (nextRefuel - World.time) / refuelTime) * 100;
				percent = Mathf.Clamp(percent, 0, 100);
				return percent;
			}
		}
		
		protected Airport2015.Gameplay.Dynamic.Refuel refuel
		{
			get
			{
				// Uses as, so the result is null when the connected sender's body is not the
				// dynamic Refuel type.
				return receiver.sender.body as Airport2015.Gameplay.Dynamic.Refuel;
			}
		}
		
		private bool isNozzleCollision
		{
			get
			{
				return _isNozzleCollision;
			}
			set
			{
				_isNozzleCollision = value;
				// The crash sound plays at the pipe being moved, only for a change to true during
				// a locate phase; RestrictPipePosition assigns this only when the state changes,
				// so pushing against the limit plays it once.
				switch(phase)
				{
                case Phase.LocateFirstPipe:
					if(_isNozzleCollision == true)
                        world.audioManager.Play("crash_03", GameObject.Find("Pipe_0").transform, false, 128);
					break;
				case Phase.LocateSecondPipe:
					if(_isNozzleCollision == true)
                        world.audioManager.Play("crash_03", GameObject.Find("Pipe_1").transform, false, 128);
					break;
				}
				
			}
		}
		
		// MonoBehaviour's functions
		public override void Awake()
		{
		    base.Awake();
			
			_phase = Phase.None;
		}
		
		public override void Init()
		{
		    base.Init();
		    
		    // Setting sender and receiver
		    AddReceiver(new Vector3(0, 0.5f, -0.05f), Vector3.zero, new Vector3(1, 1, 2.4f) * 1.5f, Vehicle.Type.Refuel, new B2Range(-10, 10));
			
			// Setting fixed anchor & adjust anchor
			AddFixedAnchor(new Vector3(6.2f, 2.7f, -7.2f), new Vector3(14, 320, 0));
			AddAdjustAnchor(new Vector3(0, 0 ,0), new Vector3(0, 0, 0));
			
			// Computing base's properties
			visible = false;
		}
		
		// Functions
		public override void OnDraw()
		{
		}
		
		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();
		}
		
		protected override void OnFixedConnected()
		{
			// RisePlatform and the phases after the pipes are key- or time-driven and are stepped
			// here; the pipe phases take pointer input and are dispatched from OnConnected.
			switch(phase)
			{
			case Refuel.Phase. RisePlatform:
				OnRisePlatform();
				break;
			case Phase.Refuel:
				OnRefuel();
				break;
			case Refuel.Phase.RefuelComplete:
				OnRefuelComplete();
				break;
			case Refuel.Phase.RisePlatformInvert:
				OnRisePlatformInvert();
				break;
			}
			
			
			// Runs on every call regardless of phase, keeping both info boxes current.
			InfoBoxFixedUpdate();
		}
		
		public void OnRisePlatform()
		{
			// Net of the Up and Down key values; at 0.5 normalized animation time per second,
			// holding Up from the bottom reaches the top in two seconds.
			float		direction	= world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];
			float		dirSign		= direction == 0 ? 0 : Mathf.Sign(direction);
			float		progress	= refuel.animation["arrow"].normalizedTime;
			progress += 0.5f * direction * Time.fixedDeltaTime;
			progress = Mathf.Clamp(progress, 0, 1);
			// The animation speed is zero from TaskBegin, so setting normalizedTime and playing
			// only poses the platform at that point.
			refuel.animation["arrow"].normalizedTime = progress;
			refuel.animation.Play("arrow");
			
			// At the top, pipe placement starts; lightIndex becomes 0 here, after TaskBegin's -1,
			// so placing the first pipe lights lamp 0.
			if(progress >= 1)
			{
				phase = Refuel.Phase.LocateFirstPipe;
				inputPhase = InputPhase.Up;
				pipeIndex = 0;
				lightIndex = 0;
				// Builds the wing, pipes, raycast plane and lamps that every later pipe phase
				// finds by name.
				AddRefuelTools();
				
				// Focus
				World.Global.b2Camera.mode = Capture.B2Camera.Mode.Fixed;
				// Aims the camera at the tools, which sit at height 100.
				World.Global.b2Camera.Focus(new Vector3(0, 100.25f, -0.35f), new Vector3(-40, 0, 0), false);
                world.uiManager.controlPanel.Hide(new string[]{ "AnalogController[1]" });
			}
		}
		
		private void RefuelStart()
		{
			// Ten seconds split into three lamp intervals: lamps light at about 3.33, 6.67 and 10
			// s, so the last one coincides with nextRefuel and 100%.
			refuelTime = 10;
			refuelRate = refuelTime / 3;
			nextLight = World.time + refuelRate;
			nextRefuel = World.time + refuelTime;
            world.audioManager.Play("engine-A", null, true, 128);
		}
		
		private void OnRefuel()
		{
			// lightIndex enters this phase at 4, so lamps 4, 5 and 6 light here and the increment
			// to 7 ends the phase.
			if(World.time < nextLight)
				return;
			
			nextLight = World.time + refuelRate;
			TurnLightOn(lightIndex);
			lightIndex++;
			if(lightIndex > 6)
			{
				phase = Phase.RefuelComplete;
				// Two-second pause before the platform lowers; the engine loop started in
				// RefuelStart stops now.
				nextComplete = Time.time + 2;
                world.audioManager.Stop("engine-A", null);
			}
		}
		
		private void OnRefuelComplete()
		{
			if(Time.time < nextComplete)
				return;
			
			// Also waits while the mission's time is up, so the platform stays raised and no
			// achievement values are added.
			if(world.mission.isTimesUp == true)
				return;
			
			phase = Phase.RisePlatformInvert;
			// Tools are destroyed here, so Terminate skips removing them for the lowering and
			// completed phases.
			RemoveRefuelTools();
			world.uiManager.RemovePopupBoxes(this.gameObject);
			
			// Focus
			World.Global.b2Camera.mode = Capture.B2Camera.Mode.Fixed;
		    World.Global.b2Camera.Focus(fixedAnchor.gameObject, false, false);
			
			// Litres credited per airplane type; any other type adds 0 to the three refuel
			// achievements.
			int			litres	= 0;
			switch(airplane.type)
			{
			case Vehicle.Type.AirbusA380:
			case Vehicle.Type.AirbusA380F:
				litres = 323546;
				break;
			case Vehicle.Type.Jumbo747:
				litres = 243120;
				break;
			}
		    
		    Global.AddAchievementValues(Type.ACH_REFUEL_BRONZE, litres);
		    Global.AddAchievementValues(Type.ACH_REFUEL_SILVER, litres);
		    Global.AddAchievementValues(Type.ACH_REFUEL_GOLD, litres);
		}
		
		private void OnRisePlatformInvert()
		{
			float		progress	= refuel.animation["arrow"].normalizedTime;
			// Lowers at the same 0.5 per second with no key input, so a fully raised platform
			// takes two seconds to come down.
			progress += -0.5f * Time.fixedDeltaTime;
			progress = Mathf.Clamp(progress, 0, 1);
			refuel.animation["arrow"].normalizedTime = progress;
			refuel.animation.Play("arrow");
			
			// At the bottom the task is reported complete, the refuel body disconnects from the
			// receiver, and both the minigame and its receiver are hidden.
			if(progress <= 0)
			{
				phase = Refuel.Phase.TaskCompleted;
				status = Status.Completed;
				operation.CompleteTask(Task.Type.Refuel);
				refuel.Disconnect(receiver);
				visible = false;
				receiver.visible = false;
			}
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
		}
		
		protected override void OnConnected()
		{
			// Pipe phases are dispatched here, each split into Up, Down and Drag pointer states.
			switch(phase)
			{
			case Phase.LocateFirstPipe:
			case Phase.LocateSecondPipe:
				OnLocatePipe();
				break;
			case Phase.RotateFirstPipe:
			case Phase.RotateSecondPipe:
				OnRotatePipe();
				break;
			}
			
		}
		
		private void OnLocatePipe()
		{
			// Up waits for a press on the current pipe, Down waits for a move of at least 2 units
			// or a release, and Drag moves the pipe until release.
			switch(inputPhase)
			{
			case InputPhase.Up:
				OnUpLocatePipe();
				break;
			case InputPhase.Down:
				OnDownLocatePipe();
				break;
			case InputPhase.Drag:
				OnDragLocatePipe();
				break;
			}
		}
		
		private void OnUpLocatePipe()
		{
			// Mouse position
			Vector3		mousePosition	= GetInputPosition(false);
			Ray			targetRay		= Camera.main.ScreenPointToRay(mousePosition);
			RaycastHit	hit;
			GameObject	pipeObj			= null;
			
			switch(phase)
			{
			case Phase.LocateFirstPipe:
				pipeObj = GameObject.Find("Pipe_0");
				break;
			case Phase.LocateSecondPipe:
				pipeObj = GameObject.Find("Pipe_1");
				break;
			}
			
			// A press only counts when the pointer ray hits the current pipe's collider within 10
			// units.
			if(IsInputOnDown(0) == true)
			if(pipeObj.collider.Raycast(targetRay, out hit, 10))
			{
				inputPhase				= InputPhase.Down;
				lastInputPosition	= GetInputPosition(true);
			}
		}
		
		private void OnDownLocatePipe()
		{
			Vector3		mousePosition	= GetInputPosition(false);
			Vector3		delta			= mousePosition - lastInputPosition;
			lastInputPosition			= GetInputPosition(false);
			// Movement of at least 2 input-position units since the last frame turns the press
			// into a drag; smaller jitter keeps it a press.
			if(Vector3.Distance(Vector3.zero, delta) >= 2)
			{
				inputPhase = InputPhase.Drag;
			}
			
			if(IsInputOnUp(0) == true)
			{
				inputPhase				= InputPhase.Up;
				// NaN marks that no press is in progress.
				lastInputPosition	= new Vector3(float.NaN, float.NaN, float.NaN);
			}
		}
		
		private void OnDragLocatePipe()
		{
			Vector3		mousePosition	= GetInputPosition(false);
			Ray			targetRay		= Camera.main.ScreenPointToRay(mousePosition);
			Ray			lastRay			= Camera.main.ScreenPointToRay(lastInputPosition);
			RaycastHit	hit, hit2;
			GameObject	raycastCube		= GameObject.Find("RaycastCube");
			GameObject	pipeObj			= null;
			switch(phase)
			{
			case Phase.LocateFirstPipe:
				pipeObj = GameObject.Find("Pipe_0");
				break;
			case Phase.LocateSecondPipe:
				pipeObj = GameObject.Find("Pipe_1");
				break;
			}
			
			// The previous and current pointer rays are both cast onto the invisible RaycastCube
			// plane, and the difference of the two hit points moves the pipe in x and y, so it
			// follows the pointer in world units.
			raycastCube.collider.Raycast(lastRay, out hit2, 10);
			if(raycastCube.collider.Raycast(targetRay, out hit, 10))
			{
				Vector3		delta		= hit.point - hit2.point;
				Vector3		localPos	= pipeObj.transform.localPosition;
				// Measured before the move, so a pipe already in its slot stays locked to the
				// slot's x band for this step.
				bool		isInSlot	= IsPipeInSlot(pipeObj);
				
				localPos.x += delta.x;
				localPos.y += delta.y;
				localPos = RestrictPipePosition(localPos, isInSlot);
				
			    // Next Phase
				if(localPos.y >= 0.5f)
				{
					// Height 0.5 is only reachable inside the slot; the pipe then snaps to its
					// final x (-0.125 or 0.125) and y 0.5, and the next lamp lights.
					switch(phase)
					{
					case Phase.LocateFirstPipe:
						phase = Phase.RotateFirstPipe;
						localPos.x = -0.125f;
						localPos.y = 0.5f;
						inputPhase = InputPhase.Up;
						break;
					case Phase.LocateSecondPipe:
						phase = Phase.RotateSecondPipe;
						localPos.x = 0.125f;
						localPos.y = 0.5f;
						break;
					}
					TurnLightOn(lightIndex);
					lightIndex++;
				}
				
				pipeObj.transform.localPosition = localPos;
				// Updated only when the plane was hit, so after a miss the next delta is measured
				// from the last position on the plane.
				lastInputPosition = mousePosition;
			}
			if(IsInputOnUp(0) == true)
			{
				inputPhase				= InputPhase.Up;
				lastInputPosition	= new Vector3(float.NaN, float.NaN, float.NaN);
			}
		}
		
		/// <summary>
		/// In the slot means x within 0.005 of the slot centre (-0.12 for the first pipe, 0.12 for
		/// the second) and y above 0.4; e.g. x -0.118 with y 0.45 is in, with y 0.4 it is not.
		/// </summary>
		private bool IsPipeInSlot(GameObject pipeObj)
		{
			float	minValue	= float.NaN;
			float	maxValue	= float.NaN;
			float	centerValue	= float.NaN;
			float	minYValue	= 0.4f;
			
			switch(phase)
			{
			case Phase.LocateFirstPipe:
				centerValue	= -0.12f;
				break;
			case Phase.LocateSecondPipe:
				centerValue	= 0.12f;
				break;
			}
			
			minValue	= centerValue - 0.005f;
			maxValue	= centerValue + 0.005f;
			
			if(pipeObj.transform.localPosition.x < minValue)
				return false;
			if(pipeObj.transform.localPosition.x > maxValue)
				return false;
			if(pipeObj.transform.localPosition.y <= minYValue)
				return false;
			
			return true;
		}
		
		/// <summary>
		/// Clamps a dragged position: x stays in its half (-0.3 to 0 for the first pipe, 0 to 0.3
		/// for the second), y stays at or above 0.2, and y may pass 0.4 only within 0.005 of the
		/// slot centre; for the first pipe (-0.2, 0.45) becomes (-0.2, 0.4), while (-0.118, 0.45)
		/// is kept.
		/// </summary>
		private Vector3 RestrictPipePosition(Vector3 localPosition, bool inSlot)
		{
			float		minYValue	= 0.4f;
			// Used as the lowest allowed y.
			float		maxYValue	= 0.2f;
			
			float		minXValue	= float.NaN;
			float		maxXValue	= float.NaN;
			
			// Slot
			float		slotMinValue	= float.NaN;
			float		slotMaxValue	= float.NaN;
			float		slotValue		= float.NaN;
			
			switch(phase)
			{
			case Phase.LocateFirstPipe:
				minXValue	= -0.3f;
				maxXValue	= 0f;
				
				// Slot
				slotValue	= -0.12f;
				break;
			case Phase.LocateSecondPipe:
				minXValue	= 0f;
				maxXValue	= 0.3f;
				
				// Slot
				slotValue	= 0.12f;
				break;
			}
			
			slotMinValue	= slotValue - 0.005f;
			slotMaxValue	= slotValue + 0.005f;
			
			
			// Limit
			if(inSlot == true)
			{
				if(localPosition.x < slotMinValue)
					localPosition.x = slotMinValue;
				else if(localPosition.x > slotMaxValue)
					localPosition.x = slotMaxValue;
			}
			
            // Collision
            if(localPosition.y > minYValue)
            {
                // Tested on the unclamped y, so an upward push outside the slot still registers
                // before the next step pulls it back to 0.4.
                if(isNozzleCollision == false)
                {
                    isNozzleCollision = true;
                }
            }
            else
            {
                if(isNozzleCollision == true)
                {
                    isNozzleCollision = false;
                }
			}
			// Runs before the x range clamp, which only applies the wider half-range limits.
			if(localPosition.y > minYValue)
			if(localPosition.x < slotMinValue || localPosition.x > slotMaxValue)
				localPosition.y = minYValue;
				
			if(localPosition.y < maxYValue)
				localPosition.y = maxYValue;			
			if(localPosition.x < minXValue)
				localPosition.x = minXValue;
			if(localPosition.x > maxXValue)
				localPosition.x = maxXValue;
			
			return localPosition;
		}
		
		/// <summary>
		/// Same Up, Down and Drag pointer states as pipe placement, but a drag turns the pipe
		/// instead of moving it.
		/// </summary>
		private void OnRotatePipe()
		{
			switch(inputPhase)
			{
			case InputPhase.Up:
				OnUpRotatePipe();
				break;
			case InputPhase.Down:
				OnDownRotatePipe();
				break;
			case InputPhase.Drag:
				OnDragRotatePipe();
				break;
			}
		}
		
		private void OnUpRotatePipe()
		{
			// Mouse position
			Vector3		mousePosition	= GetInputPosition(false);
			Ray			targetRay		= Camera.main.ScreenPointToRay(mousePosition);
			RaycastHit	hit;
			GameObject	pipeObj			= null;
			
			switch(phase)
			{
			case Phase.RotateFirstPipe:
				pipeObj = GameObject.Find("Pipe_0");
				break;
			case Phase.RotateSecondPipe:
				pipeObj = GameObject.Find("Pipe_1");
				break;
			}
			
			if(IsInputOnDown(0) == true)
			if(pipeObj.collider.Raycast(targetRay, out hit, 10))
			{
				inputPhase				= InputPhase.Down;
				lastInputPosition	= GetInputPosition(true);
			}
		}
		
		private void OnDownRotatePipe()
		{
			Vector3		mousePosition	= GetInputPosition(false);
			Vector3		delta			= mousePosition - lastInputPosition;
			lastInputPosition			= GetInputPosition(false);
			if(Vector3.Distance(Vector3.zero, delta) >= 2)
			{
				inputPhase = InputPhase.Drag;
			}
			
			if(IsInputOnUp(0) == true)
			{
				inputPhase				= InputPhase.Up;
				lastInputPosition	= new Vector3(float.NaN, float.NaN, float.NaN);
			}
		}
		
		private void OnDragRotatePipe()
		{
			Vector3		mousePosition	= GetInputPosition(false);
			Ray			targetRay		= Camera.main.ScreenPointToRay(mousePosition);
			RaycastHit	hit;
			GameObject	raycastCube		= GameObject.Find("RaycastCube");
			GameObject	pipeObj			= null;
			switch(phase)
			{
			case Phase.RotateFirstPipe:
				pipeObj = GameObject.Find("Pipe_0");
				break;
			case Phase.RotateSecondPipe:
				pipeObj = GameObject.Find("Pipe_1");
				break;
			}
			
			if(raycastCube.collider.Raycast(targetRay, out hit, 10))
			{
				// Horizontal viewport change, negated and scaled by 300 degrees: moving the
				// pointer 10% of the screen width left adds 30 degrees to y, moving it right
				// subtracts.
				Vector3		newDelta	= Camera.main.ScreenToViewportPoint(mousePosition);
				Vector3		lastDelta	= Camera.main.ScreenToViewportPoint(lastInputPosition);
				Vector3		delta		= newDelta - lastDelta;
				Vector3		localRot	= pipeObj.transform.localEulerAngles;

				delta.x = -delta.x;
				localRot.y += delta.x * 300;
				// The sign is that of the negated delta, so rightward drags (sign -1) stop at
				// exactly 90 and leftward drags at 180.
				localRot = RestrictPipeRotation(localRot, Mathf.Sign(delta.x));
				
				// Next phase
				if(localRot.y == 90)
				{
					// Exactly 90 results from RestrictPipeRotation's clamp; the first pipe leads
					// on to placing the second, and the second starts refuelling.
					switch(phase)
					{
					case Phase.RotateFirstPipe:
						phase = Phase.LocateSecondPipe;
						inputPhase = InputPhase.Up;
						break;
					case Phase.RotateSecondPipe:
						phase = Phase.Refuel;
						RefuelStart();
						break;
					}
					TurnLightOn(lightIndex);
					lightIndex++;
				}
				
				pipeObj.transform.localEulerAngles = localRot;
				lastInputPosition = mousePosition;
			}
			if(IsInputOnUp(0) == true)
			{
				inputPhase				= InputPhase.Up;
				lastInputPosition	= new Vector3(float.NaN, float.NaN, float.NaN);
			}
		}
		
		/// <summary>
		/// Leaves angles from 90 to 180 unchanged; a leftward drag landing above 180 and below 270
		/// is set back to 180, and a rightward drag landing above 0 and below 90 becomes 90, e.g.
		/// 100 minus 15 gives 85, which becomes 90.
		/// </summary>
		private Vector3 RestrictPipeRotation(Vector3 localRotation, float sign)
		{
			if(localRotation.y <= 180 && localRotation.y >= 90)
				return localRotation;
			
			if(localRotation.y > 180 && localRotation.y < 270 && sign == 1)
				localRotation.y = 180;
			else if(localRotation.y > 0 && localRotation.y < 90 && sign == -1)
				localRotation.y = 90;
			
			return localRotation;
		}
		
		/// <summary>
		/// Starts at RisePlatform with lightIndex -1 until the platform is up; speed 0 keeps the
		/// arrow animation from advancing, so only normalizedTime sets the platform height.
		/// </summary>
		public override void TaskBegin()
		{
			base.TaskBegin();
			
			phase					= Phase.RisePlatform;
			pipeIndex				= -1;
			lightIndex				= -1;
			refuel.animation["arrow"].speed	= 0;
		}
		
		public void InfoBoxFixedUpdate()
		{
			if(phase == Phase.None)
			{
				world.uiManager.infoBoxes[0].infoBoxString = string.Empty;
				world.uiManager.infoBoxes[1].infoBoxString = string.Empty;
			}
			
			
			// Info Box
			float height = 0;
			switch(phase)
			{
			case Phase.TaskCompleted:
				world.uiManager.infoBoxes[0].infoBoxString = Manager.Global.localization["InfoBox_Refuel_PlatformHeight"] + "\n0.0";
				break;
			default:
				// The platform height display runs from 2.0 at the bottom to 5.0 at the top;
				// halfway (0.5) shows 3.5.
				height = 2 + refuel.animation["arrow"].normalizedTime * 3;
				world.uiManager.infoBoxes[0].infoBoxString = Manager.Global.localization["InfoBox_Refuel_PlatformHeight"] + "\n" + height.ToString("0.0");
				break;
			}
			
			switch(phase)
			{
			case Phase.Refuel:
				// Capacity rounds up, so 40.2% shows as 41%.
				world.uiManager.infoBoxes[1].infoBoxString = Manager.Global.localization["InfoBox_Refuel_Capacity"] + "\n" + Mathf.CeilToInt(percentage) + "%";
				break;
			case Phase.RefuelComplete:
				world.uiManager.infoBoxes[1].infoBoxString = Manager.Global.localization["InfoBox_Refuel_Capacity"] + "\n100%";
				break;
			default:
				world.uiManager.infoBoxes[1].infoBoxString = Manager.Global.localization["InfoBox_Refuel_Capacity"] + "\n0%";
				break;
			}
			
		}
		
		private void AddRefuelTools()
		{
			// Container at (0, 100, 0); the add and remove helpers locate it and its children
			// through GameObject.Find, and SetupLights needs the wing from AddWing.
			GameObject	refuelTools	= new GameObject("RefuelTools");
			refuelTools.transform.position = new Vector3(0, 100, 0);
			refuelTools.transform.eulerAngles = new Vector3(0, 0, 0);
			
			AddWing();
			AddPipes();
			AddRaycastCube();
			SetupLights();
		}
		
		private void RemoveRefuelTools()
		{
			RemoveWing();
			RemovePipes();
			RemoveRaycastCube();
			
			GameObject	refuelTools	= GameObject.Find("RefuelTools");
			GameObject.Destroy(refuelTools);
		}
		
		private void AddWing()
		{
			GameObject	refuelTools	= GameObject.Find("RefuelTools");
			
			Object		objWing		= Resources.Load(world.directory + "OilPipe_Wings");
			GameObject	wingObj		= (GameObject)GameObject.Instantiate(objWing);
			wingObj.name			= "Wing";
			wingObj.transform.parent	= refuelTools.transform;
			wingObj.transform.localPosition	= Vector3.zero;
			wingObj.transform.eulerAngles		= new Vector3(0, 180, 0);
		}
		
		private void RemoveWing()
		{
			GameObject	refuelTools	= GameObject.Find("RefuelTools");
			GameObject	wingObj		= refuelTools.transform.Find("Wing").gameObject;
			GameObject.Destroy(wingObj);
		}
		
		private void AddPipes()
		{
			GameObject	refuelTools	= GameObject.Find("RefuelTools");
			
			// Pipe_0 starts at x -0.2 and Pipe_1 at 0.2, both at y 0.3 inside the free 0.2–0.4
			// band; each gets a box collider so the press raycast can hit it.
			for(int i = 0; i < 2; i++)
			{
				Object			objPipe		= Resources.Load(world.directory + "OilPipe");
				GameObject		pipeObj		= (GameObject)GameObject.Instantiate(objPipe);
				pipeObj.name				= "Pipe_" + i;
				pipeObj.transform.parent	= refuelTools.transform;
				switch(i)
				{
				case 0:
					pipeObj.transform.localPosition	= new Vector3(-0.2f, 0.3f, 0);
					break;
				case 1:
					pipeObj.transform.localPosition	= new Vector3(0.2f, 0.3f, 0);
					break;
				}
				pipeObj.transform.eulerAngles		= new Vector3(0, 180, 0);
				
				BoxCollider		pipeCol		= pipeObj.AddComponent<BoxCollider>();
				pipeCol.size				= new Vector3(0.1f, 0.65f, 0.1f);
			}
		}
		
		private void RemovePipes()
		{
			GameObject	refuelTools	= GameObject.Find("RefuelTools");
			for(int i = 0; i < 2; i++)
			{
				GameObject	pipeObj		= refuelTools.transform.Find("Pipe_" + i).gameObject;
				GameObject.Destroy(pipeObj);
			}
		}
		
		private void AddRaycastCube()
		{
			GameObject	refuelTools				= GameObject.Find("RefuelTools");
			GameObject	cubeObj					= GameObject.CreatePrimitive(PrimitiveType.Cube);
			cubeObj.name						= "RaycastCube";
			cubeObj.transform.parent			= refuelTools.transform;
			cubeObj.transform.localPosition		= Vector3.zero;
			cubeObj.transform.localEulerAngles	= new Vector3(-90, 0, 0);
			// Zero y thickness turned -90 about x gives a flat 2 by 2 plane in the tools' x-y
			// plane, where the pipes slide; alpha 0 keeps it invisible.
			cubeObj.transform.localScale		= new Vector3(2, 0, 2);
			cubeObj.renderer.material.shader	= Shader.Find("Transparent/Diffuse");
			cubeObj.renderer.material.color		= new Color(1, 1, 1, 0);
		}
		
		private void RemoveRaycastCube()
		{
			GameObject	refuelTools	= GameObject.Find("RefuelTools");
			GameObject	cubeObj		= refuelTools.transform.Find("RaycastCube").gameObject;
			GameObject.Destroy(cubeObj);
		}
		
		private void SetupLights()
		{
			GameObject	wingObj				= GameObject.Find("Wing");
			GameObject	lightsObj			= wingObj.transform.Find("Lights").gameObject;
			int			nLights				= lightsObj.transform.GetChildCount();
			
			redLampOff	= ResourcesManager.GetLampMat(LampType.RED, false);
			yellowLampOn	= ResourcesManager.GetLampMat(LampType.YELLOW, true);
			
			lightObjs		= new List<GameObject>();
			
			for(int i = 0; i < nLights; i++)
			{
				string		childName	= (i + 1).ToString();
				GameObject	childObj	= lightsObj.transform.Find(childName).gameObject;
				childObj.renderer.material = Resources.Load("Materials/Lamp/lamp_material") as Material;
				// Every lamp starts dim red (0.25); TurnLightOn brightens it to 0.75.
				childObj.renderer.material.SetColor("_Color", new Color(0.25f, 0, 0, 1));
				
				lightObjs.Add(childObj);
			}
		}
		
		private void TurnLightOn(int index)
		{
			// Also plays the lamp sound; an index outside lightObjs throws from the List indexer.
			lightObjs[index].renderer.material.SetColor("_Color", new Color(0.75f, 0, 0, 1));
            world.audioManager.Play("fuel-lighton", null, false, 128);
		}
		
		public override void Terminate()
		{
			// Only these phases have the tools in place: RisePlatform has not built them and the
			// later phases have already removed them.
			switch(phase)
			{
			case Phase.LocateFirstPipe:
			case Phase.RotateFirstPipe:
			case Phase.LocateSecondPipe:
			case Phase.RotateSecondPipe:
			case Phase.Refuel:
			case Phase.RefuelComplete:
				world.uiManager.machineMenu.visible = true;
				world.audioManager.Stop("engine-A", null);
				RemoveRefuelTools();
				break;
			}
			
			
			base.Terminate();
		}
		
	}
}
