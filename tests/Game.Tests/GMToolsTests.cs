/*
 * Tests for the developer tools and for the battle scene started on its own. Home signs in and
 * dismisses the daily login reward. GMManager's fields are set through "set" commands before its
 * methods are called, and the coins, the backpack or its message are checked. The standalone
 * battle runs with no server, its scene chosen through an environment variable.
 */
using System;
using Xunit;

/// <summary>The developer tools (GMManager on the managers' object) and the standalone battle.</summary>
public class GMToolsTests
{
    static void Home(GameRun run)
    {
        run.StartHome();
        // Dismissing the login reward keeps its panel out of the screens asserted below.
        run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
    }

    [Fact]
    public void AddedCoinsShowOnTheHomeScreenAndAnAddedItemInTheBackpack()
    {
        using (var run = new GameRun())
        {
            Home(run);
            run.Do("set GMManager.CoinCount 500");
            run.Do("call GMManager.AddCoin");
            run.Do("set GMManager.ItemID 32001");
            run.Do("call GMManager.AddItem");
            // 5500 + 500 = 6000 coins.
            Assert.Contains("TextNumber=\"6000\" TextNumber=\"100\"", run.Do("show"));
            run.Do("call DockPanel.OnButtonBackpackClicked");
            run.Do("call MainBoardUI.OnPageButtonClicked PageButton#2");
            run.Do("call MainBoardUI.OnChangePageShakeFinished");
            Assert.Contains("TextCount=\"1\" TextName=\"攻擊藥水\"", run.Do("show"));
        }
    }

    [Fact]
    public void AnUnknownIdIsNotSent()
    {
        using (var run = new GameRun())
        {
            Home(run);
            run.Do("set GMManager.ItemID 99999");
            run.Do("call GMManager.AddItem");
            string screen = run.Do("show");
            Assert.Contains("MsgText=\"ItemID：99999不存在\"", screen);
            // No server message shows, so the unknown id was refused before any request went out.
            Assert.DoesNotContain("GM Tool - AddItem", screen); // a refused request would show the server's message
        }
    }

    [Fact]
    public void TheBattleSceneFightsAStandaloneBattleWithNoSignInAndStartsItAgain()
    {
        using (var run = new GameRun(startServer: false))
        {
            Environment.SetEnvironmentVariable("PLAYER_SCENE", "tsMainBattle");
            // The finally clears PLAYER_SCENE even when Start throws, so later runs in the process
            // start as usual.
            try { run.Start(); } finally { Environment.SetEnvironmentVariable("PLAYER_SCENE", null); }
            // "wait 120" gives the battle time to end in victory; after the reward, "wait 10" lets
            // it start again at wave 1 of 2.
            run.Do("wait 120");
            string screen = run.Do("show");
            Assert.Contains("[panel] BattleVictoryPanel", screen);
            Assert.Contains("TextName=\"菲菲\" TextLevel=\"10\"", screen);
            run.Do("call VictoryPage.OnNextClick");
            run.Do("call RewardPage.OnOkClick");
            run.Do("wait 10");
            Assert.Contains("WaveText=\"1/2\"", run.Do("show"));
            Assert.Empty(run.Exceptions);
        }
    }
}
