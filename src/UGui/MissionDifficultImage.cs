using UnityEngine;

namespace UGui
{
    /// <summary>
    /// The difficulty badge of the preparation page: the team's strength (members plus helper)
    /// against the enemies of every wave, scored by PrepareMissionPage.GetMissionDifficultRate, as
    /// one of five images, hardest first like PrepareMissionPage.GetDifficultyLevel.
    /// </summary>
    public class MissionDifficultImage : MonoBehaviour
    {
        public EnumIcon DifficultIcon;
        public EnumText DifficultText;

        /// <summary>
        /// Enemy score over team score at which each image starts: 1.5 or more is 0 (hardest),
        /// 1.2 is 1, 0.9 is 2, 0.6 is 3, anything lower 4. For example 1200 against 1000 is 1.
        /// </summary>
        public float[] RateSteps = { 1.5f, 1.2f, 0.9f, 0.6f };

        public void Refresh(ref baseBattle refData)
        {
            int myScore = 0, enemyScore = 0;
            PrepareMissionPage page = GetComponentInParent<PrepareMissionPage>();
            if (page != null && refData.Waves != null)
                page.GetMissionDifficultRate(refData, ref myScore, ref enemyScore);

            float rate = enemyScore / (float)Mathf.Max(1, myScore);
            int level = 0;
            while (level < RateSteps.Length && rate < RateSteps[level])
                level++;

            UIHelper.SetEnum(DifficultIcon, level);
            UIHelper.SetEnum(DifficultText, level);
        }
    }
}
