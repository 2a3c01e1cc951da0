/*
 * Shows one mission's details as a panel drawn with Unity's immediate-mode GUI inside a level map
 * body. Init queues three opening stages (widen, heighten, fade in) with their durations, and
 * OnFixedUpdate eases width, height or alpha toward each stage's target. When a stage's time runs
 * out, NextTween snaps the value and moves to the next stage; reaching the fade stage calls
 * AddContents, which fills in texts and layout rects and creates the Play and Cancel buttons.
 * OnDraw skips any section whose rect still has zero area, so the contents appear only after that
 * point. Eliminate swaps in roll-up stages that end with the level map removing this box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay.UI
{
	public class MissionBox : B2Base2D
	{
		#region Data
		/// <summary>
		/// Header title chosen by AddName from the mission type.
		/// </summary>
		public string name;
		private string locationTitle;
		private string location;
		private string aircraftTitle;
		private string aircraft;
		public string timeLimitTitle;
		public float timeLimit;
		/// <summary>
		/// Time limit formatted by ToMMSS once, in AddTimeLimit.
		/// </summary>
		public string timeLimitMMSS;
		public string profitTitle;
		public int profit;
		public string criteria;
		public string taskTitle;
		public string highestProfitTitle;
		public float highestProfit;
		public string expTitle;
		public int exp;
		public string playButtonLabel;
		public string cancelButtonLabel;
		/// <summary>
		/// Child buttons keyed by label; Dictionary.Add makes a repeated label throw.
		/// </summary>
		public Dictionary<string,Button> buttons;
		/// <summary>
		/// Tweens and delays are parallel queues: index 0 is the current stage and its duration,
		/// and both are popped together in NextTween.
		/// </summary>
		public List<string> tweens;
		public List<float> delays;
		/// <summary>
		/// Absolute Time.time at which the current stage ends and NextTween runs.
		/// </summary>
		public float nextTween;
		public float nextTerminate;
		public Texture2D bg;
		public Texture2D bgTop;
		public Texture2D bgBottom;
		public Texture2D image;
		public Texture2D lockIcon;
		public Texture2D lockBg;
		public Texture2D criteriaIcon;
		public Texture2D starIcon;
		private Rect groupRect;
		private Rect bgRect;
		private Rect bgTopRect;
		private Rect bgBottomRect;
		private Rect idRect;
		private Rect nameRect;
		private Rect lockIconRect;
		private Rect imageRect;
		private Rect locationTitleRect;
		private Rect locationRect;
		private Rect aircraftTitleRect;
		private Rect aircraftRect;
		private Rect timeLimitTitleRect;
		private Rect timeLimitRect;
		private Rect expTitleRect;
		private Rect expRect;
		private Rect profitTitleRect;
		private Rect profitRect;
		private Rect lockBgRect;
		private Rect criteriaIconRect;
		private Rect criteriaRect;
		private Rect taskTitleRect;
		private List<Rect> taskRects;
		private List<Rect> taskIconRects;
		private Rect tasksRect;
		private Rect starIconRect;
		private Rect highestProfitTitleRect;
		private Rect highestProfitRect;
		public Rect playButtonRect;
		public Rect cancelButtonRect;
		public GUIStyle backgroundStyle;
		public GUIStyle idStyle;
		public GUIStyle nameStyle;
		public GUIStyle titleStyle;
		public GUIStyle contentStyle;
		public GUIStyle localStyle;
		public GUIStyle criteriaStyle;
		protected Dictionary<string,Color> colors;
		protected Dictionary<string,Texture2D> textures;
		public World world;
		public Base mission;
		private Operation operation;
		/// <summary>
		/// Task count across every operation, fixed in Init; it sizes the bottom panel and the task
		/// list.
		/// </summary>
		private int _length;
		/// <summary>
		/// Fully opened height, used as the EnlargeVer target and as the base for button placement.
		/// </summary>
		private float _totalHeight;

		public string id { get { return mission.id; } }

		/// <summary>
		/// Example: 125.7 s gives min 2 and sec 5, so "02:05"; 7200 s gives 120 minutes, clamped to
		/// "99:00".
		/// </summary>
		private string ToMMSS(float time)
		{
			int min = Mathf.FloorToInt(time/60);
			int sec = Mathf.FloorToInt(time%60);
			if(min > 99) min = 99;
			return min.ToString("00")+":"+sec.ToString("00");
		}
		#endregion
		/// <summary>
		/// Returns "None" once the queue is empty, so the Contains checks in Tweening and NextTween
		/// match nothing.
		/// </summary>
		public string tween { get { return (tweens.Count == 0) ? "None" : tweens[0]; } }
		/// <summary>
		/// An empty queue yields float.MaxValue, which pushes nextTween out of reach so NextTween
		/// never runs RemoveAt on empty lists.
		/// </summary>
		public float delay { get { return (delays.Count == 0) ? float.MaxValue : delays[0]; } }
		/// <summary>
		/// Both styles come from the parent, so they need levelMap to be non-null.
		/// </summary>
		public GUIStyle buttonStyle { get { return levelMap.mbButtonStyle; } }
		public GUIStyle blankStyle { get { return levelMap.mbBlankStyle; } }

		private bool IsUnlocked()
		{
			return (mission.IsAllOperationAvailable());
		}
		
		private bool IsPlayed()
		{
			return false;
		}
		
		#region Helper
		/// <summary>
		/// Hides the box when it lies fully off screen horizontally, even if the visible flag is
		/// set.
		/// </summary>
		public virtual bool isVisible
		{
			get
			{
				if(IsOutOfBounds()) return false;
				return visible;
			}
		}
		/// <summary>
		/// Null when the parent is not a LevelMap.Body.
		/// </summary>
		public Gameplay.UI.LevelMap.Body levelMap { get { return parent as Gameplay.UI.LevelMap.Body; } }
		#endregion

		#region MonoBehaviour Functions
		/// <summary>
		/// The dictionaries are created here because Init's AddGUIStyles adds to them.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
			buttons = new Dictionary<string, Button>();
			colors = new Dictionary<string, Color>();
			textures = new Dictionary<string, Texture2D>();
		}

		/// <summary>
		/// Expects mission, world and parent to be set before this runs. Stage timings are 0.25 s
		/// widen, 0.25 s heighten and 1 s fade.
		/// </summary>
		public override void Init()
		{
			tweens = new List<string>(){ "EnlargeHor", "EnlargeVer", "FadeIn" };
			delays = new List<float>(){ 0.25f,0.25f,1f };
			nextTween = Time.time + delay;
			
			nextTerminate = float.MaxValue;
			
			// The panel starts transparent; FadeIn raises alpha by 1 per second, so it is near 1
			// when the 1 s stage snaps it.
			alpha = 0;
			
			// Default criteria text; AddCriteria replaces it for locked missions.
			criteria = Data.XML.Manager.Global.localization["Mission_Criteria_Title"];
			
			_length = 0;
			foreach(Operation operation in mission.operations)
			{
				foreach(Task task in operation.tasks)
				{
					_length++;
				}
			}
			
			// AddGUIStyles has to run first because AddBg assigns a background to backgroundStyle,
			// which it creates.
			AddGUIStyles();
			AddBg();
			
			// Example: an unlocked mission with 3 tasks has a bottom of 30+90+20+80+10 = 230, so
			// 370+10+230 = 610; a locked mission gives 370+10+290 = 670.
			_totalHeight = bgTopRect.height + 10f + bgBottomRect.height;
			
			visible = true;
			active = true;
		}
		
		/// <summary>
		/// Turns each named color into a 1x1 texture for flat fills, such as the grey behind the
		/// location. A second call would throw on the duplicate keys.
		/// </summary>
		protected virtual void AddGUIStyles()
		{
			colors.Add("Grey", new Color(0.2784314f,0.3294118f,0.3607843f,1f));
			colors.Add("Purple", new Color(0.5019608f,0.09019608f,0.2196078f,1f));
			colors.Add("BlackGrey", new Color(0.1058824f,0.1568627f,0.1882353f,1f));
			colors.Add("White", new Color(1f,1f,1f,1f));
			
			foreach(KeyValuePair<string,Color> item in colors)
			{
				Texture2D texture = new Texture2D(1,1);
				texture.SetPixel(0,0,item.Value);
				texture.Apply();
				textures.Add(item.Key,texture);
			}
			
			backgroundStyle = new GUIStyle();
			// The border makes GUI.Box stretch bgBottom as nine slices, so the corners keep their
			// size while the height follows the task count.
			backgroundStyle.border = new RectOffset(20,20,25,25);
			
			idStyle = new GUIStyle();
			idStyle.alignment = TextAnchor.MiddleLeft;
			idStyle.normal.textColor = colors["BlackGrey"];
			idStyle.font = Resources.Load("Font/Font_officina") as Font;
			idStyle.fontStyle = FontStyle.Bold;
			
			nameStyle = new GUIStyle();
			nameStyle.alignment = TextAnchor.MiddleLeft;
			nameStyle.normal.textColor = colors["BlackGrey"];
			nameStyle.font = Resources.Load("Font/Font_officina") as Font;
			nameStyle.fontStyle = FontStyle.Bold;
			
			titleStyle = new GUIStyle();
			titleStyle.alignment = TextAnchor.MiddleLeft;
			titleStyle.normal.textColor = colors["BlackGrey"];
			titleStyle.font = Resources.Load("Font/Font_officina") as Font;
			titleStyle.fontStyle = FontStyle.Bold;
			
			contentStyle = new GUIStyle();
			contentStyle.alignment = TextAnchor.MiddleLeft;
			contentStyle.normal.textColor = colors["BlackGrey"];
			contentStyle.wordWrap = true;
			contentStyle.font = Resources.Load("Font/Font_officina") as Font;
			contentStyle.fontStyle = FontStyle.Bold;
			
			localStyle = new GUIStyle();
			localStyle.alignment = TextAnchor.MiddleCenter;
			localStyle.normal.textColor = colors["White"];
			localStyle.wordWrap = true;
			localStyle.font = Resources.Load("Font/Font_officina") as Font;
			localStyle.fontStyle = FontStyle.Bold;
			
			criteriaStyle = new GUIStyle();
			criteriaStyle.alignment = TextAnchor.MiddleLeft;
			criteriaStyle.normal.textColor = Color.white;
			criteriaStyle.wordWrap = true;
			criteriaStyle.font = Resources.Load("Font/Font_officina") as Font;
			criteriaStyle.fontStyle = FontStyle.Bold;
		}
		
		/// <summary>
		/// Runs once, when FadeIn becomes the current stage. Setting the rects here turns on the
		/// matching Draw methods. Only unlocked missions get the task list; locked ones get the
		/// lock icon and criteria banner instead.
		/// </summary>
		protected virtual void AddContents()
		{
			AddID();
			AddName();
			AddImage();
			AddLocation();
			AddAircraft();
			AddTimeLimit();
			AddExp();
			AddProfit();
			AddButtons();
			
			if(mission.IsAllOperationAvailable()) {
				AddTasks();
			}
			else {
				AddLockIcon();
				AddCriteria();
			}
		}
		#endregion
		#region GUI
		/// <summary>
		/// Each section rescales its own rect, with coordinates relative to the group origin.
		/// </summary>
		public override void OnDraw ()
		{
			if(!isVisible) return;
			
			Rect rect = new Rect(x+offset.x,y+offset.y,width,height);
			rect = MultipleScreens.Rescale(rect);
			// Rotation changes GUI.matrix, so it is saved here and restored after the group to
			// keep later GUI calls unrotated.
			Matrix4x4 matrix = GUI.matrix;
			if(rotation != 0)
				GUIUtility.RotateAroundPivot(rotation,MultipleScreens.Rescale(center));
			GUI.BeginGroup(rect);
			{
				// GUI.enabled is forced true, so active is set true and GUI.color carries the fade
				// alpha into the draws below.
				GUI.enabled = true;
				active = GUI.enabled;
				GUI.color = GUI.enabled ? new Color(1,1,1,alpha) : new Color(1,1,1,alpha*2);
				// Called back to front, so the background is drawn first and the buttons last.
				DrawBg();
				DrawID();
				DrawName();
				DrawLockIcon();
				DrawImage();
				DrawLocation();
				DrawAircraft();
				DrawTimeLimit();
				DrawExp();
				DrawProfit();
				DrawTasks();
				DrawCriteria();
				DrawButtons();
			}
			GUI.EndGroup();
			GUI.matrix = matrix;
		}

		/// <summary>
		/// Draws the background at full opacity whatever the fade is, then restores the faded color
		/// for the rest.
		/// </summary>
		private void DrawBg()
		{
			Color tempBgColor = GUI.color;
			GUI.color = new Color(1,1,1,1);
			
			Rect r = MultipleScreens.Rescale(bgTopRect);
			GUI.DrawTexture(r,bgTop);
			r = MultipleScreens.Rescale(bgBottomRect);
			GUI.Box(r,string.Empty,backgroundStyle);
			
			GUI.color = tempBgColor;
		}

		private void DrawID()
		{
			// A zero-area rect means the section was never laid out. The font is then fitted to
			// the rescaled rect before drawing.
			if(idRect.width*idRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(idRect);
			idStyle.fontSize = B2Font.Resize(rect,new GUIContent(id),idStyle);
			GUI.Label(rect,id,idStyle);
		}
		
		private void DrawName()
		{
			if(nameRect.width*nameRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(nameRect);
			nameStyle.fontSize = B2Font.Resize(rect,new GUIContent(name),nameStyle);
			GUI.Label(rect,name,nameStyle);
		}

		private void DrawLockIcon()
		{
			// 잠금 아이콘 제거
		}

		private void DrawImage()
		{
			if(imageRect.width*imageRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(imageRect);
			GUI.DrawTexture(rect,image);
		}
		
		
		/// <summary>
		/// Centered white gate text over a flat grey block that uses the same rect.
		/// </summary>
		private void DrawLocation()
		{
			if(locationRect.width*locationRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(locationRect);
			GUI.DrawTexture(rect,textures["Grey"]);
			rect = MultipleScreens.Rescale(locationRect);
			localStyle.fontSize = B2Font.Resize(rect,new GUIContent(location),localStyle);
			GUI.Label(rect,location,localStyle);
		}
		
		/// <summary>
		/// Both title and value rects must be laid out before either is drawn.
		/// </summary>
		private void DrawAircraft()
		{
			if(aircraftTitleRect.width*aircraftTitleRect.height == 0) return;
			if(aircraftRect.width*aircraftRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(aircraftTitleRect);
			titleStyle.fontSize = B2Font.Resize(rect,new GUIContent(aircraftTitle),titleStyle);
			GUI.Label(rect,aircraftTitle,titleStyle);
			rect = MultipleScreens.Rescale(aircraftRect);
			contentStyle.fontSize = B2Font.Resize(rect,new GUIContent(aircraft),contentStyle);
			GUI.Label(rect,aircraft,contentStyle);
		}
		
		private void DrawTimeLimit()
		{
			if(timeLimitTitleRect.width*timeLimitTitleRect.height == 0) return;
			if(timeLimitRect.width*timeLimitRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(timeLimitTitleRect);
			titleStyle.fontSize = B2Font.Resize(rect,new GUIContent(timeLimitTitle),titleStyle);
			GUI.Label(rect,timeLimitTitle,titleStyle);
			rect = MultipleScreens.Rescale(timeLimitRect);
			contentStyle.fontSize = B2Font.Resize(rect,new GUIContent(timeLimitMMSS),contentStyle);
			GUI.Label(rect,timeLimitMMSS,contentStyle);
		}
		
		/// <summary>
		/// exp is read again from the mission every frame and rounded up: 12.2 shows as 13, and 0
		/// shows as "- -".
		/// </summary>
		private void DrawExp()
		{
			if(expTitleRect.width*expTitleRect.height == 0) return;
			if(expRect.width*expRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(expTitleRect);
			titleStyle.fontSize = B2Font.Resize(rect,new GUIContent(expTitle),titleStyle);
			GUI.Label(rect,expTitle,titleStyle);
			exp = Mathf.CeilToInt(mission.exp);
			string text = (exp == 0) ? "- -" : exp.ToString();
			rect = MultipleScreens.Rescale(expRect);
			contentStyle.fontSize = B2Font.Resize(rect,new GUIContent(text),contentStyle);
			GUI.Label(rect,text,contentStyle);
		}
		
		/// <summary>
		/// profit is filled here each frame from mission.reward, rounded up (149.1 becomes 150);
		/// AddProfit only resets it to 0.
		/// </summary>
		private void DrawProfit()
		{
			if(profitTitleRect.width*profitTitleRect.height == 0) return;
			if(profitRect.width*profitRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(profitTitleRect);
			titleStyle.fontSize = B2Font.Resize(rect,new GUIContent(profitTitle),titleStyle);
			GUI.Label(rect,profitTitle,titleStyle);
			profit = Mathf.CeilToInt(mission.reward);
			rect = MultipleScreens.Rescale(profitRect);
			contentStyle.fontSize = B2Font.Resize(rect,new GUIContent(Mathf.CeilToInt(profit).ToString()),contentStyle);
			GUI.Label(rect,profit.ToString(),contentStyle);
		}
		
		/// <summary>
		/// Gated on taskTitleRect, which only AddTasks sets, so locked missions skip the list. Rows
		/// are 30 units tall, indexed across every operation; row i sits at tasksRect.y + 30*i,
		/// with a 10% icon column and a 90% label column.
		/// </summary>
		private void DrawTasks()
		{
			if(taskTitleRect.width*taskTitleRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(taskTitleRect);
			titleStyle.fontSize = Mathf.FloorToInt(rect.height*0.8f);
			GUI.Label(rect,taskTitle,titleStyle);
			
			int i = 0;
			foreach(Operation operation in mission.operations)
			{
				foreach(Task task in operation.tasks)
				{
					rect = new Rect(tasksRect.x,tasksRect.y + 30f * i,tasksRect.width*0.1f,30f);
					rect = MultipleScreens.Rescale(rect);
					
					Texture2D icon = null;
					// Several task types share one thumbnail; a type outside these cases leaves
					// icon null.
					switch(task.type)
					{
					case Task.Type.Pushback:
					case Task.Type.FollowMe:
						icon = Resources.Load("UI/MissionBox/Thumbnails/aircraft") as Texture2D;
						break;
					case Task.Type.JetBridge:
					case Task.Type.Passenger:
						icon = Resources.Load("UI/MissionBox/Thumbnails/passenger") as Texture2D;
						break;
					case Task.Type.Cargo:
						icon = Resources.Load("UI/MissionBox/Thumbnails/cargo") as Texture2D;
						break;
					case Task.Type.Refuel:
					case Task.Type.Catering:
					case Task.Type.Electricity:
						icon = Resources.Load("UI/MissionBox/Thumbnails/resource") as Texture2D;
						break;
					case Task.Type.Deice:
					case Task.Type.Snow:
						icon = Resources.Load("UI/MissionBox/Thumbnails/ice") as Texture2D;
						break;
					default:
						break;
					}
					GUI.DrawTexture(rect,icon,ScaleMode.ScaleToFit);
					
					rect = new Rect(tasksRect.x + tasksRect.width*0.1f,tasksRect.y + 30f * i,tasksRect.width*0.9f,30f);
					rect = MultipleScreens.Rescale(rect);
					contentStyle.fontSize = B2Font.Resize(rect,new GUIContent(task.type.ToString()),contentStyle);
					GUI.Label(rect,Data.XML.Manager.Global.localization["Task_"+task.type.ToString()],contentStyle);
					i++;
				}
			}
		}
		
		/// <summary>
		/// Draws starIcon only once AddStarIcon has sized its rect.
		/// </summary>
		private void DrawStarIcon()
		{
			if(starIconRect.width*starIconRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(starIconRect);
			GUI.DrawTexture(rect,starIcon);
		}
		
		/// <summary>
		/// Both labels use fonts at half their rescaled height; the value is rounded to the nearest
		/// whole number.
		/// </summary>
		private void DrawHighestProfit()
		{
			if(highestProfitTitleRect.width*highestProfitTitleRect.height == 0) return;
			if(highestProfitRect.width*highestProfitRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(highestProfitTitleRect);
			titleStyle.fontSize = Mathf.FloorToInt(rect.height*0.5f);
			GUI.Label(rect,highestProfitTitle,titleStyle);
			rect = MultipleScreens.Rescale(highestProfitRect);
			contentStyle.fontSize = Mathf.FloorToInt(rect.height*0.5f);
			GUI.Label(rect,Mathf.RoundToInt(highestProfit).ToString(),contentStyle);
		}
		
		/// <summary>
		/// A click starts the mission through the level map and completes the tutorial's accept
		/// step.
		/// </summary>
		private void DrawPlayButton()
		{
			if(playButtonRect.width*playButtonRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(playButtonRect);
			buttonStyle.fontSize = Mathf.FloorToInt(rect.height*0.3f);
			if(GUI.Button(rect,playButtonLabel,buttonStyle))
			{
				levelMap.Play(mission.id);
				world.tutorialManager.Complete(Tutorial.Step.Type.LevelMap_Accept);
			}
		}
		
		/// <summary>
		/// A click starts the roll-up close through Eliminate.
		/// </summary>
		private void DrawCancelButton()
		{
			if(cancelButtonRect.width*cancelButtonRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(cancelButtonRect);
			buttonStyle.fontSize = Mathf.FloorToInt(rect.height*0.3f);
			if(GUI.Button(rect,cancelButtonLabel,buttonStyle)) Eliminate();
		}
		
		private void DrawLockBg()
		{
			if(lockBgRect.width*lockBgRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(lockBgRect);
			GUI.DrawTexture(rect,lockBg);
		}
		
		/// <summary>
		/// Shown only after AddCriteria lays it out. Example on the 522x98 banner: the icon spans x
		/// 26.1 to 130.5 and y 456.6 to 515.4, and the text takes 25% to 95% of the width.
		/// </summary>
		private void DrawCriteria()
		{
			if(criteriaRect.width*criteriaRect.height == 0) return;
			Rect rect = MultipleScreens.Rescale(criteriaRect);
			GUI.DrawTexture(rect,lockBg);
			rect = new Rect(criteriaRect.x + criteriaRect.width*0.05f,criteriaRect.y + criteriaRect.height*0.2f,criteriaRect.width*0.2f,criteriaRect.height*0.6f);
			rect = MultipleScreens.Rescale(rect);
			GUI.DrawTexture(rect,criteriaIcon,ScaleMode.ScaleToFit);
			rect = new Rect(criteriaRect.x + criteriaRect.width*0.25f,criteriaRect.y + criteriaRect.height*0.1f,criteriaRect.width*0.7f,criteriaRect.height*0.8f);
			rect = MultipleScreens.Rescale(rect);
			criteriaStyle.fontSize = B2Font.Resize(rect,new GUIContent(criteria),criteriaStyle);
			GUI.Label(rect,criteria,criteriaStyle);
		}
		
		/// <summary>
		/// Saves GUI.enabled and restores it at the end, because each button sets its own enabled
		/// state.
		/// </summary>
		protected virtual void DrawButtons()
		{
			bool e = GUI.enabled;
			bool visible = true;
			bool active = true;
			
			// An open popup disables every button.
			if(world.uiManager.hasPopup) active = false;
			
			// Both labels share the smallest fitted size: if Play fits 24 and Cancel fits 20, both
			// use 20. Only the button size matters for the fit, so the rect sits at 0,0.
			int minFont = int.MaxValue;
			foreach(Button item in buttons.Values)
			{
				Rect rect = new Rect(0,0,item.width,item.height);
				rect = MultipleScreens.Rescale(rect);
				minFont = Mathf.Min(minFont,B2Font.Resize(rect,new GUIContent(item.content.text),item.style));
			}
			foreach(Button item in buttons.Values)
			{
				GUI.enabled = active;
				switch(item.label)
				{
				case "Play":
					// Play is disabled for an Instance mission whose counter is -1, and for any
					// mission whose operations are not all available.
					if(mission.type == Type.Instance && mission.counter == -1) GUI.enabled = false;
					if(!mission.IsAllOperationAvailable()) GUI.enabled = false;
					break;
				case "Cancel":
					GUI.enabled = active;
					break;
				default:
					GUI.enabled = active;
					break;
				}
				item.visible = visible;
				
				int fontSize = minFont;
				item.style.fontSize = fontSize;
				item.OnDraw();
			}
			GUI.enabled = e;
		}
		#endregion

		#region Update
		/// <summary>
		/// The tweens advance on the fixed step; the buttons get their updates forwarded.
		/// </summary>
		public override void OnFixedUpdate()
		{
			Tweening();
			foreach(Button item in buttons.Values)
			{
				item.OnFixedUpdate();
			}
		}

		public override void OnUpdate()
		{
			foreach(Button item in buttons.Values)
			{
				item.OnUpdate();
			}
		}

		/// <summary>
		/// Each step closes 15*dt of the remaining gap, which is 30% with a 0.02 s step: widening
		/// goes 0 to 156.6 to 266.2, leaving about 7 units after 12 steps until NextTween snaps it.
		/// </summary>
		protected virtual void Tweening()
		{
			if(tween.Contains("EnlargeHor")) width += (522f - width) * 15f * Time.fixedDeltaTime;
			if(tween.Contains("EnlargeVer")) height += (_totalHeight - height) * 15f * Time.fixedDeltaTime;
			if(tween.Contains("RollHor")) width += (0f - width) * 15f * Time.fixedDeltaTime;
			if(tween.Contains("RollVer")) height += (5f - height) * 15f * Time.fixedDeltaTime;
			if(tween.Contains("FadeIn")) alpha += 1f * Time.fixedDeltaTime;
			
			// Stages change on time alone, not when the value reaches its target.
			if(Time.time < nextTween) return;
			NextTween();
		}
		#endregion

		#region Makers
		/// <summary>
		/// The bottom panel starts at y 380, leaving a 10-unit gap below the 370-high top. Unlocked
		/// missions get 30 units per task; locked ones get a fixed 290.
		/// </summary>
		private void AddBg()
		{
			bgTop = Resources.Load("UI/MissionBox/bgTop") as Texture2D;
			bgTopRect = new Rect(0f,0f,522f,370f);
			bgBottom = Resources.Load("UI/MissionBox/bgBottom") as Texture2D;
			if(mission.IsAllOperationAvailable())
				bgBottomRect = new Rect(0f,380f,522f,30f+30f*_length+20f+80f+10f);
			else
				bgBottomRect = new Rect(0f,380f,522f,290f);
			backgroundStyle.normal.background = bgBottom;
		}
		
		private void AddID()
		{
			idRect = new Rect(16f,12f,180f,60f);
		}
		
		private void AddName()
		{
			// Interrupt uses a fixed English title; types not listed leave name unchanged.
			switch(mission.type)
			{
			case Type.Career: name = Data.XML.Manager.Global.localization["MissionBox_Career_Title"]; break;
			case Type.Instance: name = Data.XML.Manager.Global.localization["Mission_Random_Title"]; break;
			case Type.Interrupt: name = "Urgent Mission"; break;
			case Type.Tutorial: name = Data.XML.Manager.Global.localization["Mission_Tutor_Title"]; break;
			}
			nameRect = new Rect(200f,20f,425f,45f);
		}
		
		private void AddImage()
		{
			imageRect = new Rect(5f,60f,512f,120f);
		}

		/// <summary>
		/// Shows the terminal operation's gate id, or the localized no-gate text when the mission
		/// has no terminal operation.
		/// </summary>
		private void AddLocation()
		{
			locationTitle = Data.XML.Manager.Global.localization["Mission_Location_Title"];
			location = string.Empty;
			operation = mission.FindOperation(Operation.Location.Terminal);
			location = (operation == null) ? Data.XML.Manager.Global.localization["Mission_Location_NoGate"] : operation.gate.id;
			// Sits flush with the image's right edge (517 - 80 = 437), so AddImage must run first.
			locationRect = new Rect(imageRect.xMax-80f,60f,80f,40f);
		}
		
		/// <summary>
		/// The aircraft name is looked up by the terminal operation's vehicle type.
		/// </summary>
		private void AddAircraft()
		{
			aircraftTitle = Data.XML.Manager.Global.localization["Mission_Aircraft_Title"];
			aircraft = string.Empty;
			Operation operation = mission.FindOperation(Operation.Location.Terminal);
			aircraft = (operation == null) ? Data.XML.Manager.Global.localization["Mission_Aircraft_NoAircraft"] : Data.XML.Manager.Global.localization["Aircraft_"+operation.vehicleType.ToString()];
			aircraftTitleRect = new Rect(330f,200f,210,25f);
			aircraftRect = new Rect(340f,217f,160f,60f);
			// Off PC, the title moves up 10 and grows 20, and the value moves down 10: the title
			// spans 190 to 235 and the value starts at 227.
			if(world.platform != Platform.PC) 
			{
				aircraftTitleRect.y-=10;
				aircraftTitleRect.height += 20;
				aircraftRect.y+=10;
			}
		}
		
		private void AddTimeLimit()
		{
			timeLimitTitle = Data.XML.Manager.Global.localization["Mission_TimeLimit_Title"];
			// The limit is copied and formatted once; later mission changes are not shown.
			timeLimit = mission.timeLimit;
			timeLimitMMSS = ToMMSS(timeLimit);
			timeLimitTitleRect = new Rect(80f,200f,210f,25f);
			timeLimitRect = new Rect(80f,217f,160f,60f);
			if(world.platform != Platform.PC) 
			{
				timeLimitTitleRect.y-=10;
				timeLimitTitleRect.height += 20;
				timeLimitRect.y+=10;
			}
		}

		private void AddExp()
		{
			expTitle = Data.XML.Manager.Global.localization["Mission_Exp"];

			exp = Mathf.CeilToInt(mission.exp);

			expTitleRect = new Rect(80f,295f,210f,25f);
			expRect = new Rect(80f,312f,160f,60f);
			if(world.platform != Platform.PC) 
			{
				expTitleRect.y-=10;
				expTitleRect.height += 20;
				expRect.y+=10;
			}
		}
		
		private void AddProfit()
		{
			profitTitle = Data.XML.Manager.Global.localization["Mission_Profit_Title"];
			profit = 0;
			profitTitleRect = new Rect(330f,295f,210f,25f);
			profitRect = new Rect(340f,312f,160f,60f);
			if(world.platform != Platform.PC) 
			{
				profitTitleRect.y-=10;
				profitTitleRect.height += 20;
				profitRect.y+=10;
			}
		}
		
		private void AddLockIcon()
		{
			lockIcon = levelMap.mbLockIcon;
			lockIconRect = new Rect(478f,8f,36f,42f);
		}
		
		/// <summary>
		/// Off Mobile, the title is 10 taller and the list moves down 10 with 40 units per task, so
		/// 3 tasks take 90 on Mobile and 120 elsewhere.
		/// </summary>
		private void AddTasks()
		{			
			taskRects = new List<Rect>();
			taskIconRects = new List<Rect>();
			
			taskTitle = Data.XML.Manager.Global.localization["Mission_Task_Title"];
			taskTitleRect = new Rect(25,385,470,25);
			if(world.platform != Platform.Mobile)
			{
				taskTitleRect.height+=10;
			}
			
			tasksRect = new Rect(50,420f,500,30*_length);
			if(world.platform != Platform.Mobile)
			{
				tasksRect.y+=10;
				tasksRect.height += 10*_length;
			}
		}
		
		private void AddStarIcon()
		{
			starIcon = levelMap.mbStarIcon;
			starIconRect = new Rect(23f,520f,39f,39f);
		}
		
		private void AddPlayButton()
		{
			playButtonLabel = Data.XML.Manager.Global.localization["Mission_Play_Button"];
			playButtonRect = new Rect(296f,530f,211f,82f);
		}
		
		private void AddCancelButton()
		{
			cancelButtonLabel = Data.XML.Manager.Global.localization["Popup_Close"];
			// Same size as Play, placed 15 units to its left: 296 - 211 - 15 = 70.
			cancelButtonRect = new Rect(playButtonRect.x-playButtonRect.width-15f,playButtonRect.y,playButtonRect.width,playButtonRect.height);
		}
		
		private void AddLockBg()
		{
			lockBg = Resources.Load("UI/MissionBox/unlock_vehicle") as Texture2D;
			lockBgRect = new Rect(0f,437f,522f,98f);
		}

		/// <summary>
		/// Replaces lockBg and the criteria text so DrawCriteria shows the locked-mission banner.
		/// </summary>
		private void AddCriteria()
		{
			lockBg = Resources.Load("UI/MissionBox/unlock_mission") as Texture2D;
			criteriaIcon = Resources.Load("UI/MissionBox/unlock_mission_icon") as Texture2D;
			criteria = Data.XML.Manager.Global.localization["Mission_Criteria"];
			criteriaRect = new Rect(0f,437f,522f,98f);
		}
		
		/// <summary>
		/// Both buttons share one style instance, so the font size set in DrawButtons applies to
		/// both.
		/// </summary>
		protected virtual void AddButtons()
		{			
			GUIStyle buttonStyle = new GUIStyle();
			buttonStyle.alignment = TextAnchor.MiddleCenter;
			buttonStyle.normal.textColor = Color.white;
			buttonStyle.normal.background = Resources.Load("GUI/Button/SquareRed/normal") as Texture2D;
			buttonStyle.active.background = Resources.Load("GUI/Button/SquareRed/active") as Texture2D;
			buttonStyle.padding = new RectOffset(5,5,2,2);
			buttonStyle.font = Resources.Load("Font/Font_officina") as Font;
			buttonStyle.fontSize = 20;
			buttonStyle.fontStyle = FontStyle.Bold;
			
			Rect rect = new Rect(0f,0f,200f,80f);
			// Uses the current width, which NextTween has already snapped to 522 by the time
			// AddContents runs. With center pivots, Play's center is 402 and its y is total height
			// minus 50 (560 for 610). Cancel then sits at 402 - 200 - 10 = 192.
			rect.x = width - rect.width/2 - 20;
			rect.y = _totalHeight - rect.height/2 - 10;
			AddButton("Play",rect,0f,new GUIContent(Data.XML.Manager.Global.localization["Mission_Accept_Button"]),buttonStyle,SpriteAlignment.Center,false);

			rect.x = rect.x - rect.width - 10f;
			AddButton("Cancel",rect,0f,new GUIContent(Data.XML.Manager.Global.localization["Popup_Close"]),buttonStyle,SpriteAlignment.Center,false);
		}
		
		/// <summary>
		/// Each button is a child GameObject under this transform. Its callback names OnButtonClick
		/// on this object and passes the label, which picks the action there.
		/// </summary>
		public void AddButton(string label,Rect rect,float rotation,GUIContent content,GUIStyle style = null,SpriteAlignment pivot = SpriteAlignment.TopLeft,bool dropShadow = false)
		{
			GameObject obj = new GameObject();
			obj.name = "Button["+label+"]";
			obj.transform.parent = transform;
			Button button = obj.AddComponent<Button>();
			button.world = world;
			button.parent = this;
			button.label = label;
			button.position = new Vector2(rect.x,rect.y);
			button.size = new Vector2(rect.width,rect.height);
			button.rotation = rotation;
			button.content = content;
			button.style = (style == null) ? new GUIStyle() : style;
			button.pivot = pivot;
			button.dropShadow = dropShadow;
			button.isFontResize = false;
			button.callback = "OnButtonClick";
			button.callbackObj = gameObject;
			button.Init();
			buttons.Add(label,button);
		}
		#endregion

		#region Helper
		/// <summary>
		/// Maps an unlock type to one of the level map's banner textures; any other type falls back
		/// to the mission one.
		/// </summary>
		private Texture2D GetLockBg(UnlockType type)
		{
			Texture2D bg = null;
			switch(type)
			{
			case UnlockType.CAR_LV:	bg = levelMap.mbVehicleBg; break;
			case UnlockType.COINS:	bg = levelMap.mbMoneyBg; break;
			case UnlockType.MISSION:bg = levelMap.mbMissionBg; break;
			case UnlockType.TROPHY:	bg = levelMap.mbTrophyBg; break;
			default: bg = levelMap.mbMissionBg; break;
			}
			return bg;
		}

		/// <summary>
		/// Picks the level map icon for an unlock type the same way, with the same mission
		/// fallback.
		/// </summary>
		private Texture2D GetCriteriaIcon(UnlockType type)
		{
			Texture2D icon = null;
			switch(type)
			{
			case UnlockType.CAR_LV:	icon = levelMap.mbVehicleIcon; break;
			case UnlockType.COINS:	icon = levelMap.mbMoneyIcon; break;
			case UnlockType.MISSION:icon = levelMap.mbMissionIcon; break;
			case UnlockType.TROPHY:	icon = levelMap.mbTrophyIcon; break;
			default: icon = levelMap.mbMissionIcon; break;
			}
			return icon;
		}
		
		/// <summary>
		/// Checks only the horizontal extent: the box is out when it lies wholly left of 0 or
		/// starts past the screen width.
		/// </summary>
		public bool IsOutOfBounds()
		{
			if(right < 0f || left > MultipleScreens.width) return true;
			return false;
		}
		#endregion

		#region Coroutine
		/// <summary>
		/// Snaps the finished stage's value to its target, pops it, schedules the next stage, and
		/// builds the contents when the new current stage is FadeIn.
		/// </summary>
		protected virtual void NextTween()
		{
			if(tween.Contains("EnlargeHor")) width = 522;
			if(tween.Contains("EnlargeVer")) height = _totalHeight;
			if(tween.Contains("FadeIn")) alpha = 1;
			
			if(tween.Contains("RollVer")) height = 5;
			
			// Once the box has rolled fully shut, removal waits 0.1 s in a coroutine.
			if(tween.Contains("RollHor")) 
			{
				width = 0;
				StartCoroutine(WaitAndSuicide(0.1f));
			}
			
			tweens.RemoveAt(0);
			delays.RemoveAt(0);
			nextTween = Time.time + delay;
			Debug.Log("ApplyTween ("+tween+")");
			
			switch(tween)
			{
			case "FadeIn":
				AddContents();
				break;
			}
		}
		
		/// <summary>
		/// Replaces any remaining opening stages with a 0.25 s vertical roll and a 0.25 s
		/// horizontal roll; the contents stay laid out while it shrinks.
		/// </summary>
		public override void Eliminate()
		{
			base.Eliminate();
			tweens = new List<string>(){ "RollVer","RollHor" };
			delays = new List<float>(){ 0.25f,0.25f };
			nextTween = Time.time + delay;
		}
		
		/// <summary>
		/// Removal is left to the level map, which looks the box up by its mission.
		/// </summary>
		private IEnumerator WaitAndSuicide(float waitTime)
		{
			yield return new WaitForSeconds(waitTime);
			levelMap.RemoveMissionBox(mission);
		}
		#endregion

		#region Event
		/// <summary>
		/// Receives the label that each child button passes through its callback.
		/// </summary>
		public virtual void OnButtonClick(string label)
		{
			Debug.Log(label);
			switch(label)
			{
			case "Play":
				world.tutorialManager.Complete(Tutorial.Step.Type.LevelMap_Accept);
				levelMap.Play(mission.id);
				world.audioManager.Play("play_btn");
				break;
			case "Cancel":
				Eliminate();
				// Clears the map's selection so this mission no longer counts as selected; the
				// cast assumes the parent is a LevelMap.Body.
				Gameplay.UI.LevelMap.Body l = parent as Gameplay.UI.LevelMap.Body;
				l.selected = string.Empty;
				world.audioManager.Play("negative_btn");
				break;
			}
		}
		#endregion
	}
}
