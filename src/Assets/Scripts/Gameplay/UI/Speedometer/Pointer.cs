/*
 * Draws the speedometer needle and turns it with the vehicle's speed. Each fixed update,
 * CalculateRotation eases rotation toward a target angle taken from the rigidbody's speed. OnDraw
 * then rotates the GUI around the needle's pivot by that angle and draws the needle texture.
 */
using UnityEngine;
using Airport2015;
using Airport2015.Data;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay.UI.Speedometer
{
    public class Pointer : B2Base2D
    {
        public Rect pointerRect;

        public GUIStyle bgStyle;
        public GUIStyle textStyle;
        public Texture2D bg = null;
        
        public Pointer()
        {
        }

        public override void Awake()
        {
            base.Awake();
        }

        public override void Init()
        {
            alpha = 1f;
            AddGUIStyles();
            AddBg();
            visible = true;
        }

        public override void OnDraw()
        {
            if (!isVisible) { return; }

            var rect = new Rect(x + offset.x, y + offset.y, width, height);
            rect = MultipleScreens.Rescale(rect, false);

            var matrix = GUI.matrix;
            var center = new Vector2(rect.x + MultipleScreens.Rescale(7), rect.y + MultipleScreens.Rescale(203));
            // rotation 0 maps to -105 degrees and the top value of 150 maps to +45 degrees. The
            // pivot (7,203) is rescaled the same way as the rect. The matrix saved above is
            // restored after the group, so later GUI drawing isn't rotated.
            GUIUtility.RotateAroundPivot(rotation - 105, center);
            GUI.BeginGroup(rect);
            {
                GUI.enabled = true;
                GUI.color = new Color(1f, 1f, 1f, alpha);

                DrawBg();
            }
            GUI.EndGroup();
            GUI.matrix = matrix;
        }

        protected virtual void DrawBg()
        {
            Rect rect = new Rect(0, 0, width, height);
            rect = MultipleScreens.Rescale(rect, false);
            GUI.Box(rect, string.Empty, bgStyle);
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
            CalculateRotation();
        }

        /// <summary>
        /// Speed is clamped to 0–100 and mapped linearly to 0–150 degrees, so a magnitude of 50
        /// gives 75. Each step closes 5 × fixedDeltaTime of the gap. With 0.02 that is 10%, so from
        /// 0 the needle moves to 7.5, then to 14.25. With no vehicle or no rigidbody, rotation
        /// stays where it is.
        /// </summary>
        protected virtual void CalculateRotation()
        {
            if (world.vehicle == null) { return; }
            if (world.vehicle.rigidbody == null) { return; }

            var speed = world.vehicle.rigidbody.velocity.magnitude;
            speed = Mathf.Clamp(speed, 0, 100);
            var percent = speed / 100f;
            var target = percent * 150f;
            var dif = target - rotation;
            rotation += dif * Time.fixedDeltaTime * 5f;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected virtual void AddGUIStyles()
        {
            bgStyle = new GUIStyle();
            bgStyle.normal.background = (Texture2D)Resources.Load("UI/Speedometer/gaming_car_contorl_pointer");

            textStyle = new GUIStyle();
            textStyle.normal.textColor = Color.white;
            textStyle.alignment = TextAnchor.MiddleLeft;
            textStyle.font = (Font)Resources.Load("Font/Font_officina");
            textStyle.wordWrap = true;
        }

        protected virtual void AddBg()
        {

        }
    }
}
