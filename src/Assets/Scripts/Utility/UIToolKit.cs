/*
 * Toggles paging buttons by tinting their UISprite and switching their BoxCollider on or off, and
 * decides which button of a previous/next pair stays clickable for a given index.
 */
using UnityEngine;

namespace Assets.Scripts.Utility
{
    public static class UIToolKit
    {
        public static void InActiveButton(GameObject button)
        {
            button.GetComponent<UISprite>().color = Color.white;
            button.GetComponent<BoxCollider>().enabled = false;
        }

        public static void ActiveButton(GameObject button)
        {
            button.GetComponent<UISprite>().color = Color.gray;
            button.GetComponent<BoxCollider>().enabled = true;
        }

        /// <summary>
        /// The last-index case is checked first, so with totalCount 1 and currentIndex 0 the
        /// previous button is enabled and next is disabled; index 2 of 5 enables both.
        /// </summary>
        public static void SetButtonPair(int currentIndex, int totalCount, GameObject preButton, GameObject nextButton)
        {
            if (currentIndex >= (totalCount - 1))
            {
                ActiveButton(preButton);
                InActiveButton(nextButton);
            }
            else if (currentIndex <= 0)
            {
                InActiveButton(preButton);
                ActiveButton(nextButton);
            }
            else
            {
                ActiveButton(preButton);
                ActiveButton(nextButton);
            }
        }
    }
}
