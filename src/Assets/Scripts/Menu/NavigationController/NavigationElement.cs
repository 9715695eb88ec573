/*
 * Menu panel that opens when any of its buttons is clicked. It can close every other element first
 * via NavigationController and register itself as the active one. Opening cascades to linked
 * elements before ElementOpened fires. Closing raises ElementClosed only if the panel was actually
 * visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu
{
    public class NavigationElement : MonoBehaviour
    {
        [Tooltip("Навигационный элемент для взаимодействия")]
        [SerializeField]
        protected GameObject element;
        [Tooltip("Другие навигационные элементы которые откроются вместе с этим элементом")]
        [SerializeField]
        protected NavigationElement[] otherNavigationElementsToOpen;
        [Tooltip("Кнопки, которые откроют навигационный элемент")]
        [SerializeField]
        protected Button[] openButtons;
        [Tooltip("Перед открытием элемента, закрыть все остальные элементы")]
        [SerializeField]
        protected bool closeAllOtherWindows;

        public event Action ElementOpened;
        public event Action ElementClosed;

        protected virtual void Awake()
        {
            // Each button gets its own listener that calls the virtual Open, so subclasses'
            // overrides run on click.
            for (int i = 0; i < openButtons.Length; i++)
            {
                openButtons[i].onClick.AddListener(() =>
                {
                    Open();
                });
            }
        }

        public virtual void Open()
        {
            // Closing all elements happens before this one activates, so it is not hidden by its
            // own request.
            if (closeAllOtherWindows == true)
            {
                NavigationController.CloseAllNavigationElements();
                NavigationController.SetActiveNavigationElement(this);
            }

            element.SetActive(true);

            // Linked elements open recursively; elements that list each other would keep reopening
            // without end.
            for (int i = 0; i < otherNavigationElementsToOpen.Length; i++)
            {
                otherNavigationElementsToOpen[i].Open();
            }

            // Raised after linked elements have opened.
            ElementOpened?.Invoke();
        }

        public void Close()
        {
            // Visibility is read before deactivating, so closing an already hidden element raises
            // nothing.
            bool isActive = element.activeInHierarchy;

            element.SetActive(false);

            if (ElementClosed != null && isActive == true)
                ElementClosed();
        }
    }
}
