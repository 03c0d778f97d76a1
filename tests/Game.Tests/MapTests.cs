using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>The world map: travelling to an open area loads tsMainEvent with that area's events; a locked area can't be entered;
/// the area's home button asks before going home.</summary>
public class MapTests
{
    [Fact]
    public void AnOpenAreaLoadsTheEventSceneWithItsNpcsAndALockedOneIsRefused()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            // A stage's preparation backed out of leaves no lost battle's talk for the area entered next.
            run.Do("call EventObj.SetEventID 101001");
            run.Do("call EventObj.DynamicAction");
            for (int i = 0; i < 2; i++) run.Do("call TalkNormalUI.OnNextClick");
            run.Do("call PrepareMissionPage.OnHideClick");
            run.Do("call MainGameBasePanel.OnButtonAdentureClicked");
            Assert.Contains("TextObject=\"城鎮廣場 0/3\" TextObject=\"迷霧森林 \"", run.Do("show"));
            // The forest opens only once battle 101002 is won.
            run.Do("call MapPanel.OnMapObjectClicked MapObject#2");
            string screen = run.Do("show");
            Assert.Contains("scene tsMainGame", screen);
            Assert.Contains("TextMessage=\"1:map locked\"", screen);
            run.Do("call MessageBox.OnClose");
            run.Do("call MapPanel.OnMapObjectClicked MapObject#1");
            run.Do("wait 5");
            screen = run.Do("show");
            Assert.Contains("scene tsMainEvent", screen);
            Assert.Contains("ChapterNo=\"城鎮廣場\" TitleText=\"喵喵鎮\"", screen); // the street name shows, and the scene is no longer blocked
            Assert.DoesNotContain("[panel] BlockPanel", screen);
            Assert.DoesNotContain("[panel] TalkPanel", screen);
            run.Do("call Panel_EventUI.ReturnToBase");
            Assert.Contains("TextMessage=\"要回到基地嗎？\"", run.Do("show"));
            run.Do("call MessageBox.OnOk");
            run.Do("wait 5");
            Assert.StartsWith("scene tsMainGame", run.Do("show"));
        }
    }
}

/// <summary>Exploring an area: the town square's NPCs (EventObj#0 Mayor, #1 GiftBox, #2 Clockmaker, #3 LotteryBox).</summary>
public class ExploreTests
{
    static GameRun EnterTown(System.Action<GameRun> seed = null)
    {
        var run = new GameRun();
        if (seed != null) seed(run);
        run.StartHome();
        run.Do("call MainGameBasePanel.OnButtonAdentureClicked");
        run.Do("call MapPanel.OnMapObjectClicked MapObject#1");
        run.Do("wait 5");
        return run;
    }

    [Fact]
    public void TalkGiftLotteryAndADeliveredMission()
    {
        using (var run = EnterTown())
        {
            Assert.DoesNotContain("[panel] BlockPanel", run.Do("show"));
            run.Do("call EventObj.EventAction");
            Assert.Contains("NameText=\"鎮長\" TalkText=\"歡迎來到喵喵鎮，有空多來廣場走走。\"", run.Do("show"));
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("call EventObj#1.EventAction");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 2");
            Assert.Contains("TextMessage=\"獲得 道具：<b><color=#d6462d>回復藥</color></b> X 2\"", run.Do("show"));
            run.Do("call MessageBox.OnClose");
            run.Do("call EventObj#3.EventAction");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 2");
            Assert.Contains("TextTitle=\"獎勵\" TextMessage=\"獲得 素材：", run.Do("show"));
            run.Do("call MessageBox.OnClose");
            // The clockmaker hands out the gear mission, then takes the three gears and pays 300 coins.
            run.Do("call EventObj#2.EventAction");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 2");
            run.Do("call MessageBox.OnOk");
            run.Do("wait 2");
            Assert.Contains("TextMessage=\"取得 委託任務：\\n<b><color=#d6462d>收集齒輪</color></b>\"", run.Do("show"));
            run.Do("call MessageBox.OnClose");
            run.Do("call EventObj#2.EventAction");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 2");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 2");
            Assert.Contains("QuestCompleteInfo=\"<color=#ff0000><b>收集齒輪</b> </color>委託完成！\" RewardInfoText=\"X300\"", run.Do("show"));
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void AGiftComesOnceAndTheLotteryAndDeliveryAskTheirDue()
    {
        // The gift already taken, the day's three draws used, one gear in the bag against the mission's three.
        using (var run = EnterTown(r =>
        {
            var p = r.Server.Seed["player"];
            p["flags_event"].AsArray().Add(new JsonObject { ["flags_event_id"] = 501001 });
            p["map_lottery"] = new JsonObject { ["1001"] = 3 };
            p["materials"][0]["material_count"] = 1;
            p["flags_mission"].AsArray().Add(new JsonObject { ["flags_mission_id"] = 1, ["flags_mission_step"] = 0, ["flags_mission_count"] = 0 });
            p["flags_event"].AsArray().Add(new JsonObject { ["flags_event_id"] = 401001 });
        }))
        {
            string screen = run.Do("show");
            run.Do("call EventObj#1.EventAction");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 2");
            screen = run.Do("show");
            Assert.Contains("TextMessage=\"1:event already done\"", screen);
            run.Do("call MessageBox.OnClose");
            run.Do("call EventObj#3.EventAction");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 2");
            Assert.Contains("TextMessage=\"1:no draws left today\"", run.Do("show"));
            run.Do("call MessageBox.OnClose");
            run.Do("call EventObj#2.EventAction");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 2");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 2");
            screen = run.Do("show");
            Assert.Contains("TextMessage=\"1:not enough to deliver\"", screen);
            Assert.DoesNotContain("QuestResultPanel", screen);
        }
    }
}

/// <summary>Quest hints, the main-story stage menu, and activity battles and ranking.</summary>
public class QuestMenuTests
{
    [Fact]
    public void TheQuestHintListsAnOpenMissionAndGoesToItsArea()
    {
        using (var run = new GameRun())
        {
            // The gear mission is under way; its gears drop in the town's battles, so its hint leads to the town square.
            run.Server.Seed["player"]["flags_mission"].AsArray().Add(new JsonObject { ["flags_mission_id"] = 1, ["flags_mission_step"] = 0, ["flags_mission_count"] = 0 });
            run.StartHome();
            run.Do("call MainGameBasePanel.OnButtonMissionClicked");
            // The gear mission (Specialty 2) is on the character quests' page.
            run.Do("call MainBoardUI.OnPageButtonClicked PageButton#2");
            run.Do("call MainBoardUI.OnChangePageShakeFinished");
            Assert.Contains("QuestTitle=\"收集齒輪\" ProcessStepText=\"0 / 3\"", run.Do("show"));
            run.Do("call GameQuestHintPanel.OnQuestTrackButtonClick GeneralQuestTackerInfo");
            run.Do("wait 5");
            string screen = run.Do("show");
            Assert.Contains("scene tsMainEvent", screen);
            Assert.Contains("ChapterNo=\"城鎮廣場\"", screen);
        }
    }

    [Fact]
    public void TheStageMenuListsAChaptersStagesAndALockedStageAsksForItsQuest()
    {
        using (var run = new GameRun())
        {
            // Stages 1-1 and 1-2 won: stage 1-3 is next, and the forest is open.
            foreach (int id in new[] { 101001, 101002 })
            {
                run.Server.Seed["player"]["flags_battle"].AsArray().Add(new JsonObject { ["flags_battle_id"] = id, ["flags_battle_star"] = 111 });
                run.Server.Seed["player"]["flags_event"].AsArray().Add(new JsonObject { ["flags_event_id"] = id });
            }
            run.StartHome();
            run.Do("call MainGameBasePanel.OnButtonQuestClicked");
            Assert.Contains("ChapterName=\"第一章 喵喵鎮的危機\" ChapterName=\"第二章 森林深處\"", run.Do("show"));
            run.Do("call MainBattlePage.OnButtonMainBattleCharterUIClicked GeneralChapterBar");
            Assert.Contains("StageBattleName=\"廣場的史萊姆\" StageBattleName=\"追擊\" StageBattleName=\"巨石魔像\"", run.Do("show"));
            // Stage 1-3 has no battle: the mission that opens it is handed out, then the game offers to go to its area.
            run.Do("call MainBattleStageUI.OnButtonMainBattleStageUIClicked StageEntryHandler#2");
            run.Do("call MainBattleStageUI.OnButtonMainBattleStageLaunchClicked");
            Assert.Contains("TextMessage=\"需要先完成委託才能通過，要前往委託地點嗎？\"", run.Do("show"));
            // The mission's area opens there; its rock (EventObj#1) moves the mission on, which stage 1-4 waits for.
            run.Do("call MessageBox.OnOk");
            run.Do("wait 5");
            Assert.Contains("ChapterNo=\"迷霧森林\"", run.Do("show"));
            run.Do("call EventObj#1.EventAction");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 2");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 2");
            Assert.Contains("RewardDataInfoText=\"<color=#ff0000><b>清除路障</b> </color>委託進度更新！\"", run.Do("show"));
        }
    }

    [Fact]
    public void TheActivityRankingComesFromThePlayersScores()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["activity_battle_score"].AsArray().Add(new JsonObject { ["id"] = "201001", ["score"] = 500 });
            run.StartHome();
            run.Do("call MainGameBasePanel.OnButtonQuestClicked");
            run.Do("call MainBoardUI.OnPageButtonClicked PageButton#1");
            run.Do("call MainBoardUI.OnChangePageShakeFinished");
            Assert.Contains("ChapterName=\"活動 南瓜祭\"", run.Do("show"));
            run.Do("call ActivityBattlePage.OnButtonActivityBattleRankUIOpen GeneralActivityChapterBar");
            string screen = run.Do("show");
            Assert.Contains("TextTitle=\"活動排行\"", screen);
            Assert.Contains("NameText=\"Newcomer\" LvText=\"LV.5\" ScoreText=\"Score:500\"", screen);
        }
    }
}
