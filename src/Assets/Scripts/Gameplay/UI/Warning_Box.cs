/*
 * Shows one animated warning banner at a time: a background strip, an icon and a line of localized
 * text. Setting one of the four warning flags to true fills in the text and icon, makes the banner
 * visible and restarts the tween. The tween then runs from OnFixedUpdate through Tweening and
 * NextTween, which use the tweens and delays lists as a queue. While no flag is set, alpha fades
 * out by one unit per second. Init must run before any flag is set, because the setters write into
 * warningContent, which AddWarning creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Airport2015.Gameplay.UI
{
public class WarningBox : B2Base2D
{
	#region Enums
	public enum Type{
		None,
		Caution,
		NpcAirplane,
		Prohibit,
		NearProhibit,
	};
	#endregion
	
	
	#region Variables
	private Type type;
	/// <summary>
	/// Setting a flag to false only stores it. The banner then fades through OnFixedUpdate rather
	/// than hiding at once.
	/// </summary>
	private bool _isCaution, _isNpcAirplane, _isProhibit, _isNearProhibit;
	
	// bounding parts
	private Rect bgRect;
	private Rect warningIconRect, warningTextRect;
	
	// GUI styles
	private GUIStyle bgStyle;
	private GUIStyle textStyle;
	private GUIContent warningContent;
	
	// tween
	public List<string> tweens;
	public List<float> delays;
	public float nextTween;
	public float bgTweenWidth;
	public float iconTweenWidthExtraRatio, iconTweenHeightExtraRatio, iconTweenY;
	public float textTweenHeight;
	
	/// <summary>
	/// Read when isCaution is set. A positive value switches the message to a compensation notice.
	/// </summary>
	public float compensation;
	#endregion
	
	
	#region Properties
	public bool isCaution{
		get{
			return _isCaution;
		}set{
			_isCaution = value;
			if(_isCaution){
				if(compensation<=0f){
					warningContent.text = Data.XML.Manager.Global.localization["Warning_HitNpc"];
				}else{
					// The amount is floored for display, so 12.7 shows as the coin sign followed
					// by 12.
					warningContent.text = Data.XML.Manager.Global.localization["Warning_Compensation"]+" "+world.coinSign+Mathf.FloorToInt(compensation);
					// The amount is added to the mission total every time isCaution is set true,
					// even if it was already true.
					world.mission.compensation += compensation;
				}
				warningContent.image = Resources.Load("UI/WarningBox/icon_warning_1") as Texture2D;
				type = Type.Caution;
				visible = true;
				SetupTweeningValues();
			}
			
		}
	}
	
	public bool isNpcAirplane{
		get{
			return _isNpcAirplane;
		}set{
			_isNpcAirplane = value;
			if(_isNpcAirplane){
				warningContent.text = Data.XML.Manager.Global.localization["Warning_NearbyNpcAirplane"];
				warningContent.image = Resources.Load("UI/WarningBox/icon_warning_1") as Texture2D;
				type = Type.NpcAirplane;
				visible = true;
				SetupTweeningValues();
			}
			
		}
	}
	
	public bool isProhibit{
		get{
			return _isProhibit;
		}set{
			_isProhibit = value;
			if(_isProhibit){
				warningContent.text = Data.XML.Manager.Global.localization["Warning_HitBound"];
				warningContent.image = Resources.Load("UI/WarningBox/icon_warning_2") as Texture2D;
				type = Type.Prohibit;
				visible = true;
				SetupTweeningValues();
			}
		}
	}
	
	public bool isNearProhibit{
		get{
			return _isNearProhibit;
		}set{
			// Acts only on a real change, unlike the other setters, so repeated writes of the same
			// value do not restart the tween or toggle the keep-out visual.
			if(_isNearProhibit!=value){
				_isNearProhibit = value;
				world.keepOut.visible = value;
				// The near-bound message never replaces an active out-of-bounds warning. keepOut
				// still follows the flag either way.
				if(_isNearProhibit && !_isProhibit){
					warningContent.text = Data.XML.Manager.Global.localization["Warning_NearBound"];
					warningContent.image = Resources.Load("UI/WarningBox/icon_warning_1") as Texture2D;
					type = Type.NearProhibit;
					visible = true;
					SetupTweeningValues();
				}
			}
		}
	}
	public string tween{
		get{
			// "None" matches no case in Tweening, so an empty queue leaves all tween values as
			// they are.
			if(tweens.Count==0)
				return "None";
			return tweens[0];
		}
	}
	public float delay{
		get{
			// With the queue empty, nextTween becomes roughly float.MaxValue, so NextTween is
			// never reached again until SetupTweeningValues refills the queue.
			if(delays.Count==0)
				return float.MaxValue;
			return delays[0];
		}
	}
	#endregion
	
	
	#region Built-ins
	public override void Awake(){
		base.Awake();
	}
	
	public override void Init(){
		base.Init();
		
		inputPhase = InputPhase.Up;
		alpha = 0f;
		visible = false;
		
		SetupTweeningValues();
		AddGUIStyles();
		AddBg();
		AddWarning();
	}
	
	public override void OnDraw(){
		base.OnDraw();
		
		if(!isVisible)
			return;
		
		// Calculate rect
		Rect tempRect = new Rect(x+offset.x, y+offset.y, width, height);
		tempRect = MultipleScreens.Rescale(tempRect, false);
		GUI.BeginGroup(tempRect);
		GUI.enabled = true;
		GUI.color = GUI.enabled ? new Color(1f, 1f, 1f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2f);
		
		// Draw parts
		DrawBg();
		DrawWarning();
		GUI.EndGroup();		
	}
	
	public override void OnFixedUpdate(){
		base.OnFixedUpdate();
		
		// Fading happens only when no warning is active. At 1 unit per second, a fully shown
		// banner disappears in one second.
		if(!isCaution && !isNpcAirplane && !isProhibit && !isNearProhibit)
			alpha -= Time.fixedDeltaTime;
		alpha = Mathf.Clamp(alpha, 0f, 1f);
		
		// Tweening part
		Tweening();
	}
	
	public override void OnUpdate(){
		base.OnUpdate();
	}
	#endregion
	
	
	#region Functions
	public void SetupTweeningValues(){
		tweens = new List<string>();
		delays = new List<float>();
		tweens.Add("ScaleAll");
		delays.Add(1f);
		// Queues a single ScaleAll step of 1 second and resets every tween value to its start: the
		// background is 400 narrower, the icon is doubled and 10 lower, and the text is 100
		// shorter.
		nextTween = Time.time+delay;
		alpha = 0f;
		bgTweenWidth = 400f;
		iconTweenWidthExtraRatio = 1f; iconTweenHeightExtraRatio = 1f;
		iconTweenY = 10f;
		textTweenHeight = 100f;
	}

	protected void AddGUIStyles(){
		bgStyle = new GUIStyle();
		bgStyle.normal.background = Resources.Load("UI/WarningBox/warning_bg") as Texture2D;
		
		textStyle = new GUIStyle();
		textStyle.normal.textColor = Color.red;
		textStyle.font = Resources.Load("Font/impact") as Font;
		textStyle.clipping = TextClipping.Overflow;
		textStyle.alignment = TextAnchor.MiddleCenter;
	}
	
	protected void AddBg(){
		bgRect = new Rect(0f, 0f, 479f, 99f);
	}
	
	protected void AddWarning(){
		warningContent = new GUIContent();
		warningContent.text = "BE CAUTIOUS";
		warningContent.image = Resources.Load("UI/WarningBox/icon_warning_1") as Texture2D;
		// The icon is 54 by 49, centred horizontally on the 479 by 99 background and raised by 10:
		// x = 239.5 - 27 = 212.5, y = 49.5 - 24.5 - 10 = 15. The text row starts just under it, at
		// y 64.
		warningIconRect = new Rect(bgRect.x+bgRect.width/2f-54f/2f, bgRect.y+bgRect.height/2f-49f/2f-10f, 54f, 49f);
		warningTextRect = new Rect(0f, warningIconRect.y+warningIconRect.height, bgRect.width, 30f);
	}
	
	protected void DrawBg(){
		// Skips drawing while the rect still has zero area, as it does before AddBg has run.
		if(bgRect.width*bgRect.height==0f)
			return;
		Rect area = new Rect(bgRect);
		// The strip narrows by bgTweenWidth and is recentred. At the start width, 479 - 400 = 79
		// wide at x = 200; once the tween reaches zero, the full 479 at x = 0.
		area.width -= bgTweenWidth;
		area.x += bgRect.width/2f-area.width/2f;
		area = MultipleScreens.Rescale(area, false);
		GUI.DrawTexture(area, bgStyle.normal.background);
	}
	
	protected void DrawWarning(){
		if(warningIconRect.width*warningIconRect.height==0f)
			return;
		Rect area = new Rect(warningIconRect);
		// An extra ratio of 1 doubles the icon to 108 by 98. The following lines keep it centred
		// on its resting rect and push it down by iconTweenY.
		area.width *= 1f+iconTweenWidthExtraRatio;
		area.height *= 1f+iconTweenHeightExtraRatio;
		area.x += warningIconRect.width/2f-area.width/2f;
		area.y += warningIconRect.height/2f-area.height/2f+iconTweenY;
		area = MultipleScreens.Rescale(area, false);
		GUI.DrawTexture(area, warningContent.image);
		
		area = new Rect(warningTextRect);
		area.height -= textTweenHeight;
		area.y += warningIconRect.height/2f-area.height/2f-10f;
		area = MultipleScreens.Rescale(area, false);
		textStyle.fontSize = B2Font.Resize(area, new GUIContent(warningContent.text), textStyle);
		GUI.Label(area, warningContent.text, textStyle);
	}
	
	protected void Tweening(){
		switch(tween){
		case "ScaleAll":
			// Each rate is divided by the ScaleAll delay, so with delay 1 the width shrinks 1000
			// units per second (400 to 0 in 0.4 s). Alpha, icon scale, icon offset and text height
			// each reach their end values in 0.2 s.
			bgTweenWidth -= 200f*Time.fixedDeltaTime*5f/delays[tweens.IndexOf("ScaleAll")];
			// Using the value itself as the upper bound makes this only a floor at zero.
			bgTweenWidth = Mathf.Clamp(bgTweenWidth, 0f, bgTweenWidth);
			alpha += 5f*Time.fixedDeltaTime/delays[tweens.IndexOf("ScaleAll")];
			alpha = Mathf.Clamp(alpha, 0f, 1f);
			iconTweenWidthExtraRatio -= 1f*Time.fixedDeltaTime*5f/delays[tweens.IndexOf("ScaleAll")];
			iconTweenWidthExtraRatio = Mathf.Clamp(iconTweenWidthExtraRatio, 0f, iconTweenWidthExtraRatio);
			iconTweenHeightExtraRatio -= 1f*Time.fixedDeltaTime*5f/delays[tweens.IndexOf("ScaleAll")];
			iconTweenHeightExtraRatio = Mathf.Clamp(iconTweenHeightExtraRatio, 0f, iconTweenHeightExtraRatio);
			iconTweenY -= 10f*Time.fixedDeltaTime*5f/delays[tweens.IndexOf("ScaleAll")];
			iconTweenY = Mathf.Clamp(iconTweenY, 0f, iconTweenY);
			textTweenHeight -= 100f*Time.fixedDeltaTime*5f/delays[tweens.IndexOf("ScaleAll")];
			textTweenHeight = Mathf.Clamp(textTweenHeight, 0f, textTweenHeight);
			break;
			
		case "Idle":
			break;
		}
		
		// When the step's time runs out, NextTween snaps all values to their end state, so the
		// result does not depend on how many fixed steps fitted in.
		if(Time.time<nextTween)
			return;
		NextTween();
	}
	
	protected void NextTween(){
		switch(tweens[0]){
		case "ScaleAll":
			bgTweenWidth = 0f;
			alpha = 1f;
			iconTweenWidthExtraRatio = 0f; iconTweenHeightExtraRatio = 0f;
			iconTweenY = 0f;
			textTweenHeight = 0f;
			break;
		case "Idle":
			break;
		}
		// Removes the finished step from both lists together, which keeps each tween paired with
		// its delay.
		tweens.RemoveAt(0);
		delays.RemoveAt(0);
		nextTween = Time.time+delay;
		Debug.Log("ApplyTween ("+tween+")");
	}
	
	/// <summary>
	/// Clears all four flags, which lets the banner fade. isNearProhibit also hides keepOut if it
	/// was showing, and none of the false writes change the message or restart the tween.
	/// </summary>
	public void ResetAll(){
		isCaution = false;
		isNearProhibit = false;
		isProhibit = false;
		isNpcAirplane = false;
	}
	#endregion
}
}
