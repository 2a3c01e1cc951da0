/*
 * Grabs the current screen into a texture and draws it back as the background of this element.
 * Init makes the element visible and starts the Capture coroutine. Until that coroutine finishes
 * at the end of the frame, bg stays null and DrawBg returns early, so nothing is drawn before the
 * capture completes.
 */
using System.Collections;
using Airport2015;
using Airport2015.Data;
using UnityEngine;

namespace Airport2015.Gameplay.UI
{
    public class ScreenCapture : B2Base2D
    {
        public Texture2D bg = null;
        public Rect bgRect;

        /// <summary>
        /// Overrides Awake with an empty body and no base call, so no base Awake work runs for this
        /// element.
        /// </summary>
        public override void Awake()
        {
        }

        public override void Init()
        {
            visible = true;
            StartCoroutine(Capture());
            AddBg();
        }

        public override void OnDraw()
        {
            if (!(visible)) { return; }

            var rect = new Rect(x + offset.x, y + offset.y, width, height);
            rect = MultipleScreens.Rescale(rect, false);

            GUI.BeginGroup(rect);
            {
                GUI.enabled = true;
                GUI.color = new Color(0.5f, 0.5f, 0.5f, 2f);
                DrawBg();
            }
            GUI.EndGroup();
        }

        protected virtual void DrawBg()
        {
            bgRect = new Rect(0, 0, width, height);
            if (bg == null) { return; }
            if (bgRect.width * bgRect.height == 0) { return; }
            var rect = MultipleScreens.Rescale(bgRect, false);
            GUI.DrawTexture(rect, bg);
        }

        public void AddBg()
        {
            bgRect = new Rect(0, 0, width, height);
        }

        IEnumerator Capture()
        {
            // ReadPixels copies from the current render target, so waiting for the end of the
            // frame lets the whole frame finish rendering before it is read. Apply then uploads
            // the pixels so DrawTexture can use them.
            yield return new WaitForEndOfFrame();
            bg = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            // Read screen contents into the texture
            bg.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
            bg.Apply();
        }
    }
}
