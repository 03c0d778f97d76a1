using Xunit;

public class BattleTests
{
    // The stage's shared EventObj opens the prepare panel (the Button_FormManager's form is set in the scene).
    static string Prepare(GameRun run)
    {
        run.Do("set Button_FormManager.Form PrepareBattle_Mission");
        run.Do("call EventObj.SetEventID 101001");
        run.Do("call EventObj.DynamicAction");
        for (int i = 0; i < 5; i++) run.Do("call TalkNormalUI.OnNextClick");
        return run.Do("show");
    }

    [Fact]
    public void FightSpendsBiscuitsAndLoadsTheBattle()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            Assert.Contains("LevelCost=\"2/8\"", Prepare(run));
            run.Do("call PrepareMissionPage.OnFightingClick");
            run.Do("call MessageBox.OnOk");
            run.Do("call PrepareFriendPanel.OnOkClick");
            string screen = run.Do("wait 5");
            screen = run.Do("show");
            Assert.StartsWith("scene tsMainBattle", screen);
        }
    }

    // The first battle (one wave of slimes, a talk before it): the fighters act over simulated time until it is won.
    [Fact]
    public void TheFightIsWonAndTheVictoryPageShowsItsReward()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            Prepare(run);
            run.Do("call PrepareMissionPage.OnFightingClick");
            run.Do("call MessageBox.OnOk");
            run.Do("call PrepareFriendPanel.OnOkClick");
            run.Do("wait 8");
            Assert.Contains("TalkText=\"準備戰鬥！\"", run.Do("show"));
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 60");
            string screen = run.Do("show");
            Assert.Contains("WaveText=\"1/1\"", screen);
            // Battle 101001's coin, creative points and Exp, and a crystal for each of the three new stars.
            Assert.Contains("CoinText=\"100\" CrystalText=\"3\" PointText=\"2\" ExpText=\"50\"", screen);
            run.Do("call VictoryPage.OnNextClick");
            Assert.Contains("[scene] DrawingGiftPage", run.Do("show")); // the gift boxes and the way home: BattleRewardTests
        }
    }

    [Fact]
    public void TooFewBiscuitsShowsTheGamesMessage()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["playerinfo"]["player_biscuit"] = 1;
            run.StartHome();
            Prepare(run);
            run.Do("call PrepareMissionPage.OnFightingClick");
            string screen = run.Do("show");
            Assert.StartsWith("scene tsMainGame", screen);
            Assert.Contains("[panel] MessageBox", screen);
        }
    }
}
