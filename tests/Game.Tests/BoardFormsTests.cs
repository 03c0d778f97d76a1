using Xunit;

/// <summary>Jobs L8-L11 and L13 of the older NGUI board: reinforcing an equip (Container_Readiness, Container_Reinforce),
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
            Assert.Contains("TextNumber=\"4900\"", screen); // the server's EquipReinforce_1 price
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
            Assert.Contains("TextBiscuit=\"10/10\" TextNumber=\"5000\" TextNumber=\"70\"", run.Do("show"));
            Assert.Empty(run.Exceptions);
        }
    }
}
