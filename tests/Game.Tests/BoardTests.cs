/*
 * Drives the board through GameRun's text commands and checks the screen dump they return. Each
 * test starts a run, usually through Home. It then alternates "call" commands, which invoke a
 * form's method; "set" commands, which put a value into a widget; and "show", whose text the
 * asserts search for attribute="value" pairs. Tests that need other starting data edit
 * run.Server.Seed before the home screen starts. Every asserted coin total is the 5500 the board
 * shows after the login gift, plus or minus the step under test.
 */
using System.Text.Json.Nodes;
using Xunit;

/// <summary>The older NGUI board: selling from the bag (Container_Bag), renaming the player in the options
/// form (Container_OptionSet), the skill tree, mails, achievements, equip fit-out and the items carried into battle.</summary>
public class BoardTests
{
    /// <summary>
    /// Starts the home screen and confirms the daily login reward, the same two steps the first
    /// tests write out, so every later coin total already counts that reward.
    /// </summary>
    static void Home(GameRun run)
    {
        run.StartHome();
        run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
    }

    [Fact]
    public void RenameShowsTheNewNameOnTheInspectPanel()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call Container_OptionSet.FormInit");
            // The typed name has spaces around it, and both asserts below expect it trimmed.
            run.Do("set Container_OptionSet.label_TeamName  Bunny Team ");
            run.Do("call Container_OptionSet.ReName");
            // Opening the form again redraws the label from the stored name rather than the typed
            // text; TextName is asserted too, so the inspect panel must show the new name as well.
            run.Do("call Container_OptionSet.FormInit");
            string screen = run.Do("show");
            Assert.Contains("Label_TeamName=\"Bunny Team\"", screen);
            Assert.Contains("TextName=\"Bunny Team\"", screen);
            // Fails the test if the run recorded any exception while the commands ran, even when
            // the screen looked right.
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void BlankNameIsRefusedAndKeepsTheOldName()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            // A value of spaces only counts as blank, so ReName answers with a tips dialog instead
            // of storing it.
            run.Do("set Container_OptionSet.label_TeamName    ");
            run.Do("call Container_OptionSet.ReName");
            Assert.Contains("LabelContent=\"請輸入小隊名稱\"", run.Do("show"));
            // Button 0 closes the tips dialog; reopening the form then shows the seed's name,
            // Newcomer, unchanged.
            run.Do("call Tips.OnButtonClicked 0");
            run.Do("call Container_OptionSet.FormInit");
            Assert.Contains("Label_TeamName=\"Newcomer\"", run.Do("show"));
            Assert.Empty(run.Exceptions);
        }
    }

    // The bag's cards are named by GridManager: the equips tab sorts Equip_01 雷電手環, Equip_02 木劍 (worn), Equip_03 皮盾;
    // the items tab Item_01 回復藥 x5, Item_02 炸彈 x2; the materials tab Material_01 齒輪 x10. The count dialog's slider is
    // Panel_TipsWindow's.

    [Fact]
    public void SellingAnEquipAndTwoOfAStackLeavesTheBagAndPaysTheItemsPrice()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call Container_Bag.ChangeList 1");
            // The toggle is set before SetUUID is handed its path, so the sale picks up the shield
            // and no other card.
            run.Do("set Equip_03/UIToggle.value True");
            run.Do("call Container_Bag.SetUUID Equip_03/UIToggle");
            run.Do("call Container_Bag.SellEquip");
            string screen = run.Do("show");
            Assert.Contains("LabelContent=\"已販賣\"", screen);
            Assert.DoesNotContain("皮盾", screen);
            Assert.Contains("TextNumber=\"5600\"", screen); // the Equips table's Price 100 (on 5000 and the first day's login gift of 500)
            run.Do("call Tips.OnButtonClicked 0");
            run.Do("call Container_Bag.ChangeList 2");
            run.Do("set Item_01/UIToggle.value True");
            run.Do("call Container_Bag.SetUUID Item_01/UIToggle");
            run.Do("call Container_Bag.SetSellCount");
            // The slider position set here is expected to give a count of 2, which LabelNum shows
            // before the sale is confirmed; the stack of 5 potions is then left at 3.
            run.Do("set Panel_TipsWindow/UISlider.value 0.25");
            run.Do("call TipsScrollbar.OnSliderChanged");
            Assert.Contains("LabelNum=\"2\"", run.Do("show"));
            run.Do("call TipsScrollbar.OnButtonClicked 0");
            screen = run.Do("show");
            Assert.Contains("Label=\"3\" Label_Name=\"回復藥\"", screen);
            // 5600 + 2 x 50 = 5700.
            Assert.Contains("TextNumber=\"5700\"", screen); // 2 x the Items table's Price 50
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void AWholeStackSellsForItsPriceTimesCountAndAWornEquipIsKept()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call Container_Bag.ChangeList 3");
            run.Do("set Material_01/UIToggle.value True");
            run.Do("call Container_Bag.SetUUID Material_01/UIToggle");
            run.Do("call Container_Bag.SetSellCount");
            // With the slider at 1 the whole stack of 10 gears is sold, so the material's card
            // leaves the bag: 5500 + 10 x 20 = 5700.
            run.Do("set Panel_TipsWindow/UISlider.value 1");
            run.Do("call TipsScrollbar.OnSliderChanged");
            run.Do("call TipsScrollbar.OnButtonClicked 0");
            string screen = run.Do("show");
            Assert.DoesNotContain("齒輪", screen);
            Assert.Contains("TextNumber=\"5700\"", screen); // 10 x the Materials table's Price 20
            run.Do("call Tips.OnButtonClicked 0");
            // On the equips tab Equip_02 is the worn wooden sword, so this sale is refused and its
            // card stays.
            run.Do("call Container_Bag.ChangeList 1");
            run.Do("set Equip_02/UIToggle.value True");
            run.Do("call Container_Bag.SetUUID Equip_02/UIToggle");
            run.Do("call Container_Bag.SellEquip");
            screen = run.Do("show");
            Assert.Contains("LabelContent=\"物品裝備中\"", screen);
            Assert.Contains("Label_Name=\"木劍\"", screen);
            Assert.Empty(run.Exceptions);
        }
    }

    // The skill tree's nodes: Skill_1 回復藥配方, Skill_2 高級回復藥配方 that needs it.
    // MainBoad opens RecipesPanel instead of this page, so the test calls what the page's opening (ContaintChoice) calls.

    [Fact]
    public void LearningANodeOfTheSkillTreeTakesOneCreativePoint()
    {
        using (var run = new GameRun())
        {
            Home(run);
            // Builds the tree's nodes as the page's opening would, before any node is chosen.
            run.Do("call Containt_Skilltree.SetSkillTree");
            run.Do("call Button_Skilltree.OnClick");
            run.Do("set Skill_1/UIToggle.value True");
            run.Do("call Containt_Skilltree.ChooseSkillTree Skill_1/UIToggle");
            // The cost label reads 5, yet the next assert expects the points to go from 10 to 9,
            // one point for the node.
            Assert.Contains("Creative=\"創意點數：10\" Label_Title=\"回復藥配方\" Label_Info=\"學會製作回復藥。\" Label_Cost=\"5\"", run.Do("show"));
            run.Do("call Containt_Skilltree.UpGradeSkillTree");
            Assert.Contains("Creative=\"創意點數：9\"", run.Do("show"));
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void ALockedOrLearnedNodeIsRefusedAndCostsNothing()
    {
        using (var run = new GameRun())
        {
            Home(run);
            run.Do("call Containt_Skilltree.SetSkillTree");
            run.Do("set Skill_2/UIToggle.value True");
            // Skill_2 needs Skill_1, so this first try is refused and the points stay at 10.
            run.Do("call Containt_Skilltree.ChooseSkillTree Skill_2/UIToggle");
            run.Do("call Containt_Skilltree.UpGradeSkillTree");
            string screen = run.Do("show");
            Assert.Contains("LabelContent=\"1:prerequisite recipes not learned\"", screen);
            Assert.Contains("Creative=\"創意點數：10\"", screen);
            run.Do("call Tips.OnButtonClicked 0");
            run.Do("set Skill_1/UIToggle.value True");
            run.Do("call Containt_Skilltree.ChooseSkillTree Skill_1/UIToggle");
            // Learning Skill_1 brings the points to 9; choosing it again leaves no node chosen, so
            // the second upgrade is refused without taking a point.
            run.Do("call Containt_Skilltree.UpGradeSkillTree");
            run.Do("call Containt_Skilltree.ChooseSkillTree Skill_1/UIToggle"); // learned: the page clears the choice
            run.Do("call Containt_Skilltree.UpGradeSkillTree");
            screen = run.Do("show");
            Assert.Contains("LabelContent=\"1:recipe already learned\"", screen);
            Assert.Contains("Creative=\"創意點數：9\"", screen);
        }
    }

    [Fact]
    public void TakingAllMailsOfThePageMovesTheirGiftsIntoTheBag()
    {
        using (var run = new GameRun())
        {
            Home(run);
            // The seed holds two mails, whose titles, gifts and deadline are read back from the
            // page.
            run.Do("call MainBoad.Show_Gift");
            string screen = run.Do("show");
            Assert.Contains("GiftTitle=\"新手禮\" GiftInfo=\"金幣x1000、回復藥x2\" MailTime=\"領取期限 還剩30天\"", screen);
            Assert.Contains("GiftTitle=\"營運派送\" GiftInfo=\"水晶x50、皮盾x1\"", screen);
            run.Do("call Containt_Mails.GetAll");
            screen = run.Do("show");
            Assert.Contains("LabelContent=\"領取2封信件\"", screen);
            // Coins 5500 + 1000 = 6500 and crystals 100 + 50 = 150; with no mail left, the page
            // count reads 0/0.
            Assert.Contains("TextNumber=\"6500\" TextNumber=\"150\"", screen);
            Assert.Contains("Label_Page=\"0/0\"", screen);
            Assert.DoesNotContain("GiftTitle", screen);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void TakeAllTakesTheTenMailsOfThePageShownThenSaysTheBoxIsEmpty()
    {
        using (var run = new GameRun())
        {
            var mails = run.Server.Seed["player"]["mails"].AsArray();
            // Ten copies of the first mail make twelve in all, more than one page, so the list
            // shows page 1 of 2.
            for (int i = 0; i < 10; i++) mails.Add(mails[0].DeepClone());
            Home(run);
            run.Do("call MainBoad.Show_Gift");
            Assert.Contains("Label_Page=\"1/2\"", run.Do("show"));
            // Only the ten mails shown are taken; the two left fit on one page, so the count reads
            // 1/1.
            run.Do("call Containt_Mails.GetAll");
            string screen = run.Do("show");
            Assert.Contains("LabelContent=\"領取10封信件\"", screen);
            Assert.Contains("Label_Page=\"1/1\"", screen);
            run.Do("call Tips.OnButtonClicked 0");
            // The second GetAll takes the last two mails, and the third finds the box empty, which
            // its dialog reports.
            run.Do("call Containt_Mails.GetAll");
            run.Do("call Tips.OnButtonClicked 0");
            run.Do("call Containt_Mails.GetAll");
            screen = run.Do("show");
            Assert.Contains("LabelContent=\"已無信件\"", screen);
            Assert.Contains("TextNumber=\"16500\" TextNumber=\"150\"", screen); // 11 x 1000 coins, 1 x 50 crystals
        }
    }

    [Fact]
    public void AFinishedAchievementsGiftIsClaimedFromItsRow()
    {
        using (var run = new GameRun())
        {
            Home(run);
            run.Do("call MainBoad.Show_Achievement");
            // The first row is finished at 1/1 with a gift of 500, and the collector row follows
            // it.
            Assert.Contains("Label=\"初次勝利\" About=\"贏得第一場戰鬥。\" Num=\"1/1\" GiftCount=\"500\" Label=\"收藏家\"", run.Do("show"));
            run.Do("call Containt_Achievement.GetAchiGift 1");
            string screen = run.Do("show");
            Assert.Contains("LabelContent=\"獲得獎勵\\n金幣 ×500\"", screen);
            // 5500 + the gift's 500 coins = 6000.
            Assert.Contains("TextNumber=\"6000\"", screen);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void ACrystalGiftIsReportedAsCrystalsAndClaimedRowsSortLast()
    {
        using (var run = new GameRun())
        {
            var flag = run.Server.Seed["player"]["flags_achievement"][1];
            // Index 1 is the collector's flag; count 5 and status 1 make it show 5/5 and let the
            // claim below succeed.
            flag["count"] = 5; flag["status"] = 1;
            Home(run);
            run.Do("call MainBoad.Show_Achievement");
            run.Do("call Containt_Achievement.GetAchiGift 2");
            Assert.Contains("LabelContent=\"獲得獎勵\\n能量水晶 ×20\"", run.Do("show"));
            run.Do("call Tips.OnButtonClicked 0");
            // Reopening the page redraws the rows, and the claimed collector row now comes after
            // the unclaimed one.
            run.Do("call MainBoad.Show_Achievement");
            string screen = run.Do("show");
            Assert.True(screen.IndexOf("Label=\"百戰百勝\"") < screen.IndexOf("Label=\"收藏家\" About=\"擁有5件裝備。\" Num=\"5/5\""));
        }
    }

    // Equip fit-out's list: Equip_01 the blank card that takes the worn equip off, then the unworn equips (Equip_02
    // 雷電手環 8/10/4, Equip_03 皮盾).

    [Fact]
    public void AnEquipPutOnABareCharacterShowsItsStats()
    {
        using (var run = new GameRun())
        {
            Home(run);
            // SetCharacter chooses the character before the page opens; 11002 wears nothing, so
            // its stats all read 0.
            run.Do("call Containt_EquipFitOut.SetCharacter 11002");
            run.Do("call MainBoad.Show_EquipFitOut");
            Assert.Contains("Label_Name=\"雷電手環\" Label=\"LV.1\" Label_Name=\"皮盾\" Label_hp=\"0\"", run.Do("show"));
            run.Do("set Equip_02/UIToggle.value True");
            run.Do("call Containt_EquipFitOut.SetNewEquip Equip_02/UIToggle");
            // Each stat shows its current value followed by, in a color tag, the change the chosen
            // equip would make: 0 + 8, 0 + 10, 0 + 4.
            Assert.Contains("Label_hp=\"0  [2bef21]+8[-]\" Label_atk=\"0  [2bef21]+10[-]\" Label_def=\"0  [2bef21]+4[-]\"", run.Do("show"));
            run.Do("call Containt_EquipFitOut.EquipFit");
            // Redrawn from the reply: the worn card, the list without it (皮盾 not marked 裝備中), the new stats.
            Assert.Contains("Label_Name=\"雷電手環\" Label=\"LV.1\" Label_Name=\"皮盾\" Label_hp=\"8\" Label_atk=\"10\" Label_def=\"4\"", run.Do("show"));
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void TheBlankCardTakesTheWornEquipOffAndNothingChosenIsRefused()
    {
        using (var run = new GameRun())
        {
            Home(run);
            // 11001 wears an equip worth 9 hp, 10 atk and 3 def, and EquipFit with no card chosen
            // is refused.
            run.Do("call Containt_EquipFitOut.SetCharacter 11001");
            run.Do("call MainBoad.Show_EquipFitOut");
            run.Do("call Containt_EquipFitOut.EquipFit");
            Assert.Contains("LabelContent=\"未選擇裝備\"", run.Do("show"));
            run.Do("call Tips.OnButtonClicked 0");
            run.Do("set Equip_01/UIToggle.value True");
            run.Do("call Containt_EquipFitOut.SetNewEquip Equip_01/UIToggle");
            // Choosing the blank card previews taking the worn equip off: every stat loses its
            // full value, in a different color tag from the gains of the test above.
            Assert.Contains("Label_hp=\"9  [d6462d]-9[-]\" Label_atk=\"10  [d6462d]-10[-]\" Label_def=\"3  [d6462d]-3[-]\"", run.Do("show"));
            run.Do("call Containt_EquipFitOut.EquipFit");
            // Setting the character again reloads its stats, which are all 0 once the equip is
            // off.
            run.Do("call Containt_EquipFitOut.SetCharacter 11001");
            Assert.Contains("Label_hp=\"0\" Label_atk=\"0\" Label_def=\"0\"", run.Do("show"));
        }
    }

    // The items carried into battle: Containt_MissionAbout's Done opens the form; its cards are Item_01 (回復藥), Item_02 (炸彈).

    [Fact]
    public void TheItemsChosenAreCarriedAndTheBoardGoesOnToTheFriends()
    {
        using (var run = new GameRun())
        {
            Home(run);
            // NextForm opens the form of items carried into battle, whose title and chosen card
            // the next asserts check.
            run.Do("call Containt_MissionAbout.NextForm");
            run.Do("set Item_02/UIToggle.value True");
            run.Do("call Containt_UseItem.SetUseItem Item_02/UIToggle");
            Assert.Contains("TitleBoxLab=\"選擇道具\"", run.Do("show"));
            Assert.Contains("Label_Name=\"炸彈\" Label_Skill=\"對全體敵人造成50點傷害。\"", run.Do("show"));
            // Confirming the choice moves the board on to choosing friends, as the title box then
            // reads.
            run.Do("call Containt_UseItem.DoUseItem");
            Assert.Contains("TitleBoxLab=\"選擇好友\"", run.Do("show"));
        }
    }

    [Fact]
    public void ACarriedItemNoLongerHeldAsksToRefill()
    {
        using (var run = new GameRun())
        {
            // The carried list is set before the home screen loads; once the next line takes the
            // bomb out of the bag, the list names an item the player no longer holds.
            run.Server.Seed["player"]["useitems"] = new JsonArray(30001, 33008, 0, 0, 0);
            run.Server.Seed["player"]["items"].AsArray().RemoveAt(1); // 炸彈 is used up
            Home(run);
            run.Do("call Containt_MissionAbout.NextForm");
            // Opening the form with such an entry shows a dialog asking whether to go and refill
            // the items.
            Assert.Contains("LabelContent=\"道具列有道具消耗完畢,\\n是否前往補充道具?\"", run.Do("show"));
        }
    }
}
