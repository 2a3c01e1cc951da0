/*
 * Turns keyboard keys or on-screen control panel buttons into per-action Key inputs, and wraps
 * mouse and touch queries. Awake fills values, lastValues and actives for 18 keys, so it must run
 * before OnUpdate or any Get call. On non-mobile players, OnUpdate ramps each active key's value
 * toward 1 while the key is held and toward 0 when it is released. GetKey, GetKeyDown and GetKeyUp
 * return false while a popup is open or the key is inactive. Otherwise they read control panel
 * buttons or the keyboard, depending on world.platform.
 */
namespace Airport2015.Gameplay
{
	public class B2Input : B2Base2D
	{
		/// <summary>
		/// Per-key level in 0..1, built up over time by OnUpdate rather than switched in a single
		/// frame.
		/// </summary>
		public System.Collections.Generic.Dictionary<Key, float> values;
		/// <summary>
		/// Starts as a separate copy of the zeroed values.
		/// </summary>
		public System.Collections.Generic.Dictionary<Key, float> lastValues;
		/// <summary>
		/// A false entry makes the Get methods return false for that key and freezes its value in
		/// OnUpdate.
		/// </summary>
		public System.Collections.Generic.Dictionary<Key, bool> actives;

		/// <summary>
		/// Elements holding input focus; hasFocus is true while any remain.
		/// </summary>
		public System.Collections.Generic.List<B2Base2D> focuses;

		#region Find
		/// <summary>
		/// Returns the first current touch with that finger id. If there is none, it logs an error
		/// and returns a default Touch, whose phase is Began, so GetTouchEnded reports false.
		/// </summary>
		public UnityEngine.Touch FindTouch(int fingerId)
		{
			foreach (UnityEngine.Touch touch in UnityEngine.Input.touches)
			{
				if (touch.fingerId == fingerId) {
					return touch;
				}
			}

			UnityEngine.Debug.LogError("Finger ID is not existed.");
			return new UnityEngine.Touch();
		}
		#endregion

		#region Getter
		/// <summary>
		/// Both getters go through world on every call, so world must be set before any Get call.
		/// </summary>
		public UI.Manager uiManager { get { return this.world.uiManager; } }
		public UI.ControlPanel controlPanel { get { return this.uiManager.controlPanel; } }
		#endregion

		#region Method
		public override void Awake()
		{
			this.values = new System.Collections.Generic.Dictionary<Key, float>()
			{
				{ Key.Up,					 0.0f },
				{ Key.Down,					 0.0f },
				{ Key.Left,					 0.0f },
				{ Key.Right,				 0.0f },

				{ Key.Stabilize,			 0.0f },

				{ Key.Up_Device,			 0.0f },
				{ Key.Down_Device,			 0.0f },
				{ Key.Left_Device,			 0.0f },
				{ Key.Right_Device,			 0.0f },

				{ Key.Brake,				 0.0f },

				{ Key.Shoot,				 0.0f },

				{ Key.Left_Camera,			 0.0f },
				{ Key.Right_Camera,			 0.0f },

				{ Key.Lamp,					 0.0f },
				{ Key.Wiper,				 0.0f },
				{ Key.Horn,					 0.0f },
				{ Key.IndicatorLeft,		 0.0f },
				{ Key.IndicatorRight,		 0.0f },
			};

			this.lastValues = new System.Collections.Generic.Dictionary<Key, float>(this.values);

			this.actives = new System.Collections.Generic.Dictionary<Key, bool>()
			{
				{ Key.Up,					true },
				{ Key.Down,					true },
				{ Key.Left,					true },
				{ Key.Right,				true },

				{ Key.Stabilize,			true },

				{ Key.Up_Device,			true },
				{ Key.Down_Device,			true },
				{ Key.Left_Device,			true },
				{ Key.Right_Device,			true },

				{ Key.Brake,				true },

				{ Key.Shoot,				true },

				{ Key.Left_Camera,			true },
				{ Key.Right_Camera,			true },

				{ Key.Lamp,					true },
				{ Key.Wiper,				true },
				{ Key.Horn,					true },
				{ Key.IndicatorLeft,		true },
				{ Key.IndicatorRight,		true },
			};
			
			this.focuses = new System.Collections.Generic.List<B2Base2D>();
		}
		
		public override void Init()
		{

		}

		public override void OnDraw()
		{

		}

		public override void OnFixedUpdate()
		{
			// The lambda's parameter is a Unity object, so == null is also true for destroyed
			// components, and those are dropped too.
			this.focuses.RemoveAll((System.Predicate<B2Base2D>)((B2Base2D _focus) =>
			{
				return (_focus == null);
			}));
		}

		public override void OnUpdate()
		{
			// Android and iPhone players skip the ramp, so values is not changed there.
			switch (UnityEngine.Application.platform)
			{
			case UnityEngine.RuntimePlatform.Android:
			case UnityEngine.RuntimePlatform.IPhonePlayer:
				{
					break;
				}
			default:
				{
					// While a popup is open, the ramp pauses and each value stays where it was
					// instead of decaying.
					if (world.uiManager.hasPopup)
						return;

					// Casts 0 through 17 to Key, so it relies on those integers naming entries in
					// actives and values; a cast value missing from them would throw
					// KeyNotFoundException.
					for (int i = 0; i <= 17; i++)
					{
						if (actives[(Key)i]) {
							// Adds or subtracts deltaTime, so a held key reaches 1 after one
							// second; e.g. at 0.02 s per frame, 0.5 rises to 0.52. The platform
							// test here uses Application.platform, while GetKey picks its source
							// by world.platform.
							values[(Key)i] += (GetKey((Key)i) ? 1.0f : -1.0f) * UnityEngine.Time.deltaTime;
							values[(Key)i] = UnityEngine.Mathf.Clamp(values[(Key)i], 0.0f, 1.0f);
						}
					}
					break;
				}
			}
		}

		public bool GetKeyDown(Key _key)
		{
			if (world.uiManager.hasPopup) {
				return false;
			}

			if (!actives[_key]) {
				return false;
			}

			// Mobile maps driving keys to panel buttons by name: Left and Right both read the
			// steering wheel's Clicked, and Brake shares the Stabilize button. A key with no
			// button, or a platform other than Mobile or PC, gives false.
			switch (world.platform) {
			case Platform.Mobile:
				{
					switch (_key)
					{
					case Key.Up:				return controlPanel.buttons["Throttle"].Clicked;
					case Key.Down:				return controlPanel.buttons["Brake"].Clicked;
					case Key.Left:				return controlPanel.buttons["SteeringWheel"].Clicked;
					case Key.Right:				return controlPanel.buttons["SteeringWheel"].Clicked;

					case Key.Stabilize:			return controlPanel.buttons["Stabilize"].Clicked;

					case Key.Brake:				return controlPanel.buttons["Stabilize"].Clicked;

					case Key.Shoot:				return (controlPanel.buttons["ShootLeft"].Clicked || controlPanel.buttons["ShootRight"].Clicked);
					}
					break;
				}
			case Platform.PC:
				{
					return GetButtonDown(_key);
				}
			}
			
			return false;
		}

		public bool GetKeyUp(Key _key)
		{
			if (world.uiManager.hasPopup) {
				return false;
			}

			if (!actives[_key]) {
				return false;
			}

			// Same mapping as GetKeyDown, but each button's Released is read instead of Clicked.
			switch (world.platform) {
			case Platform.Mobile:
				{
					switch (_key)
					{
					case Key.Up:				return controlPanel.buttons["Throttle"].Released;
					case Key.Down:				return controlPanel.buttons["Brake"].Released;
					case Key.Left:				return controlPanel.buttons["SteeringWheel"].Released;
					case Key.Right:				return controlPanel.buttons["SteeringWheel"].Released;

					case Key.Stabilize:			return controlPanel.buttons["Stabilize"].Released;

					case Key.Brake:				return controlPanel.buttons["Stabilize"].Released;

					case Key.Shoot:				return (controlPanel.buttons["ShootLeft"].Released || controlPanel.buttons["ShootRight"].Released);
					}
					break;
				}
			case Platform.PC:
				{
					return GetButtonUp(_key);
				}
			}

			return false;
		}

		public bool GetKey(Key _key)
		{
			if (world.uiManager.hasPopup) {
				return false;
			}
			
			if (!actives[_key]) {
				return false;
			}

			switch (world.platform) {
			case Platform.Mobile:
				{
					switch (_key)
					{
					case Key.Up:				return controlPanel.buttons["Throttle"].status == UI.Button.Status.Down;
					case Key.Down:				return controlPanel.buttons["Brake"].status == UI.Button.Status.Down;
					// Left and Right come from the sign of the wheel's rotation, so a wheel at
					// exactly 0 reports neither. The button must be a UI.SteeringWheel for the
					// cast to work.
					case Key.Left:				return (controlPanel.buttons["SteeringWheel"] as UI.SteeringWheel).rotation < 0;
					case Key.Right:				return (controlPanel.buttons["SteeringWheel"] as UI.SteeringWheel).rotation > 0;

					case Key.Stabilize:			return controlPanel.buttons["Stabilize"].status == UI.Button.Status.Down;

					case Key.Brake:				return controlPanel.buttons["Stabilize"].status == UI.Button.Status.Down;

					case Key.Shoot:				return (controlPanel.buttons["ShootLeft"].status == UI.Button.Status.Down || controlPanel.buttons["ShootRight"].status == UI.Button.Status.Down);
					}
					break;
				}
			case Platform.PC:
				{
					return GetButton(_key);
				}
			}
			
			return false;
		}

		public bool GetMouseButtonDown(int button)
		{
			bool result = UnityEngine.Input.GetMouseButtonDown(button);

			return result;
		}
		
		/// <summary>
		/// Scans every touch and keeps the last one in Began phase, so with two new touches in one
		/// frame only the later finger id comes back; fingerId stays -1 when none began.
		/// </summary>
		public bool GetTouchBegan(out int fingerId)
		{
			fingerId = -1;

			bool result = false;
			
			foreach (UnityEngine.Touch touch in UnityEngine.Input.touches)
			{
				if (touch.phase == UnityEngine.TouchPhase.Began) {
					fingerId = touch.fingerId;
					result = true;
				}
			}
			
			return result;
		}

		public bool GetMouseButtonUp(int button)
		{
			bool result = UnityEngine.Input.GetMouseButtonUp(button);
			
			return result;
		}
		
		/// <summary>
		/// Relies on FindTouch, so a finger that is no longer touching logs an error and gives
		/// false.
		/// </summary>
		public bool GetTouchEnded(int fingerId)
		{
			bool result = false;
			
			UnityEngine.Touch touch = FindTouch(fingerId);
			
			if (touch.phase == UnityEngine.TouchPhase.Ended) {
				result = true;
			}
			
			return result;
		}

		public bool GetMouseButton(int button)
		{
			bool result = false;

			// Always false on Android and iPhone players.
			switch (UnityEngine.Application.platform)
			{
			case UnityEngine.RuntimePlatform.Android:
			case UnityEngine.RuntimePlatform.IPhonePlayer:
				{
					break;
				}
			default:
				{
					result = UnityEngine.Input.GetMouseButton(button);
					break;
				}
			}
			return result;
		}

		public bool hasFocus
		{
			get
			{
				return (this.focuses.Count > 0);
			}
		}

		public UnityEngine.Vector3 mousePosition
		{
			get
			{
				UnityEngine.Vector3 position;
				// Both branches read Input.mousePosition, so the result is the same on every
				// platform.
				switch (UnityEngine.Application.platform)
				{
					case UnityEngine.RuntimePlatform.Android:
					case UnityEngine.RuntimePlatform.IPhonePlayer:
						position = UnityEngine.Input.mousePosition;
						break;
					default:
						position = UnityEngine.Input.mousePosition;
						break;
				}
				
				return position;
			}
		}

		/// <summary>
		/// The layout follows the saved Language preference, read on every call and 0 when none is
		/// stored. French puts Up, Left, the left camera and the left indicator on Z, Q, A and W;
		/// other languages use W, A, Q and Z. Stabilize and Brake share Space. A key with no case
		/// gives KeyCode.None.
		/// </summary>
		public UnityEngine.KeyCode ToKeyCode(Key _key)
		{
			switch ((Language.Type)UnityEngine.PlayerPrefs.GetInt("Language", 0))
			{
			case Language.Type.French:
				switch (_key)
				{
					case Key.Up:				return UnityEngine.KeyCode.Z;
					case Key.Down:				return UnityEngine.KeyCode.S;
					case Key.Left:				return UnityEngine.KeyCode.Q;
					case Key.Right:				return UnityEngine.KeyCode.D;
					case Key.Stabilize:			return UnityEngine.KeyCode.Space;
					case Key.Brake:				return UnityEngine.KeyCode.Space;
					case Key.Up_Device:			return UnityEngine.KeyCode.UpArrow;
					case Key.Down_Device:		return UnityEngine.KeyCode.DownArrow;
					case Key.Left_Device:		return UnityEngine.KeyCode.LeftArrow;
					case Key.Right_Device:		return UnityEngine.KeyCode.RightArrow;
					case Key.Shoot:				return UnityEngine.KeyCode.LeftShift;
					case Key.Left_Camera:		return UnityEngine.KeyCode.A;
					case Key.Right_Camera:		return UnityEngine.KeyCode.E;
					case Key.IndicatorLeft:		return UnityEngine.KeyCode.W;
					case Key.Lamp:				return UnityEngine.KeyCode.X;
					case Key.Wiper:				return UnityEngine.KeyCode.C;
					case Key.Horn:				return UnityEngine.KeyCode.V;
					case Key.IndicatorRight:	return UnityEngine.KeyCode.B;
				}
				break;
			default:
				switch (_key)
				{
					case Key.Up:				return UnityEngine.KeyCode.W;
					case Key.Down:				return UnityEngine.KeyCode.S;
					case Key.Left:				return UnityEngine.KeyCode.A;
					case Key.Right:				return UnityEngine.KeyCode.D;
					case Key.Stabilize:			return UnityEngine.KeyCode.Space;
					case Key.Brake:				return UnityEngine.KeyCode.Space;
					case Key.Up_Device:			return UnityEngine.KeyCode.UpArrow;
					case Key.Down_Device:		return UnityEngine.KeyCode.DownArrow;
					case Key.Left_Device:		return UnityEngine.KeyCode.LeftArrow;
					case Key.Right_Device:		return UnityEngine.KeyCode.RightArrow;
					case Key.Shoot:				return UnityEngine.KeyCode.LeftShift;
					case Key.Left_Camera:		return UnityEngine.KeyCode.Q;
					case Key.Right_Camera:		return UnityEngine.KeyCode.E;
					case Key.IndicatorLeft:		return UnityEngine.KeyCode.Z;
					case Key.Lamp:				return UnityEngine.KeyCode.X;
					case Key.Wiper:				return UnityEngine.KeyCode.C;
					case Key.Horn:				return UnityEngine.KeyCode.V;
					case Key.IndicatorRight:	return UnityEngine.KeyCode.B;
				}
				break;
			}

			return UnityEngine.KeyCode.None;
		}
		#endregion

		#region Core
		/// <summary>
		/// Each of these translates a Key through ToKeyCode before reading Unity's keyboard state,
		/// so every call also reads PlayerPrefs.
		/// </summary>
		private bool GetButtonDown(Key _key)
		{
			return UnityEngine.Input.GetKeyDown(ToKeyCode(_key));
		}

		private bool GetButtonUp(Key _key)
		{
			return UnityEngine.Input.GetKeyUp(ToKeyCode(_key));
		}

		private bool GetButton(Key _key)
		{
			return UnityEngine.Input.GetKey(ToKeyCode(_key));
		}
		#endregion
	}
}
