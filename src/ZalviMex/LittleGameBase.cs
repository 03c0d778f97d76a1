using UGui;
using UnityEngine;
using UnityEngine.UI;

namespace ZalviMex
{
    /// <summary>
    /// Base of the little-game panels that LittleGamePanel opens inside a battle. It keeps the play
    /// time, the skill's three values and the end callback, runs the clock from GameStart, and ends
    /// the game when the time is up or when the game calls GameEnd on success. Without input the
    /// result stays Bad.
    /// </summary>
    public class LittleGameBase : BaseUiPanel
    {
        public Text ScoreText;
        public bool IsPlaying = false;
        public float RemainTime = 0f;
        public int Score = 0;
        protected LittleGamePanel MainPanel;
        protected float PlayTime = 10f;
        protected eLittleGameResult Result = eLittleGameResult.Bad;
        int[] Values = new int[3];
        DelegateLittleGameAction EndCallback;

        /// <summary>
        /// Seconds since GameStart.
        /// </summary>
        protected float Elapsed { get { return PlayTime - RemainTime; } }

        /// <summary>
        /// inValueOne/Two/Tri are the skill's AddFunc values given for Good, Great and Perfect.
        /// </summary>
        public void SetData(float inTime, int inValueOne, int inValueTwo, int inValueTri, DelegateLittleGameAction inEnd)
        {
            PlayTime = inTime;
            Values = new int[] { inValueOne, inValueTwo, inValueTri };
            EndCallback = inEnd;
        }

        /// <summary>
        /// Called during the ready tip; the panel may be reused, so every run starts clean.
        /// </summary>
        public virtual void GameInit(LittleGamePanel inPanel)
        {
            MainPanel = inPanel;
            IsPlaying = false;
            RemainTime = PlayTime;
            Result = eLittleGameResult.Bad;
            Score = 0;
            ShowScore();
        }

        public virtual void GameStart()
        {
            IsPlaying = true;
            RemainTime = PlayTime;
            MainPanel.ShowTimeBar(true);
            MainPanel.PlayTimeBar(PlayTime);
        }

        protected virtual void Update()
        {
            if (!IsPlaying) return;
            RemainTime -= Time.deltaTime;
            if (RemainTime <= 0f)
            {
                RemainTime = 0f;
                GameEnd();
            }
        }

        /// <summary>
        /// Judges the result, shows its badge and tells LittleGamePanel; runs once per game.
        /// </summary>
        protected void GameEnd()
        {
            if (!IsPlaying) return;
            IsPlaying = false;
            Result = JudgeResult();
            MainPanel.StopTimeBar();
            MainPanel.ShowTimeBar(false);
            MainPanel.PlayScore(Result);
            if (EndCallback != null) EndCallback();
        }

        protected virtual eLittleGameResult JudgeResult()
        {
            return Result;
        }

        /// <summary>
        /// Score against three goals: below inGood is Bad, from inPerfect up Perfect.
        /// </summary>
        protected eLittleGameResult JudgeByGoals(int inGood, int inGreat, int inPerfect)
        {
            if (Score >= inPerfect) return eLittleGameResult.Perfect;
            if (Score >= inGreat) return eLittleGameResult.Great;
            if (Score >= inGood) return eLittleGameResult.Good;
            return eLittleGameResult.Bad;
        }

        /// <summary>
        /// Timing of a press against a beat whose mark sits in the middle of each beat: within
        /// 0.06 s of it Perfect, 0.15 s Great, 0.3 s Good, else Bad. E.g. a 1 s beat pressed at
        /// 2.55 s is 0.05 s off: Perfect.
        /// </summary>
        protected eLittleGameResult JudgeTiming(float inBeat)
        {
            float phase = Elapsed / inBeat;
            float offset = Mathf.Abs(phase - Mathf.FloorToInt(phase) - 0.5f) * inBeat;
            if (offset <= 0.06f) return eLittleGameResult.Perfect;
            if (offset <= 0.15f) return eLittleGameResult.Great;
            if (offset <= 0.3f) return eLittleGameResult.Good;
            return eLittleGameResult.Bad;
        }

        protected void AddScore()
        {
            Score++;
            ShowScore();
        }

        void ShowScore()
        {
            if (ScoreText != null) ScoreText.text = Score.ToString();
        }

        public eLittleGameResult GetResult()
        {
            return Result;
        }

        /// <summary>
        /// The skill value the result earns: 0 for Bad, else the value given for its tier.
        /// </summary>
        public int GetValue()
        {
            return (Result == eLittleGameResult.Bad) ? 0 : Values[(int)Result - 1];
        }
    }
}
