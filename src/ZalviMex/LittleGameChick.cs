using UnityEngine;

namespace ZalviMex
{
    /// <summary>
    /// Catch the chicks: one chick pops out every 1.5 s and stays 0.6 s; a tap while it is out
    /// catches it. Good, Great and Perfect need a third, two thirds and all of the chicks (in 10 s:
    /// 6 chicks, so 2, 4 and 6); catching all ends the game early.
    /// </summary>
    public class LittleGameChick : LittleGameBase
    {
        public const string Name = "UGuiPrefabs/LittleGameUI/LittleGameChick";
        public GameObject ChickObject;
        const float ChickCycle = 1.5f;
        const float ChickStay = 0.6f;
        int CaughtChick = -1;

        int ChickCount { get { return Mathf.Max(1, (int)(PlayTime / ChickCycle)); } }
        int ChickIndex { get { return (int)(Elapsed / ChickCycle); } }

        bool IsChickOut
        {
            get { return IsPlaying && ChickIndex < ChickCount && ChickIndex != CaughtChick && Elapsed - ChickIndex * ChickCycle < ChickStay; }
        }

        public override void GameInit(LittleGamePanel inPanel)
        {
            CaughtChick = -1;
            base.GameInit(inPanel);
        }

        protected override void Update()
        {
            base.Update();
            if (ChickObject != null) ChickObject.SetActive(IsChickOut);
        }

        public void OnClickChick()
        {
            if (!IsChickOut) return;
            CaughtChick = ChickIndex;
            AddScore();
            MainPanel.PlayClickVfx();
            if (Score >= ChickCount) GameEnd();
        }

        protected override eLittleGameResult JudgeResult()
        {
            int count = ChickCount;
            return JudgeByGoals(Mathf.CeilToInt(count / 3f), Mathf.CeilToInt(count * 2 / 3f), count);
        }
    }
}
