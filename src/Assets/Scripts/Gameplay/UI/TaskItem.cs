/*
 * One row of the task list: a semi-transparent box holding a completion light, a category icon and
 * a label colored by task state. Each fixed step eases the row toward target. Init copies position
 * into target, so the row stays still until its owner changes target. Hiding is delayed one second
 * by a coroutine, which leaves time for a closing slide. Showing stops that coroutine and takes
 * effect at once.
 */
namespace Airport2015.Gameplay.UI
{
    using System.Collections;
    using UnityEngine;
    using Task = Airport2015.Gameplay.Mission.Task;

    public class TaskItem : Button
    {
        /// <summary>
        /// The position Shift eases toward; the owner moves the row by changing it.
        /// </summary>
        public Vector2 target;
        /// <summary>
        /// Index 0 is drawn while the task is incomplete, index 1 once it is completed.
        /// </summary>
        public Texture2D[] lights;

        public GUIContent content;

        public GUIStyle bgStyle;
        public GUIStyle labelStyle;

        public Rect bgRect;

        public Task task;

        public override bool visible
        {
            get
            {
                return _visible;
            }
            set
            {
                // Passing false does not hide the row at once; it starts WaitAndInvisible, which
                // clears _visible after 1 second. Passing true shows the row immediately and stops
                // every pending WaitAndInvisible, so a quick close then reopen leaves it visible.
                bool v1 = true;
                bool v2 = value;

                // Set false when time out.
                if (!v2)
                    StartCoroutine("WaitAndInvisible", 1.0f);
                else if (v2 == v1)
                {
                    _visible = true;
                    StopCoroutine("WaitAndInvisible");
                }
            }
        }

        private IEnumerator WaitAndInvisible(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);

            _visible = false;
        }

        /// <summary>
        /// Follows visible, so drawing and sliding continue until the delayed hide lands.
        /// </summary>
        public override bool isVisible
        {
            get
            {
                return visible;
            }
        }

        #region Functions

        #region Initial

        public override void Awake()
        {
            base.Awake();

            lights = new Texture2D[2];
        }

        public override void Init()
        {
            // Starting target at the current position keeps Shift from moving the row until the
            // owner sets a new target.
            target = position;

            base.Init();

            AddGUIStyles();

            AddBg();

            visible = true;
        }

        #endregion

        #region Update & Draw

        public override void OnDraw()
        {
            if (!isVisible) return;

            Rect r1 = new Rect(x + offset.x, y + offset.y, width, height);
            r1 = MultipleScreens.Rescale(r1);

            GUI.BeginGroup(r1);

            GUI.color = GUI.enabled ? new Color(1, 1, 1, 2) : new Color(0.5f, 0.5f, 0.5f, 2);

            DrawBg();
            DrawLight();
            DrawImage();
            DrawText();

            GUI.EndGroup();
        }

        protected void DrawBg()
        {
            Rect r1 = MultipleScreens.Rescale(bgRect);
            GUI.Box(r1, string.Empty, bgStyle);
        }

        /// <summary>
        /// The light sits from 5% to 15% of the box width and switches with task.isCompleted.
        /// </summary>
        protected void DrawLight()
        {
            // icon
            Texture2D lightIcon = task.isCompleted ? lights[1] : lights[0];

            // icon-rect
            Rect r1 = new Rect
                (
                    bgRect.x + bgRect.width * 0.05f,
                    bgRect.y,
                    bgRect.width * 0.1f,
                    bgRect.height
                );
            r1 = MultipleScreens.Rescale(r1);
            // draw
            GUI.DrawTexture(r1, lightIcon, ScaleMode.ScaleToFit);
        }

        protected void DrawImage()
        {
            // icon-rect
            Rect r1 = new Rect
                (
                    bgRect.x + bgRect.width * 0.1f,
                    bgRect.y,
                    bgRect.width * 0.2f,
                    bgRect.height
                );
            r1 = MultipleScreens.Rescale(r1);
            // draw
            GUI.DrawTexture(r1, content.image, ScaleMode.ScaleToFit);
        }

        protected void DrawText()
        {
            Color c = Color.black;

            // Completed is checked first, so a task that is both completed and in progress shows
            // green.
            if (task.isCompleted)
                c = Color.green;
            else if (task.inProgress)
                c = Color.yellow;
            else
                c = Color.white;

            // label-rect
            Rect r1 = new Rect
                (
                    bgRect.x + bgRect.width * 0.30f,
                    bgRect.y,
                    bgRect.width * 0.60f,
                    bgRect.height
                );
            r1 = MultipleScreens.Rescale(r1);

            labelStyle.normal.textColor = c;

            GUI.Label(r1, content.text, labelStyle);
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();

            if (!isVisible) return;

            Shift();
        }

        /// <summary>
        /// Each step covers 5 * fixedDeltaTime of the remaining gap, an ease-out. With
        /// fixedDeltaTime 0.02 that is 10%, so a 100-unit gap shrinks to 90, then 81. Under 1 unit
        /// the row snaps exactly to target and stops.
        /// </summary>
        protected void Shift()
        {
            Vector2 current = position;
            float distance = Vector2.Distance(current, target);
            if (distance < 1.0f)
            {
                position = target;
                return;
            }

            Vector2 dir = Vector2.zero;
            dir = (target - current) * 5.0f * Time.fixedDeltaTime;
            position += dir;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (!isVisible) return;
        }

        #endregion

        #region Add

        public void AddGUIStyles()
        {
            // Light
            lights[0] = Resources.Load("UI/TaskList/task_off") as Texture2D;
            lights[1] = Resources.Load("UI/TaskList/task_on") as Texture2D;

            // A single half-transparent black pixel, stretched as the box background.
            Texture2D _transparent = new Texture2D(1, 1);
            _transparent.SetPixel(0, 0, new Color(0, 0, 0, 0.5f));
            _transparent.Apply();
            bgStyle = new GUIStyle();
            bgStyle.normal.background = _transparent;

            labelStyle = new GUIStyle();
            labelStyle.alignment = TextAnchor.MiddleLeft;
            labelStyle.font = (Font)Resources.Load("Font/Font_officina");
            labelStyle.fontSize = 32;
            labelStyle.fontStyle = FontStyle.Bold;
        }

        public void AddBg()
        {
            // Insets the background 5 units on every side of the row.
            bgRect = new Rect(5, 5, width - 10, height - 10);
        }

        #endregion

        #endregion
    }
}
