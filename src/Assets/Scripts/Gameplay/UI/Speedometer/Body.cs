/*
 * Draws a speedometer panel with a speed needle (Pointer) and three buttons (Horn, Lamp, Wiper),
 * and maps their keys to actions on world.vehicle. Init builds the styles, needle and buttons in
 * that order, then sets alpha to 0, and the alpha setter pushes that value to every child. Setting
 * visible opens or closes the panel. CalculateAlpha then fades alpha toward 1 or 0 in fixed
 * updates, and closing also hides the panel after one second through the WaitAndInvisible
 * coroutine. Drawing and both update paths reach the needle and buttons only while isVisible
 * holds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Airport2015;
using Airport2015.Data;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.AutoParts;

namespace Airport2015.Gameplay.UI.Speedometer
{
    public class Body : B2Base2D
    {
        /// <summary>
        /// status picks the fade target that CalculateAlpha moves alpha toward: Close fades to 0
        /// and Open fades to 1.
        /// </summary>
        public enum Status
        {
            None = -1,
            Close,
            Open
        }
        public Status status = Status.Close;

        public Pointer pointer = null;
        /// <summary>
        /// Keyed by the label passed to AddRepeatButton or AddToggle. GetInput indexes "Wiper",
        /// "Lamp" and "Horn" directly, so those entries must exist before input is read, or the
        /// lookup throws KeyNotFoundException.
        /// </summary>
        public Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        public GUIStyle bgStyle;
        public GUIStyle textStyle;
        public GUIStyle buttonStyle;

        public override bool isVisible
        {
            get
            {
                // The panel stays hidden in these menu phases, on the mobile platform, with no
                // vehicle, or when the camera doesn't target the vehicle. Only when none of these
                // apply does the stored visible flag decide.
                switch (world.phase)
                {
                    case World.Phase.Garage:
                    case World.Phase.Trophy:
                    case World.Phase.LevelMap:
                    case World.Phase.Option:
                    case World.Phase.Result:
                    case World.Phase.Popup:
                        return false;
                }

                if (world.platform == Platform.Mobile)
                {
                    return false;
                }

                if (world.vehicle == null) { return false; }
                if (!world.b2Camera.IsTarget(world.vehicle.gameObject)) { return false; }

                return visible;
            }
        }

        public override float alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                // Copying the value to the needle and every button makes the whole panel fade
                // together. This is why Init sets alpha only after the children exist.
                _alpha = value;
                if (pointer != null) { pointer.alpha = value; }
                foreach (var button in buttons.Values)
                {
                    button.alpha = value;
                }
            }
        }

        public override bool visible
        {
            get
            {
                return _visible;
            }
            set
            {
                var isOpen = true;
                var isClose = false;
                // The setter compares value with the local true and false, so each branch is
                // exactly one of the two boolean cases.
                if (value == isClose)
                {
                    status = Status.Close;
                    // Closing sets the fade target to 0 but keeps _visible true for one more
                    // second. At a fade rate of 1 per second, that is long enough for alpha to
                    // fall from 1 to 0 before the panel stops drawing. The coroutine is started by
                    // its name string, so renaming WaitAndInvisible breaks this call and the
                    // StopCoroutine call below.
                    StartCoroutine("WaitAndInvisible", 1f);
                }
                if (value == isOpen)
                {
                    status = Status.Open;
                    _visible = true;
                    // Opening makes the panel visible at once and cancels a pending hide, so
                    // reopening within the second keeps the panel shown while alpha fades back up.
                    StopCoroutine("WaitAndInvisible");
                }
            }
        }

        private IEnumerator WaitAndInvisible(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            _visible = false;
        }

        public override void Awake()
        {
            base.Awake();
            buttons = new Dictionary<string, Button>();
        }

        /// <summary>
        /// Order matters. Pointer.Init sets the needle's alpha to 1, and the alpha = 0 line here,
        /// run after AddPointer and AddButtons, overrides it for all children. visible = false then
        /// sets status to Close and schedules the hide, so the panel starts closed until something
        /// sets visible to true.
        /// </summary>
        public override void Init()
        {
            status = Status.Close;
            AddGUIStyles();
            AddBg();
            AddPointer();
            AddButtons();
            alpha = 0;
            visible = false;
        }

        public override void OnDraw()
        {
            if (!isVisible) { return; }

            var rect = new Rect(x + offset.x, y + offset.y, width, height);
            rect = MultipleScreens.Rescale(rect, false);

            // Inside the group, drawing uses coordinates relative to the group's top-left corner.
            // DrawBg and the children therefore place themselves at local positions within the
            // panel.
            GUI.BeginGroup(rect);
            {
                GUI.enabled = true;
                // GUI.enabled was just set to true, so the first colour is used and the background
                // is drawn at the panel's current fade alpha.
                GUI.color = (GUI.enabled) ? new Color(1f, 1f, 1f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2f);

                DrawBg();

                if (pointer != null) { pointer.OnDraw(); }

                foreach (var button in buttons.Values)
                {
                    button.OnDraw();
                }
            }
            GUI.EndGroup();
        }

        protected virtual void DrawBg()
        {
            var rect = new Rect(0, 0, width, height);
            rect = MultipleScreens.Rescale(rect, false);
            GUI.Box(rect, string.Empty, bgStyle);
        }

        /// <summary>
        /// The base fixed update always runs. Fading and the forwarded fixed updates to the needle
        /// and buttons happen only while isVisible holds.
        /// </summary>
        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();

            if (!isVisible) { return; }

            CalculateAlpha();

            if (pointer != null) { pointer.OnFixedUpdate(); }
            foreach (var button in buttons.Values)
            {
                button.OnFixedUpdate();
            }
        }

        void CalculateAlpha()
        {
            // With fixedDeltaTime 0.02, opening from alpha 0 adds 0.02 per step and reaches 1
            // after 50 steps, which is one second. The last step can overshoot, for example 0.99
            // to 1.01. dif then changes sign, so alpha snaps to the target. When alpha already
            // equals the target, Mathf.Sign(0) returns 1. The step still moves alpha off the
            // target, for example 0 to 0.02, but the sign check snaps it straight back, so alpha
            // stays put.
            var target = (status == Status.Close) ? 0f : 1f;
            var dif = target - alpha;
            var sign = Mathf.Sign(dif);
            alpha += Time.fixedDeltaTime * sign * 1f;
            dif = target - alpha;
            alpha = (sign != Mathf.Sign(dif)) ? target : alpha;
        }

        public override void OnUpdate()
        {
            // Unlike OnFixedUpdate, this returns before the base update, so while the panel is
            // hidden, keys are ignored and the base update does not run either.
            if (!isVisible) { return; }

            base.OnUpdate();

            GetInput();

            if (pointer != null) { pointer.OnUpdate(); }
            foreach (var button in buttons.Values)
            {
                button.OnUpdate();
            }
        }

        public void GetInput()
        {
            // Lamp and Wiper toggle on key release. The button's status flips and the matching
            // OnToggle handler runs, which keeps the on-screen toggle and the vehicle in step. A
            // status other than Up or Down leaves the toggle unchanged.
            if (world.b2Input.GetKeyUp(Key.Wiper))
            {
                switch (buttons["Wiper"].status)
                {
                    case Button.Status.Down: buttons["Wiper"].status = Button.Status.Up; OnToggleUp("Wiper"); break;
                    case Button.Status.Up: buttons["Wiper"].status = Button.Status.Down; OnToggleDown("Wiper"); break;
                }
            }
            if (world.b2Input.GetKeyUp(Key.Lamp))
            {
                switch (buttons["Lamp"].status)
                {
                    case Button.Status.Down: buttons["Lamp"].status = Button.Status.Up; OnToggleUp("Lamp"); break;
                    case Button.Status.Up: buttons["Lamp"].status = Button.Status.Down; OnToggleDown("Lamp"); break;
                }
            }
            // The horn follows the key: pressing marks the button Down and starts the horn, and
            // releasing marks it Up and stops it.
            if (world.b2Input.GetKeyDown(Key.Horn))
            {
                buttons["Horn"].status = Button.Status.Down;
                OnRepeatButtonDown("Horn");
            }
            if (world.b2Input.GetKeyUp(Key.Horn))
            {
                buttons["Horn"].status = Button.Status.Up;
                OnRepeatButtonUp("Horn");
            }
        }

        protected virtual void AddGUIStyles()
        {
            bgStyle = new GUIStyle();
            bgStyle.normal.background = (Texture2D)Resources.Load("UI/Speedometer/gaming_car_contorl_bg");

            textStyle = new GUIStyle();
            textStyle.normal.textColor = Color.white;
            textStyle.alignment = TextAnchor.MiddleLeft;
            textStyle.font = (Font)Resources.Load("Font/Font_officina");
            textStyle.wordWrap = true;

            // Base style for the buttons. AddButtons copies it for each button and gives each copy
            // its own normal and active textures, so the buttons don't share backgrounds.
            buttonStyle = new GUIStyle();
            buttonStyle.normal.background = null;
            buttonStyle.active.background = null;
            buttonStyle.alignment = TextAnchor.MiddleCenter;
        }

        protected virtual void AddBg()
        {

        }

        protected virtual void AddPointer()
        {
            // The needle lives on its own child GameObject under this transform, and the hash code
            // only makes the object's name distinct.
            var go = new GameObject();
            go.name = "Pointer (" + go.GetHashCode() + ")";
            go.transform.parent = transform;

            pointer = go.AddComponent<Pointer>();
            pointer.world = world;
            pointer.parent = this;
            // Size 15×220 at (205,10) is in panel coordinates, because the needle is drawn inside
            // this panel's GUI group.
            pointer.size = new Vector2(15, 220);
            pointer.position = new Vector2(205, 10);
            pointer.pivot = SpriteAlignment.TopLeft;
            pointer.Init();
        }

        protected virtual void AddButtons()
        {
            // The layout is Horn at (260,175), Lamp at (170,175) and Wiper at (215,160), which is
            // one button width to the right of Lamp. Each button is 45×31 in panel coordinates.
            var pos = new Rect(260, 175, 45, 31);
            var style = new GUIStyle(buttonStyle);
            style.normal.background = (Texture2D)Resources.Load("UI/Speedometer/gaming_car_contorl_horn_off");
            style.active.background = (Texture2D)Resources.Load("UI/Speedometer/gaming_car_contorl_horn_on");
            AddRepeatButton("Horn", pos, 0, new GUIContent(string.Empty), style, SpriteAlignment.Center);

            pos = new Rect(170 - 0, 175, 45, 31);
            style = new GUIStyle(buttonStyle);
            style.normal.background = (Texture2D)Resources.Load("UI/Speedometer/gaming_car_contorl_light_off");
            style.active.background = (Texture2D)Resources.Load("UI/Speedometer/gaming_car_contorl_light_on");
            AddToggle("Lamp", pos, 0, new GUIContent(string.Empty), style, SpriteAlignment.Center);

            pos = new Rect(170 + 45, 160, 45, 31);
            style = new GUIStyle(buttonStyle);
            style.normal.background = (Texture2D)Resources.Load("UI/Speedometer/gaming_car_contorl_wiper_off");
            style.active.background = (Texture2D)Resources.Load("UI/Speedometer/gaming_car_contorl_wiper_on");
            AddToggle("Wiper", pos, 0, new GUIContent(string.Empty), style, SpriteAlignment.Center);
        }

        /// <summary>
        /// Creates a held button on a child GameObject. It takes its position and size from rect,
        /// gets a new empty style when none is passed, and is registered under label.
        /// Dictionary.Add throws ArgumentException if the label already exists, so each label can
        /// be added only once.
        /// </summary>
        protected virtual void AddRepeatButton(string label, Rect rect, float rotation, GUIContent content, GUIStyle style = null, SpriteAlignment pivot = SpriteAlignment.TopLeft, bool dropShadow = false)
        {
            var go = new GameObject();
            go.name = "RepeatButton (" + label + ") (" + go.GetHashCode() + ")";
            go.transform.parent = transform;

            var button = go.AddComponent<RepeatButton>();
            button.world = world;
            button.parent = this;
            button.label = label;
            button.position = new Vector2(rect.x, rect.y);
            button.size= new Vector2(rect.width, rect.height);
            button.rotation = rotation;
            button.content = content;
            button.style = (style == null) ? new GUIStyle() : style;
            button.pivot = pivot;
            button.dropShadow = dropShadow;
            button.callbackObj = gameObject;
            button.Init();

            buttons.Add(label, button);
        }

        /// <summary>
        /// Uses the same setup as AddRepeatButton but with a Toggle component. "Lamp" and "Wiper"
        /// are registered here, and GetInput flips their status.
        /// </summary>
        protected virtual void AddToggle(string label, Rect rect, float rotation, GUIContent content, GUIStyle style = null, SpriteAlignment pivot = SpriteAlignment.TopLeft, bool dropShadow = false)
        {
            var go = new GameObject();
            go.name = "Toggle [" + label + "] (" + go.GetHashCode() + ")";
            go.transform.parent = transform;

            var button = go.AddComponent<Toggle>();
            button.world = world;
            button.parent = this;
            button.label = label;
            button.position = new Vector2(rect.x, rect.y);
            button.size = new Vector2(rect.width, rect.height);
            button.rotation = rotation;
            button.content = content;
            button.style = (style == null) ? new GUIStyle() : style;
            button.pivot = pivot;
            button.dropShadow = dropShadow;
            button.callbackObj = gameObject;
            button.Init();

            buttons.Add(label, button);
        }

        protected virtual void OnRepeatButtonDown(string label)
        {
            var vehicle = world.vehicle;
            if (vehicle == null) { return; }
            // A JetBridge returns here before any clip is chosen.
            if (vehicle.type == Airport2015.Gameplay.Dynamic.Vehicle.Type.JetBridge) { return; }

            switch (label)
            {
                case "Horn":

                    var horn = string.Empty;

                    // Each of the three groups of vehicle types maps to one horn clip. Any type
                    // not listed leaves horn empty, so nothing plays.
                    switch (vehicle.type)
                    {
                        case Vehicle.Type.JetBridge:
                            break;

                        case Vehicle.Type.Pushback:
                        case Vehicle.Type.Deice:
                        case Vehicle.Type.SnowPlow:
                        case Vehicle.Type.SnowBlower:
                        case Vehicle.Type.SnowBroom:
                        case Vehicle.Type.PassengerBus:
                            horn = "truck-horn-004";
                            break;

                        case Vehicle.Type.CargoLoader:
                        case Vehicle.Type.Refuel:
                        case Vehicle.Type.Catering:
                            horn = "truck-horn-005";
                            break;

                        case Vehicle.Type.CargoTransporter:
                        case Vehicle.Type.PassengerStair:
                        case Vehicle.Type.ElectricityTransporter:
                        case Vehicle.Type.FollowMe:
                            horn = "truck-horn-006";
                            break;

                        default:
                            break;
                    }

                    if (horn != string.Empty)
                    {
                        world.audioManager.Play(horn, null, true);
                    }
                    break;
            }
        }

        protected virtual void OnRepeatButtonUp(string label)
        {
            var vehicle = world.vehicle;
            if (vehicle == null) { return; }

            // This method has no JetBridge early return, so releasing the horn on a JetBridge
            // stops all three horn clips. Other types stop only the clip that OnRepeatButtonDown
            // picks for them, and types not listed stop nothing.
            switch (label)
            {
                case "Horn":
                    var horn = string.Empty;

                    switch (vehicle.type)
                    {
                        case Vehicle.Type.JetBridge:
                            world.audioManager.Stop("truck-horn-004", null);
                            world.audioManager.Stop("truck-horn-005", null);
                            world.audioManager.Stop("truck-horn-006", null);
                            break;

                        case Vehicle.Type.Pushback:
                        case Vehicle.Type.Deice:
                        case Vehicle.Type.SnowPlow:
                        case Vehicle.Type.SnowBlower:
                        case Vehicle.Type.SnowBroom:
                        case Vehicle.Type.PassengerBus:
                            horn = "truck-horn-004";
                            break;

                        case Vehicle.Type.CargoLoader:
                        case Vehicle.Type.Refuel:
                        case Vehicle.Type.Catering:
                            horn = "truck-horn-005";
                            break;

                        case Vehicle.Type.CargoTransporter:
                        case Vehicle.Type.PassengerStair:
                        case Vehicle.Type.ElectricityTransporter:
                        case Vehicle.Type.FollowMe:
                            horn = "truck-horn-006";
                            break;

                        default:
                            break;
                    }

                    if (horn != string.Empty)
                    {
                        world.audioManager.Stop(horn, null);
                    }
                    break;
            }
        }

        /// <summary>
        /// Switches on whatever the label controls on world.vehicle. Lamp entries are checked with
        /// ContainsKey first, so a vehicle without "Head" or without the named indicator lamp is
        /// skipped. Labels that aren't listed do nothing.
        /// </summary>
        protected virtual void OnToggleDown(string label)
        {
            var vehicle = world.vehicle;
            if (vehicle == null) { return; }
            switch (label)
            {
                case "IndicatorLeft":
                case "IndicatorRight":
                    if ( vehicle.lamps.ContainsKey(label) ) { vehicle.lamps[label].status = Lamp.Status.On; }
                    break;

                case "Lamp":
                    if ( vehicle.lamps.ContainsKey("Head") ) { vehicle.lamps["Head"].status = Lamp.Status.On; }
                    // "Lamp" also enables every light and lens flare in the vehicle's lists, not
                    // only the Head lamp entry.
                    foreach (var  light in vehicle.lights)
                    {
                        light.enabled = true;
                    }
                    foreach (var lensFlare in vehicle.lensFlares)
                    {
                        lensFlare.enabled = true;
                    }
                    break;

                case "Wiper":
                    // A vehicle without a wiper ignores the toggle.
                    if (vehicle.wiper != null) { vehicle.wiper.status = Wiper.Status.On; }
                    break;
            }
        }

        /// <summary>
        /// Mirrors OnToggleDown with the same labels and the same lookups, switching each item off
        /// instead.
        /// </summary>
        protected virtual void OnToggleUp(string label)
        {
            var vehicle = world.vehicle;
            if (vehicle == null) { return; }
            switch (label)
            {
                case "IndicatorLeft":
                case "IndicatorRight":
                    if ( vehicle.lamps.ContainsKey(label) ) { vehicle.lamps[label].status = Lamp.Status.Off; }
                    break;

                case "Lamp":
                    if ( vehicle.lamps.ContainsKey("Head") ) { vehicle.lamps["Head"].status = Lamp.Status.Off; }
                    foreach (var  light in vehicle.lights)
                    {
                        light.enabled = false;
                    }
                    foreach (var lensFlare in vehicle.lensFlares)
                    {
                        lensFlare.enabled = false;
                    }
                    break;

                case "Wiper":
                    if (vehicle.wiper != null) { vehicle.wiper.status = Wiper.Status.Off; }
                    break;
            }
        }
    }
}
