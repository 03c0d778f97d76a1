using System.Linq;
using Xunit;

public class BattleTests
{
    // The stage's shared EventObj opens the prepare panel (the scene sets its Button_FormManager's form).
    static string Prepare(GameRun run)
    {
        run.Do("call EventObj.SetEventID 101001");
        run.Do("call EventObj.DynamicAction");
        for (int i = 0; i < 5; i++) run.Do("call TalkNormalUI.OnNextClick");
        return run.Do("show");
    }

    // Fights the stage prepared, with the helper the friend panel focuses (default: the first, friend Mira).
    static void Fight(GameRun run, string helper = null)
    {
        run.Do("call PrepareMissionPage.OnFightingClick");
        run.Do("call MessageBox.OnOk");
        if (helper != null) run.Do("call PrepareFriendPanel.OnFriendIconClick " + helper);
        run.Do("call PrepareFriendPanel.OnOkClick");
        run.Do("wait 8");
    }

    [Fact]
    public void FightSpendsBiscuitsAndLoadsTheBattle()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            Assert.Contains("LevelCost=\"2/8\"", Prepare(run));
            run.Do("call PrepareMissionPage.OnFightingClick");
            run.Do("call MessageBox.OnOk");
            run.Do("call PrepareFriendPanel.OnOkClick");
            string screen = run.Do("wait 5");
            screen = run.Do("show");
            Assert.StartsWith("scene tsMainBattle", screen);
        }
    }

    // The first battle (one wave of slimes, a talk before it): the fighters act over simulated time until it is won.
    [Fact]
    public void TheFightIsWonAndTheVictoryPageShowsItsReward()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            Prepare(run);
            Fight(run);
            Assert.Contains("TalkText=\"準備戰鬥！\"", run.Do("show"));
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 60");
            string screen = run.Do("show");
            Assert.Contains("WaveText=\"1/1\"", screen);
            // Battle 101001's coin, creative points and Exp, and a crystal for each of the three new stars.
            Assert.Contains("CoinText=\"100\" CrystalText=\"3\" PointText=\"2\" ExpText=\"50\"", screen);
            run.Do("call VictoryPage.OnNextClick");
            Assert.Contains("[scene] DrawingGiftPage", run.Do("show")); // the gift boxes and the way home: BattleRewardTests
        }
    }

    // Battle 101002: two slimes, then the next wave's three (Battle_SetWave between them); won only after the last.
    // Critical hits land on the way (UpdateHitPoint plays Jump_Strong) and throw nothing.
    [Fact]
    public void ABattleOfTwoWavesIsWonOnlyAfterTheLast()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call EventObj.SetEventID 101002");
            run.Do("call EventObj.DynamicAction");
            run.Do("call TalkNormalUI.OnNextClick");
            Fight(run);
            Assert.Contains("WaveText=\"1/2\"", run.Do("show"));
            run.Do("wait 40");
            string screen = run.Do("show");
            Assert.Contains("WaveText=\"2/2\"", screen);
            Assert.DoesNotContain("VictoryPage", screen);
            run.Do("wait 80");
            Assert.Contains("CoinText=\"120\" CrystalText=\"3\" PointText=\"2\" ExpText=\"60\"", run.Do("show"));
            Assert.DoesNotContain(run.Exceptions.Cast<object>(), e => e.ToString().Contains("UpdateHitPoint"));
        }
    }

    // The friend chosen fights in the helper's slot after the team, with its own level (Mira's leader, Lv.5, beside the
    // player's Lv.9 one); a friend gets no friend offer: the reward page leads home.
    [Fact]
    public void TheChosenFriendFightsAsTheHelper()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["characters"][0]["character_level"] = 9;
            run.StartHome();
            Prepare(run);
            run.Do("call PrepareMissionPage.OnFriendClick");
            Assert.Contains("TextName=\"Mira\" TextLevel=\"5\" TextFriendship=\"5/10\"", run.Do("show"));
            run.Do("call PrepareFriendPanel.OnOkClick");
            Fight(run);
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 60");
            string screen = run.Do("show");
            Assert.Contains("LevelTexts0=\"Lv.9\" VictoryUI.LevelTexts1=\"Lv.3\" VictoryUI.LevelTexts2=\"Lv.1\" VictoryUI.LevelTexts3=\"Lv.5\"", screen);
            run.Do("call VictoryPage.OnNextClick");
            run.Do("call DrawingGiftPage.OnOkClick");
            run.Do("call RewardPage.OnOkClick");
            run.Do("wait 5");
            Assert.Contains("TalkText=\"贏了！咪拉，妳沒事吧？\"", run.Do("show"));
        }
    }

    // A stranger helper (another player, listed by Friendly_GetBattles after Mira and Toto) is offered as a friend after
    // the win; yes sends Friend_Ask, and that player finds the invite on the next start.
    [Fact]
    public void AStrangerHelperIsAskedToBeAFriendAndSeesTheInvite()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("quit");
            string first = run.PrefsFile;
            run.PrefsFile = first + ".second";
            run.Server.Seed["player"]["playerinfo"]["player_name"] = "Helped";
            run.Start();
            Prepare(run);
            Fight(run, "FriendIcon#2");
            run.Do("call TalkNormalUI.OnNextClick");
            run.Do("wait 60");
            run.Do("call VictoryPage.OnNextClick");
            run.Do("call DrawingGiftPage.OnOkClick");
            run.Do("call RewardPage.OnOkClick");
            Assert.Contains("TextMessage=\"要加Newcomer為好友嗎？\"", run.Do("show"));
            run.Do("call MessageBox.OnOk");
            run.Do("wait 5");
            run.Do("quit");

            run.PrefsFile = first;
            run.Start();
            run.Do("call DockPanel.OnButtonFriendsClicked");
            Assert.Contains("TextPlayerName=\"Helped\"", run.Do("show"));
        }
    }

    // Battle 102002 with the team at level 20: in the second wave a golem (Enemy0) stands beside a slime that the next
    // hit would kill (112, its gift dropped). A tap on the golem makes it the fighters' target: the hit lands on it
    // (65) and nothing drops. Pausing then opens the pause panel with the battle's stars.
    [Fact]
    public void TappingAnEnemyMakesItTheTargetAndPausingStopsTheBattleUntilThePanelCloses()
    {
        using (var run = new GameRun())
        {
            foreach (var ch in run.Server.Seed["player"]["characters"].AsArray()) ch["character_level"] = 20;
            run.StartHome();
            run.Do("call EventObj.SetEventID 102002");
            run.Do("call EventObj.DynamicAction");
            run.Do("call TalkNormalUI.OnNextClick");
            Fight(run);
            run.Do("wait 9");
            run.Do("wait 6");
            Assert.Contains("WaveText=\"2/2\" RoundText=\"2\"", run.Do("show"));
            run.Do("call Enemy0/FighterInputObject.OnMouseUpAsButton");
            run.Do("wait 4");
            Assert.Contains("DropGiftText=\"0\" MyText=\"65\"", run.Do("show"));
            Assert.DoesNotContain("! ", run.Do("call BattleViewSystem.OnSettingPauseClick")); // Refresh sets a star per flag
            Assert.Contains("[panel] BattlePausePanel", run.Do("show"));
            run.Do("call BattlePausePanel.OnPanelClose");
            run.Do("wait 10.5");
            Assert.Contains("DropGiftText=\"0\" MyText=\"54\"", run.Do("show")); // closing the pause goes on with the battle: its next hit shows
        }
    }

    // The day's three reloads, all used, are there again SupplyRefreshHour (24) hours later. Supply reload prices a
    // carried item by its recipe (read by the item's id): the potion's 92 missing (7 with the second day's login gift)
    // take 184 herbs, over SupplyReloadCost 5 that is 37 crystals, and the item is filled to its 99.
    [Fact]
    public void SupplyReloadFillsACarriedItemForItsRecipesCrystals()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["playerinfo"]["player_supply_count"] = 3;
            run.StartHome();
            run.Do("quit");
            run.Server.Clock = () => System.DateTime.Now.AddHours(25);
            run.Start();
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            Prepare(run);
            run.Do("call PrepareMissionPage.OnItemClick");
            run.Do("call PrepareItemPanel.OnBagItemClick GeneralIcon"); // the bag's 回復藥
            Assert.Contains("MainItemType=\"輔助\" CountText=\"7\"", run.Do("show"));
            run.Do("call PrepareItemPanel.OnSupplyClick");
            Assert.Contains("TextMessage=\"要花費37水晶補給回復藥\\n嗎？(目前水晶：100)\"", run.Do("show"));
            run.Do("call MessageBox.OnOk");
            string screen = run.Do("show");
            Assert.Contains("TextNumber=\"63\"", screen);
            Assert.Contains("MainItemType=\"輔助\" CountText=\"99\"", screen);
        }
    }

    [Fact]
    public void TooFewBiscuitsShowsTheGamesMessage()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["playerinfo"]["player_biscuit"] = 1;
            run.StartHome();
            Prepare(run);
            run.Do("call PrepareMissionPage.OnFightingClick");
            string screen = run.Do("show");
            Assert.StartsWith("scene tsMainGame", screen);
            Assert.Contains("[panel] MessageBox", screen);
        }
    }
}
