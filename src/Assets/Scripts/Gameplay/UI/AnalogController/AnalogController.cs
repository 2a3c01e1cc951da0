/*
 * Draws an on-screen analog stick and turns drags on it into directional input values. Body lays
 * out a background panel, four arrows on a circle and one Stick button, and forwards alpha,
 * visibility and update calls to that button. While held, Stick moves within the panel to follow
 * the pointer. It writes how far it is pushed left, right, up and down into world.b2Input.values,
 * choosing the main keys or the device keys by the Body's index. Pressing brightens the control
 * from alpha 0.25 to 1, and releasing recenters the stick, zeroes its four values and dims it
 * again.
 */
using Airport2015;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Airport2015.Gameplay.UI.AnalogController
{
    /// <summary>
    /// <para>type = Type.Horizontal</para>
    /// <para>type = Type.Vertical</para>
    /// <para>type = Type.Both</para>
    /// </summary>
    public class Body : B2Base2D
    {
        /// <summary>
        /// Index 0 writes Left, Right, Up and Down, and 1 writes Left_Device, Right_Device,
        /// Up_Device and Down_Device. Any other value makes the stick write no input.
        /// </summary>
        public int index;
        /// <summary>
        /// Chooses which arrows DrawArrows shows; Init sets Both.
        /// </summary>
        public Type type;
        /// <summary>
        /// [Exceptional] "Stick"
        /// </summary>
        public Dictionary<string, Button> buttons;

        protected Texture2D panel = null;
        protected Texture2D arrow = null;
        protected Rect panelRect = new Rect();
        /// <summary>
        /// Slot i sits at 90·i degrees from the panel centre. Because GUI y grows downward, slot 0
        /// is to the right, 1 below, 2 to the left and 3 above.
        /// </summary>
        protected Rect[] arrowRects = new Rect[4];
        public ControlPanel controlPanel;

        /// <summary>
        /// Setting alpha or visible also sets them on buttons["Stick"], so these setters may only
        /// be used after AddButtons has created the stick.
        /// </summary>
        public override float alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                _alpha = value;
                buttons["Stick"].alpha = value;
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
                _visible = value;
                buttons["Stick"].visible = value;
            }
        }

        public override void Awake()
        {
            base.Awake();
            buttons = new Dictionary<string, Button>();
        }

        /// <summary>
        /// The order matters. AddPanel, AddArrows and AddButtons size everything from width and
        /// height, which must already be set. visible goes through its setter only after AddButtons
        /// has created the stick it forwards to. _alpha is written to the field directly, so the
        /// stick keeps the 0.25 from its own Init.
        /// </summary>
        public override void Init()
        {
            type = Type.Both;
            AddGUIStyles();
            AddPanel();
            AddArrows();
            AddButtons();
            _alpha = 0.25f;
            visible = true;
        }

        public override void OnDraw()
        {
            if (!isVisible) return;
            // Everything inside the group is drawn relative to this rescaled rect, so the panel,
            // arrow and stick rects are in local coordinates.
            Rect _rect = new Rect(x + offset.x, y + offset.y, width, height);
            _rect = MultipleScreens.Rescale(_rect, false);
            GUI.BeginGroup(_rect);
            GUI.enabled = true;
            GUI.color = GUI.enabled ? new Color(1.0f, 1.0f, 1.0f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);
            DrawPanel();
            DrawArrows();
            foreach (Button _button in buttons.Values)
                _button.OnDraw();
            GUI.EndGroup();
        }

        public void DrawPanel()
        {
            // A panel with zero width or zero height is skipped.
            if (panelRect.width * panelRect.height == 0.0f) return;
            Rect _panelRect = MultipleScreens.Rescale(panelRect, false);
            GUI.DrawTexture(_panelRect, panel);
        }

        public void DrawArrows()
        {
            for (int _i = 0; _i < arrowRects.Length; _i++)
            {
                // Horizontal skips slots 1 and 3 (below and above), Vertical skips slots 0 and 2,
                // and None skips all four.
                switch (type)
                {
                    case Type.None: continue;
                    case Type.Horizontal: if (_i == 1 || _i == 3) continue; break;
                    case Type.Vertical: if (_i == 0 || _i == 2) continue; break;
                }
                Vector2 _center = new Vector2(arrowRects[_i].x + arrowRects[_i].width / 2.0f, 
                arrowRects[_i].y + arrowRects[_i].height / 2.0f);
                // One arrow texture is rotated by 90·i degrees about its slot centre. GUI.matrix
                // is saved here and restored after drawing, so the rotation does not carry over to
                // the next arrow or to the stick.
                Matrix4x4 _matrix = GUI.matrix;
                GUIUtility.RotateAroundPivot(90.0f * _i, MultipleScreens.Rescale(_center, false));
                Rect _arrowRect = MultipleScreens.Rescale(arrowRects[_i], false);
                GUI.color = GUI.enabled ? new Color(1.0f, 1.0f, 1.0f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);
                GUI.DrawTexture(_arrowRect, arrow);
                GUI.matrix = _matrix;
            }
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
            foreach (Button _button in buttons.Values)
                _button.OnFixedUpdate();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            foreach (Button _button in buttons.Values)
                _button.OnUpdate();
        }

        protected virtual void AddGUIStyles()
        {
        }

        protected void AddPanel()
        {
            panel = Resources.Load("UI/AnalogController/panel_bg") as Texture2D;
            panelRect = new Rect(0, 0, width, height);
        }

        protected void AddArrows()
        {
            arrow = Resources.Load("UI/AnalogController/panel_arrow") as Texture2D;
            Vector2 _center = new Vector2(width / 2.0f, height / 2.0f);
            for (int _i = 0; _i < arrowRects.Length; _i++)
            {
                float _angle = Mathf.Deg2Rad * (_i * 90.0f);
                // Each 44 by 44 arrow is centred 150 units from the panel centre. For a 400 by 400
                // panel, slot 0 starts at (328, 178) and slot 1 at about (178, 328).
                arrowRects[_i] = new Rect(_center.x, _center.y, 44.0f, 44.0f);
                arrowRects[_i].x += Mathf.Cos(_angle) * 150.0f;
                arrowRects[_i].y += Mathf.Sin(_angle) * 150.0f;
                arrowRects[_i].x -= arrowRects[_i].width / 2.0f;
                arrowRects[_i].y -= arrowRects[_i].height / 2.0f;
            }
        }

        /// <summary>
        /// <para>"Stick"</para>
        /// </summary>
        protected virtual void AddButtons()
        {
            GUIStyle _style = new GUIStyle();
            _style.normal.background = Resources.Load("UI/AnalogController/panel_stick") as Texture2D;
            // The stick is placed at the panel centre with a Center pivot, which is the same
            // position Stick resets to when it is released.
            Rect _stickRect = new Rect(width / 2.0f, height / 2.0f, 102.0f, 102.0f);
            AddRepeatButton("Stick", _stickRect, 0.0f, new GUIContent(), _style, SpriteAlignment.Center);
        }

        /// <summary>
        /// Every button made here is a Stick, whatever its label. Its fields are filled before Init
        /// runs, and Dictionary.Add throws if the label is already in use.
        /// </summary>
        protected virtual void AddRepeatButton(string label, Rect rect, float rotation, GUIContent content, GUIStyle style = null, SpriteAlignment pivot = SpriteAlignment.TopLeft)
        {
            GameObject _obj = new GameObject();
            // The hash code tells buttons with the same label apart in the object name.
            _obj.name = "RepeatButtons[" + label + "] (" + _obj.GetHashCode() + ")";
            _obj.transform.parent = transform;
            Button _button = _obj.AddComponent<Stick>();
            _button.world = world;
            _button.parent = this;
            _button.label = label;
            _button.position = new Vector2(rect.x, rect.y);
            _button.size = new Vector2(rect.width, rect.height);
            _button.rotation = rotation;
            _button.content = content;
            _button.style = style == null ? new GUIStyle() : style;
            _button.pivot = pivot;
            _button.callbackObj = null;
            _button.callback = string.Empty;
            _button.Init();
            buttons.Add(label, _button);
        }
    }

    /// <summary>
    /// <para>"Stick"</para>
    /// </summary>
    public class Stick : RepeatButton
    {
        public override Button.Status status
        {
            get
            {
                return _status;
            }
            set
            {
                // Returning on an unchanged value makes the Up and Down side effects run once per
                // transition rather than every time status is assigned.
                if (value == _status) return;
                _status = value;
                switch (value)
                {
                    case Status.Up:
                        Debug.Log("Status.Up (" + name + ")");
                        // On release the stick drops input focus, and lastScreenPoint becomes NaN
                        // so no old pointer position is kept. The stick then returns to the panel
                        // centre.
                        if (world.b2Input.focuses.Contains(this))
                            world.b2Input.focuses.Remove(this);
                        lastScreenPoint = new Vector3(Mathf.NaN, Mathf.NaN, Mathf.NaN);
                        position = new Vector2(parent.width / 2.0f, parent.height / 2.0f);
                        // Zeroing the four values of this controller's key set stops any direction
                        // still held from the last drag.
                        switch (analogController.index)
                        {
                            case 0:
                                world.b2Input.values[Key.Left] = 0.0f;
                                world.b2Input.values[Key.Right] = 0.0f;
                                world.b2Input.values[Key.Up] = 0.0f;
                                world.b2Input.values[Key.Down] = 0.0f;
                                break;
                            case 1:
                                world.b2Input.values[Key.Left_Device] = 0.0f;
                                world.b2Input.values[Key.Right_Device] = 0.0f;
                                world.b2Input.values[Key.Up_Device] = 0.0f;
                                world.b2Input.values[Key.Down_Device] = 0.0f;
                                break;
                        }
                        analogController.alpha = 0.25f;
                        break;
                    case Status.Down:
                        Debug.Log("Status.Down (" + name + ")");
                        if (!world.b2Input.focuses.Contains(this))
                            world.b2Input.focuses.Add(this);
                        // The pointer's y is flipped from the screen's bottom-left origin to the
                        // GUI's top-left origin. On any other platform the point stays at (-1,
                        // -1).
                        Vector2 _screenPoint = new Vector2(-1.0f, -1.0f);
                        switch (world.platform)
                        {
                            case Platform.PC:
                                _screenPoint = world.b2Input.mousePosition;
                                _screenPoint.y = Screen.height - _screenPoint.y;
                                break;
                            case Platform.Mobile:
                                // On mobile, the point comes from the touch tracked by fingerId.
                                Touch _touch = world.b2Input.FindTouch(fingerId);
                                _screenPoint = _touch.position;
                                _screenPoint.y = Screen.height - _screenPoint.y;
                                break;
                        }
                        lastScreenPoint = _screenPoint;
                        analogController.alpha = 1.0f;
                        break;
                }
            }
        }

        /// <summary>
        /// This is null when the parent is not a Body; the status setter and OnFixedDown read its
        /// index.
        /// </summary>
        public Body analogController
        {
            get
            {
                return parent as Body;
            }
        }

        public override void Awake()
        {
            base.Awake();
        }

        public override void Init()
        {
            _status = Status.Up;
            nextTween = float.MaxValue;
            _alpha = 0.25f;
            blankStyle = new GUIStyle();
            blankStyle.normal.background = null;
            visible = true;
            active = true;
        }

        public override void OnDraw()
        {
            if (!isVisible) return;

            Rect _rect = new Rect(x + offset.x, y + offset.y, width, height);
            _rect = MultipleScreens.Rescale(_rect, false);
            Matrix4x4 _matrix = GUI.matrix;
            // Rotation is applied about the rescaled centre, and GUI.matrix is restored once the
            // group ends.
            if (rotation != 0.0f)
                GUIUtility.RotateAroundPivot(rotation, MultipleScreens.Rescale(center, false));
            GUI.BeginGroup(_rect);
            GUI.enabled = true;
            GUI.color = GUI.enabled ? new Color(1.0f, 1.0f, 1.0f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);
            _rect = new Rect(0, 0, width, height);
            _rect = MultipleScreens.Rescale(_rect, false);
            switch (status)
            {
                case Status.Up: GUI.DrawTexture(_rect, style.normal.background); break;
                // When the stick is down, the active background is used if one is set, otherwise
                // the normal background.
                case Status.Down: GUI.DrawTexture(_rect, style.active.background == null ? style.normal.background : style.active.background); break;
            }
            DrawImage();
            GUI.EndGroup();
            GUI.matrix = _matrix;
        }

        protected virtual void DrawImage()
        {
            if (content.image == null) return;
            // The content image is drawn at its own pixel size, centred in the button.
            Rect _rect = new Rect(width / 2.0f - content.image.width / 2.0f, height / 2.0f - content.image.height / 2.0f, content.image.width, content.image.height);
            _rect = MultipleScreens.Rescale(_rect, false);
            GUI.DrawTexture(_rect, content.image);
        }

        public override void OnFixedUpdate()
        {
            if (!isVisible) return;

            base.OnFixedUpdate();
        }

        /// <summary>
        /// <para>Active mouseover events, whenever the cursor is over</para>
        /// </summary>
        protected override void OnFixedDown()
        {
            // While the stick is held, this measures the pointer's offset from the panel centre.
            // It moves the stick in that direction by at most the panel radius minus the stick
            // radius, and turns the offset into a value from 0 to 1 for each direction.
            Vector2 _axis = Vector2.zero;
            Vector2 _center = MultipleScreens.Rescale(parent.center, false);
            Vector2 _screenPoint = new Vector2(-1.0f, -1.0f);
            switch (world.platform)
            {
                case Platform.PC:
                    _screenPoint = world.b2Input.mousePosition;
                    _screenPoint.y = Screen.height - _screenPoint.y;
                    break;
                case Platform.Mobile:
                    Touch _touch = world.b2Input.FindTouch(fingerId);
                    _screenPoint = _touch.position;
                    _screenPoint.y = Screen.height - _screenPoint.y;
                    break;
            }
            // The offset is in GUI coordinates, where y grows downward.
            _axis.x = _screenPoint.x - _center.x;
            _axis.y = _screenPoint.y - _center.y;
            float _angle = Mathf.Atan2(_axis.y, _axis.x);
            float _radiusDiff = parent.radius - radius;
            float _distance = Vector2.Distance(_center, _screenPoint);
            // The distance is passed through Rescale with true before it is compared with the
            // radii, while the centre above was rescaled with false.
            _distance = MultipleScreens.Rescale(_distance, true);
            Vector2 _stickCenter = new Vector2(parent.width / 2.0f, parent.height / 2.0f);
            // For example, if parent.radius is 200 and radius is 51, travel is capped at 149. A
            // pointer 300 units to the right gives distance 149, scalar 1 and Right = 1. A pointer
            // 74.5 units above gives scalar 0.5 and Up = 0.5.
            _distance = _distance > _radiusDiff ? _radiusDiff : _distance;
            _stickCenter.x += Mathf.Cos(_angle) * _distance;
            _stickCenter.y += Mathf.Sin(_angle) * _distance;
            position = _stickCenter;
            float _scalar = _distance / _radiusDiff;
            // A full diagonal push yields about 0.71 on two keys, such as Right and Down.
            // normalized returns a zero vector for a zero offset, so a pointer exactly on the
            // centre writes 0 to all four keys.
            Vector2 _direction = _axis.normalized * _scalar;
            switch (analogController.index)
            {
                case 0:
                    world.b2Input.values[Key.Left] = _direction.x < 0.0f ? Mathf.Abs(_direction.x) : 0.0f;
                    world.b2Input.values[Key.Right] = _direction.x > 0.0f ? Mathf.Abs(_direction.x) : 0.0f;
                    world.b2Input.values[Key.Up] = _direction.y < 0.0f ? Mathf.Abs(_direction.y) : 0.0f;
                    world.b2Input.values[Key.Down] = _direction.y > 0.0f ? Mathf.Abs(_direction.y) : 0.0f;
                    break;
                case 1:
                    world.b2Input.values[Key.Left_Device] = _direction.x < 0.0f ? Mathf.Abs(_direction.x) : 0.0f;
                    world.b2Input.values[Key.Right_Device] = _direction.x > 0.0f ? Mathf.Abs(_direction.x) : 0.0f;
                    world.b2Input.values[Key.Up_Device] = _direction.y < 0.0f ? Mathf.Abs(_direction.y) : 0.0f;
                    world.b2Input.values[Key.Down_Device] = _direction.y > 0.0f ? Mathf.Abs(_direction.y) : 0.0f;
                    break;
            }
            // The latest pointer point is stored here, as the status setter does on press.
            lastScreenPoint = _screenPoint;
        }

        public override void OnUpdate()
        {
            if (!isVisible) return;

            base.OnUpdate();
        }

        /// <summary>
        /// player releases the left mouse down or end the touch
        /// </summary>
        protected override void OnUp()
        {
            base.OnUp();
        }

        /// <summary>
        /// player press the left mouse down or begin the touch
        /// </summary>
        protected override void OnDown()
        {
            base.OnDown();
        }

        protected void AddTexture()
        {
        }
    }
}
