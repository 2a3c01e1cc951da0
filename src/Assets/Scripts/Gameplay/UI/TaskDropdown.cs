/*
 * Shows the tasks of operationTab's operation as a column of TaskItem rows under the tab, each
 * sliding in from the right in turn. Init opens the list, builds one row per task and starts a
 * staggered coroutine per row. Each fixed step then resizes the panel to the last row's bottom and
 * lets the rows ease toward their targets. Drawing shares one font size across the rows and
 * disables rows whose task the airplane is not ready for. Clicking a row opens the matching
 * category in the machine menu.
 */
namespace Airport2015.Gameplay.UI
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Airport2015.Gameplay.Mission;
    using Airport2015.Data.XML;
    using Task = Airport2015.Gameplay.Mission.Task;

    public class TaskDropdown : B2Base2D
    {
        private Status _status;

        /// <summary>
        /// Row i shows operation.tasks[i], because AddItem binds the task at index taskItems.Count.
        /// </summary>
        public List<TaskItem> taskItems;
        /// <summary>
        /// Keyed by label; Dictionary.Add in AddButton throws if a label is used twice.
        /// </summary>
        public Dictionary<string, Button> buttons;
        public OperationTab operationTab;

        #region Accessors

        public Status status
        {
            get
            {
                return _status;
            }
            // Runs its loop on every write, even when the value is unchanged. Open aims row i at
            // tab height + row height * i; Closed aims every row one row height above the tab's
            // bottom and starts hiding them. With tab height 40 and row height 50, row 2 aims at
            // 140 when open and -10 when closed.
            set
            {
                _status = value;
                switch (status)
                {
                    case Status.Open:
                        for (int i = 0; i < taskItems.Count; i++)
                        {
                            taskItems[i].visible = true;
                            taskItems[i].target.y = operationTab.tabRect.height + taskItems[i].height * i;
                        }
                        break;

                    case Status.Closed:
                        for (int i = 0; i < taskItems.Count; i++)
                        {
                            taskItems[i].visible = false;
                            taskItems[i].target.y = operationTab.tabRect.height - taskItems[i].height;
                        }
                        break;
                }
            }
        }
        public Operation operation
        {
            get
            {
                return operationTab.operation;
            }
        }
        /// <summary>
        /// Counts the operation's tasks, not the rows; before AddItems runs, this differs from
        /// taskItems.Count.
        /// </summary>
        public int length
        {
            get
            {
                return operation.tasks.Count;
            }
        }

        #endregion

        #region Functions

        #region Initial

        public override void Awake()
        {
            base.Awake();

            taskItems = new List<TaskItem>();
            buttons = new Dictionary<string, Button>();
        }

        public override void Init()
        {
            // Runs while taskItems is still empty, so the setter's loops do nothing here; AddItems
            // places the rows at their open y directly.
            status = Status.Open;

            base.Init();

            AddGUIStyles();

            AddItems();

            visible = true;

            for (int i = 0; i < length; i++)
            {
                StartCoroutine(WaitAndSlideIn(i));
            }
        }

        /// <summary>
        /// Row index waits index * 0.3 seconds (the third row, index 2, waits 0.6 s). Its target x
        /// then becomes 0, and TaskItem.Shift slides it left from its start at x = width.
        /// </summary>
        private IEnumerator WaitAndSlideIn(int index)
        {
            yield return new WaitForSeconds(index * 0.3f);

            taskItems[index].target.x = 0;
        }

        #endregion

        #region Update & Draw

        public override void OnDraw()
        {
            if (!isVisible) return;

            Rect r1 = new Rect(x + offset.x, y + offset.y, width, height);
            r1 = MultipleScreens.Rescale(r1);

            GUI.BeginGroup(r1);

            // Greys everything drawn in the group while GUI is disabled.
            GUI.color = GUI.enabled ? new Color(1, 1, 1, 2) : new Color(0.5f, 0.5f, 0.5f, 2);
            GUI.backgroundColor = new Color(1, 1, 1, 1);

            DrawItems();

            foreach (Button button in buttons.Values)
            {
                button.OnDraw();
            }

            GUI.EndGroup();
        }

        /// <summary>
        /// The first pass finds the smallest size that B2Font.Resize reports for any row's label
        /// area, which is the same 30%..90% band that TaskItem.DrawText uses. The second pass
        /// applies that size to every row, so all labels match. With no rows, fontSize stays
        /// int.MaxValue but nothing uses it.
        /// </summary>
        public void DrawItems()
        {
            Color c = GUI.backgroundColor;
            bool b = GUI.enabled;
            int fontSize = int.MaxValue;

            foreach (TaskItem item in taskItems)
            {
                Rect r1 = new Rect
                    (
                        item.bgRect.x + item.bgRect.width * 0.30f,
                        item.bgRect.y,
                        item.bgRect.width * 0.60f,
                        item.bgRect.height
                    );
                r1 = MultipleScreens.Rescale(r1);

                fontSize = Mathf.Min(fontSize, B2Font.Resize(r1, new GUIContent(item.content.text), item.labelStyle));
            }

            foreach (TaskItem item in taskItems)
            {
                bool enable = true;
                bool active = true;

                // Rows are gated only at the terminal. FollowMe always stays enabled, Pushback
                // waits for readyForDeparture, and every other task is disabled while the airplane
                // is marshalling.
                if (operation.location == Operation.Location.Terminal)
                    switch (item.task.type)
                    {
                        case Task.Type.FollowMe:
                            break;
                        case Task.Type.Pushback:
                            if (!operation.airplane.readyForDeparture)
                            {
                                enable = false;
                                active = false;
                            }
                            break;
                        default:
                            if (operation.airplane.isMarshalling)
                            {
                                enable = false;
                                active = false;
                            }
                            break;
                    }

                GUI.enabled = enable;
                item.labelStyle.fontSize = fontSize;
                item.active = active;
                item.OnDraw();
            }

            GUI.color = c;
            // Restores the caller's enabled state for whatever draws after the rows.
            GUI.enabled = b;
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();

            if (!isVisible) return;

            CalculateHeight();

            foreach (TaskItem item in taskItems)
            {
                item.OnFixedUpdate();
            }

            foreach (Button button in buttons.Values)
            {
                button.OnFixedUpdate();
            }
        }

        /// <summary>
        /// Height runs from the panel's top to the last row's bottom, so it follows the rows as
        /// they slide. At least one row is needed, because an empty list makes the index -1.
        /// </summary>
        protected void CalculateHeight()
        {
            int last = taskItems.Count - 1;
            height = taskItems[last].bottom - top;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (!isVisible) return;
            // A closed list skips row and button updates, so the rows take no input while hidden.
            if (status == Status.Closed) return;

            foreach (TaskItem item in taskItems)
            {
                item.OnUpdate();
            }

            foreach (Button button in buttons.Values)
            {
                button.OnUpdate();
            }
        }

        #endregion

        #region Add

        public void AddGUIStyles()
        {
        }

        /// <summary>
        /// Each row is the panel's width wide and 50 tall, and starts at x = width, just right of
        /// the panel, at its open y. With tab height 40, the second row (i = 1) starts at y 90.
        /// </summary>
        public void AddItems()
        {
            for (int i = 0; i < length; i++)
            {
                Rect r = new Rect(0, 0, width, 50);
                r.x = width;
                r.y = operationTab.tabRect.height + r.height * i;

                GUIContent content = new GUIContent();
                // A task type missing from these cases leaves content.image null.
                switch (operation.tasks[i].type)
                {
                    case Task.Type.Pushback:
                    case Task.Type.FollowMe:
                        content.image = Resources.Load("UI/TaskList/icons/aircraft") as Texture2D;
                        break;

                    case Task.Type.JetBridge:
                    case Task.Type.Passenger:
                        content.image = Resources.Load("UI/TaskList/icons/passenger") as Texture2D;
                        break;

                    case Task.Type.Cargo:
                        content.image = Resources.Load("UI/TaskList/icons/cargo") as Texture2D;
                        break;

                    case Task.Type.Refuel:
                    case Task.Type.Catering:
                    case Task.Type.Electricity:
                        content.image = Resources.Load("UI/TaskList/icons/resource") as Texture2D;
                        break;

                    case Task.Type.Deice:
                    case Task.Type.Snow:
                        content.image = Resources.Load("UI/TaskList/icons/ice") as Texture2D;
                        break;
                }
                // The text comes from the localization table under "Task_" plus the type name, for
                // example "Task_Refuel".
                content.text = Airport2015.Data.XML.Manager.Global.localization["Task_" + operation.tasks[i].type.ToString()];

                // The label is the task type name, which OnButtonClick switches on.
                AddItem(operation.tasks[i].type.ToString(), r, content);
            }
        }

        /// <summary>
        /// Must be called in task order: the n-th call binds operation.tasks[n], because the index
        /// comes from taskItems.Count.
        /// </summary>
        public void AddItem(string _label, Rect _rect, GUIContent _content)
        {
            GameObject go = new GameObject();
            // The hash code keeps the names of several rows distinct in the hierarchy.
            go.name = "Item [" + _label + "] (" + go.GetHashCode() + ")";
            go.transform.parent = transform;

            TaskItem item = go.AddComponent<TaskItem>();
            item.world = world;
            item.parent = this;
            item.task = operation.tasks[taskItems.Count];
            item.label = _label;
            item.position = new Vector2(_rect.x, _rect.y);
            item.size = new Vector2(_rect.width, _rect.height);
            item.rotation = 0;
            item.content = _content;
            item.style = new GUIStyle();
            item.pivot = SpriteAlignment.TopLeft;
            item.dropShadow = false;
            // A click is delivered as the message OnButtonClick to this object, carrying the row's
            // label.
            item.callback = "OnButtonClick";
            item.callbackObj = gameObject;
            item.Init();

            taskItems.Add(item);
        }

        protected virtual void AddButtons()
        {
            GUIStyle s = new GUIStyle();
            s.normal.background = (Texture2D)Resources.Load("GUI/Basic/bar_purple");
            s.active.background = (Texture2D)Resources.Load("GUI/Basic/bar_red");
            s.normal.textColor = Color.red;
            s.font = (Font)Resources.Load("Font/Font_officina");
            s.fontSize = 32;
            s.fontStyle = FontStyle.Bold;
            s.alignment = TextAnchor.MiddleCenter;

            Rect r;

            // Places Abort in the right half of the panel's bottom 50 units.
            r = new Rect(width / 2, height - 50, width / 2, 50);
            AddButton("Abort", r, 0, new GUIContent("Abort"), s);
        }

        protected virtual void AddButton(string label, Rect rect, float rotation, GUIContent content, GUIStyle style = null, SpriteAlignment pivot = SpriteAlignment.TopLeft)
        {
            GameObject go = new GameObject();
            go.name = "Buttons[" + label + "] (" + go.GetHashCode() + ")";
            go.transform.parent = transform;

            Button button = go.AddComponent<Button>();
            button.world = world;
            button.parent = this;
            button.label = label;
            button.position = new Vector2(rect.x, rect.y);
            button.size = new Vector2(rect.width, rect.height);
            button.rotation = rotation;
            button.content = content;
            // A null style is replaced with an empty GUIStyle.
            button.style = style == null ? new GUIStyle() : style;
            button.pivot = pivot;
            button.callbackObj = gameObject;
            button.callback = "OnButtonClick";
            button.Init();

            buttons.Add(label, button);
        }

        #endregion

        #region Click

        /// <summary>
        /// Receives a row's label, which is a task type name. It presses the machine-menu button
        /// for that task's category and calls OnToggleDown, so the menu opens as if the player had
        /// toggled it. Labels not listed do nothing.
        /// </summary>
        protected void OnButtonClick(string _label)
        {
            switch (_label)
            {
                // Aircraft
                case "Pushback":
                case "FollowMe":
                    world.uiManager.machineMenu.buttons["Aircraft"].status = Button.Status.Down;
                    world.uiManager.machineMenu.OnToggleDown("Aircraft");
                    break;

                // Passenger
                case "JetBridge":
                case "Passenger":
                    world.uiManager.machineMenu.buttons["Passenger"].status = Button.Status.Down;
                    world.uiManager.machineMenu.OnToggleDown("Passenger");
                    break;

                // Cargo
                case "Cargo":
                    world.uiManager.machineMenu.buttons["Cargo"].status = Button.Status.Down;
                    world.uiManager.machineMenu.OnToggleDown("Cargo");
                    break;

                // Resource
                case "Refuel":
                case "Catering":
                case "Electricity":
                    world.uiManager.machineMenu.buttons["Resource"].status = Button.Status.Down;
                    world.uiManager.machineMenu.OnToggleDown("Resource");
                    break;

                // Ice
                case "Deice":
                case "Snow":
                    world.uiManager.machineMenu.buttons["Ice"].status = Button.Status.Down;
                    world.uiManager.machineMenu.OnToggleDown("Ice");
                    break;
            }
        }

        /// <summary>
        /// "Yes" abandons the current mission by its id, then switches to LevelMap through the UI
        /// manager. "No" and any other label do nothing.
        /// </summary>
        protected void OnAbortPopupClick(string label)
        {
            switch (label)
            {
                case "No":
                    break;

                case "Yes":
                    world.AbandonMission(world.mission.id);
                    world.uiManager.OnButtonClick("LevelMap");
                    break;
                default:
                    break;
            }
        }

        #endregion

        #endregion

        #region Class Type

        /// <summary>
        /// None has no case in the status setter, so setting it changes no row.
        /// </summary>
        public enum Status
        {
            None = -1,
            Open,
            Closed
        };

        #endregion
    }
}
