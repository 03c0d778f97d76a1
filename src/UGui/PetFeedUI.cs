/*
 * Shows the feed count from the player's interactive data and enables the feed button only while
 * feeding is allowed; when it is not, a countdown to the reset time replaces the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UGui;

namespace UGui
{
    public class PetFeedUI : MonoBehaviour
    {
        #region Inspecor
        public Button ButtonFeed;
        public Image  ImageIcon;
        public Text   TextFeedCount;
        public TimerUI TimerUi;
        #endregion

        #region property
        public unitCharacter Data { get; protected set; }
        #endregion

        #region Methods
        /// <summary>
        /// Re-reads the save data after RefreshCount; the countdown is set only when feeding is
        /// unavailable, and its completion calls RefreshCount again, which re-evaluates Feedable at
        /// that moment.
        /// </summary>
        public void Refresh()
        {
            RefreshCount();

            unitInteractiveData interactiveData = ManagerSave.Player.InteractiveData;

            bool isCountZero = !interactiveData.Feedable;

            if (isCountZero)
            {
                TimerUi.SetCountdownDateTime(interactiveData.ResetTime,
                                            delegate()
                                            {
                                                RefreshCount();
                                            });
            }
        }

        private void RefreshCount()
        {
            unitInteractiveData interactiveData = ManagerSave.Player.InteractiveData;

            bool isCountZero = !interactiveData.Feedable;
           
            ButtonFeed.interactable = !isCountZero;
            TextFeedCount.text = interactiveData.FeedCount.ToString();

            // Timer and icon are never shown together.
            TimerUi.gameObject.SetActive(isCountZero);
            ImageIcon.gameObject.SetActive(!isCountZero);
        }
        #endregion
    }
}
