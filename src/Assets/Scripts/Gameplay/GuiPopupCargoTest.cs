/*
 * A cargo-center popup that shows a toolbar of the enabled gates, two arrow buttons that add or
 * drop cargo, a loaded-versus-capacity count and one bottom button that closes the window. Awake
 * sets the window size and runs Init. Init sets the colors, calls the base Init, filters the gate
 * list, records the bottom button's label and action, and then builds one layout transform per
 * widget, each parented to the background transform. Each MainGUI pass draws those widgets inside
 * the group rectangle. The arrows, the count and Close all work through the CargoCenterLoad passed
 * to SetCenter.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015.Gameplay {
public class GuiPopupCargoTest : GuiPopupWindow {
	
	#region GUI
	// GUI vars
	private int m_GateInt;
	private string [] m_GateContents = new string [] {"Gate B01", "Gate B02", "Gate B03", "Gate B04"};
	private int[] m_GateIDs = new int[] {1, 2, 3, 4};
	/// <summary>
	/// Matched by index with m_GateContents and m_GateIDs; DetermineGateEnabled removes every entry
	/// whose flag is false, so with these values only Gate B01 and B03 (IDs 1 and 3) remain.
	/// </summary>
	private bool [] m_GateEnabled = new bool [] { true , false , true, false }; // gate available
	private int m_GateCount = 4; // total gate number
	private string m_GateLabel;
	/// <summary>
	/// Reset to zero in AddCargoLabel, then refreshed on every DrawCargoLabel pass once a center is
	/// set.
	/// </summary>
	private int m_Cargo;
	private int m_CargoMax;

	//Bottom Buttons vars
	private string[] m_BottomButtonContents;
	/// <summary>
	/// Matched by index with m_BottomButtonContents; DrawBottomButtons passes the entry at the
	/// clicked button's index to OnBottomButton, so it needs at least as many entries.
	/// </summary>
	private string[] m_BottomButtonFuncs;
	#endregion

	#region transforms
	// group
	private MTGuiTransform m_GateTrm;
	// combo box btn
	private MTGuiTransform m_UpArrowTrm;
	private MTGuiTransform m_DownArrowTrm;
	// combo box label
	private MTGuiTransform m_GateLabelTrm;
	private MTGuiTransform m_CargoLabelTrm;
	//bottom 
	private List<MTGuiTransform> m_BottomButtonTrms = new List<MTGuiTransform>();
	#endregion
	
	#region styles
	private GUIStyle m_GateStyle;
	private GUIStyle m_ArrowStyle;
	private GUIStyle m_BottomButtonStyle;
	#endregion

	#region particles
	public Component m_Parent;
	#endregion
	
	/// <summary>
	/// Replaces any earlier labels; AddBottomButtons builds one transform per label, so this must
	/// run before it.
	/// </summary>
	public void SetBottomButtonContents(params string[] args) {
		List<string> temp = new List<string>();
		foreach(string label in args) {
			temp.Add(label);
		}
		this.m_BottomButtonContents = temp.ToArray();
	}
	
	public void SetBottomButtonFuncs(params string[] args) {
		List<string> temp = new List<string>();
		foreach(string func in args) {
			temp.Add(func);
		}
		this.m_BottomButtonFuncs = temp.ToArray();
	}
	public CargoCenter m_CargoCenter;

	public virtual void SetCenter(CargoCenter center){
		this.m_CargoCenter = center;
	}

	/// <summary>
	/// A cast of m_CargoCenter: it yields null when no center is set and throws if the center is
	/// not a CargoCenterLoad.
	/// </summary>
	public CargoCenterLoad m_CargoCenterLoad {
		get {
			return (CargoCenterLoad)this.m_CargoCenter;
		}
	}

	#region main
	void Awake() {

		this.SetSize(780, 600);
		this.Init();
	}
	public override void MainGUI() {

		base.MainGUI();
		
		// Rectangles drawn until EndGroup are relative to the group rectangle and are clipped to
		// it.
		GUI.BeginGroup(m_GroupTrm.CurrRect);
		
		// combo box
		this.DrawGateButtons();
		// combo box
		this.DrawArrows();
		// combo box
		this.DrawGateLabel();
		// id label
		this.DrawCargoLabel();
		
		this.DrawBottomButtons();
		
		GUI.EndGroup();
	}

	public override void Init() {
		
		
		//COLOR
		m_ColorTypeBG = ColorType.WHITE;
		m_ColorTypeBtn = ColorType.WHITE;
		m_ColorTypeBtnText = ColorType.PURPLE;
		m_ColorTypeContent = ColorType.PURPLE;
		m_ColorTypeTitle = ColorType.WHITE;
		
		base.Init();

		this.SetIcon(Resources.Load<Texture2D> ("GUI/CargoCenter/cargocenter_icon"));
		this.SetTitle("Cargo Center");

		// right
		this.DetermineGateEnabled();
		this.SetBottomButtonContents("Load Cargo");
		this.SetBottomButtonFuncs("Load Cargo");

		this.AddGateButtons();
		// AddUpArrow and AddDownArrow read their size from m_ArrowStyle's texture, so that style
		// must already exist at this point.
		this.AddUpArrow();
		this.AddDownArrow();
		this.AddGateLabel();
		this.AddCargoLabel();
		this.AddBottomButtons();

		this.Show(true);
	}
	
	// GUI style
	public override void InitGuiStyle() {
		
		base.InitGuiStyle();
		
		// combobox yellow btn
		this.m_GateStyle = new GUIStyle ();
		this.m_GateStyle.alignment = TextAnchor.MiddleCenter;
		this.m_GateStyle.normal.textColor = this.ColorStyleBtnText.m_Color;
		this.m_GateStyle.onNormal.textColor = Color.white;
		this.m_GateStyle.normal.background = Resources.Load<Texture2D> ("GUI/CargoCenter/cargocenter_gate_n");
		this.m_GateStyle.onNormal.background = Resources.Load<Texture2D> ("GUI/CargoCenter/cargocenter_gate_h");
		this.m_GateStyle.font = m_Font;
		this.m_GateStyle.fontSize = 20;
		this.m_GateStyle.fontStyle = FontStyle.Bold;
		
		
		this.m_ArrowStyle = new GUIStyle ();
		this.m_ArrowStyle.alignment = TextAnchor.UpperLeft;
		this.m_ArrowStyle.normal.background = Resources.Load<Texture2D> ("GUI/CargoCenter/cargocenter_arrow_n");
		this.m_ArrowStyle.active.background = Resources.Load<Texture2D> ("GUI/CargoCenter/cargocenter_arrow_h");

		this.m_ContentStyle = new GUIStyle ();
		this.m_ContentStyle.alignment = TextAnchor.UpperRight;
		this.m_ContentStyle.normal.textColor = this.ColorStyleContent.m_Color;
		this.m_ContentStyle.font = this.m_Font;
		this.m_ContentStyle.fontSize = 20;
		this.m_ContentStyle.fontStyle = FontStyle.Bold;
		
		this.m_BottomButtonStyle = new GUIStyle ();
		this.m_BottomButtonStyle.alignment = TextAnchor.MiddleCenter;
		this.m_BottomButtonStyle.normal.textColor = this.ColorStyleBtnText.m_Color;
		this.m_BottomButtonStyle.active.textColor = this.ColorStyleBtnText.m_Color;
		this.m_BottomButtonStyle.normal.background = this.ColorStyleBtn.m_LongButtonNormal;
		this.m_BottomButtonStyle.active.background = this.ColorStyleBtn.m_LongButtonActive;
		this.m_BottomButtonStyle.font = this.m_Font;
		this.m_BottomButtonStyle.fontSize = 20;
		this.m_BottomButtonStyle.fontStyle = FontStyle.Bold;

	}
	
	#endregion
	
	#region Funcs
	/// <summary>
	/// Rebuilds from fixed literal lists rather than the current arrays, so repeated calls give the
	/// same result. The loop walks backwards so that RemoveAt does not shift entries not yet
	/// visited. With flags {true,false,true,false}, i=3 removes B04 and i=1 removes B02, leaving
	/// {B01,B03} and {1,3}.
	/// </summary>
	private void DetermineGateEnabled() {
		//gate id
		List<string> temp = new List<string>(
			new string[] {"Gate B01", "Gate B02", "Gate B03", "Gate B04"});
		List<int> tempID = new List<int>(
			new int[] {1, 2, 3, 4 });

		for(int i = m_GateEnabled.Length - 1; i >= 0; i--){
			if(!m_GateEnabled[i]) {
				temp.RemoveAt(i);
				tempID.RemoveAt(i);
			}
		}
		m_GateContents = temp.ToArray();
		m_GateIDs = tempID.ToArray();
	}
	#endregion

	#region transform
	void AddGateButtons() {
		this.m_GateTrm = new MTGuiTransform();
		m_GateTrm.SetOffset(2, 88, false);
		
		// Each gate cell is 193 pixels plus 1 of spacing; two enabled gates give a 388-pixel-wide,
		// 85-pixel-high toolbar.
		float groupwidth = this.m_GateContents.Length * (193 + 1);
		float groupheight = 85;
		m_GateTrm.SetSize(groupwidth, groupheight, false);
		
		
		m_GateTrm.SetAlignment(MTGuiAlignment.TopLeft);
		
		m_GateTrm.SetParent(m_BgTrm);
	}

	public void AddUpArrow () {
		Texture2D arrow = this.m_ArrowStyle.normal.background;
		
		m_UpArrowTrm = new MTGuiTransform ();
		// The up arrow sits 150 pixels above the down arrow (y 205 against 355), with the cargo
		// count placed between them.
		this.m_UpArrowTrm.SetOffset (500, 205, false);
		this.m_UpArrowTrm.SetSize (arrow.width, arrow.height, false);
		
		this.m_UpArrowTrm.SetAlignment (MTGuiAlignment.TopLeft);
		this.m_UpArrowTrm.SetParent (this.m_BgTrm);

	}

	public void AddDownArrow () {
		Texture2D arrow = this.m_ArrowStyle.normal.background;
		
		m_DownArrowTrm = new MTGuiTransform ();
		this.m_DownArrowTrm.SetOffset (500, 355, false);
		this.m_DownArrowTrm.SetSize (arrow.width, arrow.height, false);
		
		this.m_DownArrowTrm.SetAlignment (MTGuiAlignment.TopLeft);
		this.m_DownArrowTrm.SetParent (this.m_BgTrm);
	}
	
	
	void AddGateLabel() {
		this.m_GateLabel = "Number of Cargo: ";
		
		m_GateLabelTrm = new MTGuiTransform();
		m_GateLabelTrm.SetOffset(130, 270, false);
		
		m_GateLabelTrm.SetSize(300, 40, false);
		
		m_GateLabelTrm.SetAlignment(MTGuiAlignment.TopLeft);
		m_GateLabelTrm.SetParent(m_BgTrm);
	}
	
	void AddCargoLabel() {
		this.m_Cargo = 0;
		this.m_CargoMax = 0;
		
		m_CargoLabelTrm = new MTGuiTransform();
		m_CargoLabelTrm.SetOffset(460, 275, false);
		
		m_CargoLabelTrm.SetSize(165, 56, false);

		m_CargoLabelTrm.SetAlignment(MTGuiAlignment.TopLeft);
		m_CargoLabelTrm.SetParent(m_BgTrm);
	}
	
	void AddBottomButtons() {
		if(this.m_BottomButtonContents.Length == 0) {
			return;
		}
		
		// The total vertical span of the stacked 50-pixel buttons with 20-pixel gaps. With one
		// button this is 50, so its bottom-aligned offset is -100. With two it is 120, so the
		// offsets are -170 and -100, each button 70 lower than the last.
		float overallwidth = 50 * m_BottomButtonContents.Length + 20 * (m_BottomButtonContents.Length - 1);
		
		for(int i = 0 ; i < m_BottomButtonContents.Length; i++) {
			Vector2 btnpos = Vector2.zero;
			btnpos.y = -50 - overallwidth;
			btnpos.y += i*70;
			AddBottomButton(btnpos, new Vector2(470, 50));
		}
	}
	
	void AddBottomButton(Vector2 position, Vector2 size) {
		MTGuiTransform bottomtrm = new MTGuiTransform();
		bottomtrm.SetOffset(position, false);
		bottomtrm.SetSize(size.x, size.y, false);
		
		bottomtrm.SetAlignment(MTGuiAlignment.Bottom);
		bottomtrm.SetParent(m_BgTrm);
		
		m_BottomButtonTrms.Add(bottomtrm);
	}
	
	#endregion

	#region drawfuncs
	private void DrawGateButtons () {
		if (this.m_GateTrm == null) {
			return;
		}
		// The font is half the toolbar height; with an 85-pixel height that is 42.
		this.m_GateStyle.fontSize = Mathf.FloorToInt (this.m_GateTrm.Height * .5f);
		
		// Toolbar returns the selected index, which is stored back so the selection persists
		// between frames. It indexes the filtered list, and m_GateIDs maps it to a gate ID.
		this.m_GateInt = GUI.Toolbar(m_GateTrm.CurrRect, this.m_GateInt, this.m_GateContents, this.m_GateStyle);
	}

	private void DrawArrows () {
		if (this.m_UpArrowTrm == null || this.m_DownArrowTrm == null) {
			return;
		}
		if (GUI.Button (this.m_UpArrowTrm.CurrRect, string.Empty, this.m_ArrowStyle)) {
			this.m_CargoCenterLoad.AddCargo();
			Debug.Log("Add");
		}

		// rotate 180 around the down arrow
		Matrix4x4 matrixBackup = GUI.matrix;
		GUIUtility.RotateAroundPivot(180.0f, m_DownArrowTrm.CenterPos);
		if (GUI.Button (this.m_DownArrowTrm.CurrRect, string.Empty, this.m_ArrowStyle)) {
			this.m_CargoCenterLoad.DropCargo();
			Debug.Log("Drop");
		}
		GUI.matrix = matrixBackup;

	}
	
	void DrawGateLabel() {
		if(m_GateLabelTrm == null) {
			return;
		}

		this.m_ContentStyle.alignment = TextAnchor.UpperRight;
		// The font is 80 percent of the label height; the 40-pixel gate label gets 32.
		this.m_ContentStyle.fontSize = Mathf.FloorToInt(this.m_GateLabelTrm.Height * .8f);
		GUI.Label(m_GateLabelTrm.CurrRect, m_GateLabel, m_ContentStyle);
	}
	
	void DrawCargoLabel() {
		if(this.m_CargoLabelTrm == null) {
			return;
		}

		// The count is read from the center, so nothing is drawn until SetCenter has been called.
		if(this.m_CargoCenter == null) {
			return;
		}
		
		this.m_Cargo = this.m_CargoCenterLoad.m_AddedDolly.Count;
		// Capacity counts only the dollies whose m_CargoPos is set. With the "00" format, 3 and 12
		// display as "03 / 12".
		this.m_CargoMax = this.m_CargoCenterLoad.DollyList.FindAll(dolly => dolly.m_CargoPos != null).Count;
		
		string cargolabel = m_Cargo.ToString("00") +" / "+ m_CargoMax.ToString("00");
		
		this.m_ContentStyle.alignment = TextAnchor.UpperCenter;
		this.m_ContentStyle.fontSize = Mathf.FloorToInt(this.m_CargoLabelTrm.Height * .8f);
		GUI.Label(m_CargoLabelTrm.CurrRect, cargolabel, m_ContentStyle);
	}
	
	void DrawBottomButtons() {
		foreach(MTGuiTransform bottomtrm in m_BottomButtonTrms) {
			// IndexOf is a linear search. Its result matches the label index because the
			// transforms were added in the same order as the labels.
			int index = m_BottomButtonTrms.IndexOf(bottomtrm);
			
			m_BottomButtonStyle.fontSize = Mathf.FloorToInt(bottomtrm.Height * .8f);
			if(GUI.Button(bottomtrm.CurrRect, m_BottomButtonContents[index], m_BottomButtonStyle)) {
				Debug.Log(m_BottomButtonContents[index]);
				OnBottomButton(m_BottomButtonFuncs[index]);
				
			}
		}
	}
	
	/// <summary>
	/// Only "Load Cargo" is handled, and it simply closes the window; any other action string is
	/// ignored.
	/// </summary>
	void OnBottomButton (string func) {
		switch (func){
		case "Load Cargo":
			this.Close();
			break;
		}
	}


	/// <summary>
	/// Exit is called on the load center before the base close, so a center must have been set or
	/// this throws.
	/// </summary>
	public override void Close() {
		this.m_CargoCenterLoad.Exit();
		base.Close();
	}
	
	


	
	#endregion
}
} // namespace
