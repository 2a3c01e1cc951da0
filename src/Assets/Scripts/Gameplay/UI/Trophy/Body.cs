/*
 * Builds and runs a scrollable achievement screen drawn with Unity's immediate-mode GUI. Init
 * computes unscaled layout rectangles from width and height, creates one TrophyBox child per
 * achievement in a two-column grid, and adds three navigation buttons. OnDraw rescales each
 * rectangle through MultipleScreens.Rescale and draws labels, boxes, scroll bar and buttons,
 * greying them while a popup is open. OnUpdate runs an Up/Down/Drag input state machine and feeds
 * the mouse wheel into scrollVelocityY. OnFixedUpdate turns that velocity into scrollBegin, from
 * which every box position is recomputed, and button clicks return through OnButtonClick to the UI
 * manager.
 */
using Airport2015.Data;
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Data.XML;

namespace Airport2015.Gameplay.UI.Trophy
{
  public class Body : B2Base2D
  {
    /// <summary>
    /// Keyed by button label, which is also the value handed back to OnButtonClick; labels must be
    /// unique because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public Dictionary<string, Button> buttons;
    
    /// <summary>
    /// Kept in creation order; each box's index equals the list count at the moment it was added,
    /// and the grid layout is derived from that index.
    /// </summary>
    public List<TrophyBox> trophyBoxes;
    
    // Layout Related
    public Rect bgRect;
    /// <summary>
    /// Layout rectangles are in unscaled units relative to the panel and are rescaled only at draw
    /// time; each Draw method skips its element when width times height is zero, so a rectangle
    /// never set by its Add method stays hidden.
    /// </summary>
    public Rect statusRect;
    public Rect captionRect;
    public Rect achievementCountRect;
    public Rect trophyBoardRect;
    public Rect trophyBoxRect;
    public Rect scrollBarRect;
    
    Rect iconFeatureRect;

    public Texture2D black;
    public Texture2D red;
    public Texture2D grey;
    public Texture2D background;
    
    Texture2D googlePlusIcon;
    Texture2D gamecenterIcon;
    
    public GUIStyle bgStyle;
    public GUIStyle labelStyle;
    public GUIStyle sliderStyle;
    public GUIStyle thumbStyle;
    GUIStyle featureStyle;
    
    /// <summary>
    /// Grid spacing: a row holds indices 2r and 2r+1 and sits 2r*boxInterval down, so rows are two
    /// intervals apart.
    /// </summary>
    public float dragDistance = 5.0f;
    
    public float boxInterval;
    /// <summary>
    /// Scroll offset added to every box position; y starts at 10 and becomes more negative as the
    /// list moves up.
    /// </summary>
    public Vector2 scrollBegin;
    /// <summary>
    /// Resting range for scrollBegin.y; yMax is fixed at 10 and yMin is recomputed after each box
    /// is added.
    /// </summary>
    public float yMin;
    public float yMax;
    /// <summary>
    /// Upper limit on how far a drag may pull the list past yMin or yMax.
    /// </summary>
    public float maxOverBound;
    /// <summary>
    /// Current allowed overshoot: grows with drag distance in Scroll and decays in ScrollMovement,
    /// so the list settles back inside the resting range.
    /// </summary>
    public float overbound;
    /// <summary>
    /// Scroll bar opacity: 0.5 while idle and 1 while a touch or drag is in progress.
    /// </summary>
    public float scrollAlpha;
    /// <summary>
    /// Scroll momentum, fed by the wheel and by the release of a drag, integrated and damped in
    /// ScrollMovement.
    /// </summary>
    public float scrollVelocityY;
    
    public TrophyBox Find(int _id)
    {
      // List.Find returns null when no box carries an achievement with this id.
      return trophyBoxes.Find((trophyBox) => { return trophyBox.achievement.id == _id; });
    }
    
    public Manager manager
    {
      get
      {
        return world.uiManager;
      }
    }
    
    public override void Awake()
    {
      // Input stays off until Init switches the phase to Up, so OnUpdate ignores input before the
      // layout exists.
      inputPhase = InputPhase.None;
      
      buttons = new Dictionary<string, Button>();
      
      trophyBoxes = new List<TrophyBox>();
    }
    
    public override void Init()
    {
      // Order matters below: AddGUIStyles creates the black texture that AddButtons uses;
      // AddAchievementCount and AddAPI sit under statusRect; AddTrophyArea sets trophyBoxRect,
      // boxInterval and scrollBegin, all of which AddTrophyBoxes reads.
      inputPhase = InputPhase.Up;
      
      alpha = 1.0f;
      scrollAlpha = 0.5f;
      
      AddGUIStyles();
      
      AddBg();
      AddCaption();
      AddStatus();
      AddAchievementCount();
      AddTrophyArea();
      AddTrophyBoxes();
      if(world.platform == Platform.PC)
      {
        AddScrollBar();
      }
      AddButtons();
      AddAPI();
      
      visible = true;
    }
    
    public override void OnDraw()
    {
      if (!isVisible)
      {
        return;
      }
      
      // Every Draw method below works in coordinates relative to this group's origin, after the
      // panel's position and offset have been rescaled.
      Rect rect = new Rect(this.x + offset.x, this.y + offset.y, this.width, this.height);
      rect = MultipleScreens.Rescale(rect);
      GUI.BeginGroup(rect);
      {
        // While a popup is open, all controls in the panel are disabled and the panel is marked
        // inactive.
        GUI.enabled = !world.uiManager.hasPopup;
        active = GUI.enabled;
      
        GUI.color = GUI.enabled ? new Color(1.0f, 1.0f, 1.0f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);
      
        DrawBg();
        DrawCaption();
        DrawStatus();
        
        DrawVehicleRelated();
        DrawAchievementCount();
        
        DrawTrophyArea();
        
        DrawScrollBar();
        
        DrawButtons();
        
        DrawAPI();
      }
      GUI.EndGroup();
    }
    
    public override void OnUpdate()
    {
      if(!visible)
      {
        return;
      }
      
      // Up waits for a press, Down waits to see whether the press moves far enough to become a
      // drag, and Drag scrolls the list directly.
      switch(inputPhase)
      {
      case InputPhase.Up:
        OnUp();
        break;
      case InputPhase.Down:
        OnDown();
        break;
      case InputPhase.Drag:
        OnDrag();
        break;
      }
      
      foreach (TrophyBox trophyBox in trophyBoxes)
      {
        trophyBox.OnUpdate();
      }
      
      foreach (Button button in buttons.Values)
      {
        button.OnUpdate();
      }
      
      // Wheel input only adds momentum; for example a wheel value of 0.1 adds 10 to the velocity.
      scrollVelocityY += Input.GetAxis("Mouse ScrollWheel") * 100.0f;
    }
    
    public override void OnFixedUpdate()
    {
      if(!visible)
      {
        return;
      }
      
      // Runs before the boxes' own fixed update so they see this step's positions.
      ScrollMovement();
      
      foreach (TrophyBox trophyBox in trophyBoxes)
      {
        trophyBox.OnFixedUpdate();
      }
      
      foreach (Button button in buttons.Values)
      {
        button.OnFixedUpdate();
      }
    }
    
    public void AddGUIStyles()
    {
      // One-pixel textures serve as solid fills for styles; Apply uploads the pixel, and without
      // it the SetPixel change would not show.
      black = new Texture2D(1, 1);
      black.SetPixel(0, 0, Color.black);
      black.Apply();
      
      red = new Texture2D(1, 1);
      red.SetPixel(0, 0, new Color32(128, 23, 56, 255));
      red.Apply();
      
      grey = new Texture2D(1, 1);
      grey.SetPixel(0, 0, Color.grey);
      grey.Apply();
      
      bgStyle = new GUIStyle();
      
      labelStyle = new GUIStyle();
      
      labelStyle.alignment = TextAnchor.MiddleCenter;
      labelStyle.normal.textColor = Color.white;
      // Resources.Load with "as Font" yields null rather than throwing if the asset is missing or
      // of another type.
      labelStyle.font = Resources.Load("Font/impact") as Font;
      labelStyle.fontSize = 24;
      
      sliderStyle = new GUIStyle();
      
      sliderStyle.normal.background = red;
      
      thumbStyle = new GUIStyle();
      
      thumbStyle.normal.background = grey;
      
      googlePlusIcon = (Texture2D)Resources.Load("UI/API/icon_googleplus");
      gamecenterIcon = (Texture2D)Resources.Load("UI/API/icon_gamecenter");
      
      featureStyle = new GUIStyle();
      
      // Border sets the nine-slice margins of the background image; vertical padding is rescaled
      // and rounded up so it never truncates to zero.
      featureStyle.border = new RectOffset(15, 15, 10, 10);
      featureStyle.padding = new RectOffset(0, 0, Mathf.CeilToInt(MultipleScreens.Rescale(10.0f)), Mathf.CeilToInt(MultipleScreens.Rescale(10.0f)));
      featureStyle.normal.textColor = Color.white;
      featureStyle.alignment = TextAnchor.MiddleCenter;
      featureStyle.normal.background = (Texture2D)Resources.Load("UI/API/btn_white_n");
    }
    
    // Bg
    public void AddBg()
    {
      background = Resources.Load("UI/Garage/overview_bg") as Texture2D;
      
      bgRect = new Rect(0, 0, width, height);
    }
    
    public void AddCaption()
    {
      // Caption fills the left fifth of the top band, starting 20 units down.
      captionRect = new Rect(width * 0.05f, 20, width * 0.2f, 30*5);
    }
    
    public void AddStatus()
    {
      // Status block is centred at 30% of the width, with 30 extra units of height on mobile.
      statusRect = new Rect(width * 0.3f, 20, width * 0.45f, 30*5);
      if(world.platform == Platform.Mobile)
      {
        statusRect.height += 30;
      }
    }
    
    public void AddAchievementCount()
    {
      // Placed 50 units below the status block, so it moves down with the mobile height increase.
      achievementCountRect = new Rect(width * 0.6f, statusRect.y + statusRect.height + 50, width * 0.2f, 50);
    }
    
    public void AddTrophyArea()
    {
      // Board starts 5 units under the achievement count and spans 80% of the width plus 20.
      trophyBoardRect = new Rect(width * 0.1f, achievementCountRect.y + achievementCountRect.height + 5, width * 0.8f + 20, height * 0.6f);

      scrollBegin = new Vector2(0, 10);
      
      // Each box is 48% of the board width, so two fit per row, the second column starting at 50%.
      trophyBoxRect = new Rect(0, 0,
                               trophyBoardRect.width * 0.48f, 200);
      // With a box height of 200, the interval is 110 and rows are 220 apart, leaving a 20-unit
      // gap.
      boxInterval = trophyBoxRect.height * 0.55f;
      
      maxOverBound = 150;
    }
    
    public void AddTrophyBoxes()
    {
      // The order of the global achievement list decides each box's index and hence its grid cell.
      for (int i = 0; i < Preferences.Global.achievements.Count; i++)
      {
        AddTrophyBox(Preferences.Global.achievements[i]);
      }
      
    }
    
    public void AddTrophyBox(Achievement _achievement)
    {
      // Read before the box is added, so the first box gets index 0.
      int index = trophyBoxes.Count;
      
      GameObject gameObject = new GameObject();
      gameObject.name = "TrophyBox_" + index;
      gameObject.transform.parent = this.transform;
      
      TrophyBox trophyBox = gameObject.AddComponent<TrophyBox>();
      
      trophyBox.world = world;
      trophyBox.body = this;
      
      trophyBox.size = new Vector2(trophyBoxRect.width, trophyBoxRect.height);

      trophyBox.position = new Vector2(trophyBoxRect.x, trophyBoxRect.y) + scrollBegin;
      // Odd indices go to the right column; for example index 5 is shifted by half the board width
      // and moved down (5-1)*110 = 440, beside index 4.
      trophyBox.position.x += (index % 2 == 0) ? 0 : trophyBoardRect.width * 0.5f;
      trophyBox.position.y += (index % 2 == 0) ? (index + 0) * boxInterval : (index - 1) * boxInterval;

      trophyBox.pivot = SpriteAlignment.Center;
      trophyBox.index = index;
      trophyBox.achievement = _achievement;
      trophyBox.Init();
      
      trophyBoxes.Add(trophyBox);

      // Treats count*boxInterval as content height; for example 10 boxes give 1100, and with a
      // 648-unit board yMin becomes -1100+648-400 = -852; if the content fits, yMin is 10 and the
      // list cannot scroll.
      yMin = (trophyBoxes.Count * boxInterval > trophyBoardRect.height) ? -(trophyBoxes.Count * boxInterval) + trophyBoardRect.height - (trophyBoxRect.height * 2) : 10.0f;
      yMax = 10.0f;
    }
    
    public void RemoveTrophyBoxes()
    {
      // Walks backwards because RemoveTrophyBox removes the entry from the same list.
      for (int i = trophyBoxes.Count - 1; i >= 0; i--)
      {
        RemoveTrophyBox(trophyBoxes[i]);
      }
    }
    
    public void RemoveTrophyBox(TrophyBox trophyBox)
    {
      GameObject gameObject = trophyBox.gameObject;
      
      // Removed from the list first so the box is no longer updated or drawn, because Unity delays
      // Destroy until the end of the frame.
      trophyBoxes.Remove(trophyBox);
      
      Destroy(trophyBox);
      Destroy(gameObject);
    }
    
    // AddScrollBar()
    public void AddScrollBar()
    {
      // A 16-unit strip directly to the right of the board, at the same height; only added on PC.
      scrollBarRect = new Rect(trophyBoardRect.x + trophyBoardRect.width, trophyBoardRect.y, 16, trophyBoardRect.height);
    }
    
    // AddButtons()
    public void AddButtons()
    {
      Rect rect;
      
      GUIStyle style = new GUIStyle();
      style.normal.background = black;
      style.normal.textColor = Color.white;
      style.font = Resources.Load("Font/impact") as Font;
      style.fontSize = 32;
      // Padding is rescaled and floored so it matches the screen scaling.
      int padding = Mathf.FloorToInt(MultipleScreens.Rescale(3));
      style.padding = new RectOffset(padding, padding, padding, padding);
      style.alignment = TextAnchor.MiddleCenter;
      
      // Three 200-wide buttons are centred at one, two and three quarters of the width, 100 units
      // above the bottom; with a width of 1920 the first starts at 480-100 = 380.
      rect = new Rect((width / 4) * 1 - 100, height - 100, 200, 50);
      AddButton("Career", rect, 0, new GUIContent(Data.XML.Manager.Global.localization["Hangar_GoToHangar"]), style, SpriteAlignment.Center);
            
      rect = new Rect((width / 4) * 2 - 100, height - 100, 200, 50);
      AddButton("Back", rect, 0, new GUIContent(Data.XML.Manager.Global.localization["Hangar_Back"]), style, SpriteAlignment.Center);
            
      rect = new Rect((width / 4) * 3 - 100, height - 100, 200, 50);
      AddButton("Shop", rect, 0, new GUIContent(Data.XML.Manager.Global.localization["Hangar_GoToShop"]), style, SpriteAlignment.Center);
    }
    
    public void AddButton(string label, Rect rect, float rotation, GUIContent content,
                          GUIStyle style = null,
                          SpriteAlignment pivot = SpriteAlignment.Center, bool dropShadow = false)
    {
      GameObject gameObject = new GameObject();
      gameObject.name = "Button[" + label + "]";
      gameObject.transform.parent = this.transform;
      
      Button button = gameObject.AddComponent<Button>();
      
      button.world = world;
      button.parent = this;
      
      button.label = label;
      
      button.position = new Vector2(rect.x, rect.y);
      button.size = new Vector2(rect.width, rect.height);
      
      button.rotation = rotation;

      button.content = content;
      // A null style is replaced with an empty style so the button always has one to draw with.
      button.style = (style == null) ? new GUIStyle() : style;
      
      button.pivot = pivot;
      button.dropShadow = dropShadow;
      
      // Names OnButtonClick on this panel's GameObject as the click target; the label passed back
      // is the dictionary key.
      button.callback = "OnButtonClick";
      button.callbackObj = this.gameObject;
      
      button.Init();
      
      buttons.Add(label, button);
    }
    
    public void AddAPI()
    {
      // Placed 30 units below the status block, on the left side.
      iconFeatureRect = new Rect(width * 0.2f, statusRect.y + statusRect.height + 30, width * 0.2f, 80);
    }
    
    // DrawBg()
    public void DrawBg()
    {
      if(bgRect.width * bgRect.height == 0) return;

      Rect rect = MultipleScreens.Rescale(bgRect);
      
      GUI.DrawTexture(rect, background, ScaleMode.StretchToFill);

    }
    
    // DrawCaption()
    public void DrawCaption()
    {
      if (captionRect.width * captionRect.height == 0)
      {
        return;
      }
      
      Rect rect = new Rect(captionRect.x, captionRect.y,
                           captionRect.width, captionRect.height);
      rect = MultipleScreens.Rescale(rect);
      
      string message = Data.XML.Manager.Global.localization["Trophy_Title"];
      
      // labelStyle is shared and mutated by every label draw; because the caption is drawn first
      // and nothing resets the alignment, all later labels also use UpperLeft.
      labelStyle.alignment = TextAnchor.UpperLeft;
      labelStyle.normal.textColor = Color.white;
      // Font size is recomputed each draw so the text fits the rescaled rectangle.
      labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(message), labelStyle);

      GUI.Label(rect, message, labelStyle);
    }
    
    // DrawStatus()
    protected void DrawStatus()
    {
      if (statusRect.width * statusRect.height == 0)
      {
        return;
      }

      Rect rect;
      string message;
      
      // The left 45% of the status block is stacked in slices of 40%, 20%, 20% and 20% of its
      // height.
      rect = new Rect(statusRect.x, statusRect.y,
                      statusRect.width * 0.45f, statusRect.height * 0.4f);
      rect = MultipleScreens.Rescale(rect);
      
      message = Data.XML.Manager.Global.localization["HangarOverview_CurrentTitle"] + Preferences.Global.GetCareerLevelName(Preferences.Global.careerLevel);
      
      labelStyle.normal.textColor = Color.white;
      labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(message), labelStyle);

      GUI.Label(rect, message, labelStyle);
      
      rect = new Rect(statusRect.x, statusRect.y + (statusRect.height * 0.4f),
                      statusRect.width * 0.45f, statusRect.height * 0.2f);
      rect = MultipleScreens.Rescale(rect);
      
      message = Data.XML.Manager.Global.localization["HangarOverview_NextLevelExp"];
      // Shows the experience still needed, for example nextLevelExp 500 at the current level minus
      // exp 320 gives 180, or the max-level text instead of a number.
      message += (Preferences.Global.isLevelMax) ? Data.XML.Manager.Global.localization["Result_LevelMax"] : ((Preferences.Global.nextLevelExp[Preferences.Global.careerLevel] - Preferences.Global.exp)).ToString();
      
      labelStyle.normal.textColor = Color.white;
      labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(message), labelStyle);

      GUI.Label(rect, message, labelStyle);

      rect = new Rect(statusRect.x, statusRect.y + (statusRect.height * 0.6f),
                      statusRect.width * 0.45f, statusRect.height * 0.2f);
      rect = MultipleScreens.Rescale(rect);
      
      message = Data.XML.Manager.Global.localization["HangarOverview_CompletedMission"] + Preferences.Global.requiredCompletedCareerMission.ToString();
      
      labelStyle.normal.textColor = Color.white;
      labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(message), labelStyle);

      GUI.Label(rect, message, labelStyle);
      
      rect = new Rect(statusRect.x, statusRect.y + (statusRect.height * 0.8f),
                      statusRect.width * 0.45f, statusRect.height * 0.2f);
      rect = MultipleScreens.Rescale(rect);
      
      message = Data.XML.Manager.Global.localization["HangarOverview_Cash"] + Preferences.Global.coin;
      
      labelStyle.normal.textColor = Color.white;
      labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(message), labelStyle);

      GUI.Label(rect, message, labelStyle);
    }
    
    public void DrawVehicleRelated()
    {
      if (statusRect.width * statusRect.height == 0)
      {
        return;
      }

      Rect rect;
      string message;
      
      // Same slicing as DrawStatus, but in the right half of the status block starting at 50%.
      rect = new Rect(statusRect.x + statusRect.width * 0.5f, statusRect.y,
                      statusRect.width * 0.45f, statusRect.height * 0.4f);
      rect = MultipleScreens.Rescale(rect);
      
      message = Data.XML.Manager.Global.localization["HangarOverview_VehicleCount"] + Preferences.Global.GetVehicleCount() + "/14";
      
      labelStyle.normal.textColor = Color.white;
      labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(message), labelStyle);

      GUI.Label(rect, message, labelStyle);
      
      rect = new Rect(statusRect.x + statusRect.width * 0.5f, statusRect.y + (statusRect.height * 0.4f),
                      statusRect.width * 0.45f, statusRect.height * 0.2f);
      rect = MultipleScreens.Rescale(rect);
      
      message = Data.XML.Manager.Global.localization["HangarOverview_UpgradedLevel"] + Preferences.Global.GetVehicleTotalLevel() + "/70";
      
      labelStyle.normal.textColor = Color.white;
      labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(message), labelStyle);

      GUI.Label(rect, message, labelStyle);
    }
    
    // DrawAchievementCount()
    public void DrawAchievementCount()
    {
      if (achievementCountRect.width * achievementCountRect.height == 0)
      {
        return;
      }

      Rect rect = new Rect(achievementCountRect);
      rect = MultipleScreens.Rescale(rect);
      
      // Shows unlocked achievements over the total number of achievements in the global list.
      string message = Data.XML.Manager.Global.localization["Trophy_TrophyCount"] + Preferences.Global.GetAchievementCount().ToString() + "/" + Preferences.Global.achievements.Count.ToString();
      
      labelStyle.normal.textColor = Color.white;
      labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(message), labelStyle);

      GUI.Label(rect, message, labelStyle);
    }
    
    // DrawTrophyArea()
    public void DrawTrophyArea()
    {
      if (trophyBoardRect.width * trophyBoardRect.height == 0)
      {
        return;
      }

      Rect rect = new Rect(trophyBoardRect);
      rect = MultipleScreens.Rescale(rect);
      // Nested group clips the boxes to the board, and box positions are relative to the board's
      // corner.
      GUI.BeginGroup(rect);
      {
        GUI.enabled = !world.uiManager.hasPopup;
      
        GUI.color = GUI.enabled ? new Color(1.0f, 1.0f, 1.0f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);

      
        DrawTrophyBoxes();
      }
      GUI.EndGroup();
    }
    
    public void DrawTrophyBoxes()
    {
      foreach (TrophyBox trophyBox in trophyBoxes)
      {
        trophyBox.OnDraw();
      }
    }
    
    
    public void DrawScrollBar()
    {
      if (scrollBarRect.width * scrollBarRect.height == 0)
      {
        return;
      }
      
      // Color is saved so the scroll bar's own opacity does not leak into the buttons drawn after
      // it.
      Color cachedColor = GUI.color;
      GUI.color = (GUI.enabled) ? new Color(1.0f, 1.0f, 1.0f, scrollAlpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);

      Rect rect = new Rect(scrollBarRect);
      rect = MultipleScreens.Rescale(rect);
      
      sliderStyle.fixedHeight = rect.height;
      
      float viewHeigh = trophyBoxes.Count * boxInterval;
      // Thumb height is board height over content height times bar height; for example 648/1100 of
      // the bar for 10 boxes.
      thumbStyle.fixedHeight = (trophyBoardRect.height / viewHeigh) * rect.height;
      
      // yMax is the top value and yMin the bottom, so the thumb shows where scrollBegin.y lies
      // between them.
      GUI.VerticalSlider(rect, scrollBegin.y, yMax, yMin, sliderStyle, thumbStyle);
      
      GUI.color = cachedColor;
    }

    // DrawButtons()
    public void DrawButtons()
    {
      // Saved and restored because each button sets GUI.enabled for itself.
      bool cachedEnabled = GUI.enabled;
      
      bool visible;
      bool enabled;
      
      foreach (string label in buttons.Keys)
      {
        Button button = buttons[label];
        
        visible = true;
        enabled = true;
        
        if (world.uiManager.hasPopup)
        {
          enabled = false;
        }
        
        List<string> hangarTutorialStepIds = new List<string>(new string[] { "H1", "H2", "H3", "H4" });

        switch(button.label)
        {
        case "Shop":
          // Shop is disabled while the current vehicle is in the Stabilized status.
          if(world.vehicle != null && world.vehicle.status == Vehicle.Status.Stabilized)
          {
            enabled = false;
          }
          break;
        }
        
        // Every button is disabled during tutorial steps H1 to H4.
        if ((world.tutorialManager.step != null) && (hangarTutorialStepIds.Contains(world.tutorialManager.step.id)))
        {
          enabled = false;
        }
        
        GUI.enabled = enabled;
        
        button.visible = visible;
        button.OnDraw();
      }
      
      GUI.enabled = cachedEnabled;
    }
    
    // DrawAPI()
    public void DrawAPI()
    {
      if(world.platform == Platform.PC)
      {
        return;
      }
      
      if(iconFeatureRect.width * iconFeatureRect.height != 0)
      {
        string facebookFeature = string.Empty;
      }
    }
    
    // Input...
    
    // "OnUp", "Up" the 1st touch after the last touch end.
    public void OnUp()
    {
      Scroll(0.0f, false);
      
      // A press stops any momentum, sets a baseline for movement deltas and brightens the scroll
      // bar.
      if (IsInputOnDown(0))
      {
        Debug.Log("OnDown");
        
        inputPhase = InputPhase.Down;
        
        lastInputPosition = GetInputPosition(true);
        
        scrollVelocityY = 0.0f;
        scrollAlpha = 1.0f;
      }
    }
    
    public void OnDown()
    {
      // The delta is rescaled into layout units so the 5-unit drag threshold does not depend on
      // screen resolution.
      Vector3 diff= GetInputPosition(true) - lastInputPosition;
      lastInputPosition = GetInputPosition(true);
      diff = MultipleScreens.Rescale(diff, true);
      
      // Small jitter under 5 units keeps the phase at Down, so a tap does not scroll.
      if (Mathf.Abs(diff.y) >= 5.0f)
      {
        Debug.Log("OnDrag");
        
        inputPhase = InputPhase.Drag;
        
        scrollAlpha = 1.0f;
      }
      
      // Releasing before a drag starts returns to Up without adding momentum.
      if (IsInputOnUp(0))
      {
        Debug.Log("OnUp");
        
        inputPhase = InputPhase.Up;
        
        // NaN clears the baseline until the next press sets a new one.
        lastInputPosition = new Vector3(float.NaN, float.NaN, float.NaN);

        scrollAlpha = 0.5f;
      }
    }
    
    public void OnDrag()
    {
      Vector3 diff= GetInputPosition(true) - lastInputPosition;
      lastInputPosition = GetInputPosition(true);
      diff = MultipleScreens.Rescale(diff, true);
      
      // While dragging, the list follows the finger directly and may pass the bounds.
      Scroll(diff.y);
      
      if (IsInputOnUp(0))
      {
        Debug.Log("OnUp");
        
        inputPhase = InputPhase.Up;
        
        lastInputPosition = new Vector3(float.NaN, float.NaN, float.NaN);
        
        // The last frame's delta is added as velocity so the list keeps gliding after release.
        Scroll(diff.y, false);

        scrollAlpha = 0.5f;
      }
    }
    
    /// <summary>
    /// With _canOverBounds the list moves by twice y and the overshoot grows by twice its size,
    /// capped at maxOverBound; for example y = 3 moves 6 units. Without it, y is only added to the
    /// velocity.
    /// </summary>
    public void Scroll(float y, bool _canOverBounds = true)
    {
      if(_canOverBounds)
      {
        scrollBegin.y += y * 2;
        
        overbound += Mathf.Abs(y) * 2;
        overbound = Mathf.Clamp(overbound, 0, maxOverBound);
      }
      else
      {
        scrollVelocityY += y;
        return;
      }
      
      // Allows up to maxOverBound of overshoot past either bound while dragging.
      scrollBegin.y = Mathf.Clamp(scrollBegin.y, yMin - maxOverBound, yMax + maxOverBound);
      
      foreach (TrophyBox trophyBox in trophyBoxes)
      {
        trophyBox.position = new Vector2(trophyBoxRect.x, trophyBoxRect.y) + scrollBegin;
        trophyBox.position.x += (trophyBox.index % 2 == 0) ? 0 : trophyBoardRect.width * 0.5f;
        trophyBox.position.y += (trophyBox.index % 2 == 0) ? trophyBox.index * boxInterval : (trophyBox.index - 1) * boxInterval;
      }
    }
    
    public void GoTo(int _index)
    {  
      // Places box _index at the top; box 4 in row 2 sits 4*110 = 440 down, so scrollBegin.y
      // becomes 10-440 = -430, then it is clamped to the resting range with no overshoot.
      scrollBegin.y = 10 - _index * boxInterval;
      scrollBegin.y = Mathf.Clamp(scrollBegin.y, yMin, yMax);
      
      foreach (TrophyBox trophyBox in trophyBoxes)
      {
        trophyBox.position = new Vector2(trophyBoxRect.x, trophyBoxRect.y) + scrollBegin;
        trophyBox.position.x += (trophyBox.index % 2 == 0) ? 0 : trophyBoardRect.width * 0.5f;
        trophyBox.position.y += (trophyBox.index % 2 == 0) ? trophyBox.index * boxInterval : (trophyBox.index - 1) * boxInterval;
      }
    }
    
    public void ScrollMovement()
    {
      // With a 0.02-second fixed step, a velocity of 10 moves the list 10*0.02*5 = 1 unit per
      // step.
      scrollBegin.y += scrollVelocityY * Time.fixedDeltaTime * 5;
      // The clamp uses the decaying overbound, so an overshoot left by a drag is pulled back as
      // overbound shrinks.
      scrollBegin.y = Mathf.Clamp(scrollBegin.y, yMin - overbound, yMax + overbound);
      
      foreach (TrophyBox trophyBox in trophyBoxes)
      {
        trophyBox.position = new Vector2(trophyBoxRect.x, trophyBoxRect.y) + scrollBegin;
        trophyBox.position.x += (trophyBox.index % 2 == 0) ? 0 : trophyBoardRect.width * 0.5f;
        trophyBox.position.y += (trophyBox.index % 2 == 0) ? trophyBox.index * boxInterval : (trophyBox.index - 1) * boxInterval;
      }
      
      // Momentum and allowed overshoot decay by a fixed factor each fixed step, so scrolling
      // always comes to rest.
      scrollVelocityY *= 0.98f;
      overbound *= 0.97f;
    }
    
    public void Refresh()
    {
      Debug.Log("TangoSDK.FriendList Refresh");
      
      // Rebuilds every box from the current global achievement list, which also recomputes yMin.
      RemoveTrophyBoxes();
      AddTrophyBoxes();
    }
    
    // Callbacks...
    
    public virtual void OnButtonClick(string label)
    {
      Debug.Log(label);
      
      // Labels are translated for the UI manager, with Shop forwarded as Garage; any other label
      // is ignored.
      switch(label)
      {
      case "Career":
        manager.OnButtonClick("Career");
        break;
      case "Back":
        manager.OnButtonClick("Back");
        break;
      case "Shop":
        manager.OnButtonClick("Garage");
        break;
      }
    }
  }
}
