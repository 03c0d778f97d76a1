/*
 * Shows the walk count, enables the button only while Walkable, and swaps the icon for a countdown
 * when walking is unavailable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class PetWalkUI : MonoBehaviour
    {
        #region Inspecor
        public Button ButtonFeed;
        public Image ImageIcon;
        public Text TextWalkCount;
        public TimerUI TimerUi;
        #endregion

        #region property
        public unitCharacter Data { get; protected set; }
        #endregion

        #region Methods
        public void Refresh()
        {
            RefreshCount();

            unitInteractiveData interactiveData = ManagerSave.Player.InteractiveData;

            bool isCountZero = !interactiveData.Walkable;

            if (isCountZero)
            {
                // With walks left and a cooldown pending the timer counts to the cooldown end;
                // otherwise it counts to the reset time. Either way completion re-runs
                // RefreshCount, which re-reads Walkable.
                TimerUi.SetCountdownDateTime( (interactiveData.WalkCount > 0 && interactiveData.LeftWalkCd > 0) ? interactiveData.WalkCdTime : interactiveData.ResetTime , delegate()
                {
                    RefreshCount();
                });
            }
        }

        private void RefreshCount()
        {
            unitInteractiveData interactiveData = ManagerSave.Player.InteractiveData;

            bool canWalk = interactiveData.Walkable;

            ButtonFeed.interactable = canWalk;
            TextWalkCount.text = interactiveData.WalkCount.ToString();

            TimerUi.gameObject.SetActive(!canWalk);
            ImageIcon.gameObject.SetActive(canWalk);
        }
        #endregion
    }
}
