/*
 * Builds the on-screen touch controls as child objects: throttle, brake, steering wheel,
 * stabilize, two shoot buttons and two analog sticks. While the panel is visible, it forwards
 * draw, fixed-update and update calls to each of them. Init creates every control and then hides
 * it, so gameplay code reveals the ones it needs by name through Show and Hide. The panel never
 * appears on PC or in menu-like phases.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Airport2015.Gameplay.UI.AnalogController;

namespace Airport2015.Gameplay.UI
{
	public class ControlPanel : B2Base2D
	{
		/// <summary>
		/// Menu, garage, level map, option, result, popup and pause phases hide the panel whatever
		/// visible says; other phases follow visible, and PC hides the panel in every phase.
		/// </summary>
		public override bool isVisible
		{
			get
			{
				switch(world.phase)
				{
				case World.Phase.Menu:
				case World.Phase.Garage:
				case World.Phase.LevelMap:
				case World.Phase.Option:
				case World.Phase.Result:
				case World.Phase.Popup:
				case World.Phase.Pause:
					return false;
				default:
					if(!visible) return false;
					break;
				}
				if(world.platform == Platform.PC) return false;
				return true;
			}
		}
		
		/// <summary>
		/// Keyed by each button's label, which is also the name Show and Hide accept; adding a
		/// second button with the same label throws.
		/// </summary>
		public Dictionary<string, Button> buttons;
		/// <summary>
		/// A controller's position in this list equals its index field, so analogControllers[0] is
		/// the one named AnalogController[0].
		/// </summary>
		public List<Body> analogControllers;
		
		public Manager manager;

		public override void Awake()
		{
			buttons = new Dictionary<string, Button>();
			analogControllers = new List<Body>();
		}
		
		public override void Init()
		{
			AddGUIStyles();
			
			AddButtons();
			AddAnalogControllers();
			
			alpha = 1.0f;
			visible = true;
			// Every control starts hidden; hiding a button also forces it to Up and removes it
			// from the focus list.
			Hide("Throttle", 
					"Brake",
					"SteeringWheel",
					"AnalogController[0]",
					"AnalogController[1]",
					"Stabilize",
					"ShootLeft",
					"ShootRight");
		}

		public override void OnDraw()
		{
			if(!isVisible) return;
			Rect rect = new Rect(x + offset.x, y + offset.y, width, height);
			rect = MultipleScreens.Rescale(rect);
			
			GUI.BeginGroup(rect);
			// GUI.enabled is forced on so children draw at full colour, and because Button.OnDraw
			// copies GUI.enabled into active, every drawn button becomes active.
			GUI.enabled = true;
			GUI.color = (GUI.enabled) ? new Color(1.0f, 1.0f, 1.0f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);

			// Children draw inside the panel's group, so their positions are relative to the
			// panel's rect.
			foreach(Button button in buttons.Values)
			    button.OnDraw();

			analogControllers.ForEach(delegate(Body analogController) { analogController.OnDraw(); });

			GUI.EndGroup();
		}

		public override void OnFixedUpdate()
		{
			if(!isVisible) return;
			
			foreach(Button button in buttons.Values)
			    button.OnFixedUpdate();

			analogControllers.ForEach(delegate(Body analogController) { analogController.OnFixedUpdate(); });
		}
		public override void OnUpdate()
		{
			if(!isVisible) return;
			
			foreach(Button button in buttons.Values)
			    button.OnUpdate();

			analogControllers.ForEach(delegate(Body analogController) { analogController.OnUpdate(); });
		}
		
		protected virtual void AddGUIStyles()
		{
		}
		protected virtual void AddButtons()
		{
			GUIStyle tempStyle;
			GUIContent tempContent;
			Rect rect;

			tempStyle = new GUIStyle();
			tempStyle.normal.background = Resources.Load("UI/Throttle/normal") as Texture2D;
			tempStyle.active.background = Resources.Load("UI/Throttle/active") as Texture2D;
			// Positions are measured back from MultipleScreens' width and height, which anchors
			// these controls to the right and bottom edges.
			rect = new Rect(MultipleScreens.width - 150.0f, MultipleScreens.height - 200.0f, 171.0f, 214.0f);
			AddRepeatButton("Throttle", rect, 0.0f, new GUIContent(string.Empty), tempStyle, SpriteAlignment.Center);

			tempStyle = new GUIStyle();
			tempStyle.normal.background = Resources.Load("UI/Brake/normal") as Texture2D;
			tempStyle.active.background = Resources.Load("UI/Brake/active") as Texture2D;
			rect = new Rect(MultipleScreens.width - 400.0f, MultipleScreens.height - 200.0f, 171.0f, 214.0f);
			AddRepeatButton("Brake", rect, 0.0f, new GUIContent(string.Empty), tempStyle, SpriteAlignment.Center);
			
			tempStyle = new GUIStyle();
			tempStyle.normal.background = Resources.Load("UI/SteeringWheel/normal") as Texture2D;
			rect = new Rect(250.0f, MultipleScreens.height - 200.0f, 350.0f, 350.0f);
			AddRepeatButton("SteeringWheel", rect, 0.0f, new GUIContent(string.Empty), tempStyle, SpriteAlignment.Center);
	        
			tempStyle = new GUIStyle();
			tempStyle.normal.background = Resources.Load("GUI/Button/Circle/icon/icon_link_n") as Texture2D;
			tempStyle.active.background = Resources.Load("GUI/Button/Circle/icon/icon_link_h") as Texture2D;
			// Placed 150 units above the Brake button's top, so Brake must be added before this
			// line.
			rect = new Rect(MultipleScreens.width - 150.0f + 30.0f, buttons["Brake"].top - 150.0f, 103.0f, 102.0f);
			AddRepeatButton("Stabilize", rect, 0.0f, new GUIContent(string.Empty), tempStyle, SpriteAlignment.Center);

			tempStyle = new GUIStyle();
			tempStyle.normal.background = Resources.Load("UI/AnalogController/panel_stick") as Texture2D;
			tempContent = new GUIContent();
			tempContent.image = Resources.Load("UI/AnalogController/icons/07DI_ice") as Texture2D;
			rect = new Rect(500.0f, MultipleScreens.height - 200.0f - 214.0f + 40.0f, 103.0f, 102.0f);
			AddRepeatButton("ShootLeft", rect, 0.0f, tempContent, tempStyle, SpriteAlignment.Center);

			tempStyle = new GUIStyle();
			tempStyle.normal.background = Resources.Load("UI/AnalogController/panel_stick") as Texture2D;
			tempContent = new GUIContent();
			tempContent.image = Resources.Load("UI/AnalogController/icons/07DI_ice") as Texture2D;
			rect = new Rect(MultipleScreens.width - 500.0f, MultipleScreens.height - 200.0f - 214.0f + 40.0f, 103.0f, 102.0f);
			AddRepeatButton("ShootRight", rect, 0.0f, tempContent, tempStyle, SpriteAlignment.Center);
		}
		/// <summary>
		/// SteeringWheel gets its own component type and every other label gets RepeatButton. style
		/// is assigned before Init because Button.Init copies its normal and active textures into
		/// backgrounds.
		/// </summary>
		protected virtual void AddRepeatButton(string label, Rect rect, float rotation, GUIContent content, GUIStyle style = null, SpriteAlignment pivot = SpriteAlignment.TopLeft)
		{
			GameObject gameObject = new GameObject();
			// The hash code keeps object names distinct.
			gameObject.name = "RepeatButtons[" + label + "] (" + gameObject.GetHashCode() + ")";
			gameObject.transform.parent = transform;
			
			Button button;
			switch(label)
			{
			case "SteeringWheel":
				button = gameObject.AddComponent<SteeringWheel>();
				break;
			default:
				button = gameObject.AddComponent<RepeatButton>();
				break;
			}
			button.world = world;
			button.parent = this;
			button.label = label;
		    button.position = new Vector2(rect.x, rect.y);
		    button.size = new Vector2(rect.width, rect.height);
			button.rotation = rotation;
			button.content = content;
		    button.style = (style == null) ? new GUIStyle() : style;
			button.pivot = pivot;

			// No callback is set, so these buttons send no message on release.
			button.callbackObj = null;
			button.callback = string.Empty;
			
			button.Init();
			buttons.Add(label, button);
		}

		protected virtual void AddAnalogControllers()
		{
			// Two 377-unit sticks at y 300, one 100 units from the left edge and one 100 units
			// from the right.
			AddAnalogController(new Rect(100.0f, 300, 377.0f, 377.0f));
			AddAnalogController(new Rect(MultipleScreens.width - 100.0f - 377.0f, 300, 377.0f, 377.0f));
		}
		protected virtual void AddAnalogController(Rect rect)
		{
			GameObject gameObject = new GameObject();
			gameObject.name = "AnalogController[" + analogControllers.Count + "] (" + gameObject.GetHashCode() + ")";
			gameObject.transform.parent = transform;

			Body analogController = gameObject.AddComponent<Body>();
			analogController.world = world;
			analogController.parent = this;
			analogController.controlPanel = this;
			// index is read before the Add, so the first controller gets 0 and the second gets 1.
			analogController.index = analogControllers.Count;
			analogController.position = new Vector2(rect.x, rect.y);
			analogController.size = new Vector2(rect.width, rect.height);
			analogController.pivot = SpriteAlignment.TopLeft;
			analogController.Init();
			analogControllers.Add(analogController);
		}

		/// <summary>
		/// Names found in buttons are shown directly; otherwise only the two analog controller
		/// names are recognised, and any other name is ignored.
		/// </summary>
		public void Show(params string[] names)
		{
			foreach(var name in names)
			{
				if(buttons.ContainsKey(name))
				{
					buttons[name].visible = true;
				}
				else
				{
					switch(name)
					{
					case "AnalogController[0]": analogControllers[0].visible = true; break;
					case "AnalogController[1]": analogControllers[1].visible = true; break;
					}
				}
			}
		}
		/// <summary>
		/// Mirrors Show; the analog cases rely on both controllers existing, as
		/// AddAnalogControllers creates them.
		/// </summary>
		public void Hide(params string[] names)
		{
			foreach(var name in names)
			{
				if(buttons.ContainsKey(name))
				{
					buttons[name].visible = false;
				}
				else
				{
					switch(name)
					{
					case "AnalogController[0]": analogControllers[0].visible = false; break;
					case "AnalogController[1]": analogControllers[1].visible = false; break;
					}
				}
			}
		}
	}
}
