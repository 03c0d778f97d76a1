using Xunit;

/// <summary>Job L2 of the older NGUI board: renaming the player in the options form (Container_OptionSet).</summary>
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
}
