/*
 * Runs one demo mission scene. Awake records the instance in a static field, loads the option
 * button style, shows the welcome popup and, for keyboard input only, builds a speed board. Start
 * then sets up the player's car driver and the camera. While PopupCount is zero, Update drives the
 * car and feeds the speed board, and shows the finish popup once when FinishPercentage reaches
 * m_FinishTarget. Static state (MissionID, PopupCount, FinishPercentage) is shared with other
 * classes. The static ControlState and ControlType give safe defaults when no instance or driver
 * exists.
 */
using UnityEngine;

namespace Airport2015.Gameplay{
public class GameMain_Demo : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake and never cleared here, so after this object is destroyed GameMain still
	/// returns that destroyed instance.
	/// </summary>
	static GameMain_Demo g_GameMain = null;
	
	public static int MissionID = 0;
	public static int PopupCount = 0;
	/// <summary>
	/// Holds a fraction: Update multiplies it by 100 for the label, and with the default
	/// m_FinishTarget of 1 the mission finishes at 1.0.
	/// </summary>
	public static float FinishPercentage = 0f;
	
	public static GameMain_Demo GameMain{ get { return g_GameMain; } }
	
	public GameObject m_ControlCar = null;
	public GameObject m_MainCamera = null;
	public CarDriver m_ControlDriver = null;
	public GuiSpeedBoard m_GuiSpeedBoard = null;
	public float m_FinishTarget = 1f;
	
	public InputHandle m_InputHandler = null;
	
	public Texture2D m_OptionNormal = null;
	public Texture2D m_OptionActive = null;
	public bool m_Finish = false;
	public MTGuiTransform m_Btn = null;
	public GUIStyle m_OptionStyle = null;
	
	void Awake() {
		g_GameMain = this;
		m_InputHandler = gameObject.AddComponent<InputHandle>();
		
		// Reset on every scene load because the static value would otherwise carry over from the
		// previous run.
		FinishPercentage = 0f;
		
		m_OptionNormal = Resources.Load("GUI/Option/btn_options_n") as Texture2D;
		m_OptionActive = Resources.Load("GUI/Option/btn_options_h") as Texture2D;
		m_OptionStyle = new GUIStyle();
		m_OptionStyle.normal.background = m_OptionNormal;
		m_OptionStyle.active.background = m_OptionActive;
		
		m_Btn = new MTGuiTransform();
		m_Btn.SetAlignment(MTGuiAlignment.TOP_RIGHT);
		m_Btn.SetSize(m_OptionNormal);
		
		ShowWelcomePopup();
		
		// The speed board is created only for keyboard control; otherwise m_GuiSpeedBoard stays
		// null and Update skips feeding it.
		if(InputHandle.CurrInputControlType == InputControlType.KEYBOARD)
			CreateSpeedBoard();
		
		// Stops physics collisions between the ParticleDetector and PlayerCar layers for the whole
		// project, not just this object.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ParticleDetector"), LayerMask.NameToLayer("PlayerCar"));
	}
	
	private void CreateSpeedBoard(){
		GameObject sb = MTGui.CreateObject(gameObject, "Speed Board");
		m_GuiSpeedBoard = sb.AddComponent<GuiSpeedBoard>();
		m_GuiSpeedBoard.GuiTransform.SetScale(2f);
	}
	
	private void ShowWelcomePopup(){
		Popup_Demo popup = gameObject.AddComponent<Popup_Demo>();
		popup.SetPopupContent(PopupIconType.INFO, "Welcome to Demo Build", "Mission : "+GetMissionContent(), "OK", string.Empty);
		popup.SetCallback(gameObject, "WelcomePopupCallback");
		popup.Show(true);
	}
	
	private void ShowFinishPopup(){
		// Setting the flag before showing the popup stops Update from opening a second finish
		// popup on later frames.
		m_Finish = true;
		Popup_Demo popup = gameObject.AddComponent<Popup_Demo>();
		popup.SetPopupContent(PopupIconType.INFO, "Well Done !", "You can still explore the airport. Press option button to back to main menu.", "OK", string.Empty);
		popup.SetCallback(gameObject, "FinishPopupCallback");
		popup.Show(true);
	}
	
	private void ShowQuitPopup(){
		Popup_Demo popup = gameObject.AddComponent<Popup_Demo>();
		popup.SetPopupContent(PopupIconType.QUESTION, "Are you sure ?", "Do you want to quit ?", "NO", "YES");
		popup.SetCallback(gameObject, "QuitPopupCallback");
		popup.Show(true);
	}
	
	void WelcomePopupCallback(bool flag){
	}
	void FinishPopupCallback(bool flag){
	}
	/// <summary>
	/// The name must stay in step with the string passed to SetCallback in ShowQuitPopup. A true
	/// flag comes from the second button, labelled YES.
	/// </summary>
	void QuitPopupCallback(bool flag){
		if(flag){
			Loading_Demo.LoadLevel("MainMenu_Demo");
			// Sets MissionID to -1 after starting the menu load, so the main menu sees no active
			// mission.
			GameMain_Demo.MissionID = -1;
		}
	}
	
	private string GetMissionContent(){
		switch(MissionID){
		case 0:return "Clear 100% Snow on gate A";
		case 1:return "Removal the 50% Snow on runway";
		case 2:return "Removal the 50% Snow on runway";
		}
		// Any MissionID outside 0 to 2, including the -1 set on quit, yields this text.
		return "Error!!";
	}
	
	void Start () {
		// Runs after every Awake, so the car must already be assigned in m_ControlCar and carry a
		// CarDriver; the camera setup needs Camera.main.
		InitCar();
		InitCamera();
	}
	
	void InitCar() {
		m_ControlDriver = m_ControlCar.GetComponent<CarDriver>();
		m_ControlDriver.Init();
		if(InputBase.CurrInputPlatform == InputPlatform.SMARTPHONE)
			InputBase.InputManager.ChangeControl(m_ControlDriver);
	}
	
	void InitCamera() {
		m_MainCamera = Camera.main.transform.root.gameObject;
		
		m_MainCamera.AddComponent<CameraBase>();
	}
	
	void Update() {
		// While any popup is open, driving, finish checks and speed board updates are all paused.
		if(PopupCount > 0)
			return;
		
		if(FinishPercentage >= m_FinishTarget){
			if(!m_Finish)
				ShowFinishPopup();
		}

		m_ControlDriver.MainUpdate();
		
		if(m_GuiSpeedBoard != null){
			m_GuiSpeedBoard.SetSpeed(m_ControlDriver.m_CarBase.Speed, m_ControlDriver.m_CarBase.MaxSpeed);
			m_GuiSpeedBoard.SetCompletePercent(FinishPercentage * 100f);
		}
	}
	
	/// <summary>
	/// Returns NORMAL when there is no scene instance or no driver, so callers can query it from
	/// any scene without a null check.
	/// </summary>
	public static CarDriver.State ControlState
	{ 
		get 
		{
			if(GameMain == null)
				return CarDriver.State.NORMAL;
			if(GameMain.m_ControlDriver == null)
				return CarDriver.State.NORMAL;
			return GameMain.m_ControlDriver.m_CarState;
		}
	}
	
	public static CarType ControlType
	{ 
		get 
		{
			if(GameMain == null)
				return CarType.NONE;
			if(GameMain.m_ControlDriver == null)
				return CarType.NONE;
			if(GameMain.m_ControlDriver.m_CarBase == null)
				return CarType.NONE;
			return GameMain.m_ControlDriver.m_CarBase.m_CarType;
		}
	}
	
	void OnGUI(){
		// Disables the option button while a popup is open, so a second quit popup cannot be
		// stacked on top.
		GUI.enabled = (PopupCount <= 0f);
		
		if(GUI.Button(m_Btn.CurrRect, string.Empty, m_OptionStyle))
			ShowQuitPopup();
	}

}
}
