/*
 * Shows the character's mood rank icon and fills the experience image with progress toward the
 * next rank, or an empty bar and the normal mood icon without a character.
 */
using UnityEngine;
using UnityEngine.UI;
using ObrivelGUI;

namespace UGui
{
    public class PetInfoUI : MonoBehaviour
    {
        #region Inspecor
        public Image     ImageExp;
        public EnumIcon  RankIcon;
        #endregion

        #region property
        public unitCharacter Character { get; protected set; }
        #endregion

        #region Methods
        public void Refresh(unitCharacter inCharacter)
        {
            Character = inCharacter;
            RefreshInfo();
        }

        private void RefreshInfo()
        {
            if (Character == null)
            {
                ImageExp.fillAmount = 0;
                RankIcon.SetImage((int)eMood.Normal);
            }
            else
            {
                int rankCurrentMood; 
                int rankNextMood;
                Character.GetMoodRank(out rankCurrentMood, out rankNextMood);
                RankIcon.SetImage((int)Character.Mood);

                // Clamping the target to at least 1 avoids dividing by zero and keeps the fill
                // within 0 to 1; e.g. current 30, next 120 fills 0.25, and current 150 is clamped
                // to 120 for a full bar.
                rankNextMood = Mathf.Clamp(rankNextMood, 1, int.MaxValue);
                rankCurrentMood = Mathf.Clamp(rankCurrentMood, 0, rankNextMood);
                ImageExp.fillAmount = (float)rankCurrentMood / (float)rankNextMood;
            }
        }
        #endregion

    }
}
