/*
 * Runs a garage screen with one upgrade box for each of fourteen vehicle types. The current box is
 * chosen by an index that the Prev and Next buttons move in a loop, and the camera, a spotlight
 * and the nearby exhibits follow the exhibit for that box. Init builds the styles, boxes,
 * spotlight and buttons in that order, then focuses on the current box. Button clicks come back
 * through OnButtonClick, which moves the index and focuses again. Update calls pass down to every
 * box and button, and drawing keeps one shared font size for all box titles and one for all
 * descriptions.
 */
using UnityEngine;

namespace Airport2015.Gameplay.UI.Garage {
public class Individual : B2Base2D {
    // Variables
    public int index;
    public System.Collections.Generic.List<UpgradeBox> upgradeBoxes;
    /// <summary>
    /// Keyed by button label, so each label can be added only once.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, Button> buttons;
    public Light spotlight;
    public Body garage;
    /// <summary>
    /// Running minimum of the font size that fits each box title. It starts at float.MaxValue in
    /// Awake and can only go down, so every box ends up sharing the smallest size.
    /// </summary>
    public float upgradeBoxTitleFontSize;
    public float upgradeBoxDescriptionFontSize;
    public GUIStyle arrowStyle, featureStyle;
    /// <summary>
    /// Longest vehicle description found when the boxes are built. It is handed to every box.
    /// </summary>
    public string longestDescription;

    /// <summary>
    /// List.Find gives the first box whose vehicle type matches, or null if no box has that type.
    /// </summary>
    public UpgradeBox FindUpgradeBox(Dynamic.Vehicle.Type vehicleType) {
        return(upgradeBoxes.Find(delegate(UpgradeBox upgradeBox) {
            return(upgradeBox.vehicleType == vehicleType);
        }));
    }

    // Accessors
    public Manager manager {get { return(world.uiManager); }}

    // Methods
    override public void Awake() {
        base.Awake();
        upgradeBoxes = new System.Collections.Generic.List<UpgradeBox>();
        buttons      = new System.Collections.Generic.Dictionary<string, Button>();
        // MaxValue makes the first Mathf.Min in DrawUpgradeBoxes take the measured size as it is.
        this.upgradeBoxTitleFontSize       = float.MaxValue;
        this.upgradeBoxDescriptionFontSize = float.MaxValue;
    }
    /// <summary>
    /// The order of steps matters. AddButtons reads arrowStyle and featureStyle, so AddGUIStyles
    /// must run first. The focus calls read upgradeBoxes[index] and spotlight, so the boxes and the
    /// light must exist before them.
    /// </summary>
    override public void Init() {
        alpha = 1f;
        base.Init();
        AddGUIStyles();
        AddUpgradeBoxes();
        AddSpotLight();
        AddButtons();
        visible = true;
        // The exhibit is looked up by the vehicle type of the current box, and the same exhibit is
        // then used for the light.
        SetupCameraFocus(world.FindExhibit(upgradeBoxes[index].vehicleType));
        SetupSpotLightFocus(world.FindExhibit(upgradeBoxes[index].vehicleType));
        SetExhibitsVisible(true);
    }

    override public void OnDraw() {
        if(!isVisible) {
            return;
        }
        Rect r = new Rect(x + offset.x, y + offset.y, width, height);
        // The local rect is converted to screen scale before it is used as the group's area.
        r = MultipleScreens.Rescale(r);

        GUI.BeginGroup(r);
            // While a popup is open, all controls drawn in this group are disabled and tinted to
            // half grey.
            GUI.enabled = !world.uiManager.hasPopup;
            GUI.color = (GUI.enabled ? new Color(1f, 1f, 1f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2f));

            DrawUpgradeBoxes();
            DrawButtons();
        GUI.EndGroup();

    }

    /// <summary>
    /// The font sizes are measured each frame but kept only when smaller. For example, if three
    /// boxes fit at 24, 20 and 22, the title size becomes 20 and stays there.
    /// </summary>
    public void DrawUpgradeBoxes() {
        foreach(UpgradeBox upgradeBox in upgradeBoxes) {
            Rect r = MultipleScreens.Rescale(upgradeBox.titleRect);
            upgradeBoxTitleFontSize = Mathf.Min(upgradeBoxTitleFontSize, B2Font.Resize(r, new GUIContent(upgradeBox.title), upgradeBox.textStyle));
            r = MultipleScreens.Rescale(upgradeBox.descriptionRect);
            upgradeBoxDescriptionFontSize = Mathf.Min(upgradeBoxDescriptionFontSize, B2Font.Resize(r, new GUIContent(upgradeBox.description), upgradeBox.textStyle));
            upgradeBox.OnDraw();
        }
    }

    virtual protected void DrawButtons() {
        // The outer GUI.enabled is saved so it can be restored after each button has set its own
        // state.
        bool wasEnabled = GUI.enabled;

        foreach(Button b in buttons.Values) {
            bool optionsEnabled = true;
            bool interactable   = true;

            if(world.uiManager.hasPopup) {
                interactable = false;
            }
            switch(b.label) {
                case "Prev"   :
                case "Next"   :
                case "Coin_Shop":
                    // During tutorial steps F1 to F5, the Prev, Next and Coin_Shop buttons are
                    // drawn but cannot be used. A popup blocks every button the same way.
                    if(world.tutorialManager.step != null) {
                        switch(world.tutorialManager.step.id) {
                            case "F1"  :
                            case "F2"  :
                            case "F3"  :
                            case "F4":
                            case "F5":
                                interactable    = false;
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }
            GUI.enabled   = interactable;
            b.visible     = (optionsEnabled);
            b.OnDraw();
        }
        GUI.enabled = wasEnabled;
    }

    /// <summary>
    /// Passes the fixed-step update to every box, then to every button.
    /// </summary>
    override public void OnFixedUpdate() {
        foreach(UpgradeBox p in upgradeBoxes) {
            p.OnFixedUpdate();
        }
        foreach(Button b in buttons.Values) {
            b.OnFixedUpdate();
        }
    }

    /// <summary>
    /// Passes the frame update to every box, then to every button.
    /// </summary>
    override public void OnUpdate() {
        foreach(UpgradeBox p in upgradeBoxes) {
            p.OnUpdate();
        }
        foreach(Button b in buttons.Values) {
            b.OnUpdate();
        }
    }

    public void AddGUIStyles() {
        arrowStyle = new GUIStyle();
        arrowStyle.normal.background = (Texture2D)Resources.Load("GUI/LevelMap/btn_arrow_n");
        arrowStyle.active.background = (Texture2D)Resources.Load("GUI/LevelMap/btn_arrow_h");
        featureStyle = new GUIStyle();
        featureStyle.border           = new RectOffset(15, 15, 10, 10);
        // Only the top and bottom padding are set, as 10 units rescaled to the screen and rounded
        // up to whole pixels.
        featureStyle.padding          = new RectOffset(0, 0, Mathf.CeilToInt(MultipleScreens.Rescale(10f)), Mathf.CeilToInt(MultipleScreens.Rescale(10f)));
        featureStyle.normal.textColor = Color.white;
        featureStyle.alignment        = TextAnchor.MiddleCenter;
        featureStyle.normal.background = (Texture2D)Resources.Load("UI/API/btn_white_n");
        featureStyle.active.background = (Texture2D)Resources.Load("UI/API/btn_white_n");
    }

    public void AddSpotLight() {
        // The light object is not parented to this screen, so it is left behind unless
        // RemoveSpotLight is called.
        GameObject go = new GameObject();
        go.name = "Spotlight";
        // A pitch of 90 degrees points the light straight down until SetupSpotLightFocus aims it.
        go.transform.eulerAngles = new Vector3(90f, 0f, 0f);
        spotlight = go.AddComponent<Light>();
        spotlight.type = LightType.Spot;
        spotlight.color = Color.white;
        spotlight.intensity = 2f;
        spotlight.range     = 15f;
        spotlight.spotAngle = 60f;
    }

    /// <summary>
    /// The Light component is destroyed first, then its GameObject. After this, spotlight is null,
    /// so AddSpotLight must run again before SetupSpotLightFocus is used.
    /// </summary>
    public void RemoveSpotLight() {
        GameObject go = spotlight.gameObject;
        Destroy(spotlight);
        spotlight = null;
        Destroy(go);
    }

    public void AddUpgradeBoxes() {
        // The order of this list sets each box's index, and so the order in which Prev and Next
        // cycle through them.
        System.Collections.Generic.List<Dynamic.Vehicle.Type> vehicleTypes = new System.Collections.Generic.List<Dynamic.Vehicle.Type>();
        vehicleTypes.Add(Dynamic.Vehicle.Type.Catering);
        vehicleTypes.Add(Dynamic.Vehicle.Type.JetBridge);
        vehicleTypes.Add(Dynamic.Vehicle.Type.Refuel);
        vehicleTypes.Add(Dynamic.Vehicle.Type.SnowBroom);
        vehicleTypes.Add(Dynamic.Vehicle.Type.FollowMe);
        vehicleTypes.Add(Dynamic.Vehicle.Type.ElectricityTransporter);
        vehicleTypes.Add(Dynamic.Vehicle.Type.PassengerBus);
        vehicleTypes.Add(Dynamic.Vehicle.Type.PassengerStair);
        vehicleTypes.Add(Dynamic.Vehicle.Type.SnowBlower);
        vehicleTypes.Add(Dynamic.Vehicle.Type.CargoLoader);
        vehicleTypes.Add(Dynamic.Vehicle.Type.CargoTransporter);
        vehicleTypes.Add(Dynamic.Vehicle.Type.Deice);
        vehicleTypes.Add(Dynamic.Vehicle.Type.Pushback);
        vehicleTypes.Add(Dynamic.Vehicle.Type.SnowPlow);

        // Worked out before any box is made, because AddUpgradeBox copies the value into each new
        // box.
        longestDescription = GetLongestDescription(vehicleTypes);

        vehicleTypes.ForEach(delegate(Dynamic.Vehicle.Type vehicleType) {
            this.AddUpgradeBox(vehicleType);
        });
    }
    public void AddUpgradeBox(Dynamic.Vehicle.Type vehicleType) {
        GameObject go = new GameObject();
        // The hash code gives each object a distinct name.
        go.name = "UpgradeBox (" + go.GetHashCode() + ")";
        go.transform.parent = gameObject.transform;
        UpgradeBox p = go.AddComponent<UpgradeBox>();
        p.world           = world;
        p.individual      = this;
        p.longestDescription = longestDescription;
        // The count before the Add equals the box's own position in upgradeBoxes.
        p.index           = upgradeBoxes.Count;
        p.vehicleType     = vehicleType;
        p.pivot           = SpriteAlignment.TopLeft;
        // Mobile boxes are 60 units taller, 840 instead of 780.
        p.size            = new Vector2(430f, 780f);
        if(world.platform == Platform.Mobile) {
            p.size        = new Vector2(430f, 840f);
        }
        // The x position works out to MultipleScreens.width - 630. The y position is minus the
        // box's own height, so -780, or -840 on mobile.
        p.position        = new Vector2(MultipleScreens.width - 430f - 300f + 100f, -p.height);
        p.Init();
        upgradeBoxes.Add(p);
    }
    public void AddButtons() {
        // Prev sits at width - 740 and Next at width - 100, both at y 500 and 75 by 240 in size.
        // Next uses the same arrow texture turned 180 degrees.
        Rect       r = new Rect(MultipleScreens.width - 740f, 500f, 75f, 240f);
        AddButton("Prev",       r, 0f,   new GUIContent(string.Empty), arrowStyle, SpriteAlignment.Center                             ,false);
        r = new Rect(MultipleScreens.width - 100f        , 500f, 75f, 240f);
        AddButton("Next",       r, 180f, new GUIContent(string.Empty), arrowStyle, SpriteAlignment.Center, false);
        // On PC, the method returns here, so only other platforms get the Coin_Shop button.
        if(world.platform == Platform.PC) {
            return;
        }
        // This rect is measured from this screen's own width and height, not from the screen
        // scale.
        r = new Rect(width * 0.75f, height * 0.05f, width * 0.20f, 80f);
        AddButton("Coin_Shop",   r, 0f,  new GUIContent(Data.XML.Manager.Global.localization["Coin_Shop"]), featureStyle,  SpriteAlignment.TopLeft,false);
    }
    public void AddButton(string label, Rect rect, float rotation, GUIContent content, GUIStyle style = null, SpriteAlignment pivot = SpriteAlignment.TopLeft, bool dropShadow = false) {
        GameObject go = new GameObject();
        go.name = "Button[" + label + "]";
        go.transform.parent = gameObject.transform;
        Button b = go.AddComponent<Button>();
        b.world   = world;
        b.parent  = this;
        b.label   = label;
        b.position   = new Vector2(rect.x, rect.y);
        b.size    = new Vector2(rect.width, rect.height);
        b.rotation= rotation;
        b.content = content;
        // If no style is given, the button gets a new default GUIStyle.
        b.style   = (style == null) ? new GUIStyle() : style;
        b.pivot   = pivot;
        b.dropShadow = dropShadow;
        // Clicks are sent by method name to this GameObject, which ends in OnButtonClick.
        b.callback    = "OnButtonClick";
        b.callbackObj = gameObject;
        b.Init();
        // Dictionary.Add throws if a button with the same label is already present.
        buttons.Add(label, b);
    }

    // Callbacks
    virtual public void OnButtonClick(string label) {
        switch(label) {
            case "Prev"   :
                // The index wraps around. With 14 boxes, Prev from 0 goes to 13, and Next from 13
                // goes back to 0.
                index = (index == 0 ? upgradeBoxes.Count - 1 : index - 1);
                break;
            case "Next"   :
                index = (index == upgradeBoxes.Count - 1 ? 0 : index + 1);
                break;
            case "Coin_Shop":
                // Passes the request on to the UI manager as "IAP" and leaves the index as it was.
                manager.OnButtonClick("IAP");
                break;
        }
        // The focus is set again for every label, including Coin_Shop and any unknown label.
        SetupCameraFocus(world.FindExhibit(upgradeBoxes[index].vehicleType));
        SetupSpotLightFocus(world.FindExhibit(upgradeBoxes[index].vehicleType));
        SetExhibitsVisible(true);
    }
    public void SetupCameraFocus(Dynamic.Vehicle vehicle) {
        Vector3 position;
        Vector3 euler;
        float   yaw, pitch, distance;
        // Each type sets a camera yaw, pitch and distance, plus a target point moved along the
        // vehicle's negative right axis. For example, the default case uses yaw 225, pitch 15,
        // distance 5 and a shift of 2 units.
        switch(vehicle.type) {
            case Dynamic.Vehicle.Type.JetBridge:
                yaw   = 210f;
                pitch = 15f;
                distance = 6f;
                position    = vehicle.gameObject.transform.position;
                position   -= vehicle.gameObject.transform.right * 2f;
                euler       = vehicle.gameObject.transform.eulerAngles;
                break;
            case Dynamic.Vehicle.Type.FollowMe:
            case Dynamic.Vehicle.Type.ElectricityTransporter:
            case Dynamic.Vehicle.Type.CargoTransporter:
                yaw   = 225f;
                pitch = 15f;
                distance = 3.8f;
                position    = vehicle.gameObject.transform.position;
                position   -= vehicle.gameObject.transform.right * 1f;
                euler       = vehicle.gameObject.transform.eulerAngles;
                break;
            case Dynamic.Vehicle.Type.PassengerBus:
                yaw   = 225f;
                pitch = 15f;
                distance = 6f;
                position    = vehicle.gameObject.transform.position;
                position   -= vehicle.gameObject.transform.right * 1.8f;
                euler       = vehicle.gameObject.transform.eulerAngles;
                break;
            default:
                yaw   = 225f;
                pitch = 15f;
                distance = 5f;
                position    = vehicle.gameObject.transform.position;
                position   -= vehicle.gameObject.transform.right * 2f;
                euler       = vehicle.gameObject.transform.eulerAngles;
                break;
        }
        // Each range is narrowed to a single value, so the fixed camera stays locked to the chosen
        // pose.
        world.b2Camera.mode               = Gameplay.Capture.B2Camera.Mode.Fixed;
        world.b2Camera.yawRange           = new B2Range(yaw, yaw);
        world.b2Camera.yaw                = yaw;
        world.b2Camera.pitchRange         = new B2Range(pitch, pitch);
        world.b2Camera.pitch              = pitch;
        world.b2Camera.distanceRange      = new B2Range(distance, distance);
        world.b2Camera.distance           = distance;
        world.b2Camera.Focus(position, euler, true);
    }

    public void SetupSpotLightFocus(Dynamic.Vehicle _vehicle) {
        // The light is placed at a 45 degree angle in front of and above the vehicle. With the
        // default offset of 5, it moves about 3.54 units forward and 3.54 units up. For a
        // JetBridge, the offset of 7.5 gives about 5.30 each way.
        float offset = 0f;
        switch(_vehicle.type) {
            case Dynamic.Vehicle.Type.JetBridge:
                offset = 7.5f;
                break;
            default:
                offset = 5f;
                break;
        }
        Vector3 position        = _vehicle.transform.position;
        float angle             = Mathf.PI / 4f;
        position               += _vehicle.transform.forward * Mathf.Cos(angle) * offset;
        position               += _vehicle.transform.up * Mathf.Sin(angle) * offset;
        spotlight.transform.position = position;
        // A pitch of 135 degrees together with the vehicle's yaw turns the light back and down
        // toward the vehicle.
        spotlight.transform.eulerAngles = new Vector3(135f, _vehicle.transform.eulerAngles.y, 0f);
    }

    public void SetExhibitsVisible(bool _true) {
        for(int i = 0; i < world.exhibits.Count; i++) {
        // Only exhibits whose list position is within one of index are shown. For example, index 0
        // shows exhibits 0 and 1, and index 5 shows 4, 5 and 6. Passing false hides them all.
        if(i >= (index - 1) && i <= (index + 1) && _true) {
            world.exhibits[i].visible = true;
        } else {
            world.exhibits[i].visible = false;
            }
        }
    }

    public string GetLongestDescription(System.Collections.Generic.List<Dynamic.Vehicle.Type> _vehicleTypes) {
        string longestDescription = string.Empty;
        foreach(Dynamic.Vehicle.Type item in _vehicleTypes) {
            string description = Data.XML.Manager.Global.ReadPropertiesVehicle(item.ToString()).description;
            // Only a strictly longer text replaces the current one, so when two are the same
            // length the first is kept. An empty list returns an empty string.
            if(description.Length > longestDescription.Length) {
                longestDescription = description;
            }
        }
        return(longestDescription);
    }
}
}
