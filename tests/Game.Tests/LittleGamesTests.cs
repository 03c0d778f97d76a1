using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>
/// An item whose skill is an AddFunction (items 34001 to 34004: tangle, scream duck, property roller, chick)
/// opens its little game; the input decides the result and the result the effect. Each Player command runs
/// 31 frames (1.033 s), so the game's clock is known at every command: Open leaves the next call 0.23 s into play.
/// </summary>
public class LittleGamesTests
{
    const string Tap = "call LittleGameTangle.OnClickTangle", Duck = "call LittleGameScreamDuck.OnPressDuck";

    /// <summary>Battle 101001 with the four little-game items carried (slots 0 to 3), after its opening talk.</summary>
    static GameRun Battle(bool carried = true)
    {
        var run = new GameRun();
        run.Server.Seed["player"]["items"] = JsonNode.Parse("[{\"item_id\":34001,\"item_count\":3},{\"item_id\":34002,\"item_count\":3},"
            + "{\"item_id\":34003,\"item_count\":3},{\"item_id\":34004,\"item_count\":3}]");
        if (carried) run.Server.Seed["player"]["useitems"] = JsonNode.Parse("[34001,34002,34003,34004,0]");
        run.StartHome();
        run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
        run.Do("call EventObj.SetEventID 101001");
        run.Do("call EventObj.DynamicAction");
        for (int i = 0; i < 5; i++) run.Do("call TalkNormalUI.OnNextClick");
        if (!carried)
        {
            run.Do("call PrepareMissionPage.OnItemClick");
            run.Do("call PrepareItemPanel.OnBagItemClick GeneralIcon"); // 纏繞毛線, the tangle
            run.Do("call PrepareItemPanel.OnReadyClick");
        }
        run.Do("call PrepareMissionPage.OnFightingClick");
        run.Do("call PrepareFriendPanel.OnOkClick");
        run.Do("wait 8");
        run.Do("call TalkNormalUI.OnNextClick");
        return run;
    }

    /// <summary>A tap on the item (what a quick press and release does): its game counts down 4.6 s, then plays.</summary>
    static void Open(GameRun run, int slot)
    {
        run.Do("call UIItemController.ProcessItemClick " + slot);
        for (int i = 0; i < 4; i++) run.Do("wait 0");
    }

    static string Do(GameRun run, string command, int times)
    {
        for (int i = 0; i < times; i++) run.Do(command);
        return run.Do("show");
    }

    // The battle's texts: the item counts and the damage and heal numbers shown over the fighters.
    static string BattleTexts(string screen)
    {
        return screen.Split('\n').SkipWhile(l => l != "[scene] BattleViewSystem").Skip(1).First();
    }

    [Fact]
    public void TheTangleItemOpensItsGameAndFiveTapsInFiveSecondsHitEveryEnemyForATenthOfItsLife()
    {
        using (var run = Battle(carried: false))
        {
            Open(run, 0);
            string screen = Do(run, Tap, 5);
            Assert.Contains("[panel] LittleGameTangle\n  texts: ScoreText=\"5\"", screen);
            Assert.Contains("HintText=\"快點擊！\"", screen);
            run.Do("wait 1");
            screen = BattleTexts(run.Do("show"));
            Assert.Contains("CountText=\"2\"", screen); // one of the three spent
            Assert.Equal(2, screen.Split(' ').Count(t => t == "MyText=\"6\"")); // Good: 10 % of each slime's 60
            run.Do("wait 3");
            Assert.DoesNotContain("LittleGameTangle", run.Do("show"));
        }
    }

    // The result picks the skill's AddFunc value: Bad none (a miss over each enemy), Perfect Value3 (30 % of its life).
    [Fact]
    public void ABadResultMissesAndAPerfectOneTakesTheThirdValue()
    {
        using (var run = Battle())
        {
            Open(run, 0);
            run.Do("wait 6.3");
            Assert.Equal(2, BattleTexts(run.Do("show")).Split(' ').Count(t => t == "MyText=\"MISS\""));
            Open(run, 0);
            run.Do("set LittleGameTangle.Score 24"); // the Player types a call a second: the taps before the last
            run.Do(Tap);
            run.Do("wait 0.25");
            Assert.Equal(2, BattleTexts(run.Do("show")).Split(' ').Count(t => t == "MyText=\"18\""));
        }
    }

    // A tap catches a chick only while one is out (0.6 s of every 1.5 s): taps a second apart catch 3 of the 6,
    // Good, which heals 10 % of each fighter's life, no more than it lost.
    [Fact]
    public void TheChicksCaughtSetTheHeal()
    {
        using (var run = Battle())
        {
            run.Do("set FighterCommander.Hp 100"); // a wounded team member, 169 at full
            Open(run, 3);
            Assert.Contains("ScoreText=\"3\"", Do(run, "call LittleGameChick.OnClickChick", 9));
            run.Do("wait 1.5");
            Assert.Contains("MyText=\"0\" MyText=\"0\" MyText=\"0\" MyText=\"16\"", BattleTexts(run.Do("show")));
        }
    }

    // Each press is judged by its distance to the middle of the 1 s beat; three within 0.06 s are Perfect, whose
    // Value3 (100 %) confuses every enemy for 2 rounds.
    [Fact]
    public void ThreePressesOnTheBeatConfuseEveryEnemy()
    {
        using (var run = Battle())
        {
            Open(run, 1);
            run.Do("wait 0.26"); // the presses at 0.47, 1.5 and 2.53 s
            Assert.Contains("ScoreText=\"3\"", Do(run, Duck, 3));
            string screen = BattleTexts(run.Do("show"));
            Assert.Equal(2, screen.Split(' ').Count(t => t == "Debuff_Confusion=\"2\""));
        }
    }

    // The roller's pointer passes its mark mid-turn (0.8 s); a stop 0.03 s off it is Perfect, which makes the team
    // Thunder; no stop is Bad, Fire. The property shows only as the fighters' property icon, an image.
    [Fact]
    public void TheRollerStopSetsTheTeamsProperty()
    {
        using (var run = Battle())
        {
            Open(run, 2);
            run.Do("wait 0.7"); // the stop at 1.97 s
            run.Do("call LittleGameRoller.OnClickStop");
            run.Do("wait 5");
            Assert.Equal("Thunder", TeamFighter("Property"));
            run.Do("wait 10");
            Open(run, 2);
            run.Do("wait 10");
            Assert.Equal("Fire", TeamFighter("Property"));
        }
    }

    /// <summary>A field of the first FighterCommander (a team member) of the running game, the last one loaded.</summary>
    static string TeamFighter(string field)
    {
        var game = AppDomain.CurrentDomain.GetAssemblies().Last(a => a.GetName().Name == "Game");
        var engine = AppDomain.CurrentDomain.GetAssemblies().Last(a => a.GetName().Name == "Engine");
        var type = game.GetType("ZalviMex.FighterCommander");
        var all = (Array)engine.GetType("UnityEngine.Object").GetMethod("FindObjectsOfType", new[] { typeof(Type) }).Invoke(null, new object[] { type });
        return type.GetField(field).GetValue(all.GetValue(0)).ToString();
    }
}
