/*
 * Builds and drives the in-car control panel. Awake loads two texture sets and creates a
 * background holding a speed pointer, five controls along its bottom, and two machine info panels.
 * Each frame, Update reads World.CurrDriver. With no driver, the background and both panels are
 * hidden. In the normal car state, the panel shows, the pointer follows the car's speed, and the
 * controls are synced from the car's lamps, wiper and horn before they update. In other states,
 * only the info panels show. Both panels then get a name, a value and an icon chosen by car type
 * and panel id.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    /// <summary>
    /// 車上操作面板
    /// </summary>
    public class GuiCarDashboard : MonoBehaviour
    {
        #region Public
        /// <summary>
        /// Textures(N,H,L,P,R,W,OP,OL,OH,MB,MP,MW)
        /// </summary>
        public Texture2D[] m_Textures;

        /// <summary>
        /// Machine Textures
        /// </summary>
        public Texture2D[] m_MachineTextures;

        /// <summary>
        /// 底部面板
        /// </summary>
        public MTGuiTexture m_BG;
        /// <summary>
        /// 指針
        /// </summary>
        public MTGuiTexture m_Pointer;
        /// <summary>
        /// 左轉
        /// </summary>
        public MTGuiToggle m_Left;
        /// <summary>
        /// 雨刷
        /// </summary>
        public MTGuiToggle m_Wiper;
        /// <summary>
        /// 燈
        /// </summary>
        public MTGuiToggle m_Light;
        /// <summary>
        /// 喇叭
        /// </summary>
        public MTGuiButton m_Horn;
        /// <summary>
        /// 右轉
        /// </summary>
        public MTGuiToggle m_Right;
        /// <summary>
        /// 按鈕
        /// </summary>
        public MTGuiButton[] m_Buttons;

        /// <summary>
        /// 設備資訊 1
        /// </summary>
        public GuiMachineInfo m_MachineInfo1;
        /// <summary>
        /// 設備資訊 2
        /// </summary>
        public GuiMachineInfo m_MachineInfo2;

        /// <summary>
        /// These read the controls' current state, which SyncDashboard overwrites from the driver
        /// on each normal-state frame before the controls update.
        /// </summary>
        public bool LeftClick { get { return m_Left.State == MTGuiState.Select; } }
        
        public bool RightClick { get { return m_Right.State == MTGuiState.Select; } }
        
        public bool WiperClick { get { return m_Wiper.State == MTGuiState.Select; } }
        
        public bool LightClick { get { return m_Light.State == MTGuiState.Select; } }
        
        public bool HornActive { get { return m_Horn.State == MTGuiState.Active; } }
        #endregion Public
        

        #region Private
        /// <summary>
        /// 指針 最小角度
        /// </summary>
        private float m_MinPointerAngle;
        /// <summary>
        /// 指針 最大角度
        /// </summary>
        private float m_MaxPointerAngle;
        #endregion Private

        #region Unity event function
        /// <summary>
        /// Textures Type
        /// </summary>
        private enum DashboardTextureType
        {
            /// <summary>
            /// These values index m_Textures directly, so the textures loaded from PC/GUI/Car must
            /// come back in this order, and there must be at least twelve of them.
            /// </summary>
            BACKGROUND,
            HORNOFF, HORNON,
            LEFTOFF, LEFTON,
            LIGHTOFF, LIGHTON,
            POINTER,
            RIGHTOFF, RIGHTON,
            WIPEROFF, WIPERON,
        }

        void Awake()
        {
            m_MinPointerAngle = -105;
            m_MaxPointerAngle = 105;
            
            // Both arrays are indexed by enum value in GetTexture and GetMachineTex, so their
            // order and length must match DashboardTextureType and MachineIconType.
            m_Textures = ResourcesManager.LoadAllTexture2D("PC/GUI/Car");
			m_MachineTextures = ResourcesManager.LoadAllTexture2D("PC/GUI/Machine");

            // m_BG is the parent of the pointer and the five controls; the info panels are created
            // separately and are not parented to it.
            m_BG = MTGui.CreateTexture(gameObject, "Dashboard");
            m_BG.SetTexture(GetTexture(DashboardTextureType.BACKGROUND));
            m_BG.GuiTransform.SetAlignment(MTGuiAlignment.CenterBottom);

            m_Pointer = MTGui.CreateTexture(gameObject, "Pointer");
            m_Pointer.SetTexture(GetTexture(DashboardTextureType.POINTER));
            m_Pointer.GuiTransform.SetAlignment(MTGuiAlignment.Center);
            m_Pointer.GuiTransform.SetOffsetY(30);
            // The pointer starts at the minimum angle, which UpdatePointer maps to speed 0.
            m_Pointer.GuiTransform.SetRotateAngle(m_MinPointerAngle);
            m_Pointer.SetParent(m_BG);

            m_Left = MTGui.CreateToggle(gameObject, "Left");
            // Toggles take three backgrounds with the middle one left null; the horn button below
            // takes only an off texture and an on texture.
            m_Left.SetBackground(
                GetTexture(DashboardTextureType.LEFTOFF), 
                null,
                GetTexture(DashboardTextureType.LEFTON));

            m_Wiper = MTGui.CreateToggle(gameObject, "Wiper");
            m_Wiper.SetBackground(
                GetTexture(DashboardTextureType.WIPEROFF), 
                null, 
                GetTexture(DashboardTextureType.WIPERON));

            m_Light = MTGui.CreateToggle(gameObject, "Light");
            m_Light.SetBackground(
                GetTexture(DashboardTextureType.LIGHTOFF), 
                null, 
                GetTexture(DashboardTextureType.LIGHTON));

            m_Horn = MTGui.CreateButton(gameObject, "Horn");
            m_Horn.SetBackground(
                GetTexture(DashboardTextureType.HORNOFF),
                GetTexture(DashboardTextureType.HORNON));

            m_Right = MTGui.CreateToggle(gameObject, "Right");
            m_Right.SetBackground(
                GetTexture(DashboardTextureType.RIGHTOFF),
                null,
                GetTexture(DashboardTextureType.RIGHTON));

            // The array order fixes the layout: Left, Wiper, Light, Horn and Right take the x
            // offsets -90, -45, 0, 45 and 90 from GetButtonX.
            SetButtons(
                new MTGuiButton[]{
                    m_Left,
                    m_Wiper,
                    m_Light,
                    m_Horn,
                    m_Right,
                }
            );

            m_MachineInfo1 = CreateMachineInfo(1);
            m_MachineInfo2 = CreateMachineInfo(2);
        }
        #endregion Unity event function
        
        /// <summary>
        /// 產生設備資訊
        /// </summary>
        private GuiMachineInfo CreateMachineInfo(int id)
        {
            GameObject go = new GameObject("GuiMachineInfo_" + id);
            // Unlike the controls, the panel is not given m_BG as its parent, and Update sets its
            // visibility separately.
            go.transform.parent = transform;
            
            GuiMachineInfo machineInfo = go.AddComponent<GuiMachineInfo>();
            machineInfo.SetBackground(GetMachineTex(MachineIconType.BG));
            
            float sign = id == 1 ? -1 : 1;
            // Panel 1 goes left of center and panel 2 right of center, by half the panel's width
            // plus 10; a panel 200 wide sits at -110 or 110.
            float offsetX = (machineInfo.GuiTransform.m_OriginWidth / 2 + 10) * sign;
            
            machineInfo.GuiTransform.SetOffset(offsetX, -10, false);
            
            return machineInfo;
        }

        private enum MachineIconType
        {
            /// <summary>
            /// These values index m_MachineTextures, so the loaded order must follow this enum. BG
            /// is used as the info panel background, and WORK is the fallback icon.
            /// </summary>
            LOADER_HEIGHT, // 貨梯作業(貨梯高度)
            CARGO_TRANSPORTER, TRANSPORTER_GATE,// 貨物搬運車(貨物放置中心點, 登機門)
            OIL_HEIGHT, // 加油車
            DEICE_ICE, // 除冰車(機身清除)
            PLOW_ICE, // 除雪車(清除地表積雪)
            BLOWER_ICE, // 吹雪車(平均地表積雪高度)
            BROOM_ICE, // 掃雪車(平均地表積雪高度)
            STAIR_TERMINAL, // 登機梯(航站樓)
            BG, // 背景圖
            PARK, // 停靠
            WORK, // 工作
        }

        /// <summary>
        /// 設定物件 offset x
        /// </summary>
        private void SetButtons(params MTGuiButton[] args)
        {
            // m_Buttons is replaced on each call, and every control is parented to m_BG, aligned
            // to its bottom center, and given a y offset of -10.
            m_Buttons = new MTGuiButton[args.Length];

            for (int i = 0; i < args.Length; i++)
            {
                m_Buttons[i] = args[i];
                m_Buttons[i].SetParent(m_BG);
                m_Buttons[i].GuiTransform.SetAlignment(MTGuiAlignment.BottomCenter);
                m_Buttons[i].GuiTransform.SetOffset(GetButtonX(i), -10, false);
            }
        }

        /// <summary>
        /// 取得按鈕的 x 位置
        /// </summary>
        private float GetButtonX(int idx)
        {
            float[] offsets = new float[] {
                -90, -45, 0, 45, 90,
            };

            // Indexes past the five offsets fall back to 0, the center.
            if (idx < offsets.Length)
            {
                return offsets[idx];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        void Update()
        {
            if (World.CurrDriver == null)
            {
                // Returning here keeps UpdateMachineInfo from reading a null World.CurrDriver.
                SetVisible(false, m_BG, m_MachineInfo1, m_MachineInfo2);
                return;
            }

            // The car state and CarDriver.State.NORMAL are compared by their integer values.
            if ((int)World.CurrDriver.m_CarState == (int)CarDriver.State.NORMAL)
            {
                m_BG.m_Visible = true;
                
                CarBase cb = World.CurrDriver.GetComponent<CarBase>();
                
                UpdatePointer(cb.m_Speed);
                SyncDashboard(World.CurrDriver);
                
                // Control input is processed only in the normal state, after the sync above has
                // set each control from the car.
                foreach (MTGuiButton btn in m_Buttons)
                {
                    btn.MainUpdate();
                }
                
                SetVisible(GetVisibleInNormal(cb.m_CarType), m_MachineInfo1, m_MachineInfo2);
                
            }
            else
            {
                m_BG.m_Visible = false;
                // Outside the normal state the background hides, and both info panels show
                // whatever the car type.
                SetVisible(true, m_MachineInfo1, m_MachineInfo2);
            }
            
            UpdateMachineInfo();
        }
        
        /// <summary>
        /// 取得 MachineIconType
        /// </summary>
        private MachineIconType GetMachineIconType(CarType type, int id)
        {
            switch (type)
            {
            case CarType.CARGO_LOADER:
                    return MachineIconType.LOADER_HEIGHT;
            // Only the cargo transporter gives different icons for ids 1 and 2; the passenger bus
            // gives STAIR_TERMINAL for both, and unlisted types get WORK.
            case CarType.CARGO_TRANSPORTER: return id == 1 ? MachineIconType.CARGO_TRANSPORTER : MachineIconType.TRANSPORTER_GATE;
            case CarType.REFUEL:            return MachineIconType.OIL_HEIGHT;
            case CarType.DEICE:             return MachineIconType.DEICE_ICE;
            case CarType.SNOW_PLOW:         return MachineIconType.PLOW_ICE;
            case CarType.SNOW_BLOWER:       return MachineIconType.BLOWER_ICE;
            case CarType.SNOW_BROOM:        return MachineIconType.BROOM_ICE;
            case CarType.PASSENGER_STAIR:   return MachineIconType.STAIR_TERMINAL;
            case CarType.PASSENGER_BUS:     return id == 1 ? MachineIconType.STAIR_TERMINAL : MachineIconType.STAIR_TERMINAL;
            default: return MachineIconType.WORK;
            }
        }

        #region Machine Info
        /// <summary>
        /// Update Machine Info
        /// </summary>
        private void UpdateMachineInfo()
        {
            UpdateMachineInfo(m_MachineInfo1, 1);
            UpdateMachineInfo(m_MachineInfo2, 2);
        }
        
        /// <summary>
        /// Update Machine Info
        /// </summary>
        private void UpdateMachineInfo(GuiMachineInfo info, int id)
        {
            // This needs a current driver; Update guarantees one by returning early when there is
            // none.
            CarBase m_CarBase = World.CurrDriver.m_CarBase;
            CarMachine m_CarMachine = World.CurrDriver.m_CarMachine;
            
            // Name
            string key1 = GetMachineName(m_CarBase.m_CarType, id);
            // The same name also decides below whether an icon is shown.
            info.SetName(key1);
            
            // Value
            info.SetValue(m_CarMachine.GetMachineValue(id));
            
            
            // An empty name, which unlisted car types produce, clears the icon, so panels for
            // types without a machine label show no icon.
            info.SetIcon(key1.Length > 0 ? GetMachineTex(GetMachineIconType(m_CarBase.m_CarType, id)) : null);
        }
        #endregion Machine Info

        /// <summary>
        /// 更新指針角度
        /// </summary>
        private void UpdatePointer(float currspeed)
        {
            // Speeds from 0 to 10 map linearly onto -105 to 105 degrees: speed 5 gives -105 + 0.5
            // * 210 = 0. Speed 12 gives 147, which is clamped to 105, and any negative speed
            // clamps to -105.
            float targetAngle = m_MinPointerAngle + (currspeed / 10) * (m_MaxPointerAngle - m_MinPointerAngle);
            
            m_Pointer.GuiTransform.SetRotateAngle(Mathf.Clamp(targetAngle, m_MinPointerAngle, m_MaxPointerAngle));
        }

        /// <summary>
        /// 是否要在 normal 模式下顯示
        /// </summary>
        private bool GetVisibleInNormal(CarType type)
        {
            switch (type)
            {
            // Types listed here show both info panels while being driven in the normal state; all
            // other types hide them in that state.
            case CarType.JET_BIRGE:
            case CarType.CARGO_TRANSPORTER:
            case CarType.SNOW_PLOW:
            case CarType.SNOW_BLOWER:
            case CarType.SNOW_BROOM:
            case CarType.PASSENGER_BUS:
            case CarType.FOLLOW_ME:
                return true;
            default:
                return false;
            }
        }

        /// <summary>
        /// 取得設備名稱
        /// </summary>
        private string GetMachineName(CarType type, int id = 1)
        {
            switch (type)
            {
            // id 1 selects the first panel's label and id 2 the second. Types with a single label
            // return it for both ids, and unlisted types return an empty string.
            case CarType.PUSHBACK:              return id == 1 ? GetLocalization("Distance") : GetLocalization("Angle");
            case CarType.JET_BIRGE:             return id == 1 ? GetLocalization("Distance") : GetLocalization("Angle");
            case CarType.CARGO_LOADER:          return GetLocalization("Height (m)");
            case CarType.CARGO_TRANSPORTER:     return id == 1 ? GetLocalization("Cargo Center") : GetLocalization("Gate");
            case CarType.REFUEL:                return GetLocalization("Platform High (m)");
            case CarType.FOOD:                  return GetLocalization("Platform High (m)");
            case CarType.DEICE:                 return GetLocalization("Cleared");
            case CarType.SNOW_PLOW:             return id == 1 ? GetLocalization("Cleared") : GetLocalization("Average Snow Height");
            case CarType.SNOW_BLOWER:           return id == 1 ? GetLocalization("Cleared") : GetLocalization("Average Snow Height");
            case CarType.SNOW_BROOM:            return id == 1 ? GetLocalization("Cleared") : GetLocalization("Average Snow Height");
            case CarType.PASSENGER_STAIR:       return GetLocalization("Platform height (m)");
            case CarType.PASSENGER_BUS:         return id == 1 ? GetLocalization("Boarding Gate") : GetLocalization("Terminal");
            default:                            return string.Empty;
            }
        }

        /// <summary>
        /// 取得 mutil language 翻譯文字
        /// </summary>
        private string GetLocalization(string key)
        {
            // Returns the key unchanged, so the English keys are shown as the labels.
            return key;
        }

        /// <summary>
        /// 指定一堆物件是否要顯示
        /// </summary>
        private void SetVisible(bool flag, params MTGuiElement[] eles)
        {
            foreach (MTGuiElement ele in eles)
            {
		        ele.m_Visible = flag;
            }
        }

        /// <summary>
        /// 取得 Texture
        /// </summary>
        private Texture2D GetTexture(DashboardTextureType type)
        {
            // Throws IndexOutOfRangeException if fewer textures were loaded than the enum has
            // values.
            return m_Textures[(int)type];
        }

        /// <summary>
        /// 取得 Texture
        /// </summary>
        private Texture2D GetMachineTex(MachineIconType type)
        {
            return m_MachineTextures[(int)type];
        }

        /// <summary>
        /// 更換操作的物件, 需更新控制面板上的數值
        /// </summary>
        public void ChangeControl(CarDriver driver)
        {
            // Lets a caller refresh the controls at the moment the driven vehicle changes, without
            // waiting for the next Update.
            SyncDashboard(driver);
        }

        /// <summary>
        /// 同步控制面板
        /// </summary>
        private void SyncDashboard(CarDriver driver)
        {
            m_Left.SetToggle(driver.m_LampLeft.m_IndicateOn);
            m_Right.SetToggle(driver.m_LampRight.m_IndicateOn);
            // A driver without a wiper shows the wiper toggle as off.
            m_Wiper.SetToggle(driver.wiper == null ? false : driver.wiper.status == AutoParts.Wiper.Status.On);
            m_Light.SetToggle(driver.m_LampHead.m_LightOn);
            // Without a horn, the button falls back to Normal; with one, it shows Active only
            // while isPlaying is true.
            if (driver.m_Horn)
            {
                m_Horn.State = driver.m_Horn.isPlaying ? MTGuiState.Active : MTGuiState.Normal;
            }
            else
            {
                m_Horn.State = MTGuiState.Normal;
            }
        }
    }
}
