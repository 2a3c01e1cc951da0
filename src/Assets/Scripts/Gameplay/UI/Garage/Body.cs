/*
 * Builds and runs the garage screen's main panel with immediate-mode GUI: a phase-specific
 * sub-panel (Overview or Individual), a localized caption, a block of career and vehicle
 * statistics read from the global preferences, and a row of four labelled buttons. Phase must be
 * set after Awake and before Init, because Init creates only the sub-panel for the current phase
 * and then builds styles, layout rectangles and buttons in that order. Each frame, OnDraw,
 * OnUpdate and OnFixedUpdate forward to whichever sub-panel matches the phase and to every button.
 * Each button is handed the callback name OnButtonClick and this object; OnButtonClick forwards
 * the label to the parent UI manager or to the overview panel.
 */
#region `Using`
#endregion

namespace Airport2015.Gameplay.UI.Garage
{
    using System.Collections.Generic;
    using UnityEngine;

    using Airport2015.Gameplay.Dynamic;
    using Airport2015.Gameplay.Tutorial;

	public class Body : B2Base2D
	{
        /// <summary>
        /// Decides which sub-panel Init creates and which one receives draw and update calls;
        /// changing it later creates nothing by itself, so the matching Add/Remove methods must be
        /// called alongside.
        /// </summary>
        public Phase phase;
        public Individual individual;
        public Overview overview;
        /// <summary>
        /// Keyed by button label; AddButton uses Dictionary.Add, so a second button with the same
        /// label, or a second Init call, throws an ArgumentException.
        /// </summary>
        public Dictionary<string, Button> buttons;

        /// <summary>
        /// One-pixel black texture used as the background of every button style built in
        /// AddButtons.
        /// </summary>
        public Texture2D black;
        /// <summary>
        /// Both rectangles are in unscaled layout units and are rescaled only when drawn; a
        /// zero-area rectangle makes the caption or left status column skip drawing.
        /// </summary>
        public Rect captionRect;
        public Rect statusesRect;
        public GUIStyle labelStyle;
        
        #region `Propeties`
        /// <summary>
        /// Uses an as-cast, so this is null when the parent is not a UI.Manager, and OnButtonClick
        /// would then fail on its manager calls.
        /// </summary>
        public UI.Manager manager
        {
            get { return (parent as UI.Manager); }
        }
        Airport2015.Data.XML.Manager Localization { get { return Airport2015.Data.XML.Manager.Global; } }
        Airport2015.Data.Preferences Preferences { get { return Airport2015.Data.Preferences.Global; } }
        #endregion

        /// <summary>
        /// Resets phase to None on every Awake, so a phase assigned before Awake is lost.
        /// </summary>
        public override void Awake()
        {
            phase = Phase.None;
            buttons = new Dictionary<string, Button>();
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public override void Init()
        {
            alpha = 1.0f;
            
            // Phase.None, or any other value, creates no sub-panel, leaving both individual and
            // overview null.
            switch (phase)
            {
                case Phase.Overview: AddOverview(); break;
                case Phase.Individual: AddIndividual(); break;
            }

            // AddGUIStyles must run before AddButtons because the button style takes the black
            // texture it creates; the label style it builds is also needed by every Draw method.
            AddGUIStyles();
            AddCaption();
            AddStatuses();
            AddButtons();

            visible = true;
        }

        /// <summary>
        /// Raises the G UI event.
        /// </summary>
        public override void OnDraw()
        {
            if (isVisible == false) return;

            // The group rectangle is position plus offset, rescaled; everything drawn inside the
            // group is positioned relative to its top-left corner.
            Rect rect = new Rect(x + offset.x, y + offset.y, width, height);
            rect = MultipleScreens.Rescale(rect);

            GUI.BeginGroup(rect);

            // While a popup is open the sub-panel is drawn disabled with a grey 0.5 tint instead
            // of the normal alpha-faded white.
            GUI.enabled = !world.uiManager.hasPopup;
            active = GUI.enabled;
            GUI.color = (GUI.enabled) ? new Color(1.0f, 1.0f, 1.0f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);

            // Captures the component's own enabled flag so GUI state can be restored after the
            // sub-panel draws; caption, statuses and buttons then follow this flag rather than the
            // popup check.
            var enabled = this.enabled;

            switch (phase)
            {
                case Phase.Individual:
                    if (individual != null) individual.OnDraw();
                    break;

                case Phase.Overview:
                    if (overview != null) overview.OnDraw();
                    break;

            }

            GUI.enabled = enabled;
            active = GUI.enabled;
            GUI.color = (GUI.enabled) ? new Color(1.0f, 1.0f, 1.0f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);

            DrawCaption();
            DrawStatues();
            DrawButtons();

            GUI.EndGroup();
        }

        protected void DrawCaption()
        {
            // Area is zero until AddCaption has run, so nothing is drawn before Init.
            if ((captionRect.width * captionRect.height) == 0f) return;

            Rect rect = new Rect(captionRect.x, captionRect.y, captionRect.width, captionRect.height);
            rect = MultipleScreens.Rescale(rect);

            // Overview phase shows the hangar overview title; every other phase, including None,
            // shows the shop title.
            string caption = (phase == Phase.Overview) ? Localization.localization["HangarOverview_Title"] : Localization.localization["Shop_Title"];

            labelStyle.alignment = TextAnchor.UpperLeft;
            labelStyle.normal.textColor = Color.white;
            // labelStyle is shared; the UpperLeft alignment set here is never reset, so the status
            // labels drawn after it are also top-left aligned. Font size is refitted to the
            // rectangle every frame.
            labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(caption), labelStyle);

            GUI.Label(rect, caption, labelStyle);
        }

        protected void DrawStatues()
        {
            DrawTitleRelated();
            DrawVehicleRelated();
        }

        protected void DrawTitleRelated()
        {
            // The left column uses 45% of the status width split into rows at 0-40%, 40-60%,
            // 60-80% and 80-100% of the height; with a height of 150 the rows start 0, 60, 90 and
            // 120 units down.
            if ((statusesRect.width * statusesRect.height) == 0f) return;

            Rect rect = new Rect(statusesRect.x, statusesRect.y, statusesRect.width * 0.45f, statusesRect.height * 0.4f);
            rect = MultipleScreens.Rescale(rect);

            string text = Localization.localization["HangarOverview_CurrentTitle"] + Preferences.GetCareerLevelName(Preferences.careerLevel);

            labelStyle.normal.textColor = Color.white;
            labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(text), labelStyle);

            GUI.Label(rect, text, labelStyle);

            rect = new Rect(statusesRect.x, statusesRect.y + statusesRect.height * 0.4f, statusesRect.width * 0.45f, statusesRect.height * 0.2f);
            rect = MultipleScreens.Rescale(rect);

            string temp = string.Empty;
            temp += Localization.localization["HangarOverview_NextLevelExp"];
            // Shows experience still needed, e.g. nextLevelExp[careerLevel] 500 minus exp 320
            // gives 180; at max level the max-level text is shown and the array is not read.
            temp += Preferences.isLevelMax ? Localization.localization["Result_LevelMax"] : (Preferences.nextLevelExp[Preferences.careerLevel] - Preferences.exp).ToString();
            
            text = temp;
            
            labelStyle.normal.textColor = Color.white;
            labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(text), labelStyle);

            GUI.Label(rect, text, labelStyle);

            rect = new Rect(statusesRect.x, statusesRect.y + statusesRect.height * 0.6f, statusesRect.width * 0.45f, statusesRect.height * 0.2f);
            rect = MultipleScreens.Rescale(rect);

            text = Localization.localization["HangarOverview_CompletedMission"] + Preferences.requiredCompletedCareerMission.ToString();

            labelStyle.normal.textColor = Color.white;
            labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(text), labelStyle);

            GUI.Label(rect, text, labelStyle);

            rect = new Rect(statusesRect.x, statusesRect.y + statusesRect.height * 0.8f, statusesRect.width * 0.45f, statusesRect.height * 0.2f);
            rect = MultipleScreens.Rescale(rect);

            // Coin count is appended through string concatenation, so it uses its default ToString
            // form.
            text = Localization.localization["HangarOverview_Cash"] + Preferences.coin;

            labelStyle.normal.textColor = Color.white;
            labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(text), labelStyle);

            GUI.Label(rect, text, labelStyle);
        }

        /// <summary>
        /// The right column starts at half the status width and, unlike the left column, has no
        /// zero-area check; it draws two rows at 0-40% and 40-60% of the height.
        /// </summary>
        protected void DrawVehicleRelated()
        {
            Rect rect = new Rect(statusesRect.x + statusesRect.width * 0.5f, statusesRect.y, statusesRect.width * 0.45f, statusesRect.height * 0.4f);
            rect = MultipleScreens.Rescale(rect);

            // The totals 14 and 70 are fixed in the text and do not come from the preferences.
            string text = Localization.localization["HangarOverview_VehicleCount"] + Preferences.GetVehicleCount() + "/14";

            labelStyle.normal.textColor = Color.white;
            labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(text), labelStyle);

            GUI.Label(rect, text, labelStyle);

            rect = new Rect(statusesRect.x + statusesRect.width * 0.5f, statusesRect.y + statusesRect.height * 0.4f, statusesRect.width * 0.45f, statusesRect.height * 0.2f);
            rect = MultipleScreens.Rescale(rect);

            text = Localization.localization["HangarOverview_UpgradedLevel"] + Preferences.GetVehicleTotalLevel() + "/70";

            labelStyle.normal.textColor = Color.white;
            labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(text), labelStyle);

            GUI.Label(rect, text, labelStyle);
        }

        /// <summary>
        /// Recomputes visibility and enabled state for each button every frame: a popup disables
        /// all buttons, then per-label rules and the current tutorial step can disable or hide
        /// individual ones.
        /// </summary>
        protected virtual void DrawButtons()
        {
            foreach (var button in this.buttons.Values)
            {
                // Visible
                var visible = true;

                // Enabled
                var enabled = true;

                if (world.uiManager.hasPopup) enabled = false;

                // Lists the tutorial step ids during which this button is disabled; labels not
                // matched below keep the empty list and are unaffected by the tutorial.
                List<string> idsByEnablingOnlyReturnButtons = new List<string>();

                switch (button.label)
                {
                    case "Trophy":
                        idsByEnablingOnlyReturnButtons = new List<string> { "F1", "F2", "F3", "F5" };
                        break;
                    case "Shop":
                        idsByEnablingOnlyReturnButtons = new List<string> { "F1", "F2", "F3" };

                        // Shop is shown only in the Overview phase and is disabled while the world
                        // vehicle is Stabilized.
                        if (phase != Phase.Overview)
                        {
                            visible = false;
                        }

                        if (world.vehicle != null && world.vehicle.status == Vehicle.Status.Stabilized)
                        {
                            enabled = false;
                        }
                        break;
                    case "Return":
                        idsByEnablingOnlyReturnButtons = new List<string> { "F1", "F2", "F3" };
                        break;
                    case "Career":
                        idsByEnablingOnlyReturnButtons = new List<string> { "F1", "F2", "F3", "F5" };
                        // Career is shown only in the Individual phase; it was added at the same
                        // rectangle as Shop, so exactly one of the two occupies that slot in
                        // either of those phases.
                        if (phase != Phase.Individual)
                        {
                            visible = false;
                        }
                        break;
                }

                if (world.tutorialManager.step != null && idsByEnablingOnlyReturnButtons.Contains(world.tutorialManager.step.id))
                {
                    enabled = false;
                }
                
                // GUI.enabled must be set before OnDraw so the button renders and reacts in the
                // chosen state.
                GUI.enabled = enabled;
                button.visible = visible;
                
                button.OnDraw();
            }
        }

        /// <summary>
        /// Raises the fixed update event.
        /// </summary>
        public override void OnFixedUpdate()
        {
            // Stops forwarding updates to the sub-panel and buttons while hidden or inactive.
            if (this.isVisible == false) return;
            if (this.isActive == false) return;

            switch (phase)
            {
                case Phase.Individual:
                    if (individual != null) individual.OnFixedUpdate();
                    break;

                case Phase.Overview:
                    if (overview != null) overview.OnFixedUpdate();
                    break;
            }

            foreach (var button in this.buttons.Values)
            {
                button.OnFixedUpdate();
            }
        }

        /// <summary>
        /// Raises the update event.
        /// </summary>
        public override void OnUpdate()
        {
            if (this.isVisible == false) return;
            if (this.isActive == false) return;

            switch (phase)
            {
                case Phase.Individual:
                    if (individual != null) individual.OnUpdate();
                    break;

                case Phase.Overview:
                    if (overview != null) overview.OnUpdate();
                    break;
            }

            foreach (var button in this.buttons.Values)
            {
                button.OnUpdate();
            }
        }

        public void AddGUIStyles()
        {
            // Apply uploads the single black pixel; without it the texture would not show the
            // SetPixel change.
            black = new Texture2D(1, 1);
            black.SetPixel(0, 0, Color.black);
            black.Apply();

            labelStyle = new GUIStyle()
            {
                alignment = TextAnchor.MiddleCenter,
                normal = 
                {
                    textColor = Color.white
                }
            };

            // A saved Korean language preference selects a font with Korean glyphs; every other
            // value uses the impact font.
            if ((Language.Type)PlayerPrefs.GetInt("Language") == Language.Type.Korean)
            {
                labelStyle.font = Resources.Load("Font/UnBatangBold") as Font;
            }
            else
            {
                labelStyle.font = Resources.Load("Font/impact") as Font;
            }

            labelStyle.fontSize = 24;
        }

        protected void AddCaption()
        {
            // Caption starts at 5% of the width, 20 units down, 20% wide and 150 tall; with width
            // 1920 that is x 96 and width 384.
            captionRect = new Rect(width * 0.05f, 20, width * 0.2f, 150f);
        }        
              
        protected void AddStatuses()
        {
            // Statuses start at 30% of the width and are 45% wide; with width 1920 that is x 576
            // and width 864, and the height grows from 150 to 180 on PC.
            statusesRect = new Rect(width * 0.30f, 20, width * 0.45f, 150f);

            if (world.platform == Platform.PC)
            {
                statusesRect.height += 30f;
            }
        }

        /// <summary>
        /// Adds the individual.
        /// </summary>
        public void AddIndividual(int index = 0)
        {
            // The hash code is added to the name so repeated panels get distinct GameObject names.
            var gameObject = new GameObject(); gameObject.name = "Individual (" + gameObject.GetHashCode() + ")";
            
            gameObject.transform.parent = this.transform;
            
            // The panel covers the whole body from its top-left corner; index is passed through
            // before Init.
            var individual = gameObject.AddComponent<Individual>();
            this.individual = individual;
            individual.world = world;
            individual.parent = this;
            
            individual.position = new Vector2(0, 0);
            individual.size = new Vector2(width, height);
            individual.pivot = SpriteAlignment.TopLeft;

            individual.index = index;
            individual.Init();
        }

        /// <summary>
        /// Expects an existing individual panel and dereferences it without a check. Spotlight and
        /// exhibits are turned off first, and the field is cleared at once because Destroy is
        /// deferred, so draw and update calls stop immediately.
        /// </summary>
        public void RemoveIndividual()
        {
            individual.RemoveSpotLight();
            
            var gameObject = individual.gameObject;

            individual.SetExhibitsVisible(false);
            Object.Destroy(individual);
            individual = null;

            Object.Destroy(gameObject);
        }

        public void AddOverview()
        {
            var gameObject = new GameObject(); gameObject.name = "Overview (" + gameObject.GetHashCode() + ")";

            // SetParent with false keeps the local values; the RectTransform is anchored and
            // pivoted top-left with a fixed 1920 by 1080 size.
            gameObject.transform.SetParent(this.transform, false);

            var rectTransform = gameObject.AddComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(0, 0);
            rectTransform.anchorMin = new Vector2(0, 1);
            rectTransform.anchorMax = new Vector2(0, 1);
            rectTransform.pivot = new Vector2(0, 1);
            rectTransform.sizeDelta = new Vector2(1920, 1080);

            var overview = gameObject.AddComponent<Overview>();
            this.overview = overview; 
            overview.world = world;
            overview.parent = this;

            overview.position = new Vector2(0, 0);
            overview.size = new Vector2(this.width, this.height);
            overview.pivot = SpriteAlignment.TopLeft;

            overview.Init();  
        }

        /// <summary>
        /// Like RemoveIndividual, this dereferences overview without a check and clears the field
        /// before the deferred destroy takes effect.
        /// </summary>
        public void RemoveOverview()
        {
            var gameObject = this.overview.gameObject;

            Object.Destroy(this.overview);

            this.overview = null;

            Object.Destroy(gameObject);
        }

        public void AddButtons()
        {
            Rect rect;
            // One style instance is shared by all four buttons; padding is 3 units rescaled and
            // floored to whole pixels.
            GUIStyle style = new GUIStyle();
            style.normal.background = black;
            style.normal.textColor = Color.white;
            style.font = Resources.Load("Font/impact") as Font;
            style.fontSize = 32;
            int padding = Mathf.FloorToInt(MultipleScreens.Rescale(3.0f));
            style.padding = new RectOffset(padding, padding, padding, padding);
            style.alignment = TextAnchor.MiddleCenter;

            // Buttons are 200 by 50, placed 100 above the bottom and centred on quarter lines of
            // the width; with width 1920 Trophy is at x 380, Return at 860, and Shop and Career
            // both at 1340.
            rect = new Rect((width / 4.0f * 1.0f) - 100.0f, height - 100.0f, 200.0f, 50.0f);

            this.AddButton("Trophy", rect, 0.0f, new GUIContent(Localization.localization["Hangar_GoToTrophy"]), style, SpriteAlignment.TopLeft);
            rect.x += (width / 4.0f);
            this.AddButton("Return", rect, 0.0f, new GUIContent(Localization.localization["Hangar_Return"]), style, SpriteAlignment.TopLeft);
            rect.x += (width / 4.0f);
            this.AddButton("Shop", rect, 0.0f, new GUIContent(Localization.localization["Hangar_GoToShop"]), style, SpriteAlignment.TopLeft);
            this.AddButton("Career", rect, 0.0f, new GUIContent(Localization.localization["Hangar_GoToHangar"]), style, SpriteAlignment.TopLeft);
        }

        /// <summary>
        /// Creates a child GameObject carrying a Button, copies the layout and content onto it, and
        /// replaces a null style with an empty GUIStyle before Init.
        /// </summary>
        public void AddButton(
                    string label,
                    Rect rect,
                    float rotation,
                    GUIContent content,
                    GUIStyle style = null,
                    SpriteAlignment pivot = SpriteAlignment.TopLeft,
                    bool dropShadow = false)
        {
            var gameObject = new GameObject(); gameObject.name = "Button[" + label + "]";

            gameObject.transform.parent = this.transform;

            var button = gameObject.AddComponent<Button>();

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
            button.callback = "OnButtonClick";
            // The button is given the callback name OnButtonClick and this object as its target.
            button.callbackObj = this.gameObject;

            button.Init();

            this.buttons.Add(label, button);
        }

        /// <summary>
        /// Maps button labels to actions: Return sends Back to the manager and completes the garage
        /// overview return tutorial step, Back and Career both send Career, Trophy is passed on,
        /// and Shop asks the overview panel for Pushback. Shop is visible only in the Overview
        /// phase, where overview exists. Unknown labels are only logged.
        /// </summary>
        public virtual void OnButtonClick(string label)
        {
            Debug.Log(label);

            switch (label)
            {
                case "Return":
                    manager.OnButtonClick("Back");
                    this.world.tutorialManager.Complete(Step.Type.Garage_Overview_Return);
                    break;

                case "Back":
                case "Career":
                    manager.OnButtonClick("Career");
                    break;

                case "Trophy":
                    manager.OnButtonClick("Trophy");
                    break;

                case "Shop":
                    overview.OnButtonClicked("Pushback");
                    break;
            }
        }
    }
}
