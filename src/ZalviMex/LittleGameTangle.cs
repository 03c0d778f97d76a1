using UnityEngine;

namespace ZalviMex
{
    /// <summary>
    /// Rapid tapping: every tap on the screen counts. Good, Great and Perfect need 1, 3 and 5 taps
    /// per second of play time (e.g. 10, 30 and 50 in 10 s); reaching Perfect ends the game early.
    /// </summary>
    public class LittleGameTangle : LittleGameBase
    {
        public const string Name = "UGuiPrefabs/LittleGameUI/LittleGameTangle";
        static readonly float[] TapRates = { 1f, 3f, 5f };

        int Goal(int inTier)
        {
            return Mathf.Max(1, Mathf.CeilToInt(PlayTime * TapRates[inTier]));
        }

        public void OnClickTangle()
        {
            if (!IsPlaying) return;
            AddScore();
            MainPanel.PlayClickVfx();
            if (Score >= Goal(2)) GameEnd();
        }

        protected override eLittleGameResult JudgeResult()
        {
            return JudgeByGoals(Goal(0), Goal(1), Goal(2));
        }
    }
}
