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
