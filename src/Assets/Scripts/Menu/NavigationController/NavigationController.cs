/*
 * Tracks the open menu elements in static state shared by every element. Awake collects all
 * NavigationElements, creates an empty history stack and opens the start element. Elements push
 * themselves through SetActiveNavigationElement, and BackMenuElement steps back in that history.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Menu
{
    public class NavigationController : MonoBehaviour
    {
        [SerializeField]
        NavigationElement startElement;
        private static NavigationElement[] allNavigationElements;

        private static Stack<NavigationElement> elementCallStack;

        void Awake()
        {
            allNavigationElements = FindObjectsOfType<NavigationElement>();

            elementCallStack = new Stack<NavigationElement>();

            // The stack must exist before the start element opens, since opening may push onto it.
            startElement.Open();
        }

        /// <summary>
        /// Before Awake has run, the array is null and nothing is closed.
        /// </summary>
        public static void CloseAllNavigationElements()
        {
            if (allNavigationElements != null)
            {
                for (int i = 0; i < allNavigationElements.Length; i++)
                {
                    allNavigationElements[i].Close();
                }
            }
        }

        public static void SetActiveNavigationElement(NavigationElement navigationElement)
        {
            elementCallStack.Push(navigationElement);
        }

        /// <summary>
        /// The first Pop discards the current element and the second returns the one before it.
        /// With fewer than two entries, Stack.Pop throws InvalidOperationException. The returned
        /// element is no longer on the stack, so opening it is what records it again.
        /// </summary>
        public static NavigationElement BackMenuElement()
        {
            elementCallStack.Pop();

            return elementCallStack.Pop();
        }
    }
}
