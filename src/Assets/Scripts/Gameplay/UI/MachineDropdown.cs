/*
 * Draws a toggle that slides open sideways to show machine buttons. OnFixedUpdate tweens the size
 * towards 512x80 when Down and 80x80 when Up. Slide then places the buttons from the gradient's x
 * so they move with the width. OnDraw draws the gradient and buttons first, then the 80x80
 * background and icon over them. A button is enabled only if its machine level is above zero and
 * no excluded tutorial step is active; JetBridge also needs a Terminal operation in the mission.
 * Only the top-left hitRect toggles the state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Airport2015.Data;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay.UI
{
	public class MachineDropdown : Toggle
	{
		public Dictionary<string,Button> buttons;
		
		public UnityEngine.Texture2D gradient;

		public Rect hitRect;

		public Rect bgRect;

		public Rect imageRect;

		public Rect gradientRect;

		/// <summary>
		/// The parent cast to MachineMenu; null if the parent is some other type.
		/// </summary>
		public MachineMenu menu
		{
			get
			{
				return this.parent as MachineMenu;
			}
		}

		public override void Awake()
		{
			base.Awake();
			this.buttons = new Dictionary<string, Button>();
		}
		
		public override void Init()
		{
			base.Init();
			this.AddBg();
			this.AddImage();
			this.AddGradient();
			// The hit area matches the icon square, so clicks on the open strip do not flip the
			// toggle.
			this.hitRect = new Rect(0f, 0f, 80f, 80f);
		}
		
		public override void OnDraw()
		{
			if (!this.isVisible)
			{
				return;
			}
			this.active = GUI.enabled;
			Rect rect = new Rect(this.x + this.offset.x, this.y + this.offset.y, this.width, this.height);
			rect = MultipleScreens.Rescale(rect, false);
			if (this.isFontResize)
			{
				this.style.fontSize = B2Font.Resize(rect, this.content, this.style, null);
			}
			Matrix4x4 matrix = GUI.matrix;
			if (this.rotation != 0f)
			{
				GUIUtility.RotateAroundPivot(this.rotation, MultipleScreens.Rescale(this.center, false));
			}
			Color backgroundColor = GUI.backgroundColor;
			GUI.BeginGroup(rect);
			// Forced on so the gradient uses the white, alpha-based color instead of grey.
			GUI.enabled = true;
			GUI.color = ((!GUI.enabled) ? new Color(0.5f, 0.5f, 0.5f, 2f) : new Color(1f, 1f, 1f, this.alpha));
			this.DrawGradient();
			// DrawButtons changes GUI.enabled for each button, so the state is saved here and
			// restored before the background and icon are drawn.
			bool enabled=GUI.enabled;
			this.DrawButtons();
			GUI.enabled = enabled;
			GUI.color = ((!GUI.enabled) ? new Color(0.5f, 0.5f, 0.5f, 2f) : new Color(1f, 1f, 1f, this.alpha));
			this.DrawBg();
			this.DrawImage();
			GUI.EndGroup();
			GUI.backgroundColor = backgroundColor;
			GUI.matrix = matrix;
		}
		
		protected void DrawGradient()
		{
			Rect rect = MultipleScreens.Rescale(this.gradientRect, false);
			GUI.DrawTexture(rect,this.gradient, ScaleMode.StretchToFill);
		}
		
		protected void DrawButtons()
		{
			// While right is at most 80, the collapsed icon width, no buttons are drawn.
			if(right <= 80f)
				return;
			foreach (Button current in this.buttons.Values)
			{
				bool available = true;
                List<string> exceptMachines = new List<string>()
                {
                    "C1",
                    "C2",
                    "D1"
                };
				// During tutorial steps C1, C2 and D1 every button is disabled.
				if (this.world.tutorialManager.step != null && exceptMachines.Contains(this.world.tutorialManager.step.id))
				{
					available = false;
				}
				switch (current.label)
				{
				case "Pushback":
					// A machine whose level is zero or less is shown disabled.
					if (Preferences.Global.machineLevels["Pushback"] <= 0)
				    {
					    available = false;
				    }
				    break;
				case "JetBridge":
					if (Preferences.Global.machineLevels["JetBridge"] <= 0)
				    {
					    available = false;
				    }
					// JetBridge also needs a current mission that has a Terminal operation.
					if(world.mission == null || !world.mission.HasOperation(Operation.Location.Terminal))
					{
						available = false;
					}
					UnityEngine.GUI.enabled = available;
				    break;
				case "CargoLoader":
					if (Preferences.Global.machineLevels["CargoLoader"] <= 0)
				    {
					    available = false;
				    }
				    break;
				case "CargoTransporter":
					if (Preferences.Global.machineLevels["CargoTransporter"] <= 0)
					{
						available = false;
					}
					break;
				case "Refuel":
					if (Preferences.Global.machineLevels["Refuel"] <= 0)
					{
						available = false;
					}
					break;
				case "Catering":
					if (Preferences.Global.machineLevels["Catering"] <= 0)
				    {
					    available = false;
				    }
				    break;
				case "Deice":
					if (Preferences.Global.machineLevels["Deice"] <= 0)
				    {
					    available = false;
				    }
				    break;
				case "SnowPlow":
					if (Preferences.Global.machineLevels["SnowPlow"] <= 0)
				    {
					    available = false;
				    }
				    break;
				case "SnowBlower":
					if (Preferences.Global.machineLevels["SnowBlower"] <= 0)
				    {
					    available = false;
				    }
				    break;
				case "SnowBroom":
					if (Preferences.Global.machineLevels["SnowBroom"] <= 0)
				    {
					    available = false;
				    }
				    break;
				case "PassengerStair":
					if (Preferences.Global.machineLevels["PassengerStair"] <= 0)
				    {
					    available = false;
				    }
				    break;
				case "PassengerBus":
					if (Preferences.Global.machineLevels["PassengerBus"] <= 0)
				    {
					    available = false;
				    }
				    break;
				case "ElectricityTransporter":
					if (Preferences.Global.machineLevels["ElectricityTransporter"] <= 0)
					{
						available = false;
					}
					break;
				case "FollowMe":
					if (Preferences.Global.machineLevels["FollowMe"] <= 0)
				    {
					    available = false;
				    }
				    break;
				}
				// Each button draws with GUI.enabled set to its own availability, and active
				// copies that value.
				UnityEngine.GUI.enabled = available;
				
				current.active = UnityEngine.GUI.enabled;
				current.OnDraw();
			}
		}
		
		protected void DrawBg()
		{
			Rect rect = MultipleScreens.Rescale(this.bgRect, false);
			Texture2D background = this.GetBackground(this.status);
			if (background != null)
			{
				GUI.DrawTexture(rect,background);
			}
		}
		
		protected void DrawImage()
		{
			if (this.content.image == null)
			{
				return;
			}
			Rect rect = MultipleScreens.Rescale(this.imageRect, false);
			GUI.DrawTexture(rect,this.content.image, ScaleMode.ScaleToFit);
		}
		
		public override void OnUpdate()
		{
			if (!this.isVisible)
			{
				return;
			}
			base.OnUpdate();
			foreach (Button current in this.buttons.Values)
			{
				current.OnUpdate();
			}
		}
		
		public override void OnFixedUpdate()
		{
			if (!this.isVisible)
			{
				return;
			}
			base.OnFixedUpdate();
			this.Tween();
			this.Slide();
			foreach (Button current in this.buttons.Values)
			{
				current.OnFixedUpdate();
			}
		}
		
		private void Tween()
		{
			// Moves a share of the remaining gap each step, 5*dt of it. With dt 0.02 that is 10%,
			// so opening from 80 to 512 adds 43.2 to the width on the first step. It snaps when
			// within 1 unit.
			var a = this.size;
			var b = Vector2.zero;
			switch (this.status)
			{
			case Button.Status.Up:
				b = new Vector2(80f, 80f);
				break;
			case Button.Status.Down:
				b = new Vector2(512f, 80f);
				break;
			}
			float magnitude = Vector2.Distance(a, b);
			if (magnitude < 1.0f)
			{
				this.size = b;
			}
			Vector2 v = b - a;
			this.size += v * 5 * Time.fixedDeltaTime;
		}
		
		private void Slide()
		{
			// Keeps the gradient right-aligned. At width 512 with a 432-wide gradient, x is 80; at
			// width 80, x is -352 and the group clips the strip.
			this.gradientRect.x = this.width - this.gradientRect.width;
			float num = 20f;
			int num2 = 0;
			foreach (Button current in this.buttons.Values)
			{
				// Places the buttons 20 units apart, starting 20 units past the gradient's x; a
				// 60-wide second button starts at gradientX + 20 + 80.
				current.x = num + this.gradientRect.x + (current.width + num) * num2;
				num2++;
			}
		}
		
		protected override void OnUp()
		{
			// Uses left and top with the hitRect size, so the hit area stays 80x80 whatever the
			// current width.
			Rect rect = Rect.MinMaxRect(this.left, this.top, this.left + this.hitRect.width, this.top + this.hitRect.height);
			rect = MultipleScreens.Rescale(rect, false);
			Vector2 vector = new Vector2(-1f, -1f);
			switch (this.world.platform)
			{
			case Platform.PC:
				if (this.world.b2Input.GetMouseButtonDown(0))
				{
					vector = this.world.b2Input.mousePosition;
					vector.y = (float)Screen.height - vector.y;
				}
				break;
			case Platform.Mobile:
				if (this.world.b2Input.GetTouchBegan(out this.fingerId))
				{
					Touch touch = this.world.b2Input.FindTouch(this.fingerId);
					vector = touch.position;
					vector.y = (float)Screen.height - vector.y;
				}
				break;
			}
			if (!rect.Contains(vector))
			{
				return;
			}
			switch (this.status)
			{
			case Button.Status.Up:
				this.status = Button.Status.Down;
				break;
			case Button.Status.Down:
				this.status = Button.Status.Up;
				break;
			}
			if (this.callbackObj != null)
			{
				switch (this.status)
				{
				case Button.Status.Up:
					Debug.Log(string.Concat(new string[]
				    {
				        "SendMessage (",
				        base.name,
				        ") -> OnToggleUp (parameter: ",
				        this.label,
				        ") (",
				        this.callbackObj.name,
				        ")"
				    }));
					this.callbackObj.SendMessage("OnToggleUp", this.label);
				    break;
				case Button.Status.Down:
					Debug.Log(string.Concat(new string[]
				    {
				        "SendMessage (",
				        base.name,
				        ") -> OnToggleDown (parameter: ",
				        this.label,
				        ") (",
				        this.callbackObj.name,
				        ")"
				    }));
					this.callbackObj.SendMessage("OnToggleDown", this.label);
				    break;
				}
			}
			this.world.audioManager.Play("ui_click", null, false, 128);
		}
		
		public void AddBg()
		{
			this.bgRect = new Rect(0f, 0f, 80f, 80f);
		}
		
		public void AddImage()
		{
			this.imageRect = new Rect(0f, 0f, 80f, 80f);
		}
		
		public void AddGradient()
        {
            this.gradient = Resources.Load("GUI/VehicleMenu/bar_onNormal") as Texture2D;
			// 512 minus the 80-wide background gives 432, the part of the open width not covered
			// by the icon; AddBg has to run before this.
			this.gradientRect = new Rect(0f, 0f, 512f - this.bgRect.width, 80f);
			this.gradientRect.x = this.width - this.gradientRect.width;
		}
		
		public void AddButton(string label, Rect rect, float rotation, GUIContent content, GUIStyle style = null, SpriteAlignment pivot = SpriteAlignment.TopLeft, bool dropShadow = false)
		{
			GameObject gameObject = new GameObject();
			gameObject.name = "Button[" + label + "]";
			gameObject.transform.parent = base.transform;
			Button button = gameObject.AddComponent<Button>();
			button.world = this.world;
			button.parent = this;
			button.label = label;
			button.position = new Vector2(rect.x, rect.y);
			button.size = new Vector2(rect.width, rect.height);
			button.rotation = rotation;
			button.content = content;
			// Each button gets its own style copy so per-button changes leave the caller's style
			// alone.
			button.style = ((style != null) ? new GUIStyle(style) : new GUIStyle());
			button.pivot = pivot;
			button.dropShadow = dropShadow;
			button.callback = "OnButtonClick";
			// Clicks go to the parent's GameObject, not to this dropdown.
			button.callbackObj = ((Component)this.parent).gameObject;
			button.Init();
			// Starts inactive; DrawButtons sets active on every draw.
			button.active = false;
			this.buttons.Add(label, button);
		}
	}
}
