using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>Job GM: the developer tools (GMManager on the managers' object, the server's Tool requests) and the standalone battle.</summary>
public class GMToolsTests
{
    static void Home(GameRun run)
    {
        run.StartHome();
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
            Assert.Contains("TextNumber=\"5500\" TextNumber=\"100\"", run.Do("show"));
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
            Assert.DoesNotContain("GM Tool - AddItem", screen); // a refused request would show the server's message
        }
    }

    [Fact]
    public void CleaningTheDailyInteractiveGivesBackTheDaysFeeds()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["playerinfo"]["player_interactive_feed"] = 0;
            Home(run);
            Assert.Contains("TextFeedCount=\"0\"", Feed(run));
            Tool(run, "Tool/Tool_CleanDailyInteractive");
            Assert.Contains("TextFeedCount=\"2\"", Feed(run));
        }
    }

    static string Feed(GameRun run)
    {
        run.Do("call PetInBase.OnClicked");
        run.Do("call PetInteractivePanel.OnFeedClicked");
        run.Do("wait 10");
        return run.Do("show");
    }

    /// <summary>A Tool request as the signed-in player sends it (no code of the game calls CleanDaily...).</summary>
    static void Tool(GameRun run, string route)
    {
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
        var listener = (System.Net.HttpListener)typeof(GameServer.Server).GetField("listener", flags).GetValue(run.Server);
        var me = ((Dictionary<string, JsonObject>)typeof(GameServer.Server).GetField("players", flags).GetValue(run.Server)).Values.Last();
        var request = new HttpRequestMessage(HttpMethod.Post, listener.Prefixes.First() + route) { Content = new StringContent("{}") };
        request.Headers.Add("PlayerID", (string)me["PlayerID"]);
        request.Headers.Add("Token", (string)me["Token"]);
        Assert.Contains("\"code\":\"0\"", new HttpClient().Send(request).Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public void TheBattleSceneFightsAStandaloneBattleWithNoSignInAndStartsItAgain()
    {
        using (var run = new GameRun(startServer: false))
        {
            Environment.SetEnvironmentVariable("PLAYER_SCENE", "tsMainBattle");
            try { run.Start(); } finally { Environment.SetEnvironmentVariable("PLAYER_SCENE", null); }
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
