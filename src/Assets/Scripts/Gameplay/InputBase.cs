/*
 * Provides the input values gameplay reads, through a lazily created singleton that picks the
 * platform subclass. Every virtual property here returns a neutral 0 or false, and subclasses
 * override them. Unity's Awake, Start and Update forward to the MainAwake, MainStart and
 * MainUpdate hooks. A per-InputType lock array masks single controls, which subclasses check
 * through IsLockControl before reporting.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class InputBase : MonoBehaviour {

        public  World world;
        
        private DragForce m_CarteringDrag;
        //================================================================
    	public static InputPlatform CurrInputPlatform
    	{
            get
            {
                // Only Android and iPhone builds count as smartphone; the editor, desktop and any
                // other runtime fall through to standalone.
                if(Application.platform == RuntimePlatform.Android || 
                       Application.platform == RuntimePlatform.IPhonePlayer)
                   return InputPlatform.SMARTPHONE;
                return InputPlatform.STANDALONE;
            }
    	}
    	//================================================================
    	private static InputBase g_InputBase;
    	public static InputBase Global
    	{
    		get
    		{
				// Only the first read creates the manager: a new GameObject gets InputPhone on
				// smartphones and InputKeyboard otherwise. Unity runs Awake inside AddComponent,
				// so MainAwake has already run when the instance is returned.
				if (g_InputBase == null)
    			{
					g_InputBase = (InputBase)new GameObject("InputManager").AddComponent(CurrInputPlatform == InputPlatform.SMARTPHONE ? typeof(InputPhone) : typeof(InputKeyboard));
    			}
    			return g_InputBase;
    		}
    	}
    	/// <summary>
    	/// Alias of Global, so reading it also creates the manager if none exists yet.
    	/// </summary>
    	public static InputBase InputManager
    	{
    		get
    		{
				return Global;
    		}
    	}
    	//================================================================

    	public virtual float DrivingVertical
        {
            get {
                return 0;
            }
        }

        public virtual float DrivingHorizontal
        {
            get {
                return 0;
            }
        }

        public virtual float CameraRotation
        {
            get
            {
                return 0;
            }
        }

        public virtual float CameraZoom
        {
            get
            {
                return 0;
            }
        }

        public virtual float MachineVertical1
        {
            get {
                return 0;
            }
        }

        public virtual float MachineVertical2
        {
            get {
                return 0;
            }
        }

        public virtual float MachineHorizontal1
        {
            get {
                return 0;
            }
        }

        public virtual float MachineHorizontal2
        {
            get {
                return 0;
            }
        }

        public virtual bool FireActive
        {
            get {
                return false;
            }
        }

        public virtual bool LampClicked
        {
            get {
                return false;
            }
        }

        public virtual bool WiperClicked
        {
            get {
                return false;
            }
        }

        public virtual bool IndicateLeftClicked
        {
            get {
                return false;
            }
        }

        public virtual bool IndicateRightClicked
        {
            get {
                return false;
            }
        }

        public virtual bool HornActive
        {
            get {
                return false;
            }
        }

        public virtual bool StabilizeClicked
        {
            get {
                return false;
            }
        }

        public virtual bool CargoLoad
        {
            get {
                return false;
            }
        }
        public virtual bool CargoUnload
        {
            get {
                return false;
            }
        }

        /// <summary>
        /// Indexed by casting an InputType to int and sized to 15 in Awake, so every InputType used
        /// must map to 0..14; true makes that control report 0 or false.
        /// </summary>
        public bool[] m_LockControl;

        public virtual float CateringDrag
        {
            get
            {
                // Reads the drag object built in MainAwake, so any override of MainAwake must call
                // the base version. Until m_OnRelease is set this reports 0; after that it reports
                // the x of the drag's unit vector.
                if(m_CarteringDrag.m_OnRelease == true)
                    return m_CarteringDrag.GetUnitVector().x;

                return 0;
            }
        }

        //================================================================
        public virtual void MainAwake()
        {
            m_CarteringDrag = new DragForce();
            m_CarteringDrag.m_DragAxis = DragAxis.ONLY_X;
        }
        
        public virtual void MainStart()
        {

        }

        public virtual void MainUpdate()
        {

        }
        //================================================================
        private void Awake()
        {
            // Allocated before MainAwake runs, so lock calls made during a subclass's setup
            // already find the array; every slot starts unlocked.
            m_LockControl = new bool[15];
            MainAwake();
        }

        void Start()
        {
            MainStart();
        }

        void Update()
        {
            // the phases hold the input only where the World game has started (not in the demo's scenes)
            if (World.Global.isGameInit)
            switch (World.Global.phase)
            {
                // Once the World is initialised, these two phases return before MainUpdate, so
                // subclass polling pauses. Any other phase, or a World that is not yet
                // initialised, reaches MainUpdate.
                case World.Phase.None:
                case World.Phase.LevelMap: return;
            }

            MainUpdate();
        }
        //================================================================
        public virtual void ResetGUI()
        {
        }

        public virtual void ResetInputAll()
        {
        }

        public virtual void LockInputAll()
        {
            // Sets all 15 flags, then calls ResetInputAll. The keyboard version of ResetInputAll
            // zeroes every key ramp at the moment of locking.
            for (int i = 0; i < 15; ++i)
            {
                SetLockControl((InputType)i, true);
            }
            ResetInputAll();
        }

        public virtual void UnlockInputAll()
        {
            // Only clears the flags and resets nothing, so values that built up while locked are
            // reported at once.
            for (int i = 0; i < 15; ++i)
            {
                SetLockControl((InputType)i, false);
            }
        }

        public virtual void ChangeControl(CarDriver driver)
        {
        }

        public virtual void ChangeCarState(CarDriver driver)
        {
        }

        public virtual void ChangeSpecialGUI(CarType type)
        {
        }

        /// <summary>
        /// Returns 1 for an unlocked control and 0 for a locked one, so an input can be scaled by
        /// multiplying.
        /// </summary>
        public float ControlRatio(InputType type)
        {
            return IsEnableControl(type) ? 1 : 0;
        }

        public bool IsEnableControl(InputType type)
        {
            return !IsLockControl(type);
        }

        public bool IsLockControl(InputType type)
        {
            return m_LockControl[(int)type];
        }

        public void SetLockControl(InputType type, bool flag)
        {
            m_LockControl[(int)type] = flag;
        }

        public virtual void ResetSnowControl()
        {
        }
        //================================================================
    }
}
