/*
 * Runs the refuelling minigame as a per-frame state machine. Update dispatches on phase, and each
 * phase handler moves phase forward when its goal is met: raising the platform, placing and
 * turning two pipes, a timed refuel, then lowering the platform. The platform is the car's "arrow"
 * animation, whose normalizedTime is written directly instead of being played. Entering
 * LocateFirstPipe builds a "RefuelTools" object holding a wing with lamps, two pipes and an
 * invisible drag surface; later steps find these by name through GameObject.Find, and RefuelFinish
 * destroys them. In the pipe phases, inputPhase and lastInputPosition track one press-and-drag
 * gesture, and lightIndex counts the lamps lit so far.
 */
using UnityEngine;
using System.Collections.Generic;

using Airport2015;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Capture;

namespace Airport2015.Gameplay
{
	/// <summary>
	/// Uses m_MinigameCar, inputPhase, lastInputPosition, GetInputPosition and the
	/// IsInputOnDown/IsInputOnUp edge checks, none of which are declared in this class.
	/// </summary>
	public class MinigameOil : MinigameBackup
	{		
		private Phase _phase;
		/// <summary>
		/// Setting phase also places the platform animation: RisePlatform rewinds "arrow" to 0 and
		/// RisePlatformInvert jumps it to 1, so each platform phase starts from the far end of its
		/// travel; other phases leave the animation as it is.
		/// </summary>
		public Phase phase 
		{
			get { return _phase; }
			set 
			{ 
				_phase = value;
				switch (phase)
				{
				case Phase.RisePlatform:
					m_MinigameCar.animation["arrow"].normalizedTime = 0f;
					break;
				case Phase.RisePlatformInvert:
					m_MinigameCar.animation["arrow"].normalizedTime = 1f;
					break;
				}
			}
		}
		
		private int pipeIndex;
		
		private Material redLampOff;
		private Material yellowLampOn;
		/// <summary>
		/// Lamp objects in the order of their child names "1", "2", and so on; lightIndex is the
		/// next one to light.
		/// </summary>
		private List<GameObject> lightObjs;
		
		private int lightIndex;
        private float refuelTime;
		private float refuelRate;
		private float nextLight;
		private float nextRefuel;
		/// <summary>
		/// Share of the refuel time elapsed, clamped to 0..100; e.g. with refuelTime 10 and 6
		/// seconds left before nextRefuel, (1 - 6/10) * 100 = 40.
		/// </summary>
		public float percentage { get { float temp = (1f - (nextRefuel - World.time) / refuelTime) * 100f; temp = Mathf.Clamp(temp, 0, 100); return temp; } }
		
		/// <summary>
		/// Time.time after which RefuelFinish proceeds, set two seconds after the last refuel lamp.
		/// </summary>
		public float nextFinish;
		
		public override void MainAwake()
		{
		}
		
		public override void MinigameStart()
		{
			Debug.Log("Minigame Oil Start");
			phase = Phase.RisePlatform;
			pipeIndex = -1;
			lightIndex = -1;
			
			// Speed 0 stops the clip from advancing by itself; the platform handlers move it by
			// writing normalizedTime every frame.
			m_MinigameCar.animation["arrow"].speed = 0;
		}
		
		public override void Update()
		{
			base.Update();
			
			switch (phase)
			{
			case Phase.RisePlatform:
				RisePlatform();
				break;
			case Phase.LocateFirstPipe:
			case Phase.LocateSecondPipe:
				LocatePipe();
				break;
			case Phase.RotateFirstPipe:
			case Phase.RotateSecondPipe:
				RotatePipe();
				break;
			case Phase.Refuel:
				Refuel();
				break;
			case Phase.RefuelFinish:
				RefuelFinish();
				break;
			case Phase.RisePlatformInvert:
				RisePlatformInvert();
				break;
			}
		}
		
		public void RisePlatform()
		{
			float vertical = InputBase.InputManager.MachineVertical2;
			float sign = (vertical == 0) ? 0 : Mathf.Sign(vertical);
			
			float normalizedTime = m_MinigameCar.animation["arrow"].normalizedTime;
			// The step uses fixedDeltaTime on every Update call, not the frame time; with full
			// input 1 and a fixedDeltaTime of 0.02, each call adds 0.005, so a full rise takes 200
			// calls. Negative input lowers the platform, down to 0.
			normalizedTime += 0.25f * vertical * Time.fixedDeltaTime;
			normalizedTime = Mathf.Clamp(normalizedTime, 0, 1);
			m_MinigameCar.animation["arrow"].normalizedTime = normalizedTime;
			m_MinigameCar.animation.Play("arrow");
			
			// Only a full rise ends the phase: the pipe step starts with no press in progress, and
			// the first lamp (index 0) comes next.
			if (normalizedTime >= 1)
			{
				Debug.Log("Phase (LocateFirstPipe)");
				phase = Phase.LocateFirstPipe;
				inputPhase = InputPhase.Up;
				
				pipeIndex = 0;
				lightIndex = 0;
				
				AddRefuelTools();
				
				// Fixes the camera at an offset of (0, 0.25, -0.35) from the tool root at (0, 100,
				// 0).
				World.Global.b2Camera.mode = B2Camera.Mode.Fixed;
				World.Global.b2Camera.Focus(new Vector3(0, 100.25f, -0.35f), new Vector3(-40, 0, 0), false);
			}
		}
		
		private void AddRefuelTools()
		{				
			// Every other tool object is parented here and looks this root up by name, so it must
			// exist before AddWing, AddPipes and AddRaycastCube. FindLights must follow AddWing
			// because it searches for "Wing".
			GameObject refuelToolsObj = new GameObject("RefuelTools");
			refuelToolsObj.transform.position = new Vector3(0, 100f, 0);
			refuelToolsObj.transform.eulerAngles = new Vector3(0, 0, 0);
			
			AddWing();
			AddPipes();
			AddRaycastCube();
			FindLights();
		}
		
		private void RemoveRefuelTools()
		{
			// Children are removed first because they are found through the root, which is
			// destroyed last.
			RemoveWing();
			RemovePipes();
			RemoveRaycastCube();
			
			GameObject refuelToolsObj = GameObject.Find("RefuelTools");
			Destroy(refuelToolsObj);
		}
		
		private void AddWing()
		{
			GameObject refuelToolsObj = GameObject.Find("RefuelTools");
			
			GameObject wingObj = (GameObject)Instantiate(ResourcesManager.GetPrefab(PrefabsType.OILPIPEWING));
			wingObj.name = "Wing";
			wingObj.transform.parent = refuelToolsObj.transform;
			wingObj.transform.localPosition = Vector3.zero;
			wingObj.transform.eulerAngles = new Vector3(0, 180, 0);
		}
		
		private void RemoveWing()
		{
			GameObject refuelToolsObj = GameObject.Find("RefuelTools");
			GameObject wingObj = refuelToolsObj.transform.Find("Wing").gameObject;
			Destroy(wingObj);
		}
		
		private void AddPipes()
		{
			GameObject refuelToolsObj = GameObject.Find("RefuelTools");
			
			// Pipe_0 starts at x -0.2 and Pipe_1 at x 0.2, both at y 0.3, each within the x range
			// and the 0.2 to 0.4 height band that RestrictPipePosition allows for its phase.
			for (int i = 0; i < 2; i++)
			{
				GameObject pipeObj = (GameObject)Instantiate(ResourcesManager.GetPrefab(PrefabsType.OILPIPE));
				pipeObj.name = "Pipe_" + i;
				pipeObj.transform.parent = refuelToolsObj.transform;
				switch(i)
				{
				case 0:
					pipeObj.transform.localPosition = new Vector3(-0.2f, 0.3f, 0);
					break;
				case 1:
					pipeObj.transform.localPosition = new Vector3(0.2f, 0.3f, 0);
					break;
				}
				pipeObj.transform.eulerAngles = new Vector3(0, 180, 0);
				
				// This collider is what LocatePipeOnUp and RotatePipeOnUp raycast against to
				// detect a press on the pipe.
				BoxCollider bc = pipeObj.AddComponent<BoxCollider>();
				bc.size = new Vector3(0.1f, 0.65f, 0.1f);
			}
		}
		
		private void RemovePipes()
		{
			GameObject refuelToolsObj = GameObject.Find("RefuelTools");
			
			for (int i = 0; i < 2; i++)
			{
				GameObject pipeObj = refuelToolsObj.transform.Find("Pipe_" + i).gameObject;
				Destroy(pipeObj);
			}
		}
		
		private void AddRaycastCube()
		{
			GameObject refuelToolsObj = GameObject.Find("RefuelTools");
			
			// The quad gets a fully transparent material, so it cannot be seen, but its collider
			// is the surface the drag rays hit in LocatePipeOnDrag and RotatePipeOnDrag.
			GameObject rayCubeObj = GameObject.CreatePrimitive(PrimitiveType.Quad);
			rayCubeObj.name = "RaycastCube";
			rayCubeObj.transform.parent = refuelToolsObj.transform;
			rayCubeObj.transform.localPosition = Vector3.zero;
			rayCubeObj.transform.localEulerAngles = new Vector3(-90, 0, 0);
			rayCubeObj.transform.localScale = new Vector3(2, 0, 2);
			
			rayCubeObj.renderer.material.shader = Shader.Find("Transparent/Diffuse");
			rayCubeObj.renderer.material.color = new Color(1, 1, 1, 0);
		}
		
		private void RemoveRaycastCube()
		{
			GameObject refuelToolsObj = GameObject.Find("RefuelTools");
			GameObject rayCubeObj = refuelToolsObj.transform.Find("RaycastCube").gameObject;
			Destroy(rayCubeObj);
		}
		
		private void FindLights()
		{
			GameObject wingObj = GameObject.Find("Wing");
			GameObject lightsObj = wingObj.transform.Find("Lights").gameObject;
			int length = lightsObj.transform.GetChildCount();
			redLampOff = ResourcesManager.GetLampMat(LampType.RED, false);
			yellowLampOn = ResourcesManager.GetLampMat(LampType.YELLOW, true);
			
			this.lightObjs = new List<GameObject>();
			
			// Lamps are found as children named "1" up to the child count and all start with the
			// red off material. Lamps are later lit up to index 6, so the wing's Lights object
			// needs at least seven children.
			for (int i = 0; i < length; i++)
			{
				string path = (i + 1).ToString();
				GameObject lightOneObj = lightsObj.transform.Find(path).gameObject;
				lightOneObj.renderer.material = redLampOff;
				
				this.lightObjs.Add(lightOneObj);
			}
		}
		
		/// <summary>
		/// Switches one lamp to the yellow on material and plays the lamp sound; index must lie
		/// within lightObjs.
		/// </summary>
		private void TurnLightOn(int index)
		{			
			lightObjs[index].renderer.material = yellowLampOn;
			world.audioManager.Play("05OIL_lighton", null, false, 128);
		}
		
		public void LocatePipe()
		{
			switch(inputPhase)
			{
			case InputPhase.Up:
				LocatePipeOnUp();
				break;
			case InputPhase.Down:
				LocatePipeOnDown();
				break;
			case InputPhase.Drag:
				LocatePipeOnDrag();
				break;
			}
		}
		
		/// <summary>
		/// Handles the idle state of a gesture for whichever pipe the current phase targets.
		/// </summary>
		public void LocatePipeOnUp()
		{
			Vector3 inputPosition = GetInputPosition(false);
			Ray ray = Camera.main.ScreenPointToRay(inputPosition);
			RaycastHit hit;
			GameObject pipeObj = null;
			
			switch (phase)
			{
			case Phase.LocateFirstPipe:
				pipeObj = GameObject.Find("Pipe_0");
				break;
			case Phase.LocateSecondPipe:	
				pipeObj = GameObject.Find("Pipe_1");
				break;	
			}
			
			// A press counts only on the frame it begins and only if its ray hits that pipe's
			// collider within 10 units; the press point becomes the baseline for measuring
			// movement.
			if (IsInputOnDown(0) && pipeObj.collider.Raycast(ray, out hit, 10))
			{				
				inputPhase = InputPhase.Down;
				lastInputPosition = GetInputPosition(true);
			}
		}
		
		/// <summary>
		/// Tells a drag from a still press. A move of at least 2 between consecutive frames, in
		/// GetInputPosition's units, switches to Drag. A release returns to Up and resets the
		/// baseline to NaN; it is checked second, so a frame that both moves and releases ends in
		/// Up.
		/// </summary>
		public void LocatePipeOnDown()
		{						
			Vector3 distance = GetInputPosition(false) - lastInputPosition;
			lastInputPosition = GetInputPosition(false);
			
			if (Vector3.Distance(Vector3.zero, distance) >= 2)
			{				
				inputPhase = InputPhase.Drag;
			}
			
			if (IsInputOnUp(0))
			{
				inputPhase = InputPhase.Up;
				lastInputPosition = new Vector3(float.NaN, float.NaN, float.NaN);
			}
		}
		
		public void LocatePipeOnDrag()
		{			
			Vector3 inputPosition = GetInputPosition(false);
			Ray ray = Camera.main.ScreenPointToRay(inputPosition);
			Ray oldRay = Camera.main.ScreenPointToRay(lastInputPosition);
			RaycastHit hit, oldHit;
			
			GameObject rayCubeObj = GameObject.Find("RaycastCube");
			GameObject pipeObj = null;
			
			switch (phase)
			{
			case Phase.LocateFirstPipe:
				pipeObj = GameObject.Find("Pipe_0");
				break;
			case Phase.LocateSecondPipe:
				pipeObj = GameObject.Find("Pipe_1");
				break;
			}
			
			// The previous and current pointer positions are both projected onto the drag surface,
			// so the pipe moves by the world distance covered across it rather than by screen
			// pixels.
			rayCubeObj.collider.Raycast(oldRay, out oldHit, 10);
			
			if (rayCubeObj.collider.Raycast(ray, out hit, 10))
			{
				Vector3 difference = hit.point - oldHit.point;
				Vector3 localPosition = pipeObj.transform.localPosition;
				// Slot state is taken from the position before this frame's move, so a pipe that
				// is already seated stays locked horizontally while it is pushed up.
				bool inSlot = IsPipeInSlot(pipeObj);
				
				localPosition.x += difference.x;
				localPosition.y += difference.y;
				
				localPosition = RestrictPipePosition(localPosition, inSlot);
				
				// Reaching height 0.5 is only possible from inside the slot window. The pipe is
				// then snapped to the slot at y 0.5 and the phase moves to rotation.
				if (localPosition.y >= 0.5f)
				{
					switch(phase)
					{
					case Phase.LocateFirstPipe:
						phase = Phase.RotateFirstPipe;
						localPosition.x = -0.125f;
						localPosition.y = 0.5f;
						inputPhase = InputPhase.Up;
						break;
					case Phase.LocateSecondPipe:
						phase = Phase.RotateSecondPipe;
						localPosition.x = 0.125f;
						localPosition.y = 0.5f;
						break;
					}
					TurnLightOn(lightIndex);
					lightIndex++;
					world.audioManager.Play("05OIL_crash", null, false, 128);
				}
				
				pipeObj.transform.localPosition = localPosition;
				
				// The baseline advances only when the current ray hits the surface, so motion
				// resumes from the last hit point.
				lastInputPosition = inputPosition;				
			}			
			if (IsInputOnUp(0))
			{
				inputPhase = InputPhase.Up;
				lastInputPosition = new Vector3(float.NaN, float.NaN, float.NaN);
			}
		}
		
		/// <summary>
		/// True only when the pipe's x is within 0.005 of the slot for the current phase (-0.12 or
		/// 0.12) and its height is strictly above 0.4.
		/// </summary>
		private bool IsPipeInSlot(GameObject pipeObj)
		{
			float min = float.NaN;
			float max = float.NaN;
			float slotPositionX = float.NaN;
			float maxHeight = 0.4f;
			
			switch(phase)
			{
			case Phase.LocateFirstPipe:
				slotPositionX = -0.12f;
				break;
			case Phase.LocateSecondPipe:
				slotPositionX = 0.12f;
				break;
			}
			
			min = slotPositionX - 0.005f;
			max = slotPositionX + 0.005f;
			
			if (pipeObj.transform.localPosition.x < min)
			{
				return false;
			}
			
			if (pipeObj.transform.localPosition.x > max)
			{
				return false;
			}
			
			if (pipeObj.transform.localPosition.y <= maxHeight)
			{
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Keeps a dragged pipe inside its zone. For the first pipe, the slot window is x -0.125 to
		/// -0.115, and the pipe may rise above 0.4 only inside it. E.g. a move to (-0.2, 0.5) is
		/// pulled back to y 0.4, while (-0.12, 0.52) keeps its height and completes the placement
		/// in LocatePipeOnDrag.
		/// </summary>
		private Vector3 RestrictPipePosition(Vector3 localPosition, bool inSlot)
		{
			float maxHeight = 0.4f;
			float minHeight = 0.2f;
			float minX = float.NaN;
			float maxX = float.NaN;
			float slotPositionX = float.NaN;
			float slotMinX = float.NaN;
			float slotMaxX = float.NaN;
			
			switch(phase)
			{
			case Phase.LocateFirstPipe:
				minX = -0.3f;
				maxX = 0f;
				slotPositionX = -0.12f;
				break;
			case Phase.LocateSecondPipe:
				minX = 0f;
				maxX = 0.3f;
				slotPositionX = 0.12f;
				break;
			}
			
			slotMinX = slotPositionX - 0.005f;
			slotMaxX = slotPositionX + 0.005f;
			
			// Once seated, the pipe's x is held to the slot window so it can only slide
			// vertically.
			if (inSlot)
			{
				if (localPosition.x < slotMinX)
				{
					localPosition.x = slotMinX;
				}
				else if (localPosition.x > slotMaxX)
				{
					localPosition.x = slotMaxX;
				}
			}
			
			if (localPosition.y > maxHeight)
			{
				if (localPosition.x < slotMinX || localPosition.x > slotMaxX)
				{					
					localPosition.y = maxHeight;
				}
			}
			
			// The lower limit of 0.2 applies everywhere, in the slot or not.
			if (localPosition.y < minHeight)
			{
				localPosition.y = minHeight;
			}
			
			// The outer x clamp comes last, keeping each pipe on its own side: -0.3 to 0 for the
			// first and 0 to 0.3 for the second.
			if (localPosition.x < minX)
			{
				localPosition.x = minX;
			}
			
			if (localPosition.x > maxX)
			{
				localPosition.x = maxX;
			}
			
			return localPosition;
		}
		
		public void RotatePipe()
		{
			switch (inputPhase)
			{
			case InputPhase.Up:
				RotatePipeOnUp();
				break;
			case InputPhase.Down:
				RotatePipeOnDown();
				break;
			case InputPhase.Drag:
				RotatePipeOnDrag();
				break;
			}
		}
		
		public void RotatePipeOnUp()
		{
			Vector3 inputPosition = GetInputPosition(false);
			Ray ray = Camera.main.ScreenPointToRay(inputPosition);;
			RaycastHit hit;
			
			GameObject pipeObj = null;
			
			switch (phase)
			{
			case Phase.RotateFirstPipe:
				pipeObj = GameObject.Find("Pipe_0");
				break;
			case Phase.RotateSecondPipe:
				pipeObj = GameObject.Find("Pipe_1");
				break;
			}

			// Same press test as LocatePipeOnUp, now against the pipe seated in its slot.
			if (IsInputOnDown(0) && pipeObj.collider.Raycast(ray, out hit, 10))
			{
				inputPhase = InputPhase.Down;
				lastInputPosition = GetInputPosition(true);			
			}
		}
		
		/// <summary>
		/// Same drag threshold and release handling as LocatePipeOnDown.
		/// </summary>
		public void RotatePipeOnDown()
		{
			Vector3 distance = GetInputPosition(false) - lastInputPosition;
			lastInputPosition = GetInputPosition(false);
			
			if (Vector3.Distance(Vector3.zero, distance) >= 2)
			{				
				inputPhase = InputPhase.Drag;
			}
			
			if (IsInputOnUp(0))
			{
				inputPhase = InputPhase.Up;
				lastInputPosition = new Vector3(float.NaN, float.NaN, float.NaN);
			}
		}
		
		public void RotatePipeOnDrag()
		{
			Vector3 inputPosition = GetInputPosition(false);
			Ray ray = Camera.main.ScreenPointToRay(inputPosition);
			RaycastHit hit;
			GameObject rayCubeObj = GameObject.Find("RaycastCube");
			GameObject pipeObj = null;
			
			switch (phase)
			{
			case Phase.RotateFirstPipe:
				pipeObj = GameObject.Find("Pipe_0");
				break;
			case Phase.RotateSecondPipe:
				pipeObj = GameObject.Find("Pipe_1");
				break;
			}
			
			// The surface hit only gates the update; the rotation itself comes from viewport
			// deltas.
			if (rayCubeObj.collider.Raycast(ray, out hit, 10))
			{
				Vector3 positionInViewport = Camera.main.ScreenToViewportPoint(inputPosition);
				Vector3 oldPositionInViewport = Camera.main.ScreenToViewportPoint(lastInputPosition);
				Vector3 difference = positionInViewport - oldPositionInViewport;
				Vector3 localRotation = pipeObj.transform.localEulerAngles;
				
				// The horizontal delta is a fraction of screen width and is negated, then scaled
				// by 135 degrees; dragging right by 0.1 of the screen turns the pipe by -13.5
				// degrees.
				difference.x = - difference.x;
				
				localRotation.y += difference.x * 135;
				
				// The sign passed on is the direction of this frame's turn, which decides which
				// bound RestrictPipeRotation applies.
				localRotation = RestrictPipeRotation(localRotation, Mathf.Sign(difference.x));				
			
				// Exact equality with 90 is reached through the clamp in RestrictPipeRotation on
				// the frame the turn would pass below 90; for example, 100 minus 13.5 gives 86.5,
				// which is clamped to 90.
				if (localRotation.y == 90)
				{
					switch (phase)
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
					world.audioManager.Play("05OIL_connect", null, false, 128);
				}
				
				pipeObj.transform.localEulerAngles = localRotation;
				
				lastInputPosition = inputPosition;	
			}
			if (IsInputOnUp(0))
			{
				inputPhase = InputPhase.Up;
				lastInputPosition = new Vector3(float.NaN, float.NaN, float.NaN);
			}	
		}
		
		/// <summary>
		/// Leaves any angle from 90 to 180 unchanged. Turning upward into the range past 180 (up to
		/// 270) snaps the angle to 180, and turning downward into the range from 0 to 90 snaps it
		/// to 90. Other out-of-range angles pass through unchanged.
		/// </summary>
		private Vector3 RestrictPipeRotation(Vector3 localRotation, float sign)
		{			
			if (localRotation.y <= 180 && localRotation.y >= 90)
			{
				return localRotation;
			}
			
			if (localRotation.y > 180 && localRotation.y < 270 && sign == 1)
			{
				localRotation.y = 180;
			}
			else if (localRotation.y > 0 && localRotation.y < 90 && sign == -1)
			{
				localRotation.y = 90;
			}
			
			return localRotation;
		}
		
		/// <summary>
		/// Sets a 10 second refuel with a lamp every 10/3 seconds, so the three lamps after the
		/// four pipe steps light at about 3.3, 6.7 and 10 seconds. Also starts the looping loading
		/// sound and a popup keyed to this game object.
		/// </summary>
		private void RefuelStart()
		{
			refuelTime = 10;
			refuelRate = refuelTime / 3;
			nextLight = World.time + refuelRate;
			nextRefuel = World.time + refuelTime;
			world.audioManager.Play("05OIL_loading", null, true, 128);
			world.uiManager.AddPopupBox(PopupBox.Type.None, "Refuel", new GUIContent("Refueling..."), null, base.gameObject, string.Empty);
		}
		
		private void Refuel()
		{
			// The popup text is refreshed every frame with the percentage, formatted to two
			// decimals.
			world.uiManager.FindPopupBox(base.gameObject).content.text = "Refueling...\n(" + percentage.ToString("###.00") + "%)";
			
			if (World.time < nextLight) { return; }
			nextLight = World.time + refuelRate;
			TurnLightOn(lightIndex);
			lightIndex++;
			
			// After the pipe steps, lightIndex is 4, so this fires after lamps 4, 5 and 6, ending
			// the refuel on the third tick.
			if (lightIndex > 6)
			{   
				phase = Phase.RefuelFinish;
				nextFinish = Time.time + 2f;
				world.audioManager.Stop("05OIL_loading", null);
			}
		}
		
		/// <summary>
		/// Waits out the two-second pause, then sets RisePlatformInvert, which moves the arrow
		/// animation to its end. It then clears the tools and popup and returns the camera to
		/// m_FixCam.
		/// </summary>
		private void RefuelFinish()
		{
			if(Time.time < nextFinish) {return;}
			Debug.Log("Phase (RisePlatformInvert)");
			phase = Phase.RisePlatformInvert;
			
			RemoveRefuelTools();
			
			world.uiManager.RemovePopupBoxes(base.gameObject);
			
			World.Global.b2Camera.mode = B2Camera.Mode.Fixed;
			World.Global.b2Camera.Focus(m_FixCam.gameObject, false, false);
		}

		public void RisePlatformInvert()
		{
			float normalizedTime = m_MinigameCar.animation["arrow"].normalizedTime;
			// Lowers the platform without player input, at the same 0.25 * fixedDeltaTime step per
			// call that RisePlatform uses.
			normalizedTime += -0.25f * Time.fixedDeltaTime;
			normalizedTime = Mathf.Clamp(normalizedTime, 0, 1);
			m_MinigameCar.animation["arrow"].normalizedTime = normalizedTime;
			m_MinigameCar.animation.Play("arrow");
			
			if (normalizedTime <= 0)
			{
				Debug.Log("Phase (TaskFinished)");
				// Phase is set before the CarDriver check, so if the driver is missing, the error
				// is logged once and Update no longer reaches this handler.
				phase = Phase.TaskFinished;
				operation.CompleteTask(Task.Type.Refuel);
				// Car switching is re-enabled and control returns to the refuel car, with
				// stabilizing turned off.
				world.m_SwitchCarEnable = true;
				world.ChangeControl(CarType.REFUEL);
				CarDriver cardriver = m_MinigameCar.GetComponent<CarDriver>();
				if (cardriver == null)
				{
					Debug.LogError("CarDriver is not existed!");
					return;
				}
				cardriver.DriverHaveControl();
				cardriver.m_EnableStabilize = false;
			}
		}

		public override void DisableUpdate()
		{
			// With the trigger disabled nothing changes; otherwise the minigame goes back to
			// waiting for a connection.
			if (!m_Trigger.enabled) { return; }
			m_Status = MinigameStatus.WAITING_CONNECT;
			return;
		}

		/// <summary>
		/// Tips show only while a driver exists, the mission has an unfinished Refuel task, and
		/// that driver's car is of the REFUEL type.
		/// </summary>
		public override bool IsEnableTips()
		{
			if (!World.CurrDriver)
			{
				return false;
			}
			if (this.mission == null || !this.mission.HasTask(Task.Type.Refuel))
			{
				return false;
			}
			if (this.mission.IsTaskFinished(Task.Type.Refuel))
			{
				return false;
			}
			else
			{
				CarType type = World.CurrDriver.m_CarBase.m_CarType;

				if (type == CarType.REFUEL)
				{
					return true;
				}
			}
			return false;
		}

		protected override void CheckMinigameEnable()
		{
			// The minigame stays open while the operation has a Refuel task and is closed
			// otherwise.
			if (this.operation.HasTask(Task.Type.Refuel))
			{ 
				return;
			}
			
			this.Close();
		}

		/// <summary>
		/// Values follow the order in which the phases run, from RisePlatform through TaskFinished;
		/// the pipe phases alternate locate and rotate.
		/// </summary>
		public enum Phase
		{
			None = 0,
			RisePlatform = 1,
			LocateFirstPipe = 2,
			RotateFirstPipe = 3,
			LocateSecondPipe = 4,
			RotateSecondPipe = 5,
			Refuel = 6,
			RefuelFinish = 7,
			RisePlatformInvert = 8,
			TaskFinished = 9,
		}
	}
}
