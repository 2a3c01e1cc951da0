/*
 * Draws a status box that shows the career level name and the coin count from Preferences.Global,
 * each beside an icon, over a background texture. Init loads styles and textures and lays out the
 * rectangles. OnDraw rescales those rectangles and draws them inside a group, and each draw helper
 * skips a rect whose area is zero. The box is hidden in the Garage and Trophy phases, and it greys
 * out and disables itself while the UI manager has a popup.
 */
using System.Collections.Generic;
using Airport2015;
using Airport2015.Data;
using UnityEngine;

namespace Airport2015.Gameplay.UI
{
    public class StatusBox : B2Base2D
    {
        public World world { get; set; }
        public Mission.InProgress mission { get { return world.mission; } }
        public Manager manager { get { return world.uiManager; } }

        private float time = 0f;
        private string playerName = string.Empty;
        protected Dictionary<string, Color> colors;
        protected Dictionary<string, Texture2D> textures;

        private Texture2D bg;
        private Texture2D playerIcon;
        private Texture2D coinIcon;
        private Rect bgRect;
        private Rect playerNameRect;
        private Rect playerIconRect;
        private Rect coinIconRect;
        private Rect coinRect;
        private Font font;
        private GUIStyle labelStyle;
        private GUIStyle blankStyle;

        public override void Awake()
        {
            base.Awake();
            colors = new Dictionary<string, Color>();
            textures = new Dictionary<string, Texture2D>();
        }

        public override void Init()
        {
            alpha = 1f;
            AddGUIStyles();
            AddBg();
            AddPlayerIcon();
            AddPlayerName();
            AddCoin();
            visible = true;
        }

        public override void OnDraw()
        {
            if (!isVisible) { return; }

            if(world.phase == World.Phase.Garage) { return; }
            if(world.phase == World.Phase.Trophy) { return; }

            var rect = new Rect(x + offset.x, y + offset.y, width, height);
            rect = MultipleScreens.Rescale(rect, false);

            GUI.BeginGroup(rect);
            {
                // While a popup is open, GUI.enabled is false, active copies that value, and the
                // colour drops to grey. Otherwise the box is drawn in white at its alpha.
                GUI.enabled = !(world.uiManager.hasPopup);
                active = GUI.enabled;
                GUI.color = (GUI.enabled) ? new Color(1f, 1f, 1f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2f);

                DrawBg();
                DrawPlayerIcon();
                DrawPlayerName();
                DrawCoin();
            }
            GUI.EndGroup();
        }

        void DrawBg()
        {
            if (bgRect.width * bgRect.height == 0) { return; }
            var rect = MultipleScreens.Rescale(bgRect, false);
            GUI.DrawTexture(rect, bg);
        }

        void DrawPlayerIcon()
        {
            if (playerIconRect.width * playerIconRect.height == 0) { return; }
            var rect = MultipleScreens.Rescale(playerIconRect, false);
            GUI.DrawTexture(rect, playerIcon);
        }

        void DrawPlayerName()
        {
            if (playerNameRect.width * playerNameRect.height == 0) { return; }
            // The name is read again on every draw, so a career level change shows on the next
            // frame. B2Font.Resize then fits the font size to the rescaled rect.
            playerName = Preferences.Global.GetCareerLevelName(Preferences.Global.careerLevel);
            var rect = MultipleScreens.Rescale(playerNameRect, false);
            labelStyle.normal.textColor = Color.white;
            labelStyle.fontSize = B2Font.Resize(rect, new GUIContent(playerName), labelStyle);
            GUI.Label(rect, playerName, labelStyle);
        }

        void DrawCoin()
        {
            if (coinIconRect.width * coinIconRect.height == 0 )  { return; }
            if (coinRect.width * coinRect.height == 0 )  { return; }

            // The coin text is drawn first and the icon second. The font size is refitted each
            // time because the length of the coin count can change.
            var r = new Rect(coinRect);
            r = MultipleScreens.Rescale(r, false);
            labelStyle.normal.textColor = Color.white;
            labelStyle.fontSize = B2Font.Resize(r, new GUIContent(Preferences.Global.coin.ToString()), labelStyle );
            GUI.Label(r, Preferences.Global.coin.ToString(), labelStyle );

            r = new Rect(coinIconRect);
            r = MultipleScreens.Rescale(r, false);
            GUI.DrawTexture(r, coinIcon);
        }

        /// <summary>
        /// These empty overrides have no base call, so no base update work runs for this box.
        /// </summary>
        public override void OnFixedUpdate()
        {}

        public override void OnUpdate()
        {}

        protected void AddGUIStyles()
        {
            // The "|0.8" keys hold the same colour at 0.8 alpha. Each colour also gets a 1×1
            // texture under the same key in textures. Add throws on a duplicate key and the
            // dictionaries are created only in Awake, so AddGUIStyles can run only once per
            // instance.
            colors.Add("Grey", new Color(71f / 255f, 84f / 255f, 92f / 255f, 1f));
            colors.Add("Grey|0.8", new Color(71f / 255f, 84f / 255f, 92f / 255f, 0.8f));

            colors.Add("Purple", new Color(128 / 255f, 23f / 255f, 56f / 255f, 1f));
            colors.Add("Purple|0.8", new Color(128 / 255f, 23f / 255f, 56f / 255f, 0.8f));

            colors.Add("White", new Color(1f, 1f, 1f, 1f));
            colors.Add("White|0.8", new Color(1f, 1f, 1f, 0.8f));

            foreach (var item in colors)
            {
                var texture = new Texture2D(1, 1);
                texture.SetPixel(0, 0, item.Value);
                texture.Apply();
                textures.Add(item.Key, texture);
            }

            font = (Font)Resources.Load("Font/Font_officina");

            labelStyle = new GUIStyle();
            labelStyle.alignment = TextAnchor.UpperRight;
            labelStyle.normal.textColor = GuiColorStyle.Red;
            labelStyle.font = Resources.Load("Font/Font_officina") as Font;
            labelStyle.padding = new RectOffset(0, 0, 0, 0);
            // fontSize 48 and the red text colour are only starting values. The draw helpers set
            // white and a fitted size before each label.
            labelStyle.fontSize = 48;
            labelStyle.fontStyle = FontStyle.Bold;

            blankStyle = new GUIStyle();
            blankStyle.normal.background = null;
            blankStyle.active.background = null;
        }

        protected void AddBg()
        {
            bg = (Texture2D)Resources.Load("UI/btn_menu_n");
            // The background has a fixed size of 200×60, whatever width the box has.
            bgRect = new Rect(0, 0, 200, 60);
        }

        protected void AddPlayerIcon()
        {
            playerIcon = (Texture2D)Resources.Load("UI/StatusBox/icon_profile");
            // The rest of the layout hangs off this icon, which sits 10 px from the right edge.
            // width must be set before Init, and AddPlayerName and AddCoin must run after this
            // method. For example, with width 300 the icon is at x 251, the name at x 121, the
            // coin text at x 161 and y 33 (name y 3 plus height 30), and the coin icon at x 126.
            playerIconRect = new Rect(width - 39 - 10, 10, 39, 41);
        }

        protected void AddPlayerName()
        {
            playerNameRect = new Rect(playerIconRect.x - 120 - 10, 3, 120, 30);
        }

        protected void AddCoin()
        {
            coinIcon = (Texture2D)Resources.Load("UI/StatusBox/icon_money");
            coinRect = new Rect(playerIconRect.x - 80 - 10, playerNameRect.y + playerNameRect.height, 80, 30);
            coinIconRect = new Rect(coinRect.x - 20 - 5 - 10, 18, 39, 41);
        }
    }
}
