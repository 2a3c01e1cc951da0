/*
 * Shows a queue of Message entries one at a time, typing each text out character by character
 * beside a portrait chosen by the message's emotion, and moves on by timer, click or key press as
 * each message asks. Init loads the label style, the background, an invisible full-box Close
 * button and the portraits, then starts the Typewriter coroutine. OnUpdate drives the typing and
 * the message advance, while OnFixedUpdate plays a queue of named tweens whose delays sit in a
 * parallel list. When the last message is done, Eliminate queues a fly-out and, half a second
 * later, clears the messages and hands the box to world.trash. messages and alignment must be set
 * between Awake and Init, because Init reads both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Airport2015.Gameplay.Tutorial;
using Airport2015.Gameplay.UI;

namespace Airport2015.Gameplay.UI.Dialog
{
	public class Box : B2Base2D
	{
		/// <summary>
		/// Side of the screen the box flies to; it also picks the background height, the portrait
		/// side and the portrait file suffix.
		/// </summary>
		public enum Alignment
		{
			None = -1,
			Left,
			Center,
			Right
		}
		public enum Phase
		{
			None,
			Typewriter,
			Completed
		}
		
		public new string	id;
		
		public Phase		phase;
		
		public Texture2D	bg;
		
		public string		text;
		public int			charsPerSec;
		public Alignment	alignment;
		/// <summary>
		/// Queue of pending messages; index 0 is the one on screen, and NextMessage removes entries
		/// from the front.
		/// </summary>
		public List<Message>messages;
		
		/// <summary>
		/// Child buttons keyed by label, so adding two buttons with the same label throws from
		/// Dictionary.Add.
		/// </summary>
		public Dictionary<string, Button> buttons;
		
		// ================================================================= //
		// GUI Resources for Performance :3
		// ================================================================= //
		protected Dictionary<string, Color> colors;
		/// <summary>
		/// One 1x1 texture per entry in colors, under the same key.
		/// </summary>
		protected Dictionary<string, Texture2D> textures;

		// ================================================================= //
		// Dialog[Box Tween]
		// ================================================================= //
		public List<string>	tweens;
		/// <summary>
		/// Kept the same length as tweens: NextTween removes index 0 from both lists together.
		/// </summary>
		public List<float>	delays;
		/// <summary>
		/// Time.time at which the current tween is snapped to its end state and the next one
		/// starts.
		/// </summary>
		public float		nextTween;
		
		// ================================================================= //
		// GUIStyle
		// ================================================================= //

		public GUIStyle		labelStyle;
		
		// ----------------------------------------------------------------- //
		
		public Message message
		{
			// Null when the queue is empty, which also makes isVisible return false.
			get { return messages.Count == 0 ? null : messages[0]; }
		}
		public string tween
		{
			// A tween name may join several effects with '|', such as "FadeIn|FlyIn"; callers test
			// it with Contains. "None" matches no effect.
			get { return tweens.Count == 0 ? "None" : tweens[0]; }
		}
		public float delay
		{
			// float.MaxValue on an empty queue puts nextTween out of reach, so Tweening never
			// calls NextTween, which would fail removing from empty lists.
			get { return delays.Count == 0 ? float.MaxValue : delays[0]; }
		}

		public Manager manager 
		{ 
			get { return parent as Manager; }
		}
		public override bool isVisible 
		{ 
			get 
			{ 
				// Hidden on the result screen unless it is the tutorial, and always hidden on the
				// option screen.
				switch (world.phase)
				{
				case World.Phase.Result:
					if (!world.isTutorial)
						return false;
					break;
				case World.Phase.Option:
					return false;
				}
				
				if (message == null) 
					return false;
				return visible; 
			} 
		}
		
		// ================================================================= //
		// BaseBehaviour : Native Methods
		// ================================================================= //

		public override void Awake()
		{
			base.Awake();
			
			this.phase		= Phase.None;
			this.alignment	= Alignment.None;
			this.messages	= new List<Message>();
			this.buttons	= new Dictionary<string, Button>();
			
			// ------------------------------------------------------------- //
			// Resources for Performance
			// ------------------------------------------------------------- //

			this.colors = new Dictionary<string, Color>();
			this.textures = new Dictionary<string, Texture2D>();
		}
		
		// ----------------------------------------------------------------- //
		
		public override void Init()
		{
			// ------------------------------------------------------------- //
			// Tweening
			// ------------------------------------------------------------- //
			this.tweens = new List<string>
			{
				"FadeIn|FlyIn"
			};
			this.delays = new List<float>
			{
				0.5f
			};
			// With the 0.5 s delay below, the fade and fly-in are snapped to their end values half
			// a second after Init.
			this.nextTween = Time.time + delay;
			
			// ------------------------------------------------------------- //
			// Misc
			// ------------------------------------------------------------- //
			this.charsPerSec = 20;
			// Starts fully transparent; Tweening raises alpha by 2 per second, so it reaches 1.0
			// in the 0.5 s before NextTween snaps it.
			this.alpha = 0.0f;
			
			// ------------------------------------------------------------- //
			
			base.Init();
			
			// ------------------------------------------------------------- //
			
			AddGUIStyles();
			
			// ------------------------------------------------------------- //
			
			AddBg();
			
			// AddButtons sizes the Close button from width and height, so base.Init has to run
			// first.
			AddButtons();
			
			// Must come before drawing: DrawBg, DrawPortrait and DrawText all read message.image.
			DefineEmotionImage();
			
			// Typewriter reads message.text straight away, so messages must already hold at least
			// one entry.
			StartCoroutine("Typewriter");

			visible = true;
			active = true;
		}

		public override void OnDraw()
		{
			if (isVisible == false)
				return;
			
			// An open popup disables this box's GUI and, through active, stops its buttons from
			// updating in OnUpdate.
			if (world.uiManager.hasPopup)
				GUI.enabled = false;
			else
				GUI.enabled = true;
			active = GUI.enabled;
			
			Rect rect = new Rect(x + offset.x, y + offset.y, width, height);
			rect = MultipleScreens.Rescale(rect);
			// The saved matrix is restored at the end so the rotation does not leak into later GUI
			// calls.
			Matrix4x4 matrix = GUI.matrix;
			if (rotation != 0.0f)
				GUIUtility.RotateAroundPivot(rotation, MultipleScreens.Rescale(center));
			
			GUI.BeginGroup(rect);
			// A disabled GUI is drawn at twice the alpha.
			GUI.color = GUI.enabled ? new Color(1.0f, 1.0f, 1.0f, alpha) : new Color(1.0f, 1.0f, 1.0f, alpha * 2.0f);
			
			// Later draws land on top: background, then portrait, then text, then the invisible
			// Close button.
			DrawBg();
			
			DrawPortrait();
			
			DrawText();
			
			DrawButtons();
			
			GUI.EndGroup();
			GUI.matrix = matrix;
		}
		
		// ================================================================= //
		// Dialog : Draw
		// ================================================================= //
		
		protected void DrawBg()
		{
			Rect rect = new Rect();
			switch (alignment)
			{
			case Alignment.Left:
			case Alignment.Right:
				// Side boxes use a 200-unit bar across the full width, bottom-aligned below: with
				// height 300, rect.y = 100.
				rect = new Rect(0.0f, 0.0f, width, 200.0f);
				break;
			case Alignment.Center:
				// Center uses a taller 250-unit bar that starts halfway across the portrait, so
				// the portrait overlaps its left edge.
				rect = new Rect(0.0f, 0.0f, width - message.image.width / 2.0f, 250.0f);
				rect.x = message.image.width / 2.0f;
				break;
			}
			rect.y = height - rect.height;
			rect = MultipleScreens.Rescale(rect);
			
			Matrix4x4 matrix = GUI.matrix;
			// For Right the bar is turned 180 degrees about its own centre, mirroring the same
			// texture rather than loading a second one.
			if (alignment == Alignment.Right)
				GUIUtility.RotateAroundPivot(180.0f, new Vector2(rect.x + rect.width / 2.0f, rect.y + rect.height / 2.0f));
			GUI.DrawTexture(rect, bg);
			GUI.matrix = matrix;
		}
		protected void DrawPortrait()
		{
			Rect rect = new Rect();
			// Portrait sits at the top-left of the group at its native size before rescaling.
			rect = new Rect(0.0f, 0.0f, message.image.width, message.image.height);
			switch (alignment)
			{
			case Alignment.Left:
			case Alignment.Center:
				break;
			case Alignment.Right:
				// Right alignment moves the portrait to the right edge, the mirror of Left.
				rect.x = width - message.image.width;
				break;
			}
			rect = MultipleScreens.Rescale(rect);

			GUI.DrawTexture(rect, message.image);
		}
		protected void DrawText()
		{
			Rect rect = new Rect();
			switch (alignment)
			{
			case Alignment.Left:
				// Text fills the space right of the portrait for Left and Center, and left of it
				// for Right, bottom-aligned with the matching bar height.
				rect = new Rect(message.image.width, 0.0f, width - message.image.width, 200.0f);
				break;
			case Alignment.Center:
				rect = new Rect(message.image.width, 0.0f, width - message.image.width, 250.0f);
				break;
			case Alignment.Right:
				rect = new Rect(0.0f, 0.0f, width - message.image.width, 200.0f);
				break;
			}
			rect.y = height - rect.height;
			rect = MultipleScreens.Rescale(rect);
			
			// text is the partly typed string that Typewriter builds, not message.text.
			GUI.Label(rect, text, labelStyle);
		}
		protected void DrawButtons()
		{
			bool prevEnabled = GUI.enabled;
			foreach (var button in buttons.Values)
			{
				bool isVisible = true;
				bool isEnabled = true;
				// Each button is drawn enabled and visible whatever GUI.enabled was.
				GUI.enabled = isEnabled;
				button.visible = isVisible;
				button.OnDraw();
			}
			GUI.enabled = prevEnabled;		// restore for later controls
		}
		
		// ================================================================= //
		// BaseBehaviour : Behaviours
		// ================================================================= //

		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();
			
			if (isVisible == false)
				return;
			
			// Tweens only advance while the box is visible.
			Tweening();
			
			foreach (var button in buttons.Values)
				button.OnFixedUpdate();
		}
		protected virtual void Tweening()
		{
			Vector2 targetPosition = Vector2.zero;
			// Eases toward the on-screen spot for the alignment; y is kept, so only x moves.
			if (tween.Contains("FlyIn"))
			{
				switch (alignment)
				{
				case Alignment.Left:
					targetPosition = new Vector2(0.0f, y);
					break;
				case Alignment.Right:
					targetPosition = new Vector2(MultipleScreens.width - width, y);
					break;
				case Alignment.Center:
					targetPosition = new Vector2(MultipleScreens.center.x - width / 2.0f,
					                             y);
					break;
				}
				Fly(targetPosition);
			}
			
			// Fly-out targets sit just off screen: left of 0 for Left and Center, past the right
			// edge for Right.
			if (tween.Contains("FlyOut"))
			{
				switch (alignment)
				{
				case Alignment.Left:
					targetPosition = new Vector2(-width, y);
					break;
				case Alignment.Right:
					targetPosition = new Vector2(MultipleScreens.width, y);
					break;
				case Alignment.Center:
					targetPosition = new Vector2(-width,
					                             y);
					break;
				}
				Fly(targetPosition);
			}
			
			// Alpha is not clamped here; NextTween sets the exact end value.
			if (tween.Contains("FadeIn"))
				alpha += 2.0f * Time.fixedDeltaTime;
			if (tween.Contains("FadeOut"))
				alpha -= 2.0f * Time.fixedDeltaTime;
			
			// Until the tween's delay runs out the effects above keep easing; after it, NextTween
			// snaps them and dequeues.
			if (Time.time < nextTween)
				return;
			
			NextTween();
		}
		public void Fly(Vector2 targetPosition)
		{
			Vector2 diff = targetPosition - position;
			// Covers 10 × fixedDeltaTime of the remaining gap each step: at 0.02 s that is 20 %,
			// so a 500-unit gap shrinks to 400, then 320.
			position += diff * 10.0f * Time.fixedDeltaTime;
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			
			if (isVisible == false)
				return;
			
			switch (phase)
			{
			case Phase.Typewriter:
				// Any key or mouse press while typing stops the coroutine and shows the whole text
				// at once.
				if (Input.anyKeyDown)
				{
					StopCoroutine("Typewriter");
					phase = Phase.Completed;
					text = message.text;
				}
				break;
			case Phase.Completed:
				// Only after typing ends does the message's own event decide when to move on.
				switch (message.eventType)
				{
				case Message.EventType.Timer:
					// Counter is clamped at 0 by its setter: 0.3 minus a 0.5 frame gives 0, which
					// triggers NextMessage.
					message.CountDown(Time.deltaTime);
					if (message.counter <= 0.0f)
						NextMessage();
					break;
				case Message.EventType.Mouse_Click:
					if (Input.GetMouseButtonUp(0))
						NextMessage();
					break;
				case Message.EventType.Keyboard_AnyKey:
					if (Input.anyKeyDown)
						NextMessage();
					break;
				}
				break;
			}
			
			// Buttons get input only while active, which OnDraw clears during popups.
			if (isActive == false)
				return;
			
			foreach (var button in buttons.Values)
				button.OnUpdate();
		}
		
		// ================================================================= //
		// Dialog : Methods
		// ================================================================= //
		
		protected virtual void AddGUIStyles()
		{
			// ------------------------------------------------------------- //
			
			colors.Add("Black", Color.black);
			// Each colour becomes a single-pixel texture that can be stretched to fill any rect.
			colors.Add("White", Color.white);
			
			foreach (var item in colors)
			{
				Texture2D texture = new Texture2D(1, 1);
				texture.SetPixel(0, 0, item.Value);
				texture.Apply();
				textures.Add(item.Key, texture);
			}
			
			// ------------------------------------------------------------- //
			
			this.labelStyle						= new GUIStyle();
			this.labelStyle.alignment			= TextAnchor.MiddleLeft;
			this.labelStyle.normal.textColor	= Color.white;
			this.labelStyle.font				= Resources.Load("Font/impact") as Font;
			this.labelStyle.fontSize			= 16;
			// Left and right padding of 50 reference units, converted to screen pixels and floored
			// to whole pixels as RectOffset needs.
			int offset = Mathf.FloorToInt(MultipleScreens.Rescale(50.0f));
			this.labelStyle.padding				= new RectOffset(offset, offset, 0, 0);
			this.labelStyle.wordWrap			= true;
		}
		protected virtual void AddBg()
		{
			this.bg = Resources.Load("UI/Dialog/tutorial_bar") as Texture2D;
		}
		
		protected void AddButtons()
		{
			GUIStyle style = new GUIStyle();
			style.normal.background = null;
			style.alignment = TextAnchor.MiddleCenter;
			
			Rect rect	 = new Rect(0.0f, 0.0f, width, height);
			string label = "Close";
			// Empty content and a null background make the button an invisible hit area over the
			// whole box.
			AddButton(label, rect, 0.0f, new GUIContent(string.Empty), style, SpriteAlignment.TopLeft, false);
		}
		protected void AddButton(string _label, Rect _rect, float _rotation, GUIContent _content, GUIStyle _style = null, SpriteAlignment _pivot = SpriteAlignment.TopLeft, bool _dropShadow = false)
		{
			// Each button lives on a child GameObject, so it moves and is destroyed with the box.
			GameObject gameObject = new GameObject();
			gameObject.name = "Button[" + _label + "]";
			gameObject.transform.parent = this.transform;
			
			Button button		= gameObject.AddComponent<Button>();
			button.world		= world;
			button.parent		= this;
			button.label		= _label;
			button.position		= new Vector2(_rect.x,
			                                  _rect.y);
			button.size			= new Vector2(_rect.width,
			                                  _rect.height);
			button.rotation		= _rotation;
			button.content		= _content;
			button.style		= _style == null ? new GUIStyle() : _style;
			button.pivot		= _pivot;
			button.dropShadow	= _dropShadow;
			// OnButtonClick on this box's GameObject is named as the callback and its receiver.
			button.callback		= "OnButtonClick";
			button.callbackObj	= base.gameObject;
			button.Init();

			buttons.Add(_label, button);
		}
		protected virtual void DefineEmotionImage()
		{
			foreach (var message in messages)
			{
				// Path is "UI/Dialog/" plus a file for the emotion; Emotion.None adds no file
				// name.
				string assetPath = "UI/Dialog/";
				switch (message.emotion)
				{
				case Message.Emotion.Gentle:
					assetPath += "tutorial_supervisor_a";
					break;
				case Message.Emotion.Joy:
					assetPath += "tutorial_supervisor_b";
					break;
				}
				
				switch (alignment)
				{
				case Alignment.Left:
				case Alignment.Right:
					// Side boxes use the smaller "_s" portrait; Center uses the full-size one.
					assetPath += "_s";
					break;
				case Alignment.Center:
					break;
				}
				
				// Portraits load only here in Init, so messages added later keep a null image.
				message.image = Resources.Load(assetPath) as Texture2D;
			}
		}

		// ================================================================= //
		// Dialog[Action Methods]
		// ================================================================= //
		
		protected void NextMessage()
		{
			// The last message is never removed here, so message stays non-null and the box stays
			// visible while it flies out.
			if (messages.Count > 1)
			{
				messages.Remove(message);
				StartCoroutine("Typewriter");
			}
			else
			{
				Debug.Log("Dialog Completed (" + name + ")");
				// Finishing the last message reports the Dialog_Close tutorial step before the box
				// leaves.
				world.tutorialManager.Complete(Step.Type.Dialog_Close);
				Eliminate();
			}
		}
		
		// ================================================================= //
		// Dialog[CoRoutine]
		// ================================================================= //

		IEnumerator Typewriter()
		{
			text = string.Empty;
			phase = Phase.Typewriter;
			
			// An empty text skips the loop, so phase is set to Completed before the first yield.
			for (int i = 0; i < message.text.Length; i++)
			{
				// At the default 20 chars per second each character waits 0.05 s, so 40 characters
				// take about 2 s.
				yield return new WaitForSeconds(1.0f / charsPerSec);
				text += message.text[i];
			}
			phase = Phase.Completed;
		}
		
		// ================================================================= //
		// Dialog[Box Tween]
		// ================================================================= //

		protected virtual void NextTween()
		{
			// Snaps every effect of the finished tween to its end value, so the box ends exactly
			// in place whatever easing remained.
			if (tween.Contains("FlyIn"))
			{
				switch (alignment)
				{
				case Alignment.Left:
					position = new Vector2(0.0f, y);
					break;
				case Alignment.Right:
					position = new Vector2(MultipleScreens.width - width, y);
					break;
				case Alignment.Center:
					position = new Vector2(MultipleScreens.center.x - width / 2.0f, y);
					break;
				}
			}
			
			if (tween.Contains("FlyOut"))
			{
				switch (alignment)
				{
				case Alignment.Left:
					position = new Vector2(-width, y);
					break;
				case Alignment.Right:
					position = new Vector2(MultipleScreens.width, y);
					break;
				case Alignment.Center:
					position = new Vector2(-width, y);
					break;
				}	
			}
			
			if (tween.Contains("FadeIn"))
				alpha = 1.0f;
			
			if (tween.Contains("FadeOut"))
				alpha = 0.0f;
			
			// Dequeues the finished tween and its delay together; afterwards tween and delay refer
			// to the next pair.
			tweens.RemoveAt(0);
			delays.RemoveAt(0);
			nextTween = Time.time + delay;
			
			// Logs the tween that comes next, or "None" when the queue is now empty.
			Debug.Log("ApplyTween (" + tween + ")");
		}
		
		// ================================================================= //
		// BaseUI : Methods :
		// ================================================================= //

		public override void Eliminate()
		{
			base.Eliminate();
			// Stops typing so it cannot keep changing text during the fly-out.
			StopCoroutine("Typewriter");
			
			// Replaces any pending tweens with a fly-out and fade-out, so it works even if the
			// fly-in never finished.
			tweens = new List<string>
			{
				"FlyOut|FadeOut"
			};
			delays = new List<float>
			{
				0.5f
			};
			nextTween = Time.time + delay;
			
			// The 0.5 s wait matches the fly-out delay, so the box is gone visually before it is
			// cleared.
			StartCoroutine(WaitAndSuicide(0.5f));
		}
			
		IEnumerator WaitAndSuicide(float _waitTime)
		{
			yield return new WaitForSeconds(_waitTime);
			// Clearing messages makes isVisible false at once, before the world disposes of it
			// through trash.
			messages.Clear();
			world.trash.Add(this);
		}
		
		// ================================================================= //
		// Tutorial : Actions
		// ================================================================= //

		public virtual void OnButtonClick(string _label)
		{
			Debug.Log(_label);
			switch (_label)
			{
			case "Close":
				// The Close button only closes the box when no tutorial is running; otherwise
				// messages advance only by their own events.
				if (world.hasTutorial == false)
				{
					Eliminate();
					world.tutorialManager.Complete(Step.Type.Dialog_Close);
				}
				break;
			}
		}
	}
	
	public class Message
	{
		public enum Emotion
		{
			None		= -1,
			Gentle,
			Joy
		}
		
		public enum EventType
		{
			None		= -1,
			Timer,
			Keyboard_AnyKey,
			Mouse_Click
		}

		public Emotion	emotion;
		
		public Texture2D image;
		
		public string	text;
		/// <summary>
		/// Stays at 0 unless a duration is given; the setter never stores a negative value.
		/// </summary>
		private float	_counter;
		public float 	counter
		{
			get { return _counter; }
			set 
			{
				// Writes are ignored while the stored value is exactly -1.0.
				if (_counter == -1.0f)
					return;
				// Clamped to zero or more: the default constructor's -1 is stored as 0.
				_counter = Mathf.Clamp(value, 0.0f, float.MaxValue);
			}
		}
		public EventType eventType;

		public Message()
		{
			this.emotion	= Emotion.None;
			
			this.image		= null;
			
			this.text		= string.Empty;
			
			this.counter	= -1.0f;
			
			this.eventType	= EventType.None;
		}
		public Message(Emotion emotion, string text, float duration, EventType eventType)
		{
			this.emotion	= emotion;
			
			this.text		= text;
			
			// Goes through the setter, so a negative duration becomes 0 and the message advances
			// on the first Timer check.
			this.counter	= duration;
			
			this.eventType	= eventType;
		}
		
		public void CountDown(float time)
		{
			this.counter -= time;
		}
	}
}
