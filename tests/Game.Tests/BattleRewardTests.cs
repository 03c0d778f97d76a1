using Xunit;

/// <summary>After a won battle: the gift boxes (Battle_Lottery), the reward page, and the way home.</summary>
public class BattleRewardTests
{
    // Battle 101001 fought and won, its victory page passed: the gift boxes are on screen.
    static string WinAndOpenTheGiftBoxes(GameRun run)
    {
        run.StartHome();
        run.Do("call EventObj.SetEventID 101001");
        run.Do("call EventObj.DynamicAction");
        for (int i = 0; i < 5; i++) run.Do("call TalkNormalUI.OnNextClick");
        run.Do("call PrepareMissionPage.OnFightingClick");
        run.Do("call MessageBox.OnOk");
        run.Do("call PrepareFriendPanel.OnOkClick");
        run.Do("wait 8");
        run.Do("call TalkNormalUI.OnNextClick");
        run.Do("wait 60");
        run.Do("call VictoryPage.OnNextClick");
        run.Do("wait 1");
        return run.Do("show");
    }

    // A box for each of the battle's two gifts; the first draw is free, the second costs BattleLotteryCrystal1 (10).
    // Home again, the header shows the battle's coin (5000 + the first day's login gift 500 + 100) and crystals (100 + 3 stars - 10).
    [Fact]
    public void TheGiftBoxesAreDrawnAndThePlayerGoesHomeWithTheReward()
    {
        using (var run = new GameRun())
        {
            string screen = WinAndOpenTheGiftBoxes(run);
            Assert.Contains("[scene] DrawingGiftPage", screen);
            run.Do("call GiftBox.OnBoxClick");
            Assert.Contains("[scene] GiftBox\n  texts: CountText=\"x1\" CrystalText=\"10\"", run.Do("show"));
            run.Do("call GiftBox#1.OnBoxClick");
            run.Do("call MessageBox.OnOk");
            run.Do("call DrawingGiftPage.OnOkClick");
            Assert.Contains("[scene] RewardPage", run.Do("show"));
            run.Do("call RewardPage.OnOkClick");
            run.Do("wait 5");
            Assert.Contains("TalkText=\"贏了！咪拉，妳沒事吧？\"", run.Do("show"));
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 3");
            screen = run.Do("show");
            Assert.StartsWith("scene tsMainGame", screen);
            Assert.Contains("TextNumber=\"5600\" TextNumber=\"93\"", screen);
        }
    }

    [Fact]
    public void WithTooFewCrystalsTheSecondBoxStaysShut()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["playerinfo"]["player_crystal"] = 0;
            WinAndOpenTheGiftBoxes(run);
            run.Do("call GiftBox.OnBoxClick");
            run.Do("call GiftBox#1.OnBoxClick");
            string screen = run.Do("show");
            Assert.Contains("TextMessage=\"水晶不足。\"", screen);
            Assert.Contains("[scene] GiftBox#1\n  texts: CrystalText=\"10\"\n", screen);
        }
    }

    // Battle 102002 (two waves, advised level 7) is lost by the new player's team at level 1: tapping the screen offers to continue.
    static string LoseAndTapToContinue(GameRun run)
    {
        foreach (var ch in run.Server.Seed["player"]["characters"].AsArray()) ch["character_level"] = 1;
        run.StartHome();
        run.Do("call EventObj.SetEventID 102002");
        run.Do("call EventObj.DynamicAction");
        run.Do("call TalkNormalUI.OnNextClick");
        run.Do("call PrepareMissionPage.OnFightingClick");
        run.Do("call MessageBox.OnOk");
        run.Do("call PrepareFriendPanel.OnOkClick");
        run.Do("wait 8");
        run.Do("wait 130");
        run.Do("call GameBattleMode.CheckIfContinue");
        return run.Do("show");
    }

    [Fact]
    public void ALostBattleOffersToContinueAndRetreatingGoesHomeWithNothing()
    {
        using (var run = new GameRun())
        {
            Assert.Contains("TextMessage=\"要花費30水晶繼續戰鬥嗎？\"", LoseAndTapToContinue(run));
            run.Do("call MessageBox.OnClose");
            run.Do("wait 8");
            string screen = run.Do("show");
            Assert.StartsWith("scene tsMainGame", screen);
            Assert.Contains("TextBiscuit=\"4/10\" TextNumber=\"5500\" TextNumber=\"100\"", screen);
        }
    }

    // Fewer crystals than CrystalToContinue (30): the scene's standalone setting is off, so the check holds and the
    // only way is home.
    [Fact]
    public void WithTooFewCrystalsALostBattleGoesHome()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["playerinfo"]["player_crystal"] = 10;
            Assert.Contains("TextMessage=\"水晶不足，無法繼續戰鬥。\"", LoseAndTapToContinue(run));
            run.Do("call MessageBox.OnOk");
            run.Do("wait 8");
            Assert.StartsWith("scene tsMainGame", run.Do("show"));
        }
    }

    [Fact]
    public void ContinuingALostBattleFightsOn()
    {
        using (var run = new GameRun())
        {
            Assert.Contains("RoundText=\"6\"", LoseAndTapToContinue(run));
            run.Do("call MessageBox.OnOk");
            run.Do("wait 2");
            Assert.Contains("RoundText=\"7\"", run.Do("show"));
        }
    }
}
