using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The main tutorial on a new player's first home screen, and its flag saved through revision/teaching.</summary>
public class TutorialTests
{
    [Fact]
    public void ANewPlayerTalksThenReadsTheMessageThenIsLedIntoTheTutorialBattle()
    {
        using (var run = new GameRun())
        {
            run.Start();
            Assert.Contains("TalkText=\"Newcomer，歡迎加入我們！\"", run.Do("show"));

            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 3");

            // The message step waits for a tap on the tutorial panel; only then does the battle step change the scene.
            string screen = run.Do("show");
            Assert.DoesNotContain("[panel] TalkPanel", screen);
            Assert.Contains("LeftMessage=\"歡迎來到喵喵鎮！", screen);
            Assert.StartsWith("scene tsMainGame", screen);
            run.Do("call TutorialPanel.OnTutorialButtonClicked");
            run.Do("wait 3");
            Assert.StartsWith("scene tsMainBattle", run.Do("show"));
        }
    }

    /// <summary>Steps 4-9: the battle starts and pauses on its message, then on full rage until the tap launches the leader's
    /// skill, is won (Battle_End answered locally, Main unfinished) and leads home to step 10, past the checkpoint of step 9.</summary>
    [Fact]
    public void TheTutorialBattleWaitsForTheTapOnTheLeaderThenIsWonAndLeadsHome()
    {
        using (var run = new GameRun())
        {
            run.Start();
            for (int i = 0; i < 3; i++) run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 3");
            run.Do("call TutorialPanel.OnTutorialButtonClicked");
            run.Do("wait 10");
            Assert.Contains("TalkText=\"準備戰鬥！\"", run.Do("show"));
            run.Do("call TalkNormalUI.OnNextClick"); // the fight starts as the talk closes; its message stays for the step's 2 s
            Assert.Contains("LeftMessage=\"戰鬥開始了！角色會依照速度輪流行動。\"", run.Do("show"));
            run.Do("wait 20");
            string screen = run.Do("show");
            Assert.Contains("LeftMessage=\"怒氣滿了！點擊畫面讓隊長施放必殺技。\"", screen);
            Assert.Contains("RoundText=\"1\"", screen);
            Assert.DoesNotContain("VictoryPage", screen);

            run.Do("call TutorialPanel.OnTutorialButtonClicked");
            run.Do("wait 30");
            Assert.Contains("[scene] VictoryPage", run.Do("show"));
            run.Do("call VictoryPage.OnNextClick");
            run.Do("wait 3");
            screen = run.Do("show");
            Assert.StartsWith("scene tsMainGame", screen);
            Assert.Contains("LeftMessage=\"點擊這裡打開選單", screen);
            Assert.Empty(run.Exceptions);
            run.Do("quit");
            Assert.Contains("\"TutorialId_Main\":9", File.ReadAllText(run.PrefsFile));
        }
    }

    /// <summary>A player back home after the tutorial battle: the checkpoint that step 9 saves (PlayerPrefs).</summary>
    static void AfterTheBattle(GameRun run)
    {
        File.WriteAllText(run.PrefsFile, "{\"TutorialId_Main\":9}");
        run.Start();
    }

    [Fact]
    public void AfterTheBattleATapOnTheHighlightedButtonThenATimerFinishTheTutorialAndTheServerKeepsItsFlag()
    {
        using (var run = new GameRun())
        {
            AfterTheBattle(run);
            run.Do("wait 3");
            Assert.Contains("LeftMessage=\"點擊這裡打開選單", run.Do("show"));

            run.Do("call TutorialPanel.OnTutorialButtonClicked");
            // The wait step holds the end for its two seconds: nothing saved, no daily reward yet.
            Assert.DoesNotContain("DailyLoginRewardPanel", run.Do("show"));
            run.Do("wait 2");
            Assert.Contains("[panel] DailyLoginRewardPanel", run.Do("show"));
            run.Do("quit");

            // The next sign-in shows no tutorial, even without the client's own record: the server's flag says done.
            string prefs = File.ReadAllText(run.PrefsFile);
            Assert.Contains("\"TutorialId_Main\":999", prefs);
            File.WriteAllText(run.PrefsFile, Regex.Replace(prefs, "\"TutorialId_Main\":999,?", ""));
            run.Start();
            run.Do("wait 3");
            string screen = run.Do("show");
            Assert.DoesNotContain("[panel] TutorialPanel", screen);
            Assert.DoesNotContain("[panel] TalkPanel", screen);
        }
    }

    /// <summary>At home, a player who has done every tutorial but those whose flag bits (bit n - 1 for flag n) are in todo.</summary>
    static void HomeWith(GameRun run, int todo)
    {
        run.Server.Seed["player"]["playerinfo"]["player_teaching_main"] = ((1 << 9) - 1) & ~todo;
        run.Start();
        run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
    }

    /// <summary>The preparation tutorial points at the item button, then ends once the page shows again after the items are
    /// picked; the next opening keeps them.</summary>
    [Fact]
    public void ThePreparationTutorialPointsAtTheItemButtonAndEndsWhenThePageIsBack()
    {
        using (var run = new GameRun())
        {
            HomeWith(run, 1 << 1); // BattlePrepare
            run.Do("call EventObj.SetEventID 101001");
            run.Do("call EventObj.DynamicAction");
            for (int i = 0; i < 2; i++) run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 2"); // the page's opening, which shows its buttons
            Assert.Contains("LeftMessage=\"出發前可以在這裡準備道具和隊伍。\"", run.Do("show"));
            run.Do("call TutorialPanel.OnTutorialButtonClicked");
            run.Do("wait 2");
            Assert.Contains("LeftMessage=\"點擊這裡選擇要攜帶的道具。\"", run.Do("show"));
            run.Do("call TutorialPanel.OnTutorialButtonClicked");
            run.Do("call PrepareMissionPage.OnItemClick");
            run.Do("call PrepareItemPanel.OnBagItemClick GeneralIcon");
            run.Do("call PrepareItemPanel.OnReadyClick");
            run.Do("wait 3");
            run.Do("call PrepareMissionPage.OnHideClick");
            run.Do("call EventObj.SetEventID 101001");
            run.Do("call EventObj.DynamicAction");
            for (int i = 0; i < 2; i++) run.Do("call TalkNormalUI.OnNextClick");
            string screen = run.Do("show");
            Assert.DoesNotContain("[panel] TutorialPanel", screen);
            Assert.Contains("CountText=\"5\" MaxCountText=\"Max:99\"", screen); // the item carried
            run.Do("quit");
            Assert.Contains("\"TutorialId_BattlePrepare\":999", File.ReadAllText(run.PrefsFile));
        }
    }

    /// <summary>The recipe, mix and gacha tutorials each point at their button (learn, the first recipe's icon, one shot):
    /// the step waits for its tap instead of passing on.</summary>
    [Fact]
    public void TheRecipeMixAndGachaTutorialsWaitForTheButtonsTheyPointAt()
    {
        using (var run = new GameRun())
        {
            HomeWith(run, 1 << 4 | 1 << 5 | 1 << 6); // MixItem, Recipe, Gacha
            run.Do("call MainGameBasePanel.OnButtonRecipeClicked");
            run.Do("call TutorialPanel.OnTutorialButtonClicked");
            run.Do("wait 2");
            Assert.Contains("LeftMessage=\"用創意點數學習新配方。\"", run.Do("show"));
            run.Do("call TutorialPanel.OnTutorialButtonClicked");
            run.Do("call RecipesPanel.OnButtonRecipeLearnClicked"); // what the learn button does: the mix panel lists the recipe
            run.Do("call MainBoardUI.OnButtonCloseClicked");
            run.Do("call MainGameBasePanel.OnButtonMixClicked");
            run.Do("call TutorialPanel.OnTutorialButtonClicked");
            run.Do("wait 2");
            Assert.Contains("LeftMessage=\"選擇回復藥的配方。\"", run.Do("show"));
            run.Do("call TutorialPanel.OnTutorialButtonClicked");
            run.Do("call MainGameBasePanel.OnButtonCapsuleToyClicked");
            run.Do("call TutorialPanel.OnTutorialButtonClicked");
            run.Do("wait 2");
            Assert.Contains("LeftMessage=\"點擊抽一次。\"", run.Do("show"));
        }
    }
}
