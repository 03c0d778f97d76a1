using Xunit;

/// <summary>The older NGUI board: reinforcing an equip (Container_Readiness, Container_Reinforce),
/// the helper list (Containt_ChooseFriend), the team board's start of a battle (Instead_Team), chapters and the map
/// (Containt_Chapter, Button_Map), the info windows (JumpWindow) and the old header's biscuits (Panel_Inspect).</summary>
public class BoardFormsTests
{
    // The cards as the Player finds them: on the readiness board (Container_EquipReadiness) UIToggle#0 雷電手環, #2 木劍
    // (worn), #4 皮盾; on the reinforce board (Container_EquipReinforce) UIToggle#0 皮盾.
    static GameRun Reinforce(GameRun run)
    {
        run.StartHome();
        run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
        run.Do("call MainBoad.BoxContent EquipReadiness");
        run.Do("set Container_EquipReadiness/UIToggle#0.value True");
        run.Do("call Container_Readiness.ChooseEquip Container_EquipReadiness/UIToggle#0");
        run.Do("call Instead_Readiness.Btn_Reinforce");
        return run;
    }

    [Fact]
    public void ReinforcingFeedsTheChosenEquipAndPaysForIt()
    {
        using (var run = Reinforce(new GameRun()))
        {
            Assert.Contains("NumLevel=\"1/20 → [D5D03E][-]\"", run.Do("show"));
            run.Do("set Container_EquipReinforce/UIToggle#0.value True");
            run.Do("call Container_Reinforce.ChooseEquip Container_EquipReinforce/UIToggle#0");
            Assert.Contains("NumRecover=\"30\" NumCount=\"1\"", run.Do("show"));
            run.Do("call Button_Fine.OnClick"); // the board's Done button
            string screen = run.Do("show");
            Assert.Contains("Label=\"LV.2\" Label_Name=\"雷電手環\" NumLevel=\"2/20", screen);
            Assert.Contains("TextNumber=\"5400\"", screen); // the server's EquipReinforce_1 price off 5500 (the first day's login gift on 5000)
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void ReinforcingNeedsAMaterialAndKeepsAFavouriteEquip()
    {
        using (var run = Reinforce(new GameRun()))
        {
            run.Do("call Button_Fine.OnClick");
            Assert.Contains("LabelContent=\"請選擇強化的原料\"", run.Do("show"));
            run.Do("call Tips.OnButtonClicked 0");
            run.Do("call Container_EquipReinforce/ChildBoard.OnPress True"); // a long press opens the equip's window
            run.Do("wait 1");
            Assert.Contains("Name=\"皮盾\" SetItem_About=\"輕巧的皮製盾牌。\"", run.Do("show"));
            run.Do("set JumpShow_Equip/UIToggle.value True");
            run.Do("call JumpShow_Item.SetFavorite JumpShow_Equip/UIToggle");
            run.Do("set Container_EquipReinforce/UIToggle#0.value True");
            run.Do("call Container_Reinforce.ChooseEquip Container_EquipReinforce/UIToggle#0");
            Assert.Contains("LabelContent=\"此為最愛的裝備\"", run.Do("show"));
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void AnEquipAtItsMaxLevelIsNotReinforced()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["equips"][2]["equip_level"] = 20; // 雷電手環
            Reinforce(run);
            Assert.Contains("LabelContent=\"裝備已達上限等級\"", run.Do("show"));
            Assert.DoesNotContain("NumLevel=", run.Do("show"));
        }
    }

    [Fact]
    public void TheHelperListShowsEveryStrangerMetInBattle()
    {
        using (var run = new GameRun())
        {
            run.StartHome(); // a first player, whom a second one meets as a stranger
            System.IO.File.Delete(run.PrefsFile);
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call MainBoad.BoxContent ChooseFriend");
            string screen = run.Do("show");
            Assert.Contains("PlayerNameText=\"Toto\"", screen);
            Assert.Contains("PlayerNameText=\"Newcomer\"", screen);
            Assert.Contains("Lab=\"戰鬥隊伍\" TitleBoxLab=\"選擇好友\"", screen);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void TheTeamBoardStartsTheChosenStagesBattle()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("set Stage1/Stage.EventID 101001"); // what Containt_Stage.RefreshStageList gives the first slot
            run.Do("call Stage1/EventObj.SetEventID 101001");
            run.Do("call Stage.OnClick");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("call MainBoad.BoxContent ChooseFriend");
            run.Do("call Button_Fine.OnClick");
            run.Do("wait 5");
            string screen = run.Do("show");
            Assert.Contains("scene tsMainBattle", screen);
        }
    }

    // The helper the board picks on opening (Toto, Lv.5, the first row; its toggle's onChange keeps it) fights beside the
    // team: the victory page shows its level after the team's.
    [Fact]
    public void TheHelperPickedOnTheBoardFightsBesideTheTeam()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call EventObj.SetEventID 101001");
            run.Do("call EventObj.DynamicAction");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("call MainBoad.BoxContent ChooseFriend");
            run.Do("call Button_Fine.OnClick");
            run.Do("wait 8");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 60");
            Assert.Contains("VictoryUI.LevelTexts3=\"Lv.5\"", run.Do("show"));
        }
    }

    // The team board (TeamList): the first card (the leader, LV.5) put in slot 3 swaps with the LV.1 one there; switching
    // to team 2 asks to save, and Yes saves (revision/teamup) and shows team 2; team 1 comes back as saved.
    [Fact]
    public void YesSavesTheEditedTeamAndSwitchesTeams()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call MainBoad.BoxContent TeamList");
            run.Do("set Member03/UIToggle.value True");
            run.Do("call Instead_Team.SetMemberIndex Member03/UIToggle");
            run.Do("call Containt_TeamNew.JoinTeamMember Containt_TeamNew/ChildBoard");
            run.Do("set Team2/UIToggle.value True");
            run.Do("call Instead_Team.SetTeamIndex Team2/UIToggle");
            Assert.Contains("LabelContent=\"是否儲存變更？\"", run.Do("show"));
            run.Do("call Tips.OnButtonClicked 0");
            Assert.Contains("texts: Label=\"LV.5\" Lab=\"當前隊伍\"", run.Do("show"));
            run.Do("set Team1/UIToggle.value True");
            run.Do("call Instead_Team.SetTeamIndex Team1/UIToggle");
            Assert.Contains("texts: Label=\"LV.1\" Label=\"LV.3\" Label=\"LV.5\" Lab=\"當前隊伍\"", run.Do("show"));
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void WithoutAStageTheBattleIsRefused()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call MainBoad.BoxContent ChooseFriend");
            run.Do("call Button_Fine.OnClick");
            string screen = run.Do("show");
            Assert.Contains("LabelContent=\"戰役申請失敗！\"", screen);
            Assert.Contains("scene tsMainGame", screen);
        }
    }

    [Fact]
    public void ChaptersAreListedAndTheMapEntersAnOpenArea()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call Containt_Chapter.SetChapters Battle");
            Assert.Contains("Title=\"第一章\" DebutyInfo=\"完成度：0％\" Title=\"第二章\"", run.Do("show"));
            run.Do("call Button_Map#1.DoClick"); // area 1002 opens with battle 101002
            string screen = run.Do("show");
            Assert.Contains("TextMessage=\"1:map locked\"", screen);
            Assert.Contains("scene tsMainGame", screen);
            run.Do("call MessageBox.OnOk");
            run.Do("call Button_Map.DoClick"); // area 1001
            run.Do("wait 3");
            Assert.Contains("scene tsMainEvent", run.Do("show"));
            Assert.Empty(run.Exceptions);
        }
    }

    // The older board counts activity chapters from 0 (the current menu from 1): its first row is activity 201011.
    [Fact]
    public void TheActivityChapterOpensOnItsStage()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call Containt_Chapter.SetChapters Activity");
            Assert.Contains("Chapter=\"南瓜祭前夜\"", run.Do("show"));
            run.Do("call Button_Chapter.Show_Stage");
            string screen = run.Do("show");
            Assert.Contains("TitleBoxLab=\"活動關卡\"", screen);
            Assert.Contains("Stage1=\"初級\" Label=\"城鎮廣場\" Title=\"南瓜祭前夜\"", screen);
            Assert.Contains("ChapterNo=\"活動任務\" TitleText=\"南瓜祭前夜\"", screen); // the chapter banner
            run.Do("call Containt_Chapter.SetChapters Battle"); // the story list's second row, a copy of the first, shows its own text
            Assert.Contains("Title=\"第一章\" DebutyInfo=\"完成度：0％\" Title=\"第二章\"", run.Do("show"));
            Assert.Empty(run.Exceptions);
        }
    }

    // The album's event page holds a row per battle chapter, filled by the activities; the item shop names its goods.
    [Fact]
    public void TheAlbumListsTheActivitiesAndTheItemShopNamesItsGoods()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call Container_Album.ChangeList 2");
            run.Do("wait 2");
            string album = run.Do("show");
            Assert.Contains("Title=\"南瓜祭\" Chapter=\"南瓜祭\"", album);
            Assert.Contains("Label=\"安迪\" Label=\"咪拉\" Label=\"托托\" Label=\"木劍\"", album); // the characters and equips owned
            run.Do("call Containt_ShopItem/Container_Shop.InitShop");
            Assert.Contains("ShopName=\"招財貓擺飾\" Label_Cost=\"20\" ShopName=\"美味罐頭\" Label_Cost=\"5\"", run.Do("show"));
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void TheOldHeadersBiscuitButtonFillsTheBiscuitsForCrystals()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call Panel_Inspect.Btn_biscuit");
            Assert.Contains("TextMessage=\"要花費30水晶把體力補滿到10嗎？(目前水晶：100)\"", run.Do("show"));
            run.Do("call MessageBox.OnOk");
            Assert.Contains("TextBiscuit=\"10/10\" TextNumber=\"5500\" TextNumber=\"70\"", run.Do("show"));
            Assert.Empty(run.Exceptions);
        }
    }
}
