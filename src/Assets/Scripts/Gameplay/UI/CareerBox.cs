/*
 * Draws a career status box with the button background, the career level name in the top half, a
 * coin icon and the coin count in the bottom half, and the content image as a square on the right.
 * Init must run after width and height are set, because AddTitle and AddCoin compute the layout
 * rects from them once. OnDraw then rebuilds both labels from Global values on each call.
 */
using UnityEngine;
using static Airport2015.Data.Preferences;

namespace Airport2015.Gameplay.UI
{
    public class CareerBox : Button
    {
        /// <summary>
        /// Layout rects are in unscaled, group-relative coordinates; each draw call rescales a
        /// copy.
        /// </summary>
        Rect titleRect;
        Rect coinRect;
        Texture2D coinIcon;

        public override void Init()
        {
            base.Init();

            AddTitle();
            AddCoin();
        }

        /// <summary>
        /// Follows Button.OnDraw step by step but replaces the single text label with DrawTitle and
        /// DrawCoin, which run while the background tint is clear.
        /// </summary>
        public override void OnDraw()
        {
            if(!isVisible) return;
			
			active = GUI.enabled;
			
			Rect rect = new Rect(x + offset.x, y + offset.y, width, height);
			rect = MultipleScreens.Rescale(rect);
			
			if(isFontResize)
				style.fontSize = B2Font.Resize(rect, content, style);
			
			// Changing Rotation START
			Matrix4x4 matrixBackup = GUI.matrix;
			if(rotation != 0.0f)
			{
				GUIUtility.RotateAroundPivot(rotation, MultipleScreens.Rescale(center));
			}
			// Changing Rotation END

			Color colorBackup = GUI.backgroundColor;
			GUI.BeginGroup(rect);
			GUI.color = (GUI.enabled) ? new Color(1.0f, 1.0f, 1.0f, alpha) : new Color(0.5f, 0.5f, 0.5f, 2.0f);
			rect = new Rect(0.0f, 0.0f, width, height);
			rect = MultipleScreens.Rescale(rect);
			
			// Deciding to draw background START
			Texture2D background = GetBackground(status);
			if(background != null)
			{
				style.normal.background = background;
			    GUI.Label(rect, string.Empty, style);
			}
			GUI.backgroundColor = Color.clear;
			// Deciding to draw background END

            // 레이블을 그리는 곳
            DrawTitle();
            DrawCoin();

			GUI.backgroundColor = colorBackup;
			
			// Drawing Content START
            float margin = 10;
            // The image sits in a square of side height at the right edge, 10 units in; e.g. width
            // 400 and height 100 put it at x 290.
            rect = new Rect(0, 0, height, height);
            rect.x = width - rect.width - margin;
            rect = MultipleScreens.Rescale(rect);
			if(content.image != null)
				GUI.DrawTexture(rect, content.image, ScaleMode.ScaleToFit);
			// Drawing Content END
			GUI.EndGroup();
			GUI.backgroundColor = colorBackup;

			// Recovery Rotation START
			GUI.matrix = matrixBackup;
			// Recovery Rotation END
        }

        void DrawTitle()
        {
            string title = Global.GetCareerLevelName(Global.careerLevel);
            Rect labelRect = new Rect(titleRect);
            labelRect = MultipleScreens.Rescale(labelRect);
            // Both labels share style, so each one resizes the font for its own text and rect
            // before drawing.
            style.fontSize = B2Font.Resize(labelRect, new GUIContent(title), style);
            GUI.Label(labelRect, title, style);
        }

        void DrawCoin()
        {
            // 아이콘
            Rect iconRect = new Rect(coinRect);
            // The icon takes a slice height/2 wide at the left of the coin row and the label gets
            // the rest: with height 100 and a coinRect width of 290, the icon is 50 wide and the
            // label starts 50 units further right, 240 wide.
            iconRect.width = height / 2;
            iconRect = MultipleScreens.Rescale(iconRect);
            GUI.DrawTexture(iconRect, coinIcon);

            // 코인
            Rect labelRect = new Rect(coinRect);
            labelRect.x += height / 2;
            labelRect.width -= height / 2;
            labelRect = MultipleScreens.Rescale(labelRect);
            style.fontSize = B2Font.Resize(labelRect, new GUIContent(Global.coin.ToString()), style);
            GUI.Label(labelRect, Global.coin.ToString(), style);
        }

        void AddTitle()
        {
            float margin = 10;
            // Top half of the box, between the left margin and the image square: width 400 and
            // height 100 give x 10 to 290 and y 0 to 50.
            titleRect = Rect.MinMaxRect(margin, 0, width - height - margin, height / 2);
        }

        void AddCoin()
        {
            float margin = 10;
            // Bottom half from the same left margin; its width is width - height - margin, so it
            // reaches 10 units further right than the title.
            coinRect = new Rect(margin, height / 2, width - height - margin, height / 2);
            coinIcon = Resources.Load("UI/StatusBox/icon_money") as Texture2D;
        }
    }
}
