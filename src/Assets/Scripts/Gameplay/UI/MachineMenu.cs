/*
 * Shows a side menu of vehicle-category dropdowns, plus a Tower button on PC, drawn with
 * immediate-mode GUI below the minimap. Init fills the buttons dictionary once. Each frame, OnDraw
 * draws the buttons, OnFixedUpdate slides the panel toward its shown or hidden x and then forwards
 * fixed updates, and OnUpdate forwards updates. Plain buttons are given the name "OnButtonClick"
 * as their callback on this GameObject; that method turns a label into a world control change and
 * then raises every toggle. Hiding keeps the menu visible for one more second so the slide-out can
 * still be drawn.
 */
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.UI.Minimap;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Airport2015.Gameplay.UI
{
    public class MachineMenu : B2Base2D
    {
        /// <summary>
        /// Keyed by label and holding both plain Buttons and MachineDropdowns. Dictionary.Add
        /// throws on a repeated label, so every label must be unique.
        /// </summary>
        public Dictionary<string, Button> buttons;
        /// <summary>
        /// Target of the slide animation, kept apart from _visible because _visible stays true
        /// while the panel slides out.
        /// </summary>
        public bool isShow;

        public Manager manager
        {
            get { return parent as Manager; }
        }

        public Minimap.Body minimap
        {
            get { return world.minimap; }
        }

        public override bool visible
        {
            set
            {
                // This local is always true, so the else branch runs whenever value is true.
                var isVisible = true;
                isShow = value;
                if (value == false)
                {
                    // Passes an empty label, which none of the labels added in AddButtons equals,
                    // so every toggle is set to Up as the menu hides.
                    OnToggleDown(string.Empty);
                    // Started by name so that the string-based StopCoroutine below can cancel it;
                    // a coroutine started by reference would not be stopped that way.
                    StartCoroutine("WaitAndInvisible", 1f);
                }
                else if (value == isVisible)
                {
                    _visible = isVisible;
                    // Cancels a pending hide, so quickly showing the menu again is not undone when
                    // an earlier one-second timer runs out.
                    StopCoroutine("WaitAndInvisible");
                }
            }
            get { return _visible; }
        }

        IEnumerator WaitAndInvisible(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            _visible = false;
        }

        /// <summary>
        /// The dictionary is created here, before Init, so that AddButtons and OnToggleDown have a
        /// collection to work on.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            buttons = new Dictionary<string, Button>();
        }

        public override void Init()
        {
            alpha = 1f;
            isShow = false;

            base.Init();

            AddGUIStyles();
            AddButtons();

            // Runs after AddButtons so the OnToggleDown loop in the setter sees the buttons; it
            // also starts the one-second hide timer.
            visible = false;
            active = false;
        }

        public void OnDraw()
        {
            // isVisible stays true during the one-second slide-out, so the panel keeps drawing
            // while it moves off screen.
            if (!isVisible) return;

            // The panel's y is set again every draw to sit 10 units below the minimap mask's
            // height, so it follows minimap size changes.
            position.y = minimap.mask.rectTransform.sizeDelta.y + 10;

            var rect = new Rect(x + offset.x, y + offset.y, width, height);
            rect = MultipleScreens.Rescale(rect, false);

            GUI.BeginGroup(rect);
            GUI.enabled = !world.uiManager.hasPopup;
            // Mirrors the popup state into active, so OnUpdate and OnFixedUpdate stop forwarding
            // input to the buttons while a popup is open.
            active = GUI.enabled;
            GUI.color = GUI.enabled ? new Color(1, 1, 1, alpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);
            DrawButtons();
            GUI.EndGroup();
        }

        /// <summary>
        /// GUI.enabled and GUI.color are global immediate-mode state, so they are set again before
        /// each button instead of relying on what the previous button left.
        /// </summary>
        protected virtual void DrawButtons()
        {
            foreach (var button in buttons.Values)
            {
                GUI.enabled = !world.uiManager.hasPopup;
                GUI.color = GUI.enabled ? new Color(1, 1, 1, 1) : new Color(0.5f, 0.5f, 0.5f, 2.0f);
                button.OnDraw();
            }
        }

        public override void OnFixedUpdate()
        {
            if (!isVisible) return;

            // The slide runs even while inactive, so the panel can still move in or out while a
            // popup is open.
            CalculatePosition();

            if (!isActive) return;
            foreach (var button in buttons.Values)
            {
                button.OnFixedUpdate();
            }
        }

        void CalculatePosition()
        {
            // Shown means x = 0; hidden means x = minus the Aircraft button's width, which puts
            // the column just off the left edge. This needs the "Aircraft" entry to exist.
            Vector2 toPos = isShow ? new Vector2(0, position.y) : new Vector2(-buttons["Aircraft"].width, position.y);
            Vector2 direction = toPos - position;
            float distance = Vector2.Distance(position, toPos);
            // Each step moves 5 × fixedDeltaTime of the remaining gap, an ease-out. With
            // fixedDeltaTime 0.02, sliding from -80 to 0 goes -72, -64.8, …, then snaps to 0 once
            // the gap is 1 or less. y is equal on both ends, so the distance is just the x gap.
            if (distance > 1)
            { position += Time.fixedDeltaTime * direction * 5f; }
            else
            { position = toPos; }
        }

        public override void OnUpdate()
        {
            if (!isVisible) return;
            if (!isActive) return;
            foreach (var button in buttons.Values)
            {
                button.OnUpdate();
            }
        }

        public void AddGUIStyles()
        {

        }

        public void AddButtons()
        {
            Rect rect;
            // A 1×1 texture painted with a single colour gives a solid background; point filtering
            // keeps it from blurring when stretched.
            var tex = new Texture2D(1, 1);
            tex.SetPixel(0, 0, new Color(0.498039216f, 0.090196078f, 0.219607843f));
            tex.Apply();
            tex.filterMode = FilterMode.Point;

            var dropdownStyle = new GUIStyle();
            dropdownStyle.normal.background = tex;
            dropdownStyle.alignment = TextAnchor.MiddleCenter;

            // The category dropdowns are stacked down one column every 90 units: an 80-unit button
            // plus a 10-unit gap.
            rect = new Rect(0f, 0f, 80f, 80f);
            AddDropdown("Aircraft", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/type_aircraft") as Texture2D), dropdownStyle, SpriteAlignment.TopLeft);
            rect = new Rect(0f, 90f, 80f, 80f);
            AddDropdown("Passenger", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/type_passenger") as Texture2D), dropdownStyle, SpriteAlignment.TopLeft);
            rect = new Rect(0f, 180f, 80f, 80f);
            AddDropdown("Cargo", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/type_cargo") as Texture2D), dropdownStyle, SpriteAlignment.TopLeft);
            rect = new Rect(0f, 270f, 80f, 80f);
            AddDropdown("Resource", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/type_resource") as Texture2D), dropdownStyle, SpriteAlignment.TopLeft);
            rect = new Rect(0f, 360f, 80f, 80f);
            AddDropdown("Ice", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/type_ice") as Texture2D), dropdownStyle, SpriteAlignment.TopLeft);

            rect = new Rect(0f, 450f, 80f, 80f);
            // The Tower button exists only on PC, so on other platforms the dictionary has no
            // "Tower" entry.
            if (world.platform == Platform.PC) AddButton("Tower", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/type_tower") as Texture2D), dropdownStyle, SpriteAlignment.TopLeft);

            // Items inside a dropdown use separate textures for the up and pressed states.
            var itemStyle = new GUIStyle();
            itemStyle.normal.background = Resources.Load("UI/MachineMenu/bg_up") as Texture2D;
            itemStyle.active.background = Resources.Load("UI/MachineMenu/bg_down") as Texture2D;
            // Each cast relies on that label having been added by AddDropdown; "as" gives null for
            // anything that is not a MachineDropdown.
            rect = new Rect(0f, 0f, 80f, 80f);
            (buttons["Aircraft"] as MachineDropdown).AddButton("Pushback", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/01PT") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
            (buttons["Aircraft"] as MachineDropdown).AddButton("FollowMe", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/14FM") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
            (buttons["Passenger"] as MachineDropdown).AddButton("PassengerStair", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/11PS") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
            (buttons["Passenger"] as MachineDropdown).AddButton("PassengerBus", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/12BUS") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
            (buttons["Passenger"] as MachineDropdown).AddButton("JetBridge", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/02JB") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
            (buttons["Cargo"] as MachineDropdown).AddButton("CargoLoader", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/03CL") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
            (buttons["Cargo"] as MachineDropdown).AddButton("CargoTransporter", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/04CPT") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
            (buttons["Resource"] as MachineDropdown).AddButton("Refuel", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/05OIL") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
            (buttons["Resource"] as MachineDropdown).AddButton("Catering", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/06FD") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
            (buttons["Resource"] as MachineDropdown).AddButton("ElectricityTransporter", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/13ELE") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
            (buttons["Ice"] as MachineDropdown).AddButton("Deice", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/07DI") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
            (buttons["Ice"] as MachineDropdown).AddButton("SnowPlow", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/08SP") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
            (buttons["Ice"] as MachineDropdown).AddButton("SnowBlower", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/09SB") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
            (buttons["Ice"] as MachineDropdown).AddButton("SnowBroom", rect, 0f, new GUIContent(Resources.Load("UI/MachineMenu/icon/10SS") as Texture2D), itemStyle, SpriteAlignment.TopLeft);
        }

        /// <summary>
        /// Creates a child GameObject carrying a Button, configures it, calls Init, and registers
        /// it under its label. A repeated label makes Dictionary.Add throw after the GameObject
        /// already exists.
        /// </summary>
        public void AddButton(string label, Rect rect, float rotation, GUIContent content, GUIStyle style = null, SpriteAlignment pivot = SpriteAlignment.TopLeft, bool dropShadow = false)
        {
            var temp = new GameObject();
            temp.name = "Button[" + label + "]";
            // Assigning transform.parent keeps the child's world position, unlike
            // SetParent(transform, false) in AddDropdown, which keeps its local position.
            temp.transform.parent = transform;
            var button = temp.AddComponent<Button>();
            button.world = world;
            button.parent = this;
            button.label = label;
            button.position = new Vector2(rect.x, rect.y);
            button.size = new Vector2(rect.width, rect.height);
            button.rotation = rotation;
            button.content = content;
            // The style is copied, so changes made to one button's style do not reach the shared
            // style passed in. AddDropdown instead assigns the shared object itself.
            button.style = style == null ? new GUIStyle() : new GUIStyle(style);
            button.pivot = pivot;
            button.dropShadow = dropShadow;
            // The button looks up this method by name on callbackObj, so renaming OnButtonClick
            // needs this string changed too.
            button.callback = "OnButtonClick";
            button.callbackObj = gameObject;
            button.Init();
            buttons.Add(label, button);
        }

        public void AddDropdown(string label, Rect rect, float rotation, GUIContent content, GUIStyle style = null, SpriteAlignment pivot = SpriteAlignment.TopLeft, bool dropShadow = false)
        {
            var temp = new GameObject();
            temp.name = "Toggle[" + label + "]";
            temp.transform.SetParent(transform, false);
            var dropdown = temp.AddComponent<MachineDropdown>();
            dropdown.world = world;
            dropdown.parent = this;
            dropdown.label = label;
            dropdown.position = new Vector2(rect.x, rect.y);
            dropdown.size = new Vector2(rect.width, rect.height);
            dropdown.rotation = rotation;
            dropdown.content = content;
            dropdown.style = style == null ? new GUIStyle() : style;
            dropdown.pivot = pivot;
            dropdown.dropShadow = dropShadow;
            // Dropdowns get no callback name, unlike plain buttons, so OnButtonClick is not named
            // for them.
            dropdown.callback = string.Empty;
            dropdown.callbackObj = gameObject;
            dropdown.Init();
            buttons.Add(label, dropdown);
        }

        /// <summary>
        /// Labels with no case, such as the category names, do nothing here but still reach the
        /// toggle reset at the end. JetBridge and Catering also complete their tutorial steps after
        /// switching control.
        /// </summary>
        public virtual void OnButtonClick(string label)
        {
            switch (label)
            {
                case "Tower": world.ChangeControlToTower(); break;
                case "Garage": world.ChangeControlToGarage(); break;
                case "Pushback": world.Control(Vehicle.Type.Pushback); break;
                case "JetBridge": world.Control(Vehicle.Type.JetBridge); world.tutorialManager.Complete(Tutorial.Step.Type.UI_JetBridge); break;
                case "CargoLoader": world.Control(Vehicle.Type.CargoLoader); break;
                case "CargoTransporter": world.Control(Vehicle.Type.CargoTransporter); break;
                case "Refuel": world.Control(Vehicle.Type.Refuel); break;
                case "Catering": world.Control(Vehicle.Type.Catering); world.tutorialManager.Complete(Tutorial.Step.Type.UI_Catering); break;
                case "Deice": world.Control(Vehicle.Type.Deice); break;
                case "SnowPlow": world.Control(Vehicle.Type.SnowPlow); break;
                case "SnowBlower": world.Control(Vehicle.Type.SnowBlower); break;
                case "SnowBroom": world.Control(Vehicle.Type.SnowBroom); break;
                case "PassengerStair": world.Control(Vehicle.Type.PassengerStair); break;
                case "PassengerBus": world.Control(Vehicle.Type.PassengerBus); break;
                case "ElectricityTransporter": world.Control(Vehicle.Type.ElectricityTransporter); break;
                case "FollowMe": world.Control(Vehicle.Type.FollowMe); break;
            }

            // "None" matches none of the labels added in AddButtons, so every toggle is set to Up
            // after any click.
            OnToggleDown("None");
        }

        /// <summary>
        /// Sets every entry except the one named to Up, so at most the named toggle can stay down.
        /// A label that matches no entry raises them all.
        /// </summary>
        public virtual void OnToggleDown(string label)
        {
            foreach (var toggle in buttons.Values)
            {
                if (toggle.label != label)
                {
                    toggle.status = Button.Status.Up;
                }
            }
        }

        public virtual void OnToggleUp(string label)
        {
        }
    }
}
