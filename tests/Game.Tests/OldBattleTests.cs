using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>A battle under the older controller BattleManager, in tsMainBattle as the older build held it (the
/// Player's PLAYER_BATTLE=BattleManager; nothing in the code says which controller the scene holds).</summary>
public class OldBattleTests
{
    // A stage begun from its prepare panel as the current flow does (Battle_Begin), then fought under BattleManager.
    static string Fight(GameRun run, int stage)
    {
        Environment.SetEnvironmentVariable("PLAYER_BATTLE", "BattleManager");
        try { run.StartHome(); } finally { Environment.SetEnvironmentVariable("PLAYER_BATTLE", null); }
        run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
        run.Do("call EventObj.SetEventID " + stage);
        run.Do("call EventObj.DynamicAction");
        for (int i = 0; i < 2; i++) run.Do("call TalkNormalUI.OnNextClick");
        run.Do("call PrepareMissionPage.OnFightingClick");
        run.Do("call MessageBox.OnOk"); // the no-item warning, when nothing is carried
        run.Do("call PrepareFriendPanel.OnOkClick");
        run.Do("wait 8");
        return run.Do("show");
    }

    static JsonObject Player(GameRun run)
    {
        var f = typeof(GameServer.Server).GetField("players", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        return ((System.Collections.Generic.Dictionary<string, JsonObject>)f.GetValue(run.Server)).Values.Last();
    }

    // Stage 101004: a wave of slimes, then the stone golem. The chick whistle carried calls the healing-chick little game;
    // the fighters take their turns until the battle is won, Battle_End and the flag refreshes follow, the result board leads home.
    [Fact]
    public void TheBattleIsWonWithALittleGameAndTheResultBoardLeadsHome()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["items"].AsArray().Add(new JsonObject { ["item_id"] = 34004, ["item_count"] = 3 });
            run.Server.Seed["player"]["useitems"][0] = 34004;
            Assert.Contains("WaveHud=\"1/2\"", Fight(run, 101004));
            run.Do("call BackPackController.OnBtnClick BackPack/Obj");
            string screen = run.Do("show");
            Assert.Contains("Amount=\"2\"", screen);
            Assert.Contains("TipText=\"點擊小雞！！！\"", screen);
            run.Do("call LilGame_HealingChick.OnClickChick");
            run.Do("wait 200");
            Assert.StartsWith("scene tsMainGame", run.Do("show"));
            var p = Player(run);
            // Three stars but the one for using no item; the whistle used once; the win counted (achievement 90003).
            Assert.Equal(110, p["flags_battle"].AsArray().Single(b => (int)b["flags_battle_id"] == 101004)["flags_battle_star"].GetValue<int>());
            Assert.Equal(2, p["items"].AsArray().Single(i => (int)i["item_id"] == 34004)["item_count"].GetValue<int>());
            Assert.Equal(1, p["flags_achievement"].AsArray().Single(a => (int)a["id"] == 90003)["count"].GetValue<int>());
            Assert.DoesNotContain(run.Exceptions.Cast<object>(), e => e.ToString().Contains("BattleManager"));
        }
    }

    // Stage 101001: one wave of slimes with no boss; the wave starts and the won battle leads home, one more win counted.
    [Fact]
    public void TheFirstStagesWaveWithNoBossIsFoughtToItsEnd()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["flags_achievement"].AsArray().Add(new JsonObject { ["id"] = 90003, ["count"] = 4, ["status"] = 0 });
            Assert.Contains("WaveHud=\"1/1\"", Fight(run, 101001));
            run.Do("wait 60");
            Assert.StartsWith("scene tsMainGame", run.Do("show"));
            Assert.Contains(Player(run)["flags_battle"].AsArray(), b => (int)b["flags_battle_id"] == 101001);
            Assert.Equal(5, Player(run)["flags_achievement"].AsArray().Single(a => (int)a["id"] == 90003)["count"].GetValue<int>());
        }
    }

    // Stage 102002 is too strong for the new player's team: tapping the screen offers to continue; leaving goes home
    // with nothing won and no win counted.
    [Fact]
    public void ALostBattleOffersToContinueAndLeavingGoesHomeWithNothing()
    {
        using (var run = new GameRun())
        {
            Fight(run, 102002);
            run.Do("wait 200");
            run.Do("call BattleManager.CheckIfContinue");
            Assert.Contains("LabelContent=\"要花費30水晶繼續戰鬥嗎？\"", run.Do("show"));
            run.Do("call Tips.OnButtonClicked 1");
            run.Do("wait 10");
            Assert.StartsWith("scene tsMainGame", run.Do("show"));
            var p = Player(run);
            Assert.DoesNotContain(p["flags_battle"].AsArray(), b => (int)b["flags_battle_id"] == 102002);
            Assert.DoesNotContain(p["flags_achievement"].AsArray(), a => (int)a["id"] == 90003);
            Assert.Equal(5500, p["playerinfo"]["player_coin"].GetValue<int>());
        }
    }

    // Leaving from the pause menu mid-battle ends it as lost.
    [Fact]
    public void LeavingFromThePauseMenuEndsTheBattleLost()
    {
        using (var run = new GameRun())
        {
            Fight(run, 101004);
            run.Do("call Panel_PauseMenu.OpenBoard");
            run.Do("call Panel_PauseMenu.LeaveBattle");
            run.Do("wait 10");
            string screen = run.Do("show");
            Assert.StartsWith("scene tsMainGame", screen);
            Assert.DoesNotContain("[panel] TalkPanel", screen); // the win's closing talk is not played
            Assert.DoesNotContain(Player(run)["flags_battle"].AsArray(), b => (int)b["flags_battle_id"] == 101004);
        }
    }
}
