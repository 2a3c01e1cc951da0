/*
 * Draws a tab at the right screen edge for one operation, showing an arrival or departure icon,
 * the mission id, the remaining time and a location, and owning a task dropdown drawn inside its
 * group. Init sets geometry and content from the operation and creates the dropdown as a child
 * object. Each physics step, the tab sizes itself to the dropdown's last item, stacks below the
 * previous tab or the Option button, and runs its tween queue. A press inside the strip sets
 * status Down. A release sets it back Up, and if the release lands inside, it toggles the dropdown
 * and sends the callback. Eliminate slides the tab out and removes it from the manager two seconds
 * later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Airport2015.Data.XML;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay.UI
{
	public class OperationTab : Button
	{
		/// <summary>
		/// Localized Airport text, or Gate text followed by the gate id; set in AddInfo.
		/// </summary>
		public string location;
	
		// Images
		public Texture2D clock;
		public Texture2D expand;

		// Child
		public TaskDropdown taskDropdown;

		// Tween
		public List<string> tweens;
		/// <summary>
		/// Parallel to tweens: delays[i] is how long tweens[i] runs.
		/// </summary>
		public List<float> delays;
		/// <summary>
		/// Time at which the head tween ends and NextTween pops the queues.
		/// </summary>
		public float nextTween;

		// Button
		public GUIStyle labelStyle;

		// Taskitem
		public Operation operation;

		// GUI Rect
		public Rect tabRect;
		/// <summary>
		/// Layout boxes in tab-local units, relative to the group origin set in OnDraw.
		/// </summary>
		public Rect imageRect;
		public Rect textRect;
		public Rect infoRect;
		public Rect expandRect;

		public override Button.Status status 
		{
			get { return _status; } 
			set
			{ 
				// Assigning the same value does nothing, so the focus list changes only on real
				// transitions.
				if (value == _status) return;
				
				_status = value;
				
				switch(value)
				{
				case Status.Up:
					Debug.Log("Status.Up (" + name + ")");

					// While pressed, the tab is registered in the input focus list and it is
					// removed on release; the Contains checks keep at most one entry.
					if(world.b2Input.focuses.Contains(this))
						world.b2Input.focuses.Remove(this);
					break;
				case Status.Down:
					Debug.Log("Status.Down (" + name + ")");

					if(!world.b2Input.focuses.Contains(this))
						world.b2Input.focuses.Add(this);
					break;
				}
			}
		}

		public string tween 
		{
			get { 
				// An empty queue reports None, which no tween case matches, so Tweening only
				// checks the timer.
				if(tweens.Count == 0) return "None";
				return tweens[0];
			}
		}
		
		public float delay
		{
			get {
				// With no delay left, nextTween lands at float.MaxValue, so NextTween is not
				// reached again on an empty queue.
				if(delays.Count == 0) return float.MaxValue;
				return delays[0];
			}
		}

		public Manager manager
		{
			get { return world.uiManager;}
		}


		public override void Awake ()
		{
			base.Awake ();
			tweens = new List<string> ();
		}

		public override void Init ()
		{
			status = Button.Status.Up;
			
			// Captures both backgrounds before DrawTab starts overwriting style.normal.background
			// each frame.
			backgrounds = new Texture2D[] {style.normal.background, style.active.background};
			
			alpha = 1f;

			content = new GUIContent ();
			
			// One slide-in from off screen that lasts 1 s.
			tweens = new List<string> { "SlideIn" };
			delays = new List<float> { 1f };

			nextTween = Time.time + delay;
			
			base.Init ();

			AddGUIStyle ();
			AddTab ();
			AddTaskDropdown ();
			AddImage ();
			AddText ();
			AddInfo ();
			AddExpand ();

			visible = true;
		}

		public override void OnDraw ()
		{
			if(!isVisible) return;

			// Input is disabled while a popup is open, and active mirrors that state.
			GUI.enabled = !world.uiManager.hasPopup;
			active = GUI.enabled;
			
			// Calculate GUI rect
			Rect screenRect = new Rect (x + offset.x, y + offset.y, width, height);
			screenRect = MultipleScreens.Rescale(screenRect);
		
			if(isFontResize)
				style.fontSize = B2Font.Resize(screenRect, content, style);
			
			// The matrix is saved so that a rotation does not leak into later GUI calls; it is
			// restored at the end.
			Matrix4x4 matrix = GUI.matrix;
			
			if(rotation != 0.0f)
				GUIUtility.RotateAroundPivot(rotation, MultipleScreens.Rescale(center));
			
			Color c = GUI.backgroundColor;
			
			GUI.BeginGroup (screenRect);

			// The dropdown is drawn first inside the group, so the tab strip paints over its top.
			if(taskDropdown != null)
				taskDropdown.OnDraw();

			GUI.color = GUI.enabled ? new Color(1f, 1f, 1f, alpha) : new Color(0.5f,0.5f,0.5f,2f);

			DrawTab ();
			DrawImage ();

			// Text and info labels get a clear background; the color is restored before the expand
			// icon is drawn.
			GUI.backgroundColor = Color.clear;
			DrawText ();
			DrawInfo ();
			
			GUI.backgroundColor = c;

			DrawExpand ();

			GUI.EndGroup ();
			
			GUI.backgroundColor = c;

			GUI.matrix = matrix;
		}

		protected void DrawTab()
		{
			// Update
			if (tabRect.width * tabRect.height == 0)
				return;

			// Calculate GUI rect
			Rect screenRect = MultipleScreens.Rescale (tabRect);
			
			// Set background texture
			Texture2D backgroundTexture = GetBackground (status);
			
			if (backgroundTexture != null) {
				style.normal.background = backgroundTexture;
				GUI.Label (screenRect, string.Empty, style);
			}
		}

		protected void DrawImage()
		{
			// Update
			if (imageRect.width * imageRect.height == 0)
				return;

			if (content.image == null)
				return;
			// Calculate GUI rect
			Rect screenRect = MultipleScreens.Rescale (imageRect);

			GUI.DrawTexture (screenRect, content.image,ScaleMode.ScaleToFit);
		}

		protected void DrawText()
		{
			// Update
			if (textRect.width * textRect.height == 0)
				return;

			// Calculate GUI rect
			Rect screenRect = MultipleScreens.Rescale (textRect);
					
			labelStyle.fontSize = B2Font.Resize (screenRect, new GUIContent(content.text), labelStyle);
			
			GUI.Label (screenRect, content.text, labelStyle);

		}

		/// <summary>
		/// Two rows inside infoRect: the top 40% (from 5%) holds a clock icon in the left fifth and
		/// the time in the rest; the bottom 40% (from 55%) holds the location.
		/// </summary>
		protected void DrawInfo()
		{
			// Update
			if (infoRect.width * infoRect.height == 0)
				return;

			//Clock
			Rect screenRect = new Rect(infoRect.x, infoRect.y + infoRect.height* 0.05f, infoRect.width*0.2f, infoRect.height*0.4f);
			screenRect = MultipleScreens.Rescale (screenRect);
			GUI.DrawTexture (screenRect, clock,ScaleMode.ScaleToFit);

			//Time
			screenRect = new Rect(infoRect.x + infoRect.width * 0.2f, infoRect.y + infoRect.height* 0.05f, 
			                      infoRect.width*0.8f, infoRect.height*0.4f);
			screenRect = MultipleScreens.Rescale (screenRect);
			// Time comes from the world's current mission, not from operation.mission.
			string time = ToMMSS(world.mission.remainingTime);
			labelStyle.fontSize = B2Font.Resize (screenRect, new GUIContent(time), labelStyle);
			GUI.Label (screenRect, time, labelStyle);

			//Airport or Gate Number
			screenRect = new Rect(infoRect.x, infoRect.y + infoRect.height* 0.55f, infoRect.width, infoRect.height*0.4f);
			screenRect = MultipleScreens.Rescale (screenRect);
			labelStyle.fontSize = B2Font.Resize (screenRect, new GUIContent(location), labelStyle);
			GUI.Label (screenRect, location, labelStyle);

		}
		
		protected void DrawExpand()
		{
			// Update
			if (expandRect.width * expandRect.height == 0)
				return;
			
			// Calculate GUI rect
			Rect screenRect = MultipleScreens.Rescale (expandRect);

			GUI.DrawTexture (screenRect, expand);

		}

		public override void OnFixedUpdate ()
		{
			if(!isVisible) return;

			if(taskDropdown != null)
				taskDropdown.OnFixedUpdate();

			// The height is computed before stacking because the next tab places itself at this
			// tab's bottom.
			CalculateHeight ();
			//Top
			int index = manager.operationTabs.IndexOf(this)-1;
			// Index −1 means this is the first tab, placed 10 units below the Option button; every
			// other tab sits at the previous tab's bottom.
			y = index == -1 ? manager.buttons["Option"].bottom + 10 : manager.operationTabs [index].bottom;

			// Tweening
			Tweening ();

			base.OnFixedUpdate ();
		}

		/// <summary>
		/// Height runs from this tab's top to the last task item's bottom, e.g. top 100 and last
		/// bottom 460 gives 360; it needs at least one task item because index Count−1 is read.
		/// </summary>
		protected void CalculateHeight()
		{
			//Bottom
			int index = taskDropdown.taskItems.Count-1; 
			height = taskDropdown.taskItems[index].bottom - top;
		}

		/// <summary>
		/// SlideIn eases toward x = screen width − width (flush right) and SlideOut toward x =
		/// screen width (just off screen), keeping the stacked y.
		/// </summary>
		protected virtual void Tweening ()
		{
			switch (tween) {
			case "SlideIn":
				Fly (new Vector2 (MultipleScreens.width - width, y));
				break;
			case "SlideOut":
				Fly (new Vector2 (MultipleScreens.width, y));
				break;
			}

			if (Time.time < nextTween)
				return;
			NextTween ();
		} 
		
		public void Fly (Vector2 target)
		{
			// Moves 5·dt of the remaining gap, e.g. 10% per step at dt 0.02; the easing never
			// quite arrives, so NextTween snaps to the target.
			Vector2 delta = target - position;
			this.position += delta * 5f * Time.fixedDeltaTime;
		}

		public override void OnUpdate ()
		{
			if(!isVisible) return;

			base.OnUpdate ();
			
			if(taskDropdown != null)
				taskDropdown.OnUpdate();
		}

		protected override void OnUp ()
		{
			// The hit box is only the 60-unit strip at the tab's current left and top, so clicks
			// on the dropdown area do not count.
			Rect screenRect = Rect.MinMaxRect(left, top, 
			                                  left + tabRect.width, top + tabRect.height);
			screenRect = MultipleScreens.Rescale(screenRect);
			
			// (−1, −1) lies outside any on-screen rect, so a frame without a press never hits.
			Vector2 mousePos = new Vector2(-1.0f, -1.0f);
			
			switch(world.platform)
			{
			case Platform.PC:
				if(world.b2Input.GetMouseButtonDown(0))
				{
					mousePos = world.b2Input.mousePosition;
					// Input y counts up from the bottom while GUI y counts down from the top, so
					// it is flipped.
					mousePos.y = Screen.height - mousePos.y;
				}
				break;
			case Platform.Mobile:
				// Mobile keeps the finger id so that OnDown follows the same touch to its end.
				if(world.b2Input.GetTouchBegan(out fingerId))
				{
					Touch touch = world.b2Input.FindTouch(fingerId);
					mousePos = touch.position;
					mousePos.y = Screen.height - mousePos.y;
				}
				break;
			}
			
			if(screenRect.Contains(mousePos))
			{
				status = Status.Down;
				world.tutorialManager.Complete(Tutorial.Step.Type.UI_OperationTab);
			}
		}

		protected override void OnDown ()
		{
			bool isMouseUpEvent = false;
            Rect screenRect = Rect.MinMaxRect( left, top, 
			                                  left + tabRect.width, top + tabRect.height);
			screenRect = MultipleScreens.Rescale(screenRect);

			Vector2 mousePos = new Vector2 (-1.0f, -1.0f);

			switch (world.platform) {
			case Platform.PC:
				if (world.b2Input.GetMouseButtonUp (0)) {
					mousePos = world.b2Input.mousePosition;
					mousePos.y = Screen.height - mousePos.y;
					isMouseUpEvent = true;
				}
				break;
			case Platform.Mobile:
				if (world.b2Input.GetTouchEnded (fingerId)) {
					Touch touch = world.b2Input.FindTouch (fingerId);
					mousePos = touch.position;
					mousePos.y = Screen.height - mousePos.y;
					isMouseUpEvent = true;
				}
				break;
			}

			// Status returns to Up on any release, inside or not; only a release inside toggles
			// the dropdown and fires the callback.
			if (isMouseUpEvent) {
				status = Status.Up;
					if (screenRect.Contains (mousePos)) {
					world.audioManager.Play("open_tasklist");
					taskDropdown.status = taskDropdown.status == TaskDropdown.Status.Open ? TaskDropdown.Status.Closed : TaskDropdown.Status.Open;
									
					if (isCallback) {
						Debug.Log ("SendMessage (" + name + ") -> " + callback + " (parameter: " + label + ") (" + callbackObj.name + ")");
						callbackObj.SendMessage (callback, label);
					}							
					world.audioManager.Play ("ui_click");
				}
			}
		}

		public void AddGUIStyle()
		{
			labelStyle = new GUIStyle ();
			labelStyle.alignment = TextAnchor.MiddleCenter;
			// Red bold text with the officina font, used for the id, time and location labels.
			labelStyle.normal.textColor = new Color (1f, 0f, 0f, 1f);
			labelStyle.font = (Font)Resources.Load("Font/Font_officina");
			labelStyle.fontSize = 32;
			labelStyle.fontStyle = FontStyle.Bold;
		}

		public void AddTaskDropdown()
		{
			// The dropdown lives on a child object named with its hash; world and parent links are
			// set before its Init runs.
			GameObject go = new GameObject ();
			go.name = "TaskDropdown (" + go.GetHashCode () + ")";
			go.transform.parent = transform;
			taskDropdown = go.AddComponent<TaskDropdown> ();
			taskDropdown.world = world;
			taskDropdown.parent = this;
			taskDropdown.operationTab = this;
			taskDropdown.position = new Vector2 (0f, 0f);
			// Same width as the tab, zero height at first, pinned by its top-right corner.
			taskDropdown.size = new Vector2 (width, 0f);
			taskDropdown.pivot = SpriteAlignment.TopRight;
			taskDropdown.Init ();
		}

		public void AddTab()
		{
			tabRect = new Rect (0f, 0f, width, 60f);
		}

		public void AddImage()
		{
			imageRect = new Rect (width * 0.05f, 0f, width * 0.1f, 60f);

			// Terminal operations show an arrival or departure icon by gate purpose; airport
			// operations have no image, so DrawImage skips them.
			switch (operation.location) {
			case Operation.Location.Airport:
				content.image = null;
				break;
			case Operation.Location.Terminal:
				content.image = operation.gate.purpose == Gate.Purpose.Arrival
					? Resources.Load<Texture2D>("UI/TaskList/arrival") 
					: Resources.Load<Texture2D>("UI/TaskList/departure");
				break;
			}
		}

		public void AddText()
		{
			textRect = new Rect (width * 0.2f, 0f, width * 0.4f, 60f);
			content.text = operation.mission.id.ToString ();
		}

		public void AddInfo()
		{
			clock = Resources.Load ("UI/TaskList/clock") as Texture2D;
			//Location: Gate or Airport
			location = operation.gate == null 
				? Data.XML.Manager.Global.localization["OperationTab_Location_Airport"] 
					: Data.XML.Manager.Global.localization["OperationTab_Location_Gate"] + operation.gate.id;
			infoRect = new Rect (width * 0.65f, 0f, width * 0.3f, 60f);
		}

		public void AddExpand()
		{
			expandRect = new Rect (0f, 0f, 44f, 60f);
			// The expand icon is 44 units wide and flush with the right edge.
			expandRect.x = width - 44;

			expand = Resources.Load("UI/TaskList/expand") as Texture2D;
		}

		/// <summary>
		/// Formats seconds as two-digit minutes and seconds, e.g. 125.7 gives 2 minutes and
		/// floor(5.7) = 5 seconds, so 02:05.
		/// </summary>
		private string ToMMSS(float timer){
			int minutes = Mathf.FloorToInt(timer / 60);
			int seconds = Mathf.FloorToInt(timer % 60);
			
			string mm = minutes.ToString ("00");
			string ss = seconds.ToString ("00");
			
			return mm+":"+ss;
		}

		/// <summary>
		/// Snaps to the active tween's target, then pops both queues and schedules the next switch
		/// from the new head's delay.
		/// </summary>
		protected virtual void NextTween ()
		{
			switch (tween) {
			case "SlideIn":
				position = new Vector2 (MultipleScreens.width - width, y);
				break;
			case "SlideOut":
				position = new Vector2 (MultipleScreens.width, y);
				break;
			}


			tweens.RemoveAt (0);
			delays.RemoveAt (0);
			nextTween = Time.time + delay;
			
			Debug.Log ("ApplyTween (" + tween + ")");
		}

		/// <summary>
		/// Replaces any running queue with a single 1 s slide-out.
		/// </summary>
		public void SlideOut ()
		{
			tweens = new List<string> { "SlideOut" };
			delays = new List<float>{1f};
			nextTween = Time.time + delay;
		}

		public override void Eliminate()
		{
			base.Eliminate ();
			// Idle matches no case, so the tab holds still for 1 s and then slides out for 1 s;
			// the 2 s wait below lines up with the end of that queue.
			tweens = new List<string> { "Idle", "SlideOut" };
			delays = new List<float>{ 1f, 1f };
			nextTween = Time.time + delay;

			StartCoroutine ("WaitAndSuicide", 2f);
		}

		IEnumerator WaitAndSuicide(float waitTime) {
			yield return new WaitForSeconds(waitTime);
			// The manager removes the tab by its operation once the slide-out has had time to
			// finish.
			manager.RemoveOperationTab(operation);
		}
	}
}
