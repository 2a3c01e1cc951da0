/*
 * Draws and drives a garage shop panel for one vehicle type, letting the player buy the vehicle,
 * preview its next upgrade level and pay for that level with coins. Init loads the per-level
 * tables for the vehicle, builds the styles and lays out a chain of rectangles, each placed
 * relative to the one before. OnDraw then renders those rectangles every frame inside one GUI
 * group through the matching Draw methods. Everything shown reads the current level live from
 * Global.machineLevels, where -1 means locked, 0 means not yet bought and 5 is the cap. Presses go
 * to OnButtonClick, which switches between the Normal and Upgrade phases, and a confirmed purchase
 * runs through OnUpgradeClick, which spends coins, raises the level, saves preferences and pushes
 * the new speed into the world.
 */
namespace Airport2015.Gameplay.UI
{
	using static Airport2015.Data.Preferences;
	using Airport2015.Data.XML;
	using Airport2015.Gameplay;
	using Airport2015.Gameplay.Dynamic;
	using Airport2015.Gameplay.Tutorial;
	using Airport2015.Gameplay.UI.Garage;
	using Airport2015.Properties;
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Vehicle = Airport2015.Gameplay.Dynamic.Vehicle;
	
	public class UpgradeBox : B2Base2D
	{
		/// <summary>
		/// Normal shows the buy or open-upgrade button, while Upgrade shows the preview bars, the
		/// next values and the confirm and cancel buttons. None is never assigned in this class.
		/// </summary>
		public enum Phase
		{
			None,
			Normal,
			Upgrade
		}
		
		/// <summary>
		/// Init sets this to Normal and OnButtonClick switches it; every Draw method whose output
		/// differs between the phases checks it.
		/// </summary>
		public UpgradeBox.Phase phase;
		
		/// <summary>
		/// Translate compares this with individual.index, and the box slides on screen only while
		/// the two match.
		/// </summary>
		public int index;
		/// <summary>
		/// The name of this value keys the level in Global.machineLevels, the properties read in
		/// Init and the localization keys for the subtitle and description.
		/// </summary>
		public Vehicle.Type vehicleType;
		public string title;
		
		public string subTitle;
		public string description;
		public GUIContent profitContent;
		public GUIContent speedContent;
		
		/// <summary>
		/// Awake creates this dictionary and only AddButton fills it, keyed by label; OnUpdate and
		/// OnFixedUpdate forward to every entry.
		/// </summary>
		public Dictionary<string, Button> buttons;
		public Texture2D upperArrow;
		public Texture2D horizontalLine;
		public Texture2D barBack;
		public Texture2D barFore;
		public Texture2D barPreview;
		/// <summary>
		/// Layout rectangles in box-local units, filled by the Add methods during Init; a rect left
		/// at zero area makes its Draw method skip.
		/// </summary>
		public Rect bgRect;
		public Rect upperArrowRect;
		public Rect titleRect;
		public Rect subBgRect;
		public Rect subTitleRect;
		public Rect descriptionRect;
		public Rect horizontalLineRect;
		public Rect profitTitleRect;
		public Rect profitBarRect;
		public Rect profitBonusRect;
		public Rect speedTitleRect;
		public Rect speedBarRect;
		public Rect speedRect;
		public Rect openUpgradeRect;
		public Rect confirmUpgradeRect;
		public Rect cancelUpgradeRect;
		
		public GUIStyle bgGreyStyle;
		public GUIStyle bgWhiteStyle;
		public GUIStyle textStyle;
		public GUIStyle buttonStyle;
		
		/// <summary>
		/// Grows by the fixed time step on each tick, and OnDraw feeds it through |sin| so the
		/// preview alpha pulses between 0 and 1, repeating every π seconds.
		/// </summary>
		private float barAlpha;
		
		public Color white;
		public Color grey;
		public Color darkGrey;
		public Color purple;
		/// <summary>
		/// Per-level tables for this vehicle type, read in Init. costs is indexed by the current
		/// level, while speeds and bonuses are indexed by the level minus one for the current
		/// value.
		/// </summary>
		public Machine propsMachine;
		/// <summary>
		/// Supplies the title and description font sizes and the selected index that Translate
		/// compares with index.
		/// </summary>
		public Individual individual;
		
		public string longestDescription;
		
		#region Properties
		
		/// <summary>
		/// Price of the next level: costs[level] is what it takes to move from level to level+1, so
		/// at level 2 the player pays costs[2] to reach 3. At level 5 or above this returns 0
		/// instead of indexing past the table.
		/// </summary>
		public float cost
		{
			get
			{
				if (machineLevel >= 5)
				{
					return 0f;
				}
				
				return propsMachine.costs[machineLevel];
			}
		}
		
		/// <summary>
		/// Current multiplier, read from speeds[level - 1], so level 1 reads entry 0. The display
		/// code shows it only when the level is above 0.
		/// </summary>
		public float speed
		{
			get
			{
				return propsMachine.speeds[machineLevel - 1];
			}
		}
		
		public float bonus
		{
			get
			{
				return propsMachine.bonuses[machineLevel - 1];
			}
		}
		
		/// <summary>
		/// Value at the next level, speeds[level], and nextBonus works the same way; both are read
		/// only while the level is between 1 and 4, so entry 4 is the highest one used.
		/// </summary>
		public float nextSpeed
		{
			get
			{
				return propsMachine.speeds[machineLevel];
			}
		}
		
		public float nextBonus
		{
			get
			{
				return propsMachine.bonuses[machineLevel];
			}
		}
		
		/// <summary>
		/// Read from Global on every access rather than cached, so a purchase made in
		/// OnUpgradeClick shows up on the next draw.
		/// </summary>
		public int machineLevel
		{
			get
			{
				return Global.machineLevels[vehicleType.ToString()];
			}
		}
		
		#endregion
		
		#region Airport2015.Gameplay.UI.UpgradeBox
		
		/// <summary>
		/// The dictionary must exist before AddButton runs.
		/// </summary>
		public override void Awake()
		{
			this.buttons = new Dictionary<string, Button>();
		}
		
		/// <summary>
		/// Order matters here. The styles must exist before anything draws, and each Add layout
		/// method places its rect from the rects set by earlier ones, so with bgRect at y 16 the
		/// title sits at y 26 with height 50 and the white sub background starts at y 86.
		/// </summary>
		public override void Init()
		{
			this.phase = UpgradeBox.Phase.Normal;
			this.alpha = 1f;
			this.visible = true;
			
			this.propsMachine = Data.XML.Manager.Global.ReadPropertiesMachine(this.vehicleType.ToString());
			this.AddGUIStyle();
			this.AddBg();
			this.AddTitle();
			this.AddSubBg();
			this.AddSubTitle();
			this.AddDescription();
			this.AddHorizontalLine();
			this.AddProfitTitle();
			this.AddProfitBar();
			this.AddProfitBonus();
			this.AddSpeedTitle();
			this.AddSpeedBar();
			this.AddSpeed();
			this.AddButtons();
		}
		
		public override void OnDraw()
		{
			if (!this.isVisible)
			{
				return;
			}
			
			// The box's rect, moved by offset, opens a GUI group, so every element rect below is
			// relative to the box origin and clipped to it.
			Rect rect = new Rect(this.x + this.offset.x, this.y + this.offset.y, this.width, this.height);
			rect = MultipleScreens.Rescale(rect, false);
			GUI.BeginGroup(rect);
			// While a popup is open the whole box is disabled and drawn with a fixed grey tint;
			// active records that state for the preview bars.
			GUI.enabled = !this.world.uiManager.hasPopup;
			this.active = GUI.enabled;
			GUI.color = (!GUI.enabled) ? new Color(0.5f, 0.5f, 0.5f, 2f) : new Color(1f, 1f, 1f, this.alpha);
			this.DrawBg();
			this.DrawTitle();
			this.DrawSubBg();
			this.DrawSubTitle();
			this.DrawDescription();
			this.DrawHorizontalLine();
			this.DrawProfitTitle();
			this.DrawProfitBar();
			this.DrawProfitBonus();
			this.DrawSpeedTitle();
			this.DrawSpeedBar();
			this.DrawSpeed();

			this.DrawButtons();
			
			// The color is set again after the main content so that only the preview segments
			// pulse with barAlpha; they are drawn last so they sit over the filled bars.
			GUI.color = (!GUI.enabled) ? new Color(0.5f, 0.5f, 0.5f, 2f) : new Color(1f, 1f, 1f, Mathf.Abs(Mathf.Sin(this.barAlpha)));
			this.DrawProfitBarPreview();
			this.DrawSpeedBarPreview();
			GUI.EndGroup();
		}
		
		protected void DrawBg()
		{
			// Like every Draw method here, this skips a zero-area rect, which also covers a draw
			// that happens before Init has laid the rect out.
			if (this.bgRect.width * this.bgRect.height == 0f)
			{
				return;
			}
			
			Rect position = MultipleScreens.Rescale(this.bgRect, false);
			GUI.Box(position, string.Empty, this.bgGreyStyle);
		}
		
		protected void DrawUpperArrow()
		{
			if (this.upperArrowRect.width * this.upperArrowRect.height == 0f)
			{
				return;
			}
			
			Rect position = MultipleScreens.Rescale(this.upperArrowRect, false);
			GUI.DrawTexture(position, this.upperArrow);
		}
		
		protected void DrawTitle()
		{
			if (this.titleRect.width * this.titleRect.height == 0f)
			{
				return;
			}
			
			Rect position = MultipleScreens.Rescale(this.titleRect, false);
			// All text drawing shares textStyle, so each method sets its own alignment, color and
			// size instead of relying on what the previous call left behind.
			this.textStyle.alignment = TextAnchor.MiddleLeft;
			this.textStyle.normal.textColor = this.white;
			this.textStyle.fontSize = Mathf.FloorToInt(this.individual.upgradeBoxTitleFontSize);
			GUI.Label(position, this.title, this.textStyle);
		}
		
		protected void DrawSubBg()
		{
			if (this.subBgRect.width * this.subBgRect.height == 0f)
			{
				return;
			}
			
			Rect position = MultipleScreens.Rescale(this.subBgRect, false);
			GUI.Box(position, string.Empty, this.bgWhiteStyle);
		}
		
		protected void DrawSubTitle()
		{
			if (this.subTitleRect.width * this.subTitleRect.height == 0f)
			{
				return;
			}
			
			Rect rect = MultipleScreens.Rescale(this.subTitleRect, false);
			this.textStyle.alignment = TextAnchor.MiddleLeft;
			this.textStyle.normal.textColor = this.purple;
			// B2Font.Resize picks a font size that fits the text into the rect, whereas the title
			// and description take fixed sizes from individual.
			this.textStyle.fontSize = B2Font.Resize(rect, new GUIContent(this.subTitle), this.textStyle, null);
			GUI.Label(rect, this.subTitle, this.textStyle);
		}
		
		protected void DrawDescription()
		{
			if (this.descriptionRect.width * this.descriptionRect.height == 0f)
			{
				return;
			}
			
			Rect position = MultipleScreens.Rescale(this.descriptionRect, false);
			this.textStyle.alignment = TextAnchor.UpperLeft;
			this.textStyle.normal.textColor = this.grey;
			// Word wrap lets the description flow over several lines inside its 180-unit-high
			// rect.
			this.textStyle.wordWrap = true;
			this.textStyle.fontSize = Mathf.FloorToInt(this.individual.upgradeBoxDescriptionFontSize);
			GUI.Label(position, this.description, this.textStyle);
		}
		
		protected void DrawHorizontalLine()
		{
			if (this.horizontalLineRect.width * this.horizontalLineRect.height == 0f)
			{
				return;
			}
			
			Rect position = MultipleScreens.Rescale(this.horizontalLineRect, false);
			GUI.DrawTexture(position, this.horizontalLine);
		}
		
		protected void DrawProfitTitle()
		{
			if (this.profitTitleRect.width * this.profitTitleRect.height == 0f)
			{
				return;
			}
			
			// The icon takes a fixed 40 by 40 square at the rect's corner, and the label starts 15
			// percent of the way across and uses the remaining 85 percent.
			Rect position = new Rect(this.profitTitleRect.x, this.profitTitleRect.y, 40f, 40f);
			position = MultipleScreens.Rescale(position, false);
			GUI.DrawTexture(position, this.profitContent.image);
			position = new Rect(this.profitTitleRect.x + this.profitTitleRect.width * 0.15f, this.profitTitleRect.y, this.profitTitleRect.width * 0.85f, 40f);
			position = MultipleScreens.Rescale(position, false);
			this.textStyle.alignment = TextAnchor.MiddleLeft;
			this.textStyle.normal.textColor = this.darkGrey;
			this.textStyle.fontSize = B2Font.Resize(position, new GUIContent(this.profitContent.text), this.textStyle, null);
			GUI.Label(position, this.profitContent.text, this.textStyle);
		}
		
		protected void DrawProfitBar()
		{
			if (this.profitBarRect.width * this.profitBarRect.height == 0f)
			{
				return;
			}
			
			// The fill fraction is level / 5, so level 2 fills 40 percent; levels 0 and -1 give an
			// empty bar.
			bool flag = this.machineLevel > 0;
			float num = (!flag) ? 0f : ((float)this.machineLevel / 5f);
			Rect rect = MultipleScreens.Rescale(this.profitBarRect, false);
			GUI.DrawTexture(rect, this.barBack);
			rect = new Rect(this.profitBarRect.x, this.profitBarRect.y, this.profitBarRect.width * num, this.profitBarRect.height);
			rect = MultipleScreens.Rescale(rect, false);
			// The full-width fore texture is drawn inside a group only as wide as the fill, so the
			// texture is cut off at the fill edge rather than squeezed.
			GUI.BeginGroup(rect);
			rect = new Rect(0f, 0f, this.profitBarRect.width, this.profitBarRect.height);
			rect = MultipleScreens.Rescale(rect, false);
			GUI.DrawTexture(rect, this.barFore);
			GUI.EndGroup();
		}
		
		protected void DrawProfitBarPreview()
		{
			if (this.profitBarRect.width * this.profitBarRect.height == 0f)
			{
				return;
			}
			
			if (this.machineLevel >= 5)
			{
				return;
			}
			
			if (this.phase != UpgradeBox.Phase.Upgrade)
			{
				return;
			}
			
			// The one-fifth-wide segment starts where the filled part ends, at 40 percent for
			// level 2, marking the level the upgrade would add. While the box is inactive the
			// fraction is 0 and the segment sits at the start of the bar.
			float num = (!base.active) ? 0f : ((float)this.machineLevel / 5f);
			Rect rect = new Rect(this.profitBarRect.x + this.profitBarRect.width * num, this.profitBarRect.y, this.profitBarRect.width / 5f, this.speedBarRect.height);
			rect = MultipleScreens.Rescale(rect, false);
			GUI.BeginGroup(rect);
			rect = new Rect(0f, 0f, this.profitBarRect.width, this.profitBarRect.height);
			rect = MultipleScreens.Rescale(rect, false);
			GUI.DrawTexture(rect, this.barPreview);
			GUI.EndGroup();
		}
		
		protected void DrawProfitBonus()
		{
			if (this.profitBonusRect.width * this.profitBonusRect.height == 0f)
			{
				return;
			}
			
			bool flag = this.machineLevel > 0;
			// Levels 0 and -1 have no bonus to show, so a dash placeholder is used. Otherwise the
			// bonus is rounded, so 12.6 becomes "+ " followed by the coin sign and 13.
			string text = (!flag) ? "----" : ("+ " + base.world.coinSign + Mathf.RoundToInt(this.bonus).ToString("0"));
			Rect rect = MultipleScreens.Rescale(this.profitBonusRect, false);
			this.textStyle.alignment = TextAnchor.MiddleLeft;
			this.textStyle.normal.textColor = this.darkGrey;
			this.textStyle.fontSize = B2Font.Resize(rect, new GUIContent(text), this.textStyle, null);
			GUI.Label(rect, text, this.textStyle);
			UpgradeBox.Phase phase = this.phase;
			if (phase != UpgradeBox.Phase.Upgrade)
			{
				return;
			}
			
			// In the Upgrade phase the same rect is reused three times: the current value on the
			// left, purple arrows in the center and the next value on the right.
			if (this.machineLevel < 5)
			{
				rect = MultipleScreens.Rescale(this.profitBonusRect, false);
				this.textStyle.alignment = TextAnchor.MiddleCenter;
				this.textStyle.normal.textColor = this.purple;
				this.textStyle.fontSize = B2Font.Resize(rect, new GUIContent(">>"), this.textStyle, null);
				GUI.Label(rect, ">>", this.textStyle);
				// At level 0 the right-hand side also shows the dash rather than nextBonus.
				flag = (this.machineLevel > 0 && this.machineLevel < 5);
				text = ((!flag) ? "----" : ("+ " + base.world.coinSign + Mathf.RoundToInt(this.nextBonus).ToString("0")));
				rect = MultipleScreens.Rescale(this.profitBonusRect, false);
				this.textStyle.alignment = TextAnchor.MiddleRight;
				this.textStyle.normal.textColor = this.darkGrey;
				this.textStyle.fontSize = B2Font.Resize(rect, new GUIContent(text), this.textStyle, null);
				GUI.Label(rect, text, this.textStyle);
			}
		}
		
		protected void DrawSpeedTitle()
		{
			if (this.speedTitleRect.width * this.speedTitleRect.height == 0f)
			{
				return;
			}
			
			Rect position = new Rect(this.speedTitleRect.x, this.speedTitleRect.y, 40f, 40f);
			position = MultipleScreens.Rescale(position, false);
			GUI.DrawTexture(position, this.speedContent.image);
			position = new Rect(this.speedTitleRect.x + this.speedTitleRect.width * 0.15f, this.speedTitleRect.y, this.speedTitleRect.width * 0.85f, 40f);
			position = MultipleScreens.Rescale(position, false);
			this.textStyle.alignment = TextAnchor.MiddleLeft;
			this.textStyle.normal.textColor = this.darkGrey;
			this.textStyle.fontSize = B2Font.Resize(position, new GUIContent(this.speedContent.text), this.textStyle, null);
			GUI.Label(position, this.speedContent.text, this.textStyle);
		}
		
		protected void DrawSpeedBar()
		{
			if (this.speedBarRect.width * this.speedBarRect.height == 0f)
			{
				return;
			}
			
			bool flag = this.machineLevel > 0;
			float num = (!flag) ? 0f : ((float)this.machineLevel / 5f);
			Rect rect = MultipleScreens.Rescale(this.speedBarRect, false);
			GUI.DrawTexture(rect, this.barBack);
			rect = new Rect(this.speedBarRect.x, this.speedBarRect.y, this.speedBarRect.width * num, this.speedBarRect.height);
			rect = MultipleScreens.Rescale(rect, false);
			GUI.BeginGroup(rect);
			rect = new Rect(0f, 0f, this.speedBarRect.width, this.speedBarRect.height);
			rect = MultipleScreens.Rescale(rect, false);
			GUI.DrawTexture(rect, this.barFore);
			GUI.EndGroup();
		}
		
		protected void DrawSpeedBarPreview()
		{
			if (this.speedBarRect.width * this.speedBarRect.height == 0f)
			{
				return;
			}
			
			if (this.machineLevel >= 5)
			{
				return;
			}
			
			if (this.phase != UpgradeBox.Phase.Upgrade)
			{
				return;
			}
			
			float num = (!base.active) ? 0f : ((float)this.machineLevel / 5f);
			Rect rect = new Rect(this.speedBarRect.x + this.speedBarRect.width * num, this.speedBarRect.y, this.speedBarRect.width / 5f, this.speedBarRect.height);
			rect = MultipleScreens.Rescale(rect, false);
			GUI.BeginGroup(rect);
			rect = new Rect(0f, 0f, this.speedBarRect.width, this.speedBarRect.height);
			rect = MultipleScreens.Rescale(rect, false);
			GUI.DrawTexture(rect, this.barPreview);
			GUI.EndGroup();
		}
		
		protected void DrawSpeed()
		{
			if (this.speedRect.width * this.speedRect.height == 0f)
			{
				return;
			}
			
			bool flag = this.machineLevel > 0;
			// The multiplier is shown as a percentage gain, so a speed of 1.25 gives round(125 -
			// 100) = 25 and reads "+ 25 %".
			string text = (!flag) ? "----" : ("+ " + Mathf.RoundToInt(this.speed * 100f - 100f).ToString("0") + " %");
			Rect rect = MultipleScreens.Rescale(this.speedRect, false);
			this.textStyle.alignment = TextAnchor.MiddleLeft;
			this.textStyle.normal.textColor = this.darkGrey;
			this.textStyle.fontSize = B2Font.Resize(rect, new GUIContent(text), this.textStyle, null);
			GUI.Label(rect, text, this.textStyle);
			UpgradeBox.Phase phase = this.phase;
			if (phase != UpgradeBox.Phase.Upgrade)
			{
				return;
			}
			
			if (this.machineLevel < 5)
			{
				rect = MultipleScreens.Rescale(this.speedRect, false);
				this.textStyle.alignment = TextAnchor.MiddleCenter;
				this.textStyle.normal.textColor = this.purple;
				this.textStyle.fontSize = B2Font.Resize(rect, new GUIContent(">>"), this.textStyle, null);
				GUI.Label(rect, ">>", this.textStyle);
				flag = (this.machineLevel > 0 && this.machineLevel < 5);
				text = ((!flag) ? "----" : ("+ " + Mathf.RoundToInt(this.nextSpeed * 100f - 100f).ToString("0") + " %"));
				rect = MultipleScreens.Rescale(this.speedRect, false);
				this.textStyle.alignment = TextAnchor.MiddleRight;
				this.textStyle.normal.textColor = this.darkGrey;
				this.textStyle.fontSize = B2Font.Resize(rect, new GUIContent(text), this.textStyle, null);
				GUI.Label(rect, text, this.textStyle);
			}
		}
		
		/// <summary>
		/// Virtual so a subclass can change the button set. The three draw methods check phase and
		/// level themselves, so Normal shows only the open button and Upgrade shows the confirm and
		/// cancel pair.
		/// </summary>
		protected virtual void DrawButtons()
		{
			this.DrawOpenUpgradeButton();
			this.DrawConfirmUpgradeButton();
			this.DrawCancelUpgradeButton();
		}
		
		protected void DrawOpenUpgradeButton()
		{
			if (this.openUpgradeRect.width * this.openUpgradeRect.height == 0f)
			{
				return;
			}
			
			if (this.machineLevel >= 5)
			{
				return;
			}
			
			if (this.phase != UpgradeBox.Phase.Normal)
			{
				return;
			}
			
			// The label depends on the level: -1 names the career level that unlocks the vehicle,
			// 0 offers a purchase and 1 to 4 open the upgrade view.
			string text = string.Empty;
			switch (this.machineLevel)
			{
			case -1:
			{
				GUI.enabled = !this.world.uiManager.hasPopup;
				string careerLevelName = Global.GetCareerLevelName(Global.GetRequiredCareerLevel(this.vehicleType));
				text = string.Format(Data.XML.Manager.Global.localization["Shop_Locked"], careerLevelName);
				break;
			}
			case 0:
				GUI.enabled = true;
				text = Data.XML.Manager.Global.localization["Shop_Buy"];
				break;
			case 5:
				GUI.enabled = false;
				return;
			default:
				GUI.enabled = true;
				text = Data.XML.Manager.Global.localization["Shop_OpenUpgrade"];
				break;
			}
			
			// A locked vehicle gets a purple label with no background instead of a clickable
			// button. The style's text color and the GUI background are saved and restored around
			// it because later drawing shares both.
			if (this.machineLevel != -1)
			{
				Rect position = MultipleScreens.Rescale(this.openUpgradeRect, false);
				this.buttonStyle.fontSize = B2Font.Resize(position, new GUIContent(text), this.buttonStyle, null);
				if (GUI.Button(position, text, this.buttonStyle))
				{
					// Buying and upgrading raise the same label, so at level 0 the press also
					// opens the Upgrade phase, and the confirm that follows pays costs[0] to reach
					// level 1.
					this.OnButtonClick("Buy/Upgrade");
				}
			}
			else
			{
				Rect rect = MultipleScreens.Rescale(this.openUpgradeRect, false);
				this.buttonStyle.fontSize = B2Font.Resize(rect, new GUIContent(text), this.buttonStyle, null);
				Color backgroundColor = GUI.backgroundColor;
				Color textColor = this.buttonStyle.normal.textColor;
				this.buttonStyle.normal.textColor = this.purple;
				GUI.backgroundColor = Color.clear;
				GUI.Label(rect, new GUIContent(text), this.buttonStyle);
				this.buttonStyle.normal.textColor = textColor;
				GUI.backgroundColor = backgroundColor;
			}
		}
		
		protected void DrawConfirmUpgradeButton()
		{
			if (this.confirmUpgradeRect.width * this.confirmUpgradeRect.height == 0f)
			{
				return;
			}
			
			if (this.machineLevel < 0)
			{
				return;
			}
			
			if (this.machineLevel >= 5)
			{
				return;
			}
			
			if (this.phase != UpgradeBox.Phase.Upgrade)
			{
				return;
			}
			
			// Appends the coin sign and the cost of the next level to the confirm text.
			string text = Data.XML.Manager.Global.localization["Shop_UpgradeConfirm"] + " " + base.world.coinSign + this.cost;
			Rect position = MultipleScreens.Rescale(this.confirmUpgradeRect, false);
			this.buttonStyle.fontSize = B2Font.Resize(position, new GUIContent(text), this.buttonStyle, null);
			if (GUI.Button(position, text, this.buttonStyle))
			{
				this.OnButtonClick("ConfirmUpgrade");
			}
		}
		
		protected void DrawCancelUpgradeButton()
		{
			if (this.cancelUpgradeRect.width * this.cancelUpgradeRect.height == 0f)
			{
				return;
			}
			
			if (this.machineLevel < 0)
			{
				return;
			}
			
			if (this.machineLevel >= 5)
			{
				return;
			}
			
			if (this.phase != UpgradeBox.Phase.Upgrade)
			{
				return;
			}
			
			string text = Data.XML.Manager.Global.localization["Shop_UpgradeCancel"];
			Rect position = MultipleScreens.Rescale(this.cancelUpgradeRect, false);
			this.buttonStyle.fontSize = B2Font.Resize(position, new GUIContent(text), this.buttonStyle, null);
			if (GUI.Button(position, text, this.buttonStyle))
			{
				this.OnButtonClick("CancelUpgrade");
			}
		}
		
		public override void OnFixedUpdate()
		{
			if (!this.isVisible)
			{
				return;
			}
			
			if (!this.isActive)
			{
				return;
			}
			
			// Translate runs only while the box is visible and active, so a hidden box stays
			// wherever it was last moved.
			this.Translate();
			foreach (Button current in this.buttons.Values)
			{
				current.OnFixedUpdate();
			}
			
			this.barAlpha += Time.fixedDeltaTime;
		}
		
		private void Translate()
		{
			Vector3 a = this.position;
			// The target is y 180 for the selected box, and for any other box it is minus its own
			// height, above the top edge; x is kept as it is.
			Vector3 b = (this.individual.index != this.index) ? new Vector2(this.position.x, (float)(-(float)this.height)) : new Vector2(this.position.x, 180f);
			// iTween.Vector2Update eases one step toward the target on each call, so repeated
			// fixed updates produce a slide rather than a jump.
			this.position = iTween.Vector2Update(a, b, 10f);
		}
		
		public override void OnUpdate()
		{
			if (!this.isVisible)
			{
				return;
			}
			
			if (!this.isActive)
			{
				return;
			}
			
			foreach (Button current in this.buttons.Values)
			{
				current.OnUpdate();
			}
		}
		
		/// <summary>
		/// The colors and styles built here are reused every frame by the Draw methods; grey has
		/// the same RGB as the divider pixel made in AddHorizontalLine.
		/// </summary>
		public virtual void AddGUIStyle()
		{
			this.white = Color.white;
			this.grey = new Color(0.278431368f, 0.329411775f, 0.360784322f, 1f);
			this.darkGrey = new Color(0.105882354f, 0.15686275f, 0.1882353f, 1f);
			this.purple = new Color(0.501960814f, 0.09019608f, 0.219607845f, 1f);
			this.bgGreyStyle = new GUIStyle();
			this.bgGreyStyle.normal.background = (Texture2D)Resources.Load("GUI/Garage/bg_grey");
			// The 24-unit border keeps the corners of the background texture from stretching when
			// the box is scaled.
			this.bgGreyStyle.border = new RectOffset(24, 24, 24, 24);
			this.bgWhiteStyle = new GUIStyle();
			this.bgWhiteStyle.normal.background = (Texture2D)Resources.Load("GUI/Garage/bg_white");
			this.bgWhiteStyle.border = new RectOffset(24, 24, 24, 24);
			this.textStyle = new GUIStyle();
			this.textStyle.alignment = TextAnchor.MiddleLeft;
			this.textStyle.normal.textColor = this.white;
			this.textStyle.font = (Font)Resources.Load("Font/Font_officina");
			this.textStyle.fontStyle = FontStyle.Bold;
			this.textStyle.wordWrap = true;
			this.textStyle.clipping = TextClipping.Clip;
			this.buttonStyle = new GUIStyle();
			this.buttonStyle.normal.background = (Texture2D)Resources.Load("UI/Shop/btn_white_n");
			this.buttonStyle.active.background = (Texture2D)Resources.Load("UI/Shop/btn_white_h");
			this.buttonStyle.normal.textColor = this.white;
			this.buttonStyle.active.textColor = this.purple;
			this.buttonStyle.font = (Font)Resources.Load("Font/Font_officina");
			this.buttonStyle.fontStyle = FontStyle.Bold;
			this.buttonStyle.alignment = TextAnchor.MiddleCenter;
			this.buttonStyle.border = new RectOffset(12, 12, 7, 7);
		}
		
		public void AddBg()
		{
			// The background starts at y 16 and stops 100 units above the bottom of the box.
			this.bgRect = new Rect(0f, 16f, this.width, this.height - 100f);
		}
		
		public void AddUpperArrow()
		{
			this.upperArrow = (Texture2D)Resources.Load("GUI/Garage/menu_upperarrow");
			this.upperArrowRect = new Rect(this.width - 100f - 16f, 0f, 32f, 16f);
		}
		
		public void AddTitle()
		{
			this.title = Data.XML.Manager.Global.localization["Shop_Title"];
			this.titleRect = new Rect(this.bgRect.x + 20f, this.bgRect.y + 10f, this.bgRect.width - 40f, 50f);
		}
		
		public void AddSubBg()
		{
			this.subBgRect = new Rect(this.bgRect.x + 10f, this.titleRect.y + this.titleRect.height + 10f, this.bgRect.width - 20f, this.bgRect.height - this.titleRect.height - 30f);
		}
		
		public void AddSubTitle()
		{
			this.subTitle = Data.XML.Manager.Global.localization["Car_" + this.vehicleType.ToString()];
			this.subTitleRect = new Rect(this.subBgRect.x + 40f, this.subBgRect.y + 20f, this.subBgRect.width - 80f, 50f);
		}
		
		public void AddDescription()
		{
			this.description = Data.XML.Manager.Global.localization["Shop_Description_" + this.vehicleType.ToString()];
			this.descriptionRect = new Rect(this.subBgRect.x + 40f, this.subTitleRect.y + this.subTitleRect.height + 5f, this.subBgRect.width - 80f, 180f);
		}
		
		public void AddHorizontalLine()
		{
			// A 1 by 1 texture holding one half-transparent grey pixel, stretched over a
			// 2-unit-high rect to form the divider.
			this.horizontalLine = new Texture2D(1, 1);
			this.horizontalLine.SetPixel(0, 0, new Color(0.278431368f, 0.329411775f, 0.360784322f, 0.5f));
			this.horizontalLine.Apply();
			this.horizontalLineRect = new Rect(this.subBgRect.x + 20f, this.descriptionRect.y + this.descriptionRect.height + 5f, this.subBgRect.width - 40f, 2f);
		}
		
		public void AddProfitTitle()
		{
			this.profitContent = new GUIContent();
			this.profitContent.image = (Texture2D)Resources.Load("UI/Garage/icon_money");
			this.profitContent.text = Data.XML.Manager.Global.localization["Shop_Profit_Title"];
			this.profitTitleRect = new Rect(this.subBgRect.x + 40f, this.horizontalLineRect.y + this.horizontalLineRect.height + 10f, this.subBgRect.width - 80f, 40f);
		}
		
		public void AddProfitBar()
		{
			this.barBack = (Texture2D)Resources.Load("UI/Shop/shop_levelbar_h");
			this.barFore = (Texture2D)Resources.Load("UI/Shop/shop_levelbar_n");
			this.barPreview = (Texture2D)Resources.Load("UI/Shop/shop_levelbar_upgrade");
			this.profitBarRect = new Rect(this.subBgRect.x + 40f, this.profitTitleRect.y + this.profitTitleRect.height + 5f, this.subBgRect.width - 80f, 16f);
		}
		
		public void AddProfitBonus()
		{
			this.profitBonusRect = new Rect(this.subBgRect.x + 40f, this.profitBarRect.y + this.profitBarRect.height + 5f, this.subBgRect.width - 80f, 30f);
			// On mobile the value rows get 20 extra units of height, and everything laid out after
			// this shifts down by the same amount.
			if (base.world.platform == Platform.Mobile)
			{
				this.profitBonusRect.height += 20f;
			}
		}
		
		public void AddSpeedTitle()
		{
			this.speedContent = new GUIContent();
			this.speedContent.image = (Texture2D)Resources.Load("UI/Shop/shop_icon_speed");
			this.speedContent.text = Data.XML.Manager.Global.localization["Shop_Speed_Title"];
			this.speedTitleRect = new Rect(this.subBgRect.x + 40f, this.profitBonusRect.y + this.profitBonusRect.height + 10f, this.subBgRect.width - 80f, 40f);
		}
		
		public void AddSpeedBar()
		{
			this.speedBarRect = new Rect(this.subBgRect.x + 40f, this.speedTitleRect.y + this.speedTitleRect.height + 5f, this.subBgRect.width - 80f, 16f);
		}
		
		public void AddSpeed()
		{
			this.speedRect = new Rect(this.subBgRect.x + 40f, this.speedBarRect.y + this.speedBarRect.height + 5f, this.subBgRect.width - 80f, 30f);
			if (base.world.platform == Platform.Mobile)
			{
				this.speedRect.height += 20f;
			}
		}
		
		public void AddButtons()
		{
			// The confirm button takes exactly the open button's rect, which works because the two
			// never show in the same phase; cancel sits 5 units below it.
			this.openUpgradeRect = new Rect(this.subBgRect.x + 40f, this.speedRect.y + this.speedRect.height + 20f, this.subBgRect.width - 80f, 40f);
			if (base.world.platform == Platform.Mobile)
			{
				this.openUpgradeRect.height += 10f;
			}
			
			this.confirmUpgradeRect = new Rect(this.openUpgradeRect);
			this.cancelUpgradeRect = new Rect(this.confirmUpgradeRect.x, this.confirmUpgradeRect.y + this.confirmUpgradeRect.height + 5f, this.confirmUpgradeRect.width, this.confirmUpgradeRect.height);
		}
		
		/// <summary>
		/// Creates a child GameObject with a Button component that calls OnButtonClick on this
		/// object by name, passing its label; a null style becomes an empty GUIStyle. The label is
		/// also the dictionary key, so adding a label twice throws from Dictionary.Add after the
		/// child already exists.
		/// </summary>
		public void AddButton(string label, Rect rect, float rotation, GUIContent content, GUIStyle style = null, SpriteAlignment pivot = SpriteAlignment.TopLeft, bool dropShadow = false, bool isFontResize = true)
		{
			GameObject child = new GameObject();
			child.name = "Button[" + label + "] (" + child.GetHashCode() + ")";
			child.transform.parent = base.transform;
			Button button = child.AddComponent<Button>();
			button.world = this.world;
			button.parent = this;
			button.label = label;
			button.position = new Vector2(rect.x, rect.y);
			button.size = new Vector2(rect.width, rect.height);
			button.rotation = rotation;
			button.content = content;
			button.style = ((style != null) ? style : new GUIStyle());
			button.pivot = pivot;
			button.dropShadow = dropShadow;
			button.isFontResize = isFontResize;
			button.callback = "OnButtonClick";
			button.callbackObj = base.gameObject;
			button.Init();
			this.buttons.Add(label, button);
		}
		
		/// <summary>
		/// Handles the labels raised by the IMGUI buttons in the Draw methods and by any Button
		/// added through AddButton; unknown labels do nothing.
		/// </summary>
		public virtual void OnButtonClick(string label)
		{
			string text = label;
			switch (text)
			{
			case "Buy/Upgrade":
				// A locked vehicle only gets an information popup naming the career level it
				// needs, and the phase stays Normal.
				if (this.machineLevel == -1)
				{
					int requiredCareerLevel = Global.GetRequiredCareerLevel(this.vehicleType);
					string careerLevelName = Global.GetCareerLevelName(requiredCareerLevel);
					this.world.uiManager.AddPopupBox(PopupBox.Type.Confirm, Data.XML.Manager.Global.localization["Popup_LockNote_Title"], new GUIContent(string.Format(Data.XML.Manager.Global.localization["Popup_LockNote_Content"], careerLevelName)), new string[]
					{
						Data.XML.Manager.Global.localization["Popup_OK"]
					}, null, string.Empty);
				}
				else
				{
					this.phase = UpgradeBox.Phase.Upgrade;
					this.world.audioManager.Play("upgrade_btn", null, false, 128);
					this.world.tutorialManager.Complete(Step.Type.Garage_Individual_Upgrade);
				}
				break;
			case "ConfirmUpgrade":
				// The level is checked again here, and at level 5 the press is ignored.
				if (this.machineLevel < 5)
				{
					// A balance equal to the cost is enough, so 500 coins buys an upgrade that
					// costs 500.
					if (Global.coin >= this.cost)
					{
						this.OnUpgradeClick("Yes");
					}
					else
					{
						switch (this.world.platform)
						{
						case Platform.PC:
							this.world.uiManager.AddPopupBox(PopupBox.Type.Confirm, Data.XML.Manager.Global.localization["Popup_NotEnoughMoney_Title"], new GUIContent(Data.XML.Manager.Global.localization["Popup_NotEnoughMoney_Content"]), new string[]
							{
								Data.XML.Manager.Global.localization["Popup_OK"]
							}, null, string.Empty);
							break;
						// On mobile the popup also offers the coin shop and routes the answer by
						// name to OnIAPClick on this object.
						case Platform.Mobile:
							this.world.uiManager.AddPopupBox(PopupBox.Type.YesNo, Data.XML.Manager.Global.localization["Popup_NotEnoughMoney_Title"], new GUIContent(Data.XML.Manager.Global.localization["Popup_NotEnoughMoney_Content"]), new string[]
							{
								Data.XML.Manager.Global.localization["Popup_Cancel"],
								Data.XML.Manager.Global.localization["Coin_Shop"]
							}, base.gameObject, "OnIAPClick");
							break;
						}
					}
				}
				break;
			case "CancelUpgrade":
				this.phase = UpgradeBox.Phase.Normal;
				this.world.audioManager.Play("negative_btn", null, false, 128);
				break;
			}
		}
		
		/// <summary>
		/// OK or Yes buys and No declines. The phase is left unchanged, so the confirm view stays
		/// up for the next level until level 5 hides it.
		/// </summary>
		public void OnUpgradeClick(string label)
		{
			string text = label;
			switch (text)
			{
			case "OK":
			case "Yes":
			{
				// The cost is taken before the level rises because cost reads the current level,
				// and afterwards speed reads the new level; going from 2 to 3 spends costs[2] and
				// applies speeds[2].
				Global.coin -= this.cost;
				int num = Global.machineLevels[this.vehicleType.ToString()] + 1;
				Global.SetMachineLevel(this.vehicleType.ToString(), num);
				// Preferences are written right away so the purchase survives a restart.
				Data.XML.Manager.Global.WritePreferences(Global.id);
				Vehicle vehicle = base.world.FindVehicle(this.vehicleType);
				switch (this.vehicleType)
				{
				// Jet bridges are not a single vehicle, so every gate with a bridge in all three
				// zones gets the new multiplier on all three of its motion speeds; gates without a
				// bridge are skipped.
				case Vehicle.Type.JetBridge:
				{
					foreach (Gate current in this.world.zoneAGates)
					{
						if (!(current.jetBridge == null))
						{
							current.jetBridge.headYawSpeed = this.speed;
							current.jetBridge.bodyExtendSpeed = this.speed;
							current.jetBridge.tailYawSpeed = this.speed;
						}
					}
					foreach (Gate current2 in this.world.zoneBGates)
					{
						if (!(current2.jetBridge == null))
						{
							current2.jetBridge.headYawSpeed = this.speed;
							current2.jetBridge.bodyExtendSpeed = this.speed;
							current2.jetBridge.tailYawSpeed = this.speed;
						}
					}
					foreach (Gate current3 in this.world.zoneCGates)
					{
						if (!(current3.jetBridge == null))
						{
							current3.jetBridge.headYawSpeed = this.speed;
							current3.jetBridge.bodyExtendSpeed = this.speed;
							current3.jetBridge.tailYawSpeed = this.speed;
						}
					}
					break;
				}
				default:
					// Other types scale the driver's base top speed by the new multiplier, so each
					// upgrade replaces the previous multiplier rather than compounding it.
					vehicle.driver.SetTopSpeed(vehicle.driver.baseTopSpeed * this.speed);
					break;
				}
				this.world.tutorialManager.Complete(Step.Type.Garage_UpgradeConfirm);
				// The upgrade event is logged only when the analytics manager exists.
				if (this.world.apiManager.flurryManager != null)
				{
					this.world.apiManager.flurryManager.LogEvent("Upgrade", "VehicleType", this.vehicleType.ToString());
				}
				this.world.audioManager.Play("positive_btn", null, false, 128);
				break;
			}
			case "No":
				this.world.audioManager.Play("negative_btn", null, false, 128);
				break;
			}
		}

		/// <summary>
		/// Receives the label of the popup button pressed on mobile. Confirming labels forward to
		/// the UI manager's IAP handling, while cancelling labels only play a sound.
		/// </summary>
		public void OnIAPClick(string label)
		{
			string text = label;
			switch (text)
			{
			case "Cancel":
			case "No":
				this.world.audioManager.Play("negative_btn", null, false, 128);
				break;
			case "OK":
			case "Yes":
			case "Get it now":
				this.world.uiManager.OnButtonClick("IAP");
				this.world.audioManager.Play("positive_btn", null, false, 128);
				break;
			}
		}
		
		#endregion
	}
}
