/*
 * Collects driving and camera input from either keyboard keys or on-screen touch widgets and
 * exposes it through static getters. Awake creates the drag and pinch trackers and the widgets and
 * clears the key tables. Each Update clears the key tables again, then polls either the keyboard
 * or the touch state machine, so the getters report only this frame's input. On touch, a small
 * state machine decides whether fingers drive the widgets or the camera, and GuiUpdate shows and
 * places widgets to suit the current vehicle type and driver state. All state is static, so every
 * getter reads what the latest Update wrote.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015.Gameplay{
	// 每一個場景都必須要有InputHandle
	// 寫好Input的判斷，讓UI層面可以引用 (由InputBase)
	// 這樣才有辦法藉由Input的變動來改變UI介面上的呈現
	public class InputHandle : MonoBehaviour
	{		
		/// <summary>
		/// Set in Awake; it chooses both the update path in Update and the control type.
		/// </summary>
		private static RuntimePlatform m_RuntimePlatform;

		/// <summary>
		/// Touch mode: NONE while idle, DRIVING while a widget holds a touch, and CAMERA while a
		/// drag or pinch moves the camera.
		/// </summary>
		private static InputState m_InputState;		
		
		private static DragForce m_CamRotForce;

		/// <summary>
		/// Horizontal drag tracker that Update advances every frame on either path; CateringDrag
		/// reads it.
		/// </summary>
		private static DragForce m_CarteringDrag;

		private static MultiTouchScan m_CamZoom;

		private static List<MTGuiElement> m_GuiElements;
		private static List<MTGuiElement> m_ActivedGui;
		private static GuiWheelController m_WheelController;
		private static GuiAccelerator m_Accelerator;
		private static GuiDecelerator m_Decelerator;
		
		/// <summary>
		/// Four sliders; GuiUpdate decides which are shown and where, and the getters decide what
		/// each one drives.
		/// </summary>
		private static GuiVerticalSlider[] m_MachineVerticals;
		private static GuiPercentageBarVertical m_PercentageVertical;
		private static GuiCircleButton[] m_SnowFire;
		private static GuiCircleToggle m_Stabilize;
		/// <summary>
		/// Keyboard axis ramps, each kept between 0 and 1 by AddForce and ReduceForce.
		/// </summary>
		private static float m_ArrowUp;
		private static float m_ArrowDown;
		private static float m_ArrowLeft;
		private static float m_ArrowRight;
		private static float m_Forward;
		private static float m_Backwoard;
		private static float m_TurnLeft;
		private static float m_TurnRight;		
		
		/// <summary>
		/// Per-key tables indexed by KeyType, replaced with fresh all-false arrays at the start of
		/// each Update.
		/// </summary>
		private static bool[] m_KeyActive;
		private static bool[] m_KeyUp;
		private static bool[] m_KeyDown;

		// 取得現在的Runtime Platform
		public static RuntimePlatform CurrRuntimePlatform
		{
			get
			{
				return m_RuntimePlatform;
			}	
		}
		
		// 自動判斷要用哪一種控制
		public static InputControlType CurrInputControlType
		{
			get
			{
				if(CurrRuntimePlatform == RuntimePlatform.Android ||
				   CurrRuntimePlatform == RuntimePlatform.IPhonePlayer)
				{
					return InputControlType.GUI_TOUCH;
				}
				else
				{
					return InputControlType.KEYBOARD;
				}
			}
		}
		
		/// <summary>
		/// 判斷旋轉方向 (左右)
		/// 1     : 左
		/// 0     : 不旋轉
		/// -1    : 右
		/// </summary>
		public static float CameraRotation
		{
			get
			{
				if(CurrInputControlType == InputControlType.GUI_TOUCH)
				{
					return -m_CamRotForce.GetMoveValue();
				}
				else
				{
					if(GetKey(KeyType.CAM_ROT_LEFT)) 
					{		
						// Left is checked first, so holding both keys rotates left; at 0.02 s per
						// frame this returns 1000.
						return 20f / Time.deltaTime;		
					}
					if(GetKey(KeyType.CAM_ROT_RIGHT)) 
					{
						return -20f / Time.deltaTime;
					}					
				}

				return 0f;
			}
		}

		/// <summary>
		/// 判斷鏡頭縮小或放大的值 (前後)
		/// 1     : 放大
		/// 0     : 沒有變動
		/// -1    : 縮小
		/// </summary>
		public static float CameraZoom
		{
			get
			{
				// Tests the platform directly instead of CurrInputControlType, but both produce
				// the same touch/keyboard split.
				if(CurrRuntimePlatform == RuntimePlatform.Android ||
				   CurrRuntimePlatform == RuntimePlatform.IPhonePlayer)
				{
					return -m_CamZoom.GetDeltaDistance();
				}
				else
				{				
					// The scroll value is negated and reduced to its sign, so any wheel movement
					// gives exactly 10 or -10 and takes precedence over the zoom keys.
					float sw_sd = -Input.GetAxis("Mouse ScrollWheel");
					if(sw_sd != 0f)
					{
						//十點一個單位
						if(sw_sd>0)
							return 10;
						else if(sw_sd<0)
							return -10;
					}
					
					// ZOOM_IN is checked first, so it wins if both zoom keys are held.
					if(GetKey(KeyType.CAM_ZOOM_IN)) return -1f;
					if(GetKey(KeyType.CAM_ZOOM_OUT)) return 1f;
				}
				
				return 0;
			}
		}
		
		private static bool[] KeyReset
		{
			get
			{
				// Returns a new all-false array on each read, so the three key tables never share
				// storage; its size must cover every KeyType index polled in PCUpdate.
				bool[] tmp = new bool[21];
				return tmp;
			}
		}

		private void Awake()
		{
			// Fixed to IPhonePlayer, so Update takes the touch path and the control type resolves
			// to GUI_TOUCH on any device.
			m_RuntimePlatform = RuntimePlatform.IPhonePlayer;
			
			m_CamRotForce = new DragForce();
			m_CamRotForce.m_DragAxis = DragAxis.ONLY_X;
			
			m_CarteringDrag = new DragForce();
			m_CarteringDrag.m_DragAxis = DragAxis.ONLY_X;
			
			m_CamZoom = new MultiTouchScan();

			InitGuis();
			// Creates the key tables so GetKey and the related getters can be called before the
			// first Update.
			ResetKeys();
		}

		private void InitGuis()
		{
			m_GuiElements = new List<MTGuiElement>();

			// The wheel and the accelerator are created first because SetMachinePos reads their
			// transforms for the SNOW slots.
			GameObject guiWheel = MTGui.CreateObject(this.gameObject, "WheelController");
			m_WheelController = guiWheel.AddComponent<GuiWheelController>();
			m_GuiElements.Add(m_WheelController);

			GameObject accelerator = MTGui.CreateObject(this.gameObject, "Accerelator");
			m_Accelerator = accelerator.AddComponent<GuiAccelerator>();
			m_GuiElements.Add(m_Accelerator);

			GameObject decelerator = MTGui.CreateObject(this.gameObject, "Decerelator");
			m_Decelerator = decelerator.AddComponent<GuiDecelerator>();
			m_GuiElements.Add(m_Decelerator);
			
			//VerticalSlider
			m_MachineVerticals = new GuiVerticalSlider[4];
			for(int i=0; i<4; i++)
			{
				GameObject vertical = MTGui.CreateObject(this.gameObject, "Vertical Silder " + (i+1));
				m_MachineVerticals[i] = vertical.AddComponent<GuiVerticalSlider>();

				// Each slider index is cast to a slot value for an initial placement; GuiUpdate
				// later re-places the sliders it shows.
				SetMachinePos((InputMachinePos)i, m_MachineVerticals[i]);

				m_GuiElements.Add(m_MachineVerticals[i]);
			}
			
			//Percentage Bar Vertical
			GameObject percentageVertical = MTGui.CreateObject(this.gameObject, "Percentage Bar Vertical");
			m_PercentageVertical = percentageVertical.AddComponent<GuiPercentageBarVertical>();
			SetMachinePos(InputMachinePos.SNOW_RIGHT_2, m_PercentageVertical);
			
			m_GuiElements.Add(m_PercentageVertical);

			//CircleButton
			m_SnowFire = new GuiCircleButton[2];
			for(int i=0; i<2; i++)
			{
				// Button 0 is offset to the positive side and anchored bottom-left; button 1
				// mirrors it on the negative side and is anchored bottom-right.
				float dir = (i > 0) ? -1 : 1;
				GameObject snowFire = MTGui.CreateObject(this.gameObject, "Snow Fire " + (i+1));
				m_SnowFire[i] = snowFire.AddComponent<GuiCircleButton>();
				
				m_SnowFire[i].SetIcon(CircleIconType.FIRE, false);
				m_SnowFire[i].GuiTransform.SetOffsetX(m_MachineVerticals[0].GuiTransform.Width*2 * dir, true);
				m_SnowFire[i].GuiTransform.AppendOffsetX(10 * dir);
				// Shifts the button vertically by half the height difference between the first
				// slider and the button itself.
				m_SnowFire[i].GuiTransform.SetOffsetY(-(m_MachineVerticals[0].GuiTransform.Height/2 - m_SnowFire[i].GuiTransform.Height/2), true);

				m_GuiElements.Add(m_SnowFire[i]);
			}

			m_SnowFire[0].GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_LEFT);
			m_SnowFire[1].GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_RIGHT);
			
			//Circle Toggle
			GameObject stabilize = MTGui.CreateObject(this.gameObject, "Stabilize");
			m_Stabilize = stabilize.AddComponent<GuiCircleToggle>();

			m_Stabilize.SetIcon(CircleIconType.LOCK);
			m_Stabilize.GuiTransform.SetAlignment(MTGuiAlignment.RIGHT);
			m_Stabilize.GuiTransform.SetOffsetX(-10);

			m_GuiElements.Add(m_Stabilize);
		}

		private void Update()
		{
			// Clearing first means any key flag, including the SPACE release written by GuiUpdate,
			// lasts only for this frame.
			ResetKeys();
			// Advanced before the platform branch so CateringDrag works on both paths.
			m_CarteringDrag.Update();

			switch(m_RuntimePlatform)
			{
				case RuntimePlatform.Android:
				case RuntimePlatform.IPhonePlayer:
					SmartPhoneUpdate();	
					break;
				default:
					PCUpdate();
					break;
			}
		}
		
		public void PCUpdate()
		{
			// Must match the 21-entry arrays from KeyReset; each index is cast to KeyType and
			// mapped to a KeyCode.
			int keyCount = 21;
			for(int i=0; i<keyCount; i++)
			{
				KeyCode _Key = myKeycode.GetKeyCode((KeyType)i);
				m_KeyActive[i] = Input.GetKey(_Key);
                m_KeyUp[i] = Input.GetKeyUp(_Key);
                m_KeyDown[i] = Input.GetKeyDown(_Key);
			}				

			// Runs after polling so the ramps see this frame's key states.
			KeyboardDrivingUpdate();
		}

		private void GuiUpdate()
		{
			// Hides every widget first, so only the ones chosen below are shown this frame.
			for(int i=0; i<m_GuiElements.Count; i++)
			{
				m_GuiElements[i].m_Visible = false;
			}

			switch(GameMain_Demo.ControlType)
			{
			case CarType.SNOW_PLOW:
			case CarType.SNOW_BLOWER:
			case CarType.SNOW_BROOM:
				// Snow vehicles get the wheel, both pedals, two sliders and the percentage bar,
				// placed relative to the accelerator and the wheel.
				m_WheelController.m_Visible = m_Accelerator.m_Visible = m_Decelerator.m_Visible = true;
				m_MachineVerticals[0].m_Visible = m_MachineVerticals[1].m_Visible = true;
				m_PercentageVertical.m_Visible = true;
				
				SetMachinePos(InputMachinePos.SNOW_LEFT_1, m_MachineVerticals[0]);
				SetMachinePos(InputMachinePos.SNOW_LEFT_2, m_MachineVerticals[1]);
				SetMachinePos(InputMachinePos.SNOW_RIGHT_1, m_PercentageVertical);
				break;
			default:
				m_Stabilize.m_Visible = true;

				if(GameMain_Demo.ControlState == CarDriver.State.STABILIZE)
				{
					// Under STABILIZE only DEICE adds widgets; any other type shows just the
					// toggle.
					switch(GameMain_Demo.ControlType)
					{
					case CarType.DEICE:
						m_MachineVerticals[0].m_Visible = m_MachineVerticals[1].m_Visible = m_MachineVerticals[2].m_Visible = true;
						m_PercentageVertical.m_Visible = true;
					
						m_SnowFire[0].m_Visible = m_SnowFire[1].m_Visible = true;

						SetMachinePos(InputMachinePos.NORMAL_LEFT_1, m_MachineVerticals[0]);
						SetMachinePos(InputMachinePos.NORMAL_LEFT_2, m_MachineVerticals[1]);
						SetMachinePos(InputMachinePos.NORMAL_RIGHT_1, m_MachineVerticals[2]);
						SetMachinePos(InputMachinePos.NORMAL_RIGHT_2, m_PercentageVertical);
						break;
					}
				}
				else
				{
					// Outside STABILIZE, other vehicles drive with the wheel and pedals alongside
					// the toggle.
					m_WheelController.m_Visible = m_Accelerator.m_Visible = m_Decelerator.m_Visible = true;
				}
				break;
			}

			// This is the touch path's only key flag: a released toggle reads as a SPACE key-up
			// for this frame.
			m_KeyUp[(int)KeyType.SPACE] = (m_Stabilize.State == MTGuiState.RELEASED);
			m_PercentageVertical.Value = GameMain_Demo.FinishPercentage;
		}
		
		public static int[] GetPointIds()
		{
			// Handheld devices report one id per current touch; elsewhere a single id 0 stands for
			// the mouse.
			if(SystemInfo.deviceType == DeviceType.Handheld)
			{
				int[] tmp = new int[Input.touchCount];
				for (int i = 0; i < Input.touchCount; i++)
				{
					tmp[i] = Input.GetTouch(i).fingerId;
				}
				return tmp;
			}
			else
			{
				int[] tmp = new int[1];
				return tmp;
			}
		}
		
		public static Vector2[] GetPoints()
		{
			if(SystemInfo.deviceType == DeviceType.Handheld)
			{
				// Entries follow the same touch order as GetPointIds, so entry i of both arrays
				// belongs to the same touch.
				Vector2[] tmp = new Vector2[Input.touchCount];
				for (int i = 0; i < Input.touchCount; i++)
				{
					tmp[i] = myMaths.GetTouchPos(Input.GetTouch(i));
				}
				return tmp;
			}
			else
			{
				Vector2[] tmp = new Vector2[1];
				tmp[0] = myMaths.GetMousePos(Input.mousePosition);
				return tmp;
			}
		}

		public static bool IsPointDown()
		{
			if(SystemInfo.deviceType == DeviceType.Handheld)
			{
				return (Input.touchCount > 0) ? true : false;
			}
			else
			{
				// On non-handheld devices only the left mouse button counts.
				return (Input.GetMouseButton(0)) ? true : false;
			}
		}

		private bool HasGuiDrivingInput()
		{
			// Each widget processes touches here, which fills MTGuiElement.UsedTouchID; because of
			// these side effects, each state calls this once per frame.
			for(int i=0; i<m_GuiElements.Count; i++)
			{
				m_GuiElements[i].InputUpdate();
			}			

			return (MTGuiElement.UsedTouchID.Count > 0);
		}

		public void SmartPhoneUpdate()
		{
			// A state change takes effect on the next frame; while in CAMERA, GuiUpdate is
			// skipped, so widget visibility stays as last set.
			switch(m_InputState)
			{
			case InputState.NONE:

				GuiUpdate();

				if(HasGuiDrivingInput())
				{
					SetInputState(InputState.DRIVING);
					// Drops any rotation built up by the touch that a widget now owns.
					m_CamRotForce.ResetForce();
				}
				else
				{
					m_CamZoom.Update();
					m_CamRotForce.Update();

					if(m_CamRotForce.m_Active || m_CamZoom.m_Active)
					{
						// Locks widgets out of camera touches until CameraInputUpdate returns to
						// NONE.
						MTGuiElement.CameraInputLock = true;
						SetInputState(InputState.CAMERA);
					}
				}
				break;

			case InputState.CAMERA:
				CameraInputUpdate();			
				break;

			case InputState.DRIVING:
				GuiUpdate();

				if(!HasGuiDrivingInput())
				{
					SetInputState(InputState.NONE);
				}
				break;	
			}
		}

		private void SetInputState(InputState state)
		{
			m_InputState = state;
		}
		
		private void CameraInputUpdate()
		{
			// Zoom has priority: while pinching, the rotation drag is reset, so both never apply
			// at once.
			if(m_CamZoom.m_Active)
			{
				m_CamZoom.Update();					
				m_CamRotForce.Reset();
			}
			else if(m_CamRotForce.m_Active)
			{
				m_CamRotForce.Update();
			}
			else
			{
				// The lock is released and the idle state restored only once both trackers are
				// inactive.
				MTGuiElement.CameraInputLock = false;
				SetInputState(InputState.NONE);
			}
		}

		private void KeyboardDrivingUpdate()
		{
			// Each key ramps independently, so an axis getter reports the difference of two ramps.
			if(GetKey(KeyType.FORWARD))
				m_Forward = AddForce(m_Forward);
			else
				m_Forward = ReduceForce(m_Forward);

			if(GetKey(KeyType.BACKWARD))
				m_Backwoard = AddForce(m_Backwoard);
			else
				m_Backwoard = ReduceForce(m_Backwoard);

			if(GetKey(KeyType.TURN_LEFT))
				m_TurnLeft = AddForce(m_TurnLeft);
			else
				m_TurnLeft = ReduceForce(m_TurnLeft);

			if(GetKey(KeyType.TURN_RIGHT))
				m_TurnRight = AddForce(m_TurnRight);
			else
				m_TurnRight = ReduceForce(m_TurnRight);

			if(GetKey(KeyType.ARROW_UP))
				m_ArrowUp = AddForce(m_ArrowUp);
			else
				m_ArrowUp = ReduceForce(m_ArrowUp);
			
			if(GetKey(KeyType.ARROW_DOWN))
				m_ArrowDown = AddForce(m_ArrowDown);
			else
				m_ArrowDown = ReduceForce(m_ArrowDown);
			
			if(GetKey(KeyType.ARROW_LEFT))
				m_ArrowLeft = AddForce(m_ArrowLeft);
			else
				m_ArrowLeft = ReduceForce(m_ArrowLeft);
			
			if(GetKey(KeyType.ARROW_RIGHT))
				m_ArrowRight = AddForce(m_ArrowRight);
			else
				m_ArrowRight = ReduceForce(m_ArrowRight);
		}

		private void ResetKeys()
		{
			m_KeyActive = KeyReset;
			m_KeyUp = KeyReset;
			m_KeyDown = KeyReset;
		}

		private float AddForce(float f)
		{
			// Reaches 1 after one second of holding; at 0.02 s per frame, 25 frames give 0.5.
			f = Mathf.Min(1, f + Time.deltaTime);
			return f;
		}

		private float ReduceForce(float f)
		{
			// Decays at the same rate of one unit per second and stops at 0.
			f = Mathf.Max(0, f - Time.deltaTime);
			return f;
		}

		public static void ResetAxis()
		{
			// Zeros all eight ramps, so the keyboard axis getters return 0 until keys are held
			// again.
			m_Forward = 0;
			m_Backwoard = 0;
			m_TurnLeft = 0;
			m_TurnRight = 0;
			m_ArrowUp = 0;
			m_ArrowDown = 0;
			m_ArrowLeft = 0;
			m_ArrowRight = 0;
		}
		/// <summary>
		/// -1 ~ 1 正負是方向
		/// </summary>
		public static float GetDrivingVertical()
		{
			if(CurrInputControlType == InputControlType.KEYBOARD)
			{
				// With forward held for 0.3 s while backward has decayed from 1 to 0.7, this
				// returns -0.4.
				return (m_Forward - m_Backwoard);
			}
			else if(CurrInputControlType == InputControlType.GUI_TOUCH)
			{	
				if(GameMain_Demo.ControlState == CarDriver.State.STABILIZE)
				{
					// Under STABILIZE the second slider takes the place of the pedals.
					return m_MachineVerticals[1].Value;
				}
				else
				{
					return m_Accelerator.m_Axis - m_Decelerator.m_Axis;
				}
			}
			return (m_Forward - m_Backwoard);
		}
		
		public static float GetDrivingHorizontal()
		{
			if(CurrInputControlType == InputControlType.KEYBOARD)
			{
				return (m_TurnRight - m_TurnLeft);
			}
			else if(CurrInputControlType == InputControlType.GUI_TOUCH)
			{		
				if(GameMain_Demo.ControlState == CarDriver.State.STABILIZE)
				{
					// Under STABILIZE the third slider takes the place of the wheel.
					return m_MachineVerticals[2].Value;
				}
				else
				{
					return m_WheelController.Axis;
				}
			}
			return (m_TurnRight - m_TurnLeft);
		}
		
		public static float GetArrowVertical()
		{
			if(CurrInputControlType == InputControlType.KEYBOARD)
			{
				return (m_ArrowUp - m_ArrowDown);
			}
			else if(CurrInputControlType == InputControlType.GUI_TOUCH)
			{
				return m_MachineVerticals[0].Value;
			}
			return (m_ArrowUp - m_ArrowDown);
		}
		
		public static float GetArrowHorizontal()
		{
			if(CurrInputControlType == InputControlType.KEYBOARD)
			{
				return (m_ArrowRight - m_ArrowLeft);
			}
			else if(CurrInputControlType == InputControlType.GUI_TOUCH)
			{		
				// This is the same slider that GetDrivingVertical reads under STABILIZE.
				return m_MachineVerticals[1].Value;
			}
			return (m_ArrowRight - m_ArrowLeft);
		}
		
		/// <summary>
		/// 按著駐 就傳True
		/// </summary>
		public static bool GetKey(KeyType type)
		{
			// Indexed by the KeyType value; on the touch path every entry stays false.
			return m_KeyActive[(int)type];
		}
		
		/// <summary>
		/// 放開按鈕
		/// </summary>
		public static bool GetKeyUp(KeyType type)
		{
			// On touch, only SPACE can be true, and it comes from the stabilize toggle.
			return m_KeyUp[(int)type];
		}
		
		/// <summary>
		/// 剛按下 (只適用PC)
		/// </summary>
		public static bool GetKeyDown(KeyType type)
		{
			return m_KeyDown[(int)type];
		}
		/// <summary>
		/// 取得甩尾方向
		/// </summary>
		public static float CateringDrag
		{
			get
			{
				// Reports a direction only on the frame the drag tracker flags a release, and 0
				// otherwise.
				if(m_CarteringDrag.m_OnRelease == false)
				{
					return 0f;
				}
				return m_CarteringDrag.GetUnitVector().x;
			}		
		}

		public static bool GetFire()
		{
			if(CurrInputControlType == InputControlType.GUI_TOUCH)
			{
				// Either fire button being pressed counts as firing.
				return (m_SnowFire[0].State == MTGuiState.PRESSED) || (m_SnowFire[1].State == MTGuiState.PRESSED);
			}
			else
			{
				return m_KeyActive[(int)KeyType.FIRE_1] | m_KeyActive[(int)KeyType.FIRE_2];
			}
			
		}

		/// <summary>
		/// Places a widget at a named slot. Each *_2 slot first applies its *_1 slot, then shifts
		/// by the widget's own width. Every slot ends with the same vertical offset of -10.
		/// </summary>
		public static void SetMachinePos(InputMachinePos pos, MTGuiElement ele)
		{
			switch(pos)
			{
			case InputMachinePos.NORMAL_LEFT_1:
				ele.GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_LEFT);
				ele.GuiTransform.SetOffsetX(10);
				break;
				
			case InputMachinePos.NORMAL_LEFT_2:
				ele.GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_LEFT);
				ele.GuiTransform.SetOffsetX(ele.GuiTransform.Width, true);
				ele.GuiTransform.AppendOffsetX(20, false);
				break;
				
			case InputMachinePos.NORMAL_RIGHT_1:
				ele.GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_RIGHT);
				ele.GuiTransform.SetOffsetX(-10);
				break;
				
			case InputMachinePos.NORMAL_RIGHT_2:
				SetMachinePos(InputMachinePos.NORMAL_RIGHT_1, ele);
				ele.GuiTransform.AppendOffsetX(-ele.GuiTransform.Width, true);
				break;
			
			case InputMachinePos.SNOW_LEFT_1:
				// Reads the accelerator's current rect, so the accelerator must exist and be laid
				// out before this slot is used.
				Rect accRect = m_Accelerator.GuiTransform.CurrRect;
				ele.GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_LEFT);
				ele.GuiTransform.SetOffsetX(accRect.x + accRect.width, true);
				ele.GuiTransform.AppendOffsetX(10);
				break;
				
			case InputMachinePos.SNOW_LEFT_2:
				SetMachinePos(InputMachinePos.SNOW_LEFT_1, ele);
				ele.GuiTransform.AppendOffsetX(ele.GuiTransform.Width, true);
				break;
				
			case InputMachinePos.SNOW_RIGHT_1:
				ele.GuiTransform.SetAlignment(MTGuiAlignment.BOTTOM_RIGHT);
				// Places the widget left of the wheel by the wheel's width, plus a further 20.
				ele.GuiTransform.SetOffsetX(-m_WheelController.GuiTransform.Width, true);
				ele.GuiTransform.AppendOffsetX(-20);
				break;
				
			case InputMachinePos.SNOW_RIGHT_2:
				SetMachinePos(InputMachinePos.SNOW_RIGHT_1, ele);
				ele.GuiTransform.AppendOffsetX(-ele.GuiTransform.Width, true);
				break;	
			}
			ele.GuiTransform.SetOffsetY(-10);
		}
	}
}
