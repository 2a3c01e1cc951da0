/*
 * Declares gameplay-wide enums for vehicles, airplanes, input, cameras, machine stages, UI and
 * tutorials, with no methods or shared state. Members without an explicit value number from 0 in
 * declaration order, so the first member is also what an unassigned field holds, and reordering
 * changes any stored or indexed value. Some enums end in MAX, whose value equals the number of
 * members above it. Key and WaitingPoint start at -1, so their first real member is 0.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public enum AnalogStickType
    {
        None, 
        TwoDirectional,
        FourDirectional,
    }

    /// <summary>
    /// MAX is 8, one past SPEEDBOARD (7), so it can size an array indexed by button; a new button
    /// must go above MAX to be counted.
    /// </summary>
    public enum ButtonType
    {
        CIRCLE,
        ACCELERATOR,
        DECELERATOR,
        WHEELCONTROL,
        VERTICALBAR,
        HORIZONTALBAR,
        SQUREYELLOW,
        SPEEDBOARD,

        MAX
    }

    /// <summary>
    /// NONE is 0 and the planes run 1 to 4; TargetType uses the same values for its first five
    /// members, so a cast between the two lines up only for 0 to 4.
    /// </summary>
    public enum AirplaneType
    {
        NONE,
        JET_C550,
        JUMBO_737,
        JUMBO_747,
        A380,
    }

    public enum AirplaneAniType
    {
        CARGO,
        CATERING,
        PASSENGER,
    }

    public enum AirplaneStatus
    {
        NONE,
        ARRIVAL,
        DEPARTURE,
    }

    public enum Axis
    {
        None,
        Horizontal,
        Vertical
    }

    public enum BusStopType
    {
        NONE,
        BOARDING,
        DROP_OFF,
        STAIR,
    }

    /// <summary>
    /// Shares its name with UnityEngine.CameraType, so code that sees both through using directives
    /// at the same level must qualify the name.
    /// </summary>
    public enum CameraType
    {
        NORMAL,
        FIXED,
        LIMITED, //현재 정지해 있을때(도착, 출발) 제한적으로 움직이는 카메라
        FIRSTPERSON,
        AUTOMOVE,
        PUSHBACK, //기존 카메라타입
        DEICE, //기존 카메라타입
    }

    /// <summary>
    /// Consecutive values are neighbouring compass points in the order listed, so adding 1 modulo 8
    /// steps to the next one, e.g. Northeast (7) + 1 wraps to East (0).
    /// </summary>
    public enum CardinalDirection
    {
        East, //0
        Southeast, //1
        South, //2
        Southwest, //3
        West, //4
        Northwest, //5
        North, //6
        Northeast, //7
    }

    public enum CargoCenterAreaType
    {
        AREA_1,
        AREA_2,
    }

    public enum CargoCenterType
    {
        NONE,
        LOAD,
        UNLOAD,
    }

    public enum CargoType
    {
        NONE,
        SMALL,
        LARGE
    }

    public enum CarType
    {
        NONE,
        PUSHBACK,
        JET_BIRGE,
        CARGO_LOADER,
        CARGO_TRANSPORTER,
        REFUEL,
        FOOD,
        DEICE,
        SNOW_PLOW,
        SNOW_BLOWER,
        SNOW_BROOM,
        PASSENGER_STAIR,
        PASSENGER_BUS,
        ELECTRICITY_TRANSPORTER,
        FOLLOW_ME,
        B747,
        A380,
        C550
    }

    public enum CircleIconType
    {
        RIGHT,
        LEFT,
        HORN,
        LIGHT,
        LOCK,
        WIPER,
        FIRE,
        SWITCH,
    }

    //모든 UI에 동일하게 사용하는 색상 종류. UI폰트와는 상관없다. 
    public enum ColorType
    {
        DARK,
        GRAY,
        PURPLE,
        RED,
        WHITE,

        /// <summary>
        /// MAX is 5, the number of colours above it, and can size per-colour arrays.
        /// </summary>
        MAX
    }

    public enum CrossroadAction
    {
        Null,
        Enter,
        Exit
    }

    public enum DeiceMachineState
    {
        STATE_NONE,
        STATE_READY,
        STATE_MOVING,
        STATE_FIRE,
        STATE_MOVEANDFIRE,
        STATE_AUTOBACK_EXTEND,
        STATE_AUTOBACK_YAW,
        STATE_AUTOBACK_PITCH,
        STATE_AUTOBACK_FINISH,
        STATE_WAITFORRELEASE //조준해제를 기다리는 상태.
    }

    /// <summary>
    /// BOTH_XY is 0, so an unset drag axis holds BOTH_XY rather than a single-axis value.
    /// </summary>
    public enum DragAxis
    {
        BOTH_XY,
        ONLY_X,
        OBLY_Y
    }

    /// <summary>
    /// Phases run None 0 to TaskFinished 4 in the listed order, so any comparison by value depends
    /// on keeping that order.
    /// </summary>
    public enum ElectricityPhase
    {
        None,
        PlugLocate,
        Charging,
        ChargingFinish,
        TaskFinished,
    }

    public enum EngineType
    {
        NONE,
        SMALL,
        LARGE
    }

    public enum FontType
    {
        ARIAL,
        DIGI
    }

    /// <summary>
    /// P is 0, so an unassigned Gear field starts in P; D1 is 1 and R is 2.
    /// </summary>
    public enum Gear
    {
        P,
        D1,
        R
    }

    public enum HorizontalIconType
    {
        PUSHBACK,
        BOARDING,
        JETBRIGDE_VER,
        JETBRIGDE_HOR,
        JETBRIGDE_HEAD,
        MACHINE_RAISE,
        CARGO_MOVE,
        FUELING,
        CATERING_RAISE,
        CATERING_DOOR,
        CATERING_MUEL,
        DEICE_HOR,
        DEICE_VER,
        DEICE_EXTEND,
        DEICE_SNOW,
    }

    public enum IndicateType
    {
        NONE,
        LEFT,
        RIGHT,
    }

    public enum InputControlType
    {
        KEYBOARD,
        GUI_TOUCH,
    }

    /// <summary>
    /// NORMAL_* take 0 to 3 and SNOW_* take 4 to 7 in the same left/right order as
    /// InputMachinePosType, so a value modulo 4 gives the matching position, e.g. SNOW_RIGHT_1 (6)
    /// % 4 = 2 = RIGHT_1.
    /// </summary>
    public enum InputMachinePos
    {
        NORMAL_LEFT_1,
        NORMAL_LEFT_2,
        NORMAL_RIGHT_1,
        NORMAL_RIGHT_2,
        SNOW_LEFT_1,
        SNOW_LEFT_2,
        SNOW_RIGHT_1,
        SNOW_RIGHT_2,
    }

    public enum InputMachinePosType
    {
        LEFT_1,
        LEFT_2,
        RIGHT_1,
        RIGHT_2,
    }

    public enum InputPlatform
    {
        STANDALONE,
        SMARTPHONE
    }

    /// <summary>
    /// NONE is 0, so an unassigned InputState is the input-blocking state described beside it.
    /// </summary>
    public enum InputState
    {
        NONE, //키, GUI누를 시 입력하지 못하게 하는 상태
        LOCK, //Lock 아이콘
        CAMERA, //Camera 아이콘
        DRIVING, //Driving 아이콘
    }

    public enum InputType
    {
        DIRVING_VER, //전진 후진 아날로그
        DRIVING_HOR, //좌우 회전
        CAMERA_ROTATION, //카메라회전
        CAMERA_ZOOM, //카메라줌
        MACHINE_VER_1, //머신상하상향
        MACHINE_VER_2, //머신상하하향
        MACHINE_HOR_1, //머신좌우
        MACHINE_HOR_2, //머신좌우
        FIRE_ACTIVE,
        LAMP_CLICKED, //램프 온/오프
        WIPER_CLICKED, //와이퍼 온/오프
        INDICATE_CLICKED_L, //깜빡이 왼쪽 온/오프
        INDICATE_CLICKED_R, //깜빡이 오른쪽 온/오프
        HORN_ACTIVE, //경적
        STABILIZE_CLICKED, //짐벌   
        /// <summary>
        /// MAX is 15, one past STABILIZE_CLICKED (14).
        /// </summary>
        MAX,
    }

    public enum Key
    {
        /// <summary>
        /// None is -1 so the keys run from Up at 0 to ShootRight at 22, Throttle starting at 18;
        /// default(Key) is therefore Up, not None, so a field meant to be empty must be set to None
        /// explicitly.
        /// </summary>
        None = -1,
        Up,
        Down,
        Left,
        Right,
        Stabilize,
        Up_Device,
        Down_Device,
        Left_Device,
        Right_Device,
        Shoot,
        Brake,
        Left_Camera,
        Right_Camera,
        Lamp,
        Wiper,
        Horn,
        IndicatorLeft,
        IndicatorRight,
        Throttle, SteeringWheel, AnalogController, ShootLeft, ShootRight
    }

    public enum KeyType
    {
        FORWARD,
        BACKWARD,
        TURN_LEFT,
        TURN_RIGHT,

        ARROW_LEFT,
        ARROW_RIGHT,
        ARROW_UP,
        ARROW_DOWN,

        CAM_ROT_LEFT,
        CAM_ROT_RIGHT,
        CAM_ZOOM_IN,
        CAM_ZOOM_OUT,
        
        LAMP,
        WIPER,
        INDICATOR_LEFT,
        INDICATOR_RIGHT,
        HORN,
        ESCAPE,
        SPACE,

        FIRE_1,
        FIRE_2,

        /// <summary>
        /// MAX is 21, one past FIRE_2 (20); the blank-line groups are layout only and do not
        /// restart numbering.
        /// </summary>
        MAX
    }

    public enum LampType
    {
        NONE,
        WHITE,
        RED,
        YELLOW
    }

    public enum LayerType
    {
        NOTHING,
    }

    public enum MachineAniState
    {
        ANI_NORMAL, //차량이 대기상태
        ANI_PLAYING, //머신이동 중
        ANI_FINISHED, //머신이동 끝남
    }

    public enum MachineStairStatus
    {
        NONE,
        WAITING,
        MOVING,
        READY,
        AUTOBACK,
        AUTOBACK_FINISH,
    }

    public enum MachineStateLoader
    {
        NONE,
        FRONT_NORMAL,   //화물을 실어주기 전 상태
        FRONT_MOVING,   //end상태에서 normal로 이동
        FRONT_FINISH,   //end 상태
        REAR_NORMAL,    //뒤의 컨베이어 벨트가 움직여서 이동하는 상태
        REAR_MOVING,    //뒤의 컨베이어 벨트가 움직이는 상태
        REAR_FINISH,         //부드럽게 정지
    }

    /// <summary>
    /// Stages run NONE 0 to TASK_FINISHED 8 in the listed order, so inserting a stage shifts every
    /// later value.
    /// </summary>
    public enum MachineStateOil
    {
        NONE,
        PLATFORM,
        FIRST_PIPE_POSITION,
        FIRST_PIPE_ROTATION,
        SECOND_PIPE_POSITION,
        SECOND_PIPE_ROTATION,
        FILLING,
        FILLING_FINISH,
        TASK_FINISHED
    }

    public enum MinigameStatus
    {
        DISABLE,
        WAITING_CONNECT,
        CONNECTED,
        WAITING_DISCONNECT
    }

    public enum MouseButtonStatus
    {
        NONE,
        DOWN,
        UP,
    }

    /// <summary>
    /// Values act as signs: FORWARD 1, BACKWARD -1 and STOPPED implicitly 0, so a value cast to int
    /// can scale a speed, e.g. 5 times BACKWARD gives -5.
    /// </summary>
    public enum MoveDirection
    {
        STOPPED, 
        FORWARD = 1, 
        BACKWARD = -1, 
    }

    public enum PopupIconType
    {
        INFO,
        PROHIBITED,
        QUESTION,
        WARNING,
    }
    public enum PopupPhase
    {
        None,
        TitleScale,
        BgScale,
    }

    /// <summary>
    /// The numbers in the trailing comments count from 1 while the values start at 0, so PUSHBACK
    /// is 0 and DEICE_PARTICLE_DETECTOR is 8; the 42 members run 0 to 41 with no count member.
    /// </summary>
    public enum PrefabsType
    {
        PUSHBACK,                   //1. PUSHBACK
        JET_BRIDGE,                 //2. JET_BRIDGE
        CARGO_LOADER,               //3. CARGO_LOADER
        CARGO_TRANSPORTER,          //4. CARGO_TRANSPORTER
        CARGO_DOLLY,                //5. CARGO_DOLLY
        OIL,                        //6. OIL
        FOOD,                       //7. FOOD
        DEICE,                      //8. DEICE
        DEICE_PARTICLE_DETECTOR,    //9. DEICE_PARTICLE_DETECTOR    
        DEICE_PARTICLE_EMITTER,
        DEICE_PARTICLE_SMOKE,
        PLOW,
        PLOW_PARTICLE_SMOKE,
        PLOW_PARTICLE_SNOW,
        BLOWER,
        BLOWER_BACKSNOW,
        BLOWER_BIGSMOKE,
        BLOWER_BIGSNOW,
        BLOWER_SMALLSMOKE,
        BLOWER_SMALLSNOW,
        BROOM,
        BROOM_SMOKE,
        BROOM_SNOW,
        PASSENGER_STAIR,
        PASSENGER_BUS,
        ELECTRICITY_TRANSPORTER,
        ELECTRICITY_DOLLY,
        ELECTRICITY_PANEL,
        ELECTRICITY_PIPE,
        FOLLOW_ME,
        A380,
        B737,
        B747,
        C550,
        CARGOLARGE,
        CARGOSMALL,
        FLASHLIGHT,
        FOLLOW_ME_TIPS,
        OILPIPE,
        OILPIPEWING,
        TIPS_ARROW,
        TIPS_GROWAREA,
    }

    /// <summary>
    /// None is last (3), so default(SnowProcess) is Plow, not None; Plow, Blow and Broom are 0 to
    /// 2.
    /// </summary>
    public enum SnowProcess
    {
        Plow,
        Blow,
        Broom,
        None,
    }

    public enum TargetType
    {
        NONE,
        JET_C550,
        JUMBO_737,
        JUMBO_747,
        AIRBUS_A380,
        AIRBUS_A380F,
        AIRPORT,
    }

    public enum TransporterGameType
    {
        NONE,
        CARGO_TRANSPORTER,
        CARGO_DOLLY,
    }

    public enum TutorialPopup
    {
        Pushback,
        JetBridge,
        CargoLoader,
        CargoTransporter,
        Refuel,
        Catering,
        Deice,
        Snowplow,
        SnowBlower,
        SnowBroom,
        PassengerStair,
        PassengerBus,
        GroundPowerUnit,
        FollowMeCar,
        Garage,
        Tower
    }

    /// <summary>
    /// Each machine has a Select step followed by its Wait step, so stepping the value by 1 moves
    /// from selecting to waiting and on to the next machine, ending at SelectMission (7).
    /// </summary>
    public enum TutorialStep
    {
        None,
        SelectPlow, //선택 해라
        WaitPlowFinish,//제설 작업 1회만 시키기
        SelectBlower,//선택 해라
        WaitBlowerFinish,//제설 작업 1회만 시키기
        SelectBroom, //선택 해라
        WaitBroomFinish,//제설 작업 1회만 시키기
        SelectMission//선택 해라
    }

    public enum UnlockType
    {
        NONE,
        MISSION,
        COINS,
        TROPHY,
        CAR_LV
    }

    public enum VerticalIconType
    {
        DEICE,
        LEFTRIGHT,
        OIL,
        SNOW,
        UPDOWN,
    }

    /// <summary>
    /// None is -1 so Player is 0 and NPC 1; default(WaitingPoint) is therefore Player, not None.
    /// </summary>
    public enum WaitingPoint
    {
        None = -1,
        Player,
        NPC,
    }

}
