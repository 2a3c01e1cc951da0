/*
 * Draws a box with fading text next to the mouse for IMGUI tooltips. OnDraw is called from a GUI
 * pass. It draws the box at the current alpha and, on a Repaint where GUI.tooltip has changed,
 * calls OnMouseOut for the old key and OnMouseOver for the new one. OnMouseOver maps known keys to
 * localized text and starts a fade-in; OnMouseOut starts a fade-out. OnFixedUpdate moves alpha one
 * step toward the target through Tweening. Init must run before drawing, because it creates
 * content.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Data.XML;

namespace Airport2015.Gameplay
{
	public class TooltipBox : MonoBehaviour {

		private float alpha;
		private float letterHeight;

		private string lastTooltip;

		GUIContent content;

		public List<string> tweens;
		/// <summary>
		/// The setter clears the list before adding, so it holds at most one entry; an empty list
		/// reads as "None".
		/// </summary>
		public string tween
		{
			get
			{
				if(tweens.Count == 0)
				{
					return "None";
				}
				else
				{
					return tweens[0];
				}
			}
			set
			{
				tweens.Clear();
				tweens.Add(value);
			}
		}

		public GUIStyle style;
		
		void Awake() {

			// Created in Awake so that the tween property works even before Init.
			tweens = new List<string>();
		}

		public void Init(){
			alpha = 0f;
			letterHeight = 30f;
			// A single space differs from an empty tooltip. The first Repaint with no tooltip
			// therefore calls OnMouseOut(" "), starting a fade-out from alpha 0, which ends at
			// once and clears the text.
			lastTooltip = " ";
			content = new GUIContent();
		}
		
		public void OnFixedUpdate () {
			Tweening();
		}

		public void Tweening(){

			// Alpha moves 2 per second. With a 0.02 s step each call changes it by 0.04, so a full
			// fade takes 25 calls.
			float limit = 2f * Time.deltaTime;
			switch(tween)
			{
				case "FadeIn":
				{
					if(alpha + limit < 1f)
					{
						alpha += limit;
					}
					else
					{
						alpha = 1f;
						// Setting "None" makes later calls do nothing until a new fade is
						// requested.
						tween = "None";
					}
					break;
				}
				case "FadeOut":
				{
					if(alpha - limit > 0f)
					{
						alpha -= limit;
					}
					else
					{
						alpha = 0f;
						tween = "None";
						// The text is cleared only once the fade-out ends, so the box keeps its
						// text while fading.
						content.text = string.Empty;
					}
					break;
				}
				
			}
		}
		
		public void OnDraw () {
			// GUI.color remains set after this method returns, so later GUI calls in the same pass
			// inherit this alpha.
			GUI.color = new Color(1f,1f,1f,alpha);
			DrawTooltip();


			// The handlers run only on Repaint events and only when the tooltip differs from the
			// last one seen, so each change fires them once.
			if(Event.current.type != EventType.Repaint || GUI.tooltip == lastTooltip)
			{
				return;
			}

			// Moving straight from one key to another sets FadeOut and then FadeIn in the same
			// call; the later FadeIn replaces it.
			if(lastTooltip != string.Empty)
			{
				OnMouseOut(lastTooltip);
			}

			if(GUI.tooltip != string.Empty)
			{
				OnMouseOver(GUI.tooltip);
			}

			lastTooltip = GUI.tooltip;

		}

		public void OnMouseOver(string tooltip){
			switch(tooltip)
			{
				case "Aircraft":
				{
					content.text = Manager.Global.localization["ToolTip_Aircraft"];
					break;
				}
				case "Passenger":
				{
					content.text = Manager.Global.localization["ToolTip_Passenger"];
					break;
				}
				case "Cargo":
				{
					content.text = Manager.Global.localization["ToolTip_Cargo"];
					break;
				}
				case "Resource":
				{
					content.text = Manager.Global.localization["ToolTip_Resource"];
					break;
				}
				case "Ice":
				{
					content.text = Manager.Global.localization["ToolTip_Ice"];
					break;
				}
				case "Tower":
				{
					content.text = Manager.Global.localization["ToolTip_Tower"];
					break;
				}
				case "Garage":
				{
					content.text = Manager.Global.localization["ToolTip_Garage"];
					break;
				}
				case "Pushback":
				{
					content.text = Manager.Global.localization["ToolTip_Pushback"];
					break;
				}
				case "JetBridge":
				{
					content.text = Manager.Global.localization["ToolTip_JetBridge"];
					break;
				}
				case "CargoLoader":
				{
					content.text = Manager.Global.localization["ToolTip_CargoLoader"];
					break;
				}
				case "CargoTransporter":
				{
					content.text = Manager.Global.localization["ToolTip_CargoTransporter"];
					break;
				}
				case "Catering":
				{
					content.text = Manager.Global.localization["ToolTip_Catering"];
					break;
				}
				case "Refuel":
				{
					content.text = Manager.Global.localization["ToolTip_Refuel"];
					break;
				}
				case "Deice":
				{
					content.text = Manager.Global.localization["ToolTip_Deice"];
					break;
				}
				case "SnowPlow":
				{
					content.text = Manager.Global.localization["ToolTip_SnowPlow"];
					break;
				}
				case "SnowBlower":
				{
					content.text = Manager.Global.localization["ToolTip_SnowBlower"];
					break;
				}
				case "SnowBroom":
				{
					content.text = Manager.Global.localization["ToolTip_SnowBroom"];
					break;
				}
				case "PassengerStair":
				{
					content.text = Manager.Global.localization["ToolTip_PassengerStair"];
					break;
				}
				case "PassengerBus":
				{
					content.text = Manager.Global.localization["ToolTip_PassengerBus"];
					break;
				}
				case "ElectricityTransporter":
				{
					content.text = Manager.Global.localization["ToolTip_ElectricityTransporter"];
					break;
				}
				case "FollowMe":
				{
					content.text = Manager.Global.localization["ToolTip_FollowMe"];
					break;
				}
				// Unknown keys clear the text and start no fade-in, so a fade-out started just
				// before keeps running.
				default:
				{
					content.text = string.Empty;
					break;
				}
			}

			if(content.text != string.Empty)
			{
				tween = "FadeIn";
			}

		}

		public void OnMouseOut(string tooltip){
			tween = "FadeOut";
		}

		public void DrawTooltip () {

			// The style is rebuilt on every draw, with its font size taken from letterHeight
			// rescaled for the screen.
			style = new GUIStyle("box");
			style.fontSize = Mathf.FloorToInt(MultipleScreens.Rescale(letterHeight));
			style.normal.textColor = Color.white;
			style.alignment = TextAnchor.MiddleCenter;
	
			Vector3 position = Input.mousePosition;
			// mousePosition counts y up from the bottom, while GUI counts from the top. With a
			// screen height of 1080, a mouse y of 100 becomes 980.
			position.y = Screen.height - position.y;

			Vector2 size = style.CalcSize(content);

			// The box sits 10 pixels right of and below the cursor and is 20% larger than the
			// content.
			Rect rect = new Rect(position.x + 10, position.y + 10, size.x * 1.2f, size.y * 1.2f);
			
			GUI.Box(rect, content.text, style);
		}
	}
}
