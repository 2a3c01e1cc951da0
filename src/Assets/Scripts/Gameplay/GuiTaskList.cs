/*
 * Builds and draws an immediate-mode GUI panel that lists an operation's tasks under a clickable
 * header bar, which slides the list open or closed. Init reads textures, styles and tasks from
 * fixedGUI and operation, so both must be set first. InitTasks runs before AddTopBar because the
 * list height is taken from the row count. Each update eases the list's vertical offset toward its
 * open or closed position and stretches the outer background to fit. OnDraw draws the list before
 * the header, so the header covers rows as they slide beneath it.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay {
  public class GuiTaskList {
    /// <summary>
    /// Display titles, parallel to m_TaskTypes with one entry per task; m_TaskBgTrms holds one
    /// extra trailing row.
    /// </summary>
    private List<string> m_TaskTitles;
    private List<Task.Type> m_TaskTypes;
    /// <summary>
    /// True while the list is open or opening; clicking the header toggles it.
    /// </summary>
    private bool m_ListExpand;
    /// <summary>
    /// Target list offsets in the background's local space: open sits just under the header, and
    /// closed sits one list-height higher, behind the header.
    /// </summary>
    private float m_ListExpandY;
    private float m_ListUnexpandY;
    /// <summary>
    /// Height of each row; rows are stacked at multiples of it.
    /// </summary>
    private float m_TaskBgHeight = 35.0f;
    /// <summary>
    /// Easing factor: each update covers this times deltaTime of the remaining distance.
    /// </summary>
    private float m_ListExpandSpeed = 5.0f;

    private Texture2D m_TopIcon;
    private Texture2D m_TopArrow;
    private Texture2D m_OddBg;
    private Texture2D m_EvenBg;
    private Texture2D m_InProgressBg;
    private Texture2D m_TaskOff;
    private Texture2D m_TaskOn;

    private string m_TopLabel;

    private MTGuiTransform m_BgTrm;
    private MTGuiTransform m_TopBgTrm;
    private MTGuiTransform m_TopIconTrm;
    private MTGuiTransform m_TopLabelTrm;
    private MTGuiTransform m_TopArrowTrm;

    private List<MTGuiTransform> m_TaskBgTrms;
    private MTGuiTransform m_TaskIconTrm;
    private MTGuiTransform m_TaskLabelTrm;

    private MTGuiTransform m_TaskListTrm;

    private Font m_Font;
    private GUIStyle m_TopBgStyle;
    private GUIStyle m_TopLabelStyle;
    private GUIStyle m_TaskLabelStyle;

    #region PROPERTIES
    /// <summary>
    /// position and alignment forward to the outer background transform, so they need Init to have
    /// run.
    /// </summary>
    public Vector2 position {
      get {
        return m_BgTrm.GetOffset ();
      }

      set {
        m_BgTrm.SetOffset (value);
      }
    }

    public MTGuiAlignment alignment {
      get {
        return m_BgTrm.GetAlignment ();
      }

      set {
        m_BgTrm.SetAlignment (value);
      }
    }

    public Vector2 originalSize {
      get {
        return new Vector2 (m_BgTrm.m_OriginWidth, m_BgTrm.m_OriginHeight);
      }
    }
    #endregion

    public UI.Manager fixedGUI { get; set; }
    public Operation operation { get; set; }

    /// <summary>
    /// Needs Init first, since Shift reads the list transform.
    /// </summary>
    public void OnUpdate () {
      Shift ();
    }

    public void OnDraw () {
      // Skips drawing until Init has created the background.
      if (m_BgTrm == null) {
        return;
      }
      // Everything drawn inside is positioned relative to the background rect.
      GUI.BeginGroup (m_BgTrm.CurrRect, string.Empty);

      DrawTaskList ();
      DrawTopBar ();

      GUI.EndGroup ();
    }

    public void Init () {
      m_ListExpand = false;
      m_TaskTitles = new List<string> ();
      m_TaskTypes = new List<Task.Type> ();
      m_TaskBgTrms = new List<MTGuiTransform> ();

      InitTextures ();
      InitGUIStyles ();
      InitTasks ();

      AddBg ();
      AddTopBar ();
    }

    /// <summary>
    /// Eases toward the target offset and snaps to it when the next step would pass the target or
    /// is under 0.1.
    /// </summary>
    private void Shift () {
      bool sign = true;
      Vector2 currPosition = m_TaskListTrm.GetOffset ();
      Vector2 shiftPosition = Vector2.zero;

      if (!m_ListExpand) {
        shiftPosition.y = (m_ListUnexpandY - currPosition.y) * Time.deltaTime * m_ListExpandSpeed;
        if ((currPosition.y + shiftPosition.y) < m_ListUnexpandY || Mathf.Abs (shiftPosition.y) < (float)0.1) {
          currPosition.y = m_ListUnexpandY;
        } else {
          currPosition.y += shiftPosition.y;
        }
      } else if (m_ListExpand == sign) {
        // Example: moving from -80 toward 60 with deltaTime 0.02, the step is 140 × 0.02 × 5 = 14,
        // giving -66.
        shiftPosition.y = (m_ListExpandY - currPosition.y) * Time.deltaTime * m_ListExpandSpeed;
        if ((currPosition.y + shiftPosition.y) > m_ListExpandY || Mathf.Abs (shiftPosition.y) < (float)0.1) {
          currPosition.y = m_ListExpandY;
        } else {
          currPosition.y += shiftPosition.y;
        }
      }
      m_TaskListTrm.SetOffset (currPosition);

      // Background height follows the list's bottom edge: with a 140-high list, the closed offset
      // -80 gives 60 (header only) and the open offset 60 gives 200.
      float currHeight = currPosition.y + m_TaskListTrm.m_OriginHeight;
      m_BgTrm.SetHeight (currHeight);
    }

    private void DrawTopBar () {
      if (m_TopBgTrm != null) {
        // An empty-text button spanning the header acts as the toggle.
        if (GUI.Button (m_TopBgTrm.CurrRect, string.Empty, m_TopBgStyle)) {
          m_ListExpand = !m_ListExpand;
        }
      }

      if (m_TopIconTrm != null) {
        // The icon is chosen on every draw from the operation's location and direction.
        if (operation.location == Operation.Location.Airport) {
          m_TopIcon = fixedGUI.airport;
        } else {
          m_TopIcon = operation.IsDeparture ? fixedGUI.departure : fixedGUI.arrival;
        }
        GUI.DrawTexture (m_TopIconTrm.CurrRect, m_TopIcon);
      }

      if (m_TopLabelTrm != null) {
        // The font scales with the label rect at 80% of its height, floored, so a 35-high label
        // gets size 28.
        m_TopLabelStyle.fontSize = Mathf.FloorToInt (m_TopLabelTrm.Height * 0.8f);
        GUI.Label (m_TopLabelTrm.CurrRect, m_TopLabel, m_TopLabelStyle);
      }

      if (m_TopArrowTrm != null) {
        GUI.DrawTexture (m_TopArrowTrm.CurrRect, m_TopArrow);
      }
    }

    private void DrawTaskList () {
      if (m_TaskBgTrms.Count == 0) {
        return;
      }
      GUI.BeginGroup (m_TaskListTrm.CurrRect, string.Empty);

      // The last row is a background-only spacer with no task behind it, so task info is skipped
      // for it.
      for (int i = 0; i < m_TaskBgTrms.Count; i++) {
        Texture2D texture = GetTaskBg (i);

        GUI.DrawTexture (m_TaskBgTrms [i].CurrRect, texture);
        if (i == m_TaskBgTrms.Count - 1) {
          continue;
        }
        DrawTaskInfo (i, operation.IsTaskCompleted (m_TaskTypes [i]));
      }

      GUI.EndGroup ();
    }

    /// <summary>
    /// Draws a row's icon and title in the row's local space. Completed tasks get the on icon and
    /// green text; the rest get the off icon, with gray text on odd rows and dark text on even
    /// ones.
    /// </summary>
    private void DrawTaskInfo (int index, bool isFinished) {
      GUI.BeginGroup (m_TaskBgTrms [index].CurrRect, string.Empty);

      if (m_TaskIconTrm != null && m_TaskLabelTrm != null) {
        if (isFinished) {
          m_TaskLabelStyle.fontSize = Mathf.FloorToInt (m_TaskLabelTrm.Height * 0.8f);
          m_TaskLabelStyle.normal.textColor = new Color (0, 200.0f / 255.0f, 0);
          GUI.DrawTexture (m_TaskIconTrm.CurrRect, m_TaskOn);
          GUI.Label (m_TaskLabelTrm.CurrRect, m_TaskTitles [index], m_TaskLabelStyle);
        } else {
          m_TaskLabelStyle.fontSize = Mathf.FloorToInt (m_TaskLabelTrm.Height * 0.8f);
          m_TaskLabelStyle.normal.textColor = index % 2 != 0 ? GuiColorStyle.Gray : GuiColorStyle.Dark;
          GUI.DrawTexture (m_TaskIconTrm.CurrRect, m_TaskOff);
          GUI.Label (m_TaskLabelTrm.CurrRect, m_TaskTitles [index], m_TaskLabelStyle);
        }
      }

      GUI.EndGroup ();
    }

    private void InitTextures () {
      m_TopArrow = fixedGUI.topArrow;
      m_OddBg = fixedGUI.oddBg;
      m_EvenBg = fixedGUI.evenBg;
      m_InProgressBg = fixedGUI.inProgressBg;
      m_TaskOff = fixedGUI.taskOff;
      m_TaskOn = fixedGUI.taskOn;
    }

    private void InitGUIStyles () {
      m_TopBgStyle = fixedGUI.topBgStyle;
      m_TopLabelStyle = fixedGUI.topLabelStyle;
      m_TaskLabelStyle = fixedGUI.taskLabelStyle;
    }

    private void InitTasks () {
      // Row i is placed at y = i × 35 within the list, so the third task sits at 70.
      for (int i = 0; i < operation.tasks.Count; i++) {
        Task task = operation.tasks [i];
        // Logs each task type as its row is built.
        Debug.Log (task.type);

        MTGuiTransform bgTrm = new MTGuiTransform ();
        bgTrm.SetOffset (0, m_TaskBgTrms.Count * m_TaskBgHeight);
        bgTrm.SetSize (295.0f, m_TaskBgHeight);
        m_TaskBgTrms.Add (bgTrm);

        m_TaskTitles.Add (task.type.ToString ());
        m_TaskTypes.Add (task.type);
      }

      // Trailing spacer row below all tasks; with no tasks the list still has this one row.
      MTGuiTransform lastBgTrm = new MTGuiTransform ();
      lastBgTrm.SetOffset (0, m_TaskBgTrms.Count * m_TaskBgHeight);
      lastBgTrm.SetSize (295.0f, m_TaskBgHeight);
      m_TaskBgTrms.Add (lastBgTrm);

      // One icon rect and one label rect serve every row and are positioned inside each row's
      // group.
      m_TaskIconTrm = new MTGuiTransform ();
      m_TaskIconTrm.SetOffset (20, 0);
      m_TaskIconTrm.SetSize (m_TaskOn.width, m_TaskOn.height);

      m_TaskLabelTrm = new MTGuiTransform ();
      m_TaskLabelTrm.SetOffset (50, 2);
      m_TaskLabelTrm.SetSize (250, 35);
    }

    private Texture2D GetTaskBg (int index) {
      Texture2D texture;
      // The spacer index is tested first, so m_TaskTypes, which has no entry for it, is never
      // indexed with it. In-progress tasks override the alternating odd/even background.
      if (index != m_TaskBgTrms.Count - 1 && operation.IsTaskInProgress (m_TaskTypes [index])) {
        texture = m_InProgressBg;
      } else {
        texture = (index % 2 != 0 ? m_OddBg : m_EvenBg);
      }
      return texture;
    }

    /// <summary>
    /// Maps task types to display names. Cargo depends on direction and falls to Unknown when the
    /// operation is neither departure nor arrival, as does any unlisted type.
    /// </summary>
    private string GetTaskTitle (Task.Type type) {
      switch (type) {
        case Task.Type.JetBridge:
        case Task.Type.Passenger:
          return "Boarding";
        case Task.Type.Cargo:
          if (operation.IsDeparture) {
            return "Load Cargo";
          } else if (operation.IsArrival) {
            return "Unload Cargo";
          }
          break;
        case Task.Type.Catering:
          return "Catering";
        case Task.Type.Electricity:
          return "Electricity";
        case Task.Type.FollowMe:
          return "Follow me";
        case Task.Type.Pushback:
          return "Pushback";
        case Task.Type.Snow:
          return "Snow Removal";
        case Task.Type.Deice:
          return "De-Ice";
        case Task.Type.Refuel:
          return "Fueling";
      }

      return "Unknown";
    }

    /// <summary>
    /// Outer background rect; its height starts at 61 and Shift overwrites it every update.
    /// </summary>
    private void AddBg () {
      m_BgTrm = new MTGuiTransform ();
      m_BgTrm.SetOffset (1625f, 61f);
      m_BgTrm.SetSize (295f, 0f);
      m_BgTrm.SetHeight (61f);
    }

    private void AddTopBar () {
      if (operation.location == Operation.Location.Airport) {
        m_TopLabel = "Airport";
      } else {
        m_TopLabel = "Gate (" + operation.gate.id + ")";
      }

      // Header parts are laid out relative to the background's top-left.
      m_TopBgTrm = new MTGuiTransform ();
      m_TopBgTrm.SetOffset (0, 0);
      m_TopBgTrm.SetSize (295.0f, 60.0f);

      m_TopIconTrm = new MTGuiTransform ();
      m_TopIconTrm.SetOffset (20, 0);
      m_TopIconTrm.SetSize (44, 61);

      m_TopLabelTrm = new MTGuiTransform ();
      m_TopLabelTrm.SetOffset (65, 15);
      m_TopLabelTrm.SetSize (225 - 40, 35);

      m_TopArrowTrm = new MTGuiTransform ();
      m_TopArrowTrm.SetOffset (250, 0);
      m_TopArrowTrm.SetSize (44, 61);

      // Add task list
      Vector2 listSize = Vector2.zero;
      listSize.x = m_TopBgTrm.m_OriginWidth;
      listSize.y = m_TaskBgTrms.Count * m_TaskBgHeight;

      m_TaskListTrm = new MTGuiTransform ();
      // The list starts at y 0 and takes the header's width; its height covers every row, the
      // spacer included.
      m_TaskListTrm.SetOffset (m_TopBgTrm.m_Offset.x, 0);
      m_TaskListTrm.SetSize (listSize.x, listSize.y);

      // Example: with the header at y 0 and 60 high and three tasks (four rows, 140 high), open is
      // 60 and closed is -80.
      m_ListExpandY = m_TopBgTrm.Position.y + m_TopBgTrm.m_OriginHeight;
      m_ListUnexpandY = m_ListExpandY - m_TaskListTrm.m_OriginHeight;
    }
  }
}
