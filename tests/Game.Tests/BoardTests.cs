using Xunit;

/// <summary>Jobs L1 and L2 of the older NGUI board: selling from the bag (Container_Bag) and renaming the player in the
/// options form (Container_OptionSet).</summary>
public class BoardTests
{
    [Fact]
    public void RenameShowsTheNewNameOnTheInspectPanel()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call Container_OptionSet.FormInit");
            run.Do("set Container_OptionSet.label_TeamName  Bunny Team ");
            run.Do("call Container_OptionSet.ReName");
            run.Do("call Container_OptionSet.FormInit");
            string screen = run.Do("show");
            Assert.Contains("Label_TeamName=\"Bunny Team\"", screen);
            Assert.Contains("TextName=\"Bunny Team\"", screen);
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
            run.Do("set Container_OptionSet.label_TeamName    ");
            run.Do("call Container_OptionSet.ReName");
            Assert.Contains("LabelContent=\"請輸入小隊名稱\"", run.Do("show"));
            run.Do("call Tips.OnButtonClicked 0");
            run.Do("call Container_OptionSet.FormInit");
            Assert.Contains("Label_TeamName=\"Newcomer\"", run.Do("show"));
            Assert.Empty(run.Exceptions);
        }
    }

    // The bag's cards as the Player finds them (UIToggle#n, in the lists' order): the equips tab sorts 17 雷電手環, 19 木劍
    // (worn), 21 皮盾; the items come next (回復藥 x5, 炸彈 x2). The count dialog's slider is UISlider#1.

    [Fact]
    public void SellingAnEquipAndTwoOfAStackLeavesTheBagAndPaysTheItemsPrice()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call Container_Bag.ChangeList 1");
            run.Do("set UIToggle#21.value True");
            run.Do("call Container_Bag.SetUUID UIToggle#21");
            run.Do("call Container_Bag.SellEquip");
            string screen = run.Do("show");
            Assert.Contains("LabelContent=\"已販賣\"", screen);
            Assert.DoesNotContain("皮盾", screen);
            Assert.Contains("TextNumber=\"5000\"", screen); // the Equips table gives no price
            run.Do("call Tips.OnButtonClicked 0");
            run.Do("call Container_Bag.ChangeList 2");
            run.Do("set UIToggle#21.value True"); // 回復藥, now that the equips show two cards
            run.Do("call Container_Bag.SetUUID UIToggle#21");
            run.Do("call Container_Bag.SetSellCount");
            run.Do("set UISlider#1.value 0.25");
            run.Do("call TipsScrollbar.OnSliderChanged");
            Assert.Contains("LabelNum=\"2\"", run.Do("show"));
            run.Do("call TipsScrollbar.OnButtonClicked 0");
            screen = run.Do("show");
            Assert.Contains("Label=\"3\" Label_Name=\"回復藥\"", screen);
            Assert.Contains("TextNumber=\"5100\"", screen); // 2 x the Items table's Price 50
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
            run.Do("call Container_Bag.ChangeList 2");
            run.Do("set UIToggle#23.value True"); // 回復藥 x5, after the three equips
            run.Do("call Container_Bag.SetUUID UIToggle#23");
            run.Do("call Container_Bag.SetSellCount");
            run.Do("set UISlider#1.value 1");
            run.Do("call TipsScrollbar.OnSliderChanged");
            run.Do("call TipsScrollbar.OnButtonClicked 0");
            string screen = run.Do("show");
            Assert.DoesNotContain("回復藥", screen);
            Assert.Contains("TextNumber=\"5250\"", screen); // 5 x Price 50
            run.Do("call Tips.OnButtonClicked 0");
            run.Do("call Container_Bag.ChangeList 1");
            run.Do("set UIToggle#19.value True");
            run.Do("call Container_Bag.SetUUID UIToggle#19");
            run.Do("call Container_Bag.SellEquip");
            screen = run.Do("show");
            Assert.Contains("LabelContent=\"物品裝備中\"", screen);
            Assert.Contains("Label_Name=\"木劍\"", screen);
            Assert.Empty(run.Exceptions);
        }
    }
}
