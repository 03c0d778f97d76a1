using UnityEngine;

namespace ZalviMex
{
    /// <summary>
    /// Squeeze the duck in time: the duck swells to its loudest in the middle of every 1 s beat,
    /// and each of three presses is judged by its timing (shown on the tap image). The result is
    /// the average of the three, rounded down; presses not made count as Bad. The third press ends
    /// the game.
    /// </summary>
    public class LittleGameScreamDuck : LittleGameBase
    {
        public const string Name = "UGuiPrefabs/LittleGameUI/LittleGameScreamDuck";
        const float Beat = 1f;
        const int DuckCount = 3;
        int TotalScore = 0;

        public override void GameInit(LittleGamePanel inPanel)
        {
            TotalScore = 0;
            base.GameInit(inPanel);
            MainPanel.SetTapImage(eLittleGameResult.Bad, true);
        }

        public override void GameStart()
        {
            base.GameStart();
            MainPanel.TapFadePlay(true);
            MainPanel.TapTweenPlay(true);
            MainPanel.TapScalePlay(true, Vector3.one, Beat * 0.5f);
        }

        public void OnPressDuck()
        {
            if (!IsPlaying) return;
            eLittleGameResult press = JudgeTiming(Beat);
            TotalScore += (int)press;
            AddScore();
            MainPanel.SetTapImage(press);
            MainPanel.ScoreImageFade();
            MainPanel.PlayClickVfx();
            if (Score >= DuckCount) GameEnd();
        }

        protected override eLittleGameResult JudgeResult()
        {
            return (eLittleGameResult)(TotalScore / DuckCount);
        }
    }
}
