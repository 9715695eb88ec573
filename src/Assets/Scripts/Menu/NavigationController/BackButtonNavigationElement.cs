/*
 * Navigation element with a back button that returns to the previous entry on the
 * NavigationController stack and opens it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu
{
    public class BackButtonNavigationElement : NavigationElement
    {
        [SerializeField]
        private Button backButton;

        public override void Open()
        {
            base.Open();

            // Open can run many times, so the old listener is removed first to keep one handler
            // per press.
            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(() =>
            {
                NavigationElement prevElement = NavigationController.BackMenuElement();
                prevElement.Open();
            });
        }
    }
}
