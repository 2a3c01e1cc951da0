/*
 * Keeps a stack of open popups and creates question and info dialogs on its own GameObject.
 * PopupHandler returns the registered instance or builds a new GameObject carrying the component.
 * Awake both creates the popup list and registers the instance, so one placed in a scene becomes
 * the shared one. Popups register through Add and Remove, each of which renumbers depths so the
 * newest popup gets depth 0.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Airport2015.Gameplay{
    public class PopupManager : MonoBehaviour
    {
        private static PopupManager g_PopupManager;

        public static PopupManager PopupHandler
        {
            get
            {
                if (PopupManager.g_PopupManager == null)
                {
                    GameObject mar = new GameObject("PopupManager");
                    PopupManager.g_PopupManager = mar.AddComponent<PopupManager>();
                }
                return PopupManager.g_PopupManager;
            }
        }
        public static bool HasPopup
        {
            // Reading this creates the manager if none exists yet.
            get { return PopupManager.PopupHandler.m_PopupList.Count > 0; }
        }

        public List<GuiPopupBasic> m_PopupList;

        private void Awake()
        {
            this.m_PopupList = new List<GuiPopupBasic>();
            PopupManager.g_PopupManager = this;
        }

        public void AskQuestion(GameObject go,string title,string contect,string callback, string posstiveAns, string negativeAns)
        {
            // Each question adds another GuiPopup component to the manager's GameObject; the
            // negative answer is passed before the positive one.
            GuiPopup qp = this.gameObject.AddComponent<GuiPopup>() as GuiPopup;
            qp.SetPopupContent(PopupIconType.QUESTION, title, contect, negativeAns, posstiveAns);
            qp.SetCallback(go, callback);
            qp.Show(true);
        }

        public void AskQuestion(GameObject go, string title, string contect, string callback)
        {
            AskQuestion(go, title, contect, callback, "Yes", "No");
        }

        public void ShowInfo(GameObject go, string title, string contect, string callback, string btnText)
        {
            GuiPopup qp = this.gameObject.AddComponent<GuiPopup>() as GuiPopup;
            // An info popup has a single button, so the second button text is left empty.
            qp.SetPopupContent(PopupIconType.INFO, title, contect, btnText, string.Empty);
            qp.SetCallback(go, callback);
            qp.Show(true);
        }

        public void ShowInfo(GameObject go, string title, string contect, string callback)
        {
            ShowInfo(go, title, contect, callback, "OK");
        }

        public static void Add(GuiPopupBasic popup)
        {
            PopupManager.PopupHandler.m_PopupList.Add(popup);
            PopupManager.PopupHandler.UpdateDepth();
        }

        public static void Remove(GuiPopupBasic popup)
        {
            PopupManager.PopupHandler.m_PopupList.Remove(popup);
            PopupManager.PopupHandler.UpdateDepth();
        }

        public void UpdateDepth()
        {
            int depth = 0;
            // Walks back from the newest entry: with the list [A, B, C], C gets 0, B gets 1 and A
            // gets 2.
            for (int i = m_PopupList.Count - 1; i >= 0; i--)
            {
                m_PopupList[i].m_Depth = depth;
                depth++;
            }
        }
    }
}
