/*
 * Singleton that toggles a help panel and the main UI. When a TweenObject is attached, each is
 * faded through its In and Out; otherwise its GameObject is activated or deactivated.
 * HelpPanelVisible mirrors the help panel's state: it is seeded from the panel in Start and
 * flipped on each toggle.
 */
using UnityEngine;

namespace PropertyViewer
{
    using Tween;

    public class GuiManager : MonoBehaviour
    {
        #region Public Members

        public static GuiManager Instance { get; private set; }

        public bool HelpPanelVisible { get; private set; }

        public CanvasGroup HelpPanel;
        public CanvasGroup MainUi;

        #endregion

        #region MonoBehaviour Methods

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                // A duplicate destroys only this component and leaves its GameObject in place.
                Destroy(this);
            }
        }

        private void Start()
        {
            // The panel counts as visible only when it is active and not fully transparent.
            HelpPanelVisible = HelpPanel.gameObject.activeSelf && HelpPanel.alpha > 0;
        }

        #endregion

        #region Public Methods

        public void TestLoad()
        {
            Application.LoadLevel("uimasterplan");
        }

        public void ToggleHelpPanel()
        {
            // The flag is flipped first, so the branch below shows or hides the panel according to
            // the new state.
            HelpPanelVisible = !HelpPanelVisible;
            var tween = HelpPanel.GetComponent<TweenObject>();
            if (tween == null)
            {
                HelpPanel.gameObject.SetActive(HelpPanelVisible);
            }
            else
            {
                if (HelpPanelVisible)
                {
                    tween.In();
                }
                else
                {
                    tween.Out();
                }
            }
        }

        public void HideMainUi()
        {
            // Closing the help panel through ToggleHelpPanel keeps HelpPanelVisible in step;
            // ShowMainUi does not reopen it.
            if (HelpPanelVisible)
            {
                ToggleHelpPanel();
            }
            var tween = MainUi.GetComponent<TweenObject>();
            if (tween != null)
            {
                tween.Out();
            }
            else
            {
                MainUi.gameObject.SetActive(false);
            }
        }

        public void ShowMainUi()
        {
            var tween = MainUi.GetComponent<TweenObject>();
            if (tween != null)
            {
                tween.In();
            }
            else
            {
                MainUi.gameObject.SetActive(true);
            }
        }

        #endregion
    }
}
