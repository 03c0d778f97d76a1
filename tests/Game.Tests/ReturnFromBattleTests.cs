using Xunit;

/// <summary>Home from a won battle (ManagerUI.LateCheckEventEnd): the closing talk, the reward event, the map the
/// win opens, the stage menu.</summary>
public class ReturnFromBattleTests
{
    // A team at level 20 (the golems beat the new player's team) at home; the stage's shared EventObj opens battles.
    static void Home(GameRun run)
    {
        foreach (var ch in run.Server.Seed["player"]["characters"].AsArray()) ch["character_level"] = 20;
        run.StartHome();
        run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
    }

    // The stage's event from its opening talk to home again, the gift boxes left shut; returns the screen at home.
    static string WinAndGoHome(GameRun run, int eventId, int talkLines)
    {
        if (eventId != 0)
        {
            run.Do("call EventObj.SetEventID " + eventId);
            run.Do("call EventObj.DynamicAction");
        }
        for (int i = 0; i < talkLines; i++) run.Do("call TalkNormalUI.OnNextClick");
        run.Do("call PrepareMissionPage.OnFightingClick");
        run.Do("call MessageBox.OnOk");
        run.Do("call PrepareFriendPanel.OnOkClick");
        run.Do("wait 150");
        run.Do("call TalkNormalUI.OnNextClick"); // the boss wave's closing line, where the battle has one
        run.Do("wait 2");
        run.Do("call VictoryPage.OnNextClick");
        run.Do("call DrawingGiftPage.OnOkClick");
        run.Do("call RewardPage.OnOkClick");
        run.Do("wait 5");
        return run.Do("show");
    }

    // Stage 1-4 (the golem) ends with talk 6006 and reward event 501002 (2 energy stones); it is chapter 1's last stage,
    // so the stage menu opens at chapter 2.
    [Fact]
    public void AWonStoryBattleTalksGivesItsRewardAndReopensTheStageMenu()
    {
        using (var run = new GameRun())
        {
            Home(run);
            string screen = WinAndGoHome(run, 101004, 2);
            Assert.StartsWith("scene tsMainGame", screen);
            Assert.Contains("TalkText=\"終於打倒巨石魔像了。\"", screen);
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("call TalkNormalUI.OnNextClick");
            screen = run.Do("show");
            Assert.Contains("TextMessage=\"獲得 素材：<b><color=#d6462d>能量石</color></b> X 2\"", screen);
            Assert.Contains("ChapterName=\"第二章 森林深處\"", screen);
            Assert.Contains("StageBattleName=\"森林入口\" StageBattleName=\"森林深處\"", screen);
            Assert.DoesNotContain("[panel] MapOpenResultPanel", screen);
        }
    }

    // Stage 2-2's battle opens map 1003 (Parameter Map): the notice shows on the first return for 3 seconds, not on the
    // next; played again, the battle ends no story event, so no talk either.
    [Fact]
    public void TheMapABattleOpensIsAnnouncedOnce()
    {
        using (var run = new GameRun())
        {
            Home(run);
            Assert.Contains("TalkText=\"喵喵鎮和平了！\"", WinAndGoHome(run, 102002, 1));
            run.Do("call TalkNormalUI.OnNextClick");
            string screen = run.Do("show");
            Assert.Contains("MapOpenInfoText=\"<color=#FF0000>喵喵港</color> 地圖開啟\"", screen);
            Assert.Contains("StageBattleName=\"森林入口\" StageBattleName=\"森林深處\"", screen);
            run.Do("wait 3");
            Assert.DoesNotContain("[panel] MapOpenResultPanel", run.Do("show"));
            run.Do("call MainBattleStageUI.OnButtonMainBattleStageUIClicked StageEntryHandler#1");
            run.Do("call MainBattleStageUI.OnButtonMainBattleStageLaunchClicked");
            screen = WinAndGoHome(run, 0, 0);
            Assert.Contains("TextNumber=\"6000\"", screen); // both wins' coin (5000 + the first day's 500 + 2 x 250)
            Assert.Contains("[panel] BattleMenuPanel", screen);
            Assert.Contains("StageBattleName=\"森林入口\" StageBattleName=\"森林深處\"", screen); // the new scene's menu, at the stage page
            Assert.DoesNotContain("[panel] BattleVictoryPanel", screen); // the battle's panels went with its scene
            Assert.DoesNotContain("[panel] TalkPanel", screen);
            Assert.DoesNotContain("[panel] MapOpenResultPanel", screen);
        }
    }

    // Stage 1-2 has no closing talk and no reward event: home, the stage menu opens at once at its chapter.
    [Fact]
    public void AStageWithoutClosingTalkReopensTheStageMenuAtOnce()
    {
        using (var run = new GameRun())
        {
            Home(run);
            string screen = WinAndGoHome(run, 101002, 1);
            Assert.DoesNotContain("[panel] TalkPanel", screen);
            Assert.Contains("StageBattleName=\"廣場的史萊姆\" StageBattleName=\"追擊\" StageBattleName=\"巨石魔像\"", screen);
        }
    }

    // The activity 南瓜祭 (event 201001) is ranked: each win adds its score, from 500 to 1000 by the stars (Battles 201001),
    // 1000 for three; the second is started again from the activity's stage list, where the first win came back to. The
    // same wins count for the battle achievements of a player who has won nothing yet: the first finishes 初次勝利 (1 of 1),
    // which then counts no more, and its gift is claimed.
    [Fact]
    public void TwoWonActivityBattlesRankThePlayerAndCountForTheBattleAchievements()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["flags_achievement"].AsArray().Clear();
            Home(run);
            WinAndGoHome(run, 201001, 1);
            run.Do("call ActivityBattleStageUI.OnButtonMainBattleStageUIClicked GeneralActivityStageBar");
            WinAndGoHome(run, 0, 1);
            run.Do("call ActivityBattlePage.OnButtonActivityBattleCharterUIClose");
            run.Do("call ActivityBattlePage.OnButtonActivityBattleRankUIOpen GeneralActivityChapterBar");
            Assert.Contains("RankText=\"Rank:1\" NameText=\"Newcomer\" LvText=\"LV.20\" ScoreText=\"Score:2000\"", run.Do("show"));
            run.Do("call DockPanel.OnButtonAchievemntClicked");
            string screen = run.Do("show");
            Assert.Contains("AchievementTitle=\"初次勝利\" ProcessStepText=\"1 / 1\"", screen);
            Assert.Contains("AchievementTitle=\"百戰百勝\" ProcessStepText=\"2 / 10\"", screen);
            run.Do("call AchievementPanel.OnGotAchievementButtonClick GeneralAchievementInfo");
            Assert.Contains("獲得遊戲幣:500", run.Do("show"));
        }
    }
}
