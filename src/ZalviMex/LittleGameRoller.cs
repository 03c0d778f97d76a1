namespace ZalviMex
{
    /// <summary>
    /// Stop the property roller: its pointer passes the mark in the middle of every 0.8 s turn, and
    /// the one stop is judged by how close to the mark it lands; the stop ends the game.
    /// </summary>
    public class LittleGameRoller : LittleGameBase
    {
        public const string Name = "UGuiPrefabs/LittleGameUI/LittleGameRoller";
        const float TurnTime = 0.8f;

        public void OnClickStop()
        {
            if (!IsPlaying) return;
            Result = JudgeTiming(TurnTime);
            AddScore();
            MainPanel.PlayClickVfx();
            GameEnd();
        }
    }
}
