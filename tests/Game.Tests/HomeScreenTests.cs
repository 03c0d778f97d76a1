using System;
using Xunit;

/// <summary>The home screen's header and dock.</summary>
public class HomeScreenTests
{
    /// <summary>A new player's main tutorial opens with a talk; the dock waits for it to end.</summary>
    static string PassTheOpeningTalk(GameRun run)
    {
        string screen = run.Do("show");
        for (int i = 0; i < 10 && screen.Contains("TalkNormalUI"); i++)
        {
            run.Do("call TalkNormalUI.OnNextClick");
            screen = run.Do("show");
        }
        return screen;
    }

    [Fact]
    public void TheHeaderShowsTheAccountAndTheDockItsButtons()
    {
        using (var run = new GameRun())
        {
            run.Start();
            string screen = PassTheOpeningTalk(run);
            Assert.Contains("[panel] InspectPanel", screen);
            Assert.Contains("TextName=\"Newcomer\" TextBiscuit=\"8/10\" TextNumber=\"5500\" TextNumber=\"100\"", screen);
            Assert.Contains("[panel] DockPanel", screen);
            Assert.Contains("OnButtonMailboxClicked()", screen);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void TheMailBadgeShowsTheMailsOnceTheNotifyTipsAreAsked()
    {
        using (var run = new GameRun())
        {
            run.Start();
            Assert.DoesNotContain("NotifyTextCounts1=", PassTheOpeningTalk(run));
            run.Do("wait 31");
            Assert.Contains("NotifyTextCounts1=\"2\"", run.Do("show"));
        }
    }

    [Fact]
    public void WhenTheBiscuitCountdownEndsTheHeaderFollowsTheServersAnswer()
    {
        using (var run = new GameRun())
        {
            // The countdown asks the server only once the main tutorial is done: this player has done it.
            run.Server.Seed["player"]["playerinfo"]["player_teaching_main"] = 1;
            run.Start();
            run.Do("quit");
            // The next start is 10 s before the first biscuit of BiscuitRecoveryTimer (300 s) comes back.
            run.Server.Clock = () => DateTime.Now.AddSeconds(290);
            run.Start();
            PassTheOpeningTalk(run);
            Assert.Contains("TextBiscuit=\"8/10\"", run.Do("show"));
            run.Server.Clock = () => DateTime.Now.AddSeconds(310);
            run.Do("wait 12");
            Assert.Contains("TextBiscuit=\"9/10\"", run.Do("show"));
        }
    }
}
