/*
 * Implements an immediate-mode GUI button that moves between Up and Down on mouse or touch input,
 * draws itself with Unity's GUI calls, and plays a queue of fade tweens. Awake resets the fields,
 * and Init must run after style and size are assigned. After that, the owner calls OnUpdate for
 * input, OnFixedUpdate for tweens and the per-state hooks, and OnDraw to render. Pressing adds the
 * button to world.b2Input.focuses and releasing removes it; a release inside the rect sends
 * callback to callbackObj with label as its argument. Subclasses extend it through OnUp, OnDown,
 * OnFixedUp, OnFixedDown and Tweening.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Airport2015.Gameplay.UI
{
	public class Button : B2Base2D
	{
		/// <summary>
		/// None is the state before Init and the value lastStatus takes when the button is hidden;
		/// Up and Down double as indexes into backgrounds.
		/// </summary>
		public enum Status
		{
			None = -1,
			Up = 0,
			Down
		}

		public string label;

		protected Status _status;
		
		/// <summary>
		/// Status as it stood at the start of the latest OnUpdate, compared with status by Clicked
		/// and Released.
		/// </summary>
		private Status lastStatus;

		/// <summary>
		/// Setting the same value returns early. Down registers the button in the input focus list
		/// and Up removes it, with Contains checks so the list never holds it twice. Setting None
		/// leaves the list untouched.
		/// </summary>
		public virtual Status status
		{
			get { return _status; }
			set
			{
				if(value == _status) return;
				
				_status = value;

				switch(value)
				{
				case Status.Up:
					Debug.Log("Status.Up (" + name + ")");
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

	    public Texture2D[] backgrounds;

	    public Vector3 lastScreenPoint;

	    public GUIContent content;
	    public bool dropShadow;
		public bool isFontResize = true;
		/// <summary>
		/// True only when both a target object and a non-empty method name are set; OnDown sends no
		/// message otherwise.
		/// </summary>
		public bool isCallback 
		{ 
			get 
			{ 
				return ((callbackObj != null) && (callback != string.Empty)); 
			} 
		}
		public GameObject callbackObj;
		public string callback;

		/// <summary>
		/// tweens and delays are parallel queues read from the front: the first entry is the
		/// running tween, and an empty list reads as "None" or float.MaxValue.
		/// </summary>
		public List<string> tweens;
		public List<float> delays;
		public string tween { get { return ((tweens.Count == 0) ? "None" : tweens[0]); } }
		public float delay { get { return ((delays.Count == 0) ? float.MaxValue : delays[0]); } }

		/// <summary>
		/// Time.time at which the front tween ends; Init sets it to float.MaxValue so nothing
		/// advances until a real time is given.
		/// </summary>
		public float nextTween;

		/// <summary>
		/// Walks from the requested state's index down toward 0 and returns the first non-null
		/// texture, so Down falls back to the Up texture when no active texture exists; e.g.
		/// backgrounds {bgUp, null} with Down checks i=1 (null), then i=0, and returns bgUp.
		/// </summary>
		public Texture2D GetBackground(Status _status)
		{
			if (status == Status.None) return null;
			
			int i = (int)_status;
			while (i >= 0) {
				if (backgrounds[i] != null) break;
				i--;
			}
			return (i == -1) ? null : backgrounds[i];
		}

		public GUIStyle style;
		public GUIStyle blankStyle;

		/// <summary>
		/// Hiding forces Up so the button leaves the focus list, sets lastStatus to None so neither
		/// Clicked nor Released can be true, and drops the tracked finger.
		/// </summary>
		public override bool visible
		{
			get { return _visible; }
			set
			{
				_visible = value;
				if(!value)
				{
					status = Status.Up;
					lastStatus = Status.None;
					fingerId = -1;
				}
			}
		}
		/// <summary>
		/// Clicked and Released are true only after an OnUpdate in which OnUp or OnDown changed
		/// status.
		/// </summary>
		public bool Clicked
		{
			get { return ((lastStatus == Status.Up) && (status == Status.Down)); }
		}
		public bool Released
		{
			get { return ((lastStatus == Status.Down) && (status == Status.Up)); }
		}

	    public override void Awake()
		{
			label = string.Empty;

			_status = Status.None;
			
			content = new GUIContent();
			dropShadow = false;
			isFontResize = true;
			
			callback = string.Empty;
			callbackObj = null;
			
			tweens = new List<string>();
			delays = new List<float>();
		}

		public override void Init()
		{
			// Assigns the backing field directly so setup does not touch the focus list.
			_status = Status.Up;

			// Index 0 holds the normal texture and index 1 the active one, matching Status.Up and
			// Status.Down.
			backgrounds = new Texture2D[] { style.normal.background, style.active.background };

			nextTween = float.MaxValue;
			
			alpha = 1.0f;
			
			blankStyle = new GUIStyle();
			blankStyle.normal.background = null;

			visible = true;
			active = true;
		}
		
		public override void OnDraw()
		{
			if(!isVisible) return;
			
			active = GUI.enabled;
			
			Rect rect = new Rect(x + offset.x, y + offset.y, width, height);
			rect = MultipleScreens.Rescale(rect);
			
			if(isFontResize)
				style.fontSize = B2Font.Resize(rect, content, style);
			
			// Changing Rotation START
			Matrix4x4 matrixBackup = GUI.matrix;
			// The matrix is saved before rotating and restored at the end so the rotation does not
			// carry into later GUI calls.
			if(rotation != 0.0f)
			{
				GUIUtility.RotateAroundPivot(rotation, MultipleScreens.Rescale(center));
			}
			// Changing Rotation END

			Color colorBackup = GUI.backgroundColor;
			Color guiColorBackup = GUI.color;
			GUI.BeginGroup(rect);
			GUI.color = (GUI.enabled) ? new Color(1.0f, 1.0f, 1.0f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);
			// Inside BeginGroup coordinates are relative to the group, so the drawing rect
			// restarts at 0,0.
			rect = new Rect(0.0f, 0.0f, width, height);
			rect = MultipleScreens.Rescale(rect);
			
			// Deciding to draw background START
			Texture2D background = GetBackground(status);
			if(background != null)
			{
				// The chosen state texture is written into the normal state so a plain Label shows
				// the Down texture too; this overwrites style.normal.background on every draw,
				// which is why Init copied both textures into backgrounds first.
				style.normal.background = background;
			    GUI.Label(rect, string.Empty, style);
			}
			// Clearing the background tint keeps the style background from being drawn a second
			// time under the text label.
			GUI.backgroundColor = Color.clear;
			// Deciding to draw background END
			
			// Drawing Text Content START
			if(content.text != null)
				GUI.Label(rect, content.text, style);
			// Drawing Text Content END

			GUI.backgroundColor = colorBackup;
			
			// Drawing Content START
			if(content.image != null)
				GUI.DrawTexture(rect, content.image, ScaleMode.ScaleToFit);
			// Drawing Content END
			GUI.EndGroup();
			GUI.backgroundColor = colorBackup;
			GUI.color = guiColorBackup;

			// Recovery Rotation START
			GUI.matrix = matrixBackup;
			// Recovery Rotation END
		}
		
		/// <summary>
		/// Tries sizes from 96 down to 12 and stops at the first one whose text fits in 90% of the
		/// rect's width and height; if none fits, 12 stays set.
		/// </summary>
		protected void FontResize(Rect rect, GUIContent content)
		{
			List<int> fontSizeList = new List<int>() { 96, 72, 64, 48, 32, 24, 20, 16, 12 };
			int i = 0; var sizeOver = false;
			do
			{
				style.fontSize = fontSizeList[i++];
				var sizeX = style.CalcSize(content).x;
				var sizeY = style.CalcHeight(content, rect.width * 0.9f);
				var height = rect.height * 0.9f;
				var width = rect.width * 0.9f;
				sizeOver = ((sizeY > height) || (sizeX > width));
			} while((i < fontSizeList.Count) && sizeOver);
		}

		public override void OnFixedUpdate()
		{
			if(!isVisible) return;
			base.OnFixedUpdate();

			// Tweening runs even when the button is inactive; only the per-state hooks need
			// isActive.
			Tweening();

			if (isActive)
			{
			    switch (status)
			    {
			        case Status.Up:
			            OnFixedUp();
			            break;
			        case Status.Down:
			            OnFixedDown();
			            break;
			    }
			}
		}
		
		/// <summary>
		/// Fades move alpha by 1 per second of fixed time, e.g. 0.02 s steps add 0.02 each, so a
		/// full fade takes one second. Once Time.time reaches nextTween, NextTween pops the queue.
		/// </summary>
		protected virtual void Tweening()
		{
			#region Alpha Tweening
			if (tween.Contains("FadeIn"))
			    alpha += 1f * Time.fixedDeltaTime;
			if(tween.Contains("FadeOut"))
			    alpha -= 1f * Time.fixedDeltaTime;
			#endregion

			if (Time.time < nextTween) return;
			NextTween();
		}

		/// <summary>
		/// Each step covers 5 × fixedDeltaTime of the remaining gap; with 0.02 s steps that is 10%,
		/// so a 100-unit gap closes by 10, then 9, easing toward the target.
		/// </summary>
		protected void Fly(Vector2 targetPosition)
		{
			var to = targetPosition - position;
			position += (to * 5f) * Time.fixedDeltaTime;
		}

		protected virtual void OnFixedUp() { }
		
		protected virtual void OnFixedDown() { }
		
		public override void OnUpdate()
		{
			if(!isVisible) return;
			if(!isActive) return;
			base.OnUpdate();

			// Recorded before OnUp or OnDown runs so Clicked and Released reflect a change made in
			// this call.
			lastStatus = status;
			
			switch(status)
			{
			case Status.Up:
				OnUp();
				break;
			case Status.Down:
				OnDown();
				break;
			}
		}
		
		protected virtual void OnUp()
		{
			Rect rect = Rect.MinMaxRect(left, top, right, bottom);
			rect = MultipleScreens.Rescale(rect);
			
			// (-1,-1) is kept when no press began this frame, so Contains fails for rects at
			// non-negative positions.
			Vector2 normalScreenPoint = new Vector2(-1.0f, -1.0f);
			switch(world.platform)
			{
			case Platform.PC:
				if(world.b2Input.GetMouseButtonDown(0))
				{
					normalScreenPoint = world.b2Input.mousePosition;
					// Mouse and touch positions count y from the bottom of the screen while GUI
					// rects count from the top, so y is flipped.
					normalScreenPoint.y = Screen.height - normalScreenPoint.y;
				}
				break;
			case Platform.Mobile:
				// The finger that began the touch is stored in fingerId so OnDown waits for that
				// same finger to end.
				if(world.b2Input.GetTouchBegan(out fingerId))
				{
					Touch touch = world.b2Input.FindTouch(fingerId);
					normalScreenPoint = touch.position;
					normalScreenPoint.y = Screen.height - normalScreenPoint.y;
				}
				break;
			}
			if(rect.Contains(normalScreenPoint))
			    status = Status.Down;
		}

		protected virtual void OnDown()
		{
			bool released = false;
			Rect rect = Rect.MinMaxRect(left, top, right, bottom);
			rect = MultipleScreens.Rescale(rect);
			
			Vector2 normalScreenPoint = new Vector2(-1.0f, -1.0f);
			switch(world.platform)
			{
			case Platform.PC:
				if(world.b2Input.GetMouseButtonUp(0))
				{
					normalScreenPoint = world.b2Input.mousePosition;
					normalScreenPoint.y = Screen.height - normalScreenPoint.y;
					released = true;
				}
				break;
			case Platform.Mobile:
				if(world.b2Input.GetTouchEnded(fingerId))
				{
					Touch touch = world.b2Input.FindTouch(fingerId);
					normalScreenPoint = touch.position;
					normalScreenPoint.y = Screen.height - normalScreenPoint.y;
					released = true;
				}
				break;
			}
			if(released)
			{
				// Any release returns the button to Up, but only a release inside the rect sends
				// the callback and plays the click sound; releasing after dragging off cancels.
				status = Status.Up;
				if(rect.Contains(normalScreenPoint))
				{
					if(isCallback)
					{
						Debug.Log("SendMessage (" + name + ") -> " + callback + " (parameter: " + label + ") (" + callbackObj.name + ")");
						// SendMessage calls the named method on callbackObj's components with
						// label as the single argument.
						callbackObj.SendMessage(callback, label);
					}
					world.audioManager.Play("ui_click", null, false, 128);
				}
			}
		}
		
		protected virtual void NextTween()
		{
			#region Alpha Tweening
			// Snaps alpha to the fade's end value so a fade cut short by its delay still finishes
			// fully.
			if(tween.Contains("FadeIn"))
			    alpha = 1.0f;
			if(tween.Contains("FadeOut"))
			    alpha = 0.0f;
			#endregion

			// Removes the finished tween and its delay, then schedules the next one from the new
			// front delay. Both lists must hold the same count. When they are empty, delay is
			// float.MaxValue, so nextTween moves out of reach and tween reads "None".
			tweens.RemoveAt(0);
			delays.RemoveAt(0);
			nextTween = Time.time + delay;
			
			Debug.Log("ApplyTween (" + tween + ")");
		}
	}
}
