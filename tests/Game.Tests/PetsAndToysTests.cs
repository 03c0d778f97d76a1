/*
 * Tests for the pet's daily actions and for the toys placed in the right room. Seed edits set the
 * day's action counts, coins, crystals and the login gift date before Home signs in. Pet performs
 * one action and waits for it to end. PlaceTheToy puts the bag's toy into slot 0, and Option opens
 * that toy's options and presses a button. Tests shift the server's Clock to jump past the daily
 * reset or past a toy's timer, and compare the coins and crystals shown afterwards.
 */
using System;
using Xunit;

/// <summary>Pets (feed, pat, walk) and toys in the right room (place, recharge, finish now, remove).</summary>
public class PetsAndToysTests
{
    /// <summary>The home screen once its loading has ended.</summary>
    static void Home(GameRun run)
    {
        run.StartHome();
        // The wait lets the home screen's loading end before the first call.
        run.Do("wait 2");
    }

    static string Pet(GameRun run, string action)
    {
        run.Do("call PetInBase.OnClicked");
        run.Do("call PetInteractivePanel.On" + action + "Clicked");
        // The wait lets the action's animation and request finish before the screen is read.
        run.Do("wait 10");
        return run.Do("show");
    }

    [Fact]
    public void FeedingPattingAndWalkingSpendTheDaysCountsAndAWalkComesBackWithItsReward()
    {
        using (var run = new GameRun())
        {
            Home(run);
            // Each action spends one of its three daily uses: feed 3 → 2, then pat 3 → 2.
            Assert.Contains("TextFeedCount=\"2\" TextAwardCount=\"3\" TextWalkCount=\"3\"", Pet(run, "Feed"));
            Assert.Contains("TextFeedCount=\"2\" TextAwardCount=\"2\" TextWalkCount=\"3\"", Pet(run, "Award"));
            run.Do("call PetInBase.OnClicked");
            run.Do("call PetInteractivePanel.OnWalkClicked");
            Assert.Contains("[panel] WalkShowPanel", run.Do("show"));
            run.Do("wait 10");
            string screen = run.Do("show");
            // The walk reward lands after the wait: 5500 + 100 = 5600 coins and the walk count 3 →
            // 2.
            Assert.Contains("TextMessage=\"+3好感度\\n金幣 +100\"", screen);
            Assert.Contains("TextFeedCount=\"2\" TextAwardCount=\"2\" TextWalkCount=\"2\"", screen);
            Assert.Contains("TextNumber=\"5600\"", screen);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void AnActionPastTheDaysCountIsRefusedUntilTheDailyReset()
    {
        using (var run = new GameRun())
        {
            // Feed and walk start the day with no uses left.
            run.Server.Seed["player"]["playerinfo"]["player_interactive_feed"] = 0;
            run.Server.Seed["player"]["playerinfo"]["player_interactive_walk"] = 0;
            Home(run);
            Assert.Contains("TextFeedCount=\"0\"", Pet(run, "Feed"));
            string screen = Pet(run, "Walk");
            // A refused walk opens no walk panel and leaves coins at 5500.
            Assert.DoesNotContain("WalkShowPanel", screen);
            Assert.Contains("TextNumber=\"5500\"", screen);
            // Past the reset time the counts refill to InteractiveFeed (3), and this feed spends one.
            run.Server.Clock = () => DateTime.Now.AddDays(2);
            Assert.Contains("TextFeedCount=\"2\"", Pet(run, "Feed"));
        }
    }

    static void PlaceTheToy(GameRun run)
    {
        run.Do("call ToyPlaceManager.OnPlaceHolderClicked ToyPlaceHolder#0");
        run.Do("call BackpackShopItemPage.OnButtonChooseClicked");
        // OnOk answers the placement prompt; the ToyInBase check proves the toy was placed.
        run.Do("call MessageBox.OnOk");
        Assert.Contains("[scene] ToyInBase", run.Do("show"));
    }

    static string Option(GameRun run, string button = "Option")
    {
        run.Do("call ToyPlaceManager.OnToyStatusClicked ToyPlaceHolder#0");
        // The options panel must be open before its button is pressed.
        Assert.Contains("[panel] ToyOptionPanel", run.Do("show"));
        run.Do("call ToyOptionPanel.OnButton" + button + "Clicked");
        return run.Do("show");
    }

    [Fact]
    public void AToyFromTheBagIsPlacedRechargedFinishedWithCrystalsAndRemoved()
    {
        using (var run = new GameRun())
        {
            Home(run);
            run.Do("call ToyPlaceManager.OnPlaceHolderClicked ToyPlaceHolder#0");
            run.Do("call BackpackShopItemPage.OnButtonChooseClicked");
            Assert.Contains("TextMessage=\"要擺放招財貓擺飾嗎？\"", run.Do("show"));
            run.Do("call MessageBox.OnOk");
            Assert.Contains("[scene] ToyInBase", run.Do("show"));
            Assert.Contains("TextMessage=\"要花費50金幣補充嗎？\"", Option(run));
            run.Do("call MessageBox.OnOk");
            string screen = run.Do("show");
            // The recharge takes 50 coins (5500 → 5450) and starts a timer just under ten minutes.
            Assert.Contains("TextNumber=\"5450\" TextNumber=\"100\"", screen);
            Assert.Contains("TextTimer=\"00:09:", screen);
            // 10 minutes left, charged per started BuildingTime (60 s) at BuildingCost (5): 50 crystals for 100 coins.
            Assert.Contains("TextMessage=\"要花費50水晶立即完成嗎？\"", Option(run));
            run.Do("call MessageBox.OnOk");
            run.Do("wait 3");
            screen = run.Do("show");
            // Finishing now takes 50 crystals (100 → 50) and brings the toy's 100 coins: 5450 +
            // 100 = 5550.
            Assert.Contains("TextNumber=\"5550\" TextNumber=\"50\"", screen);
            Assert.DoesNotContain("TextTimer", screen);
            Assert.DoesNotContain("[scene] ToyInBase", Option(run, "Remove"));
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void AToyWhoseTimeRunsOutIsCollected()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["playerinfo"]["player_getdayilytime"] = GameServer.Server.Text(DateTime.Now.AddMinutes(11)); // no login gift on either start
            Home(run);
            PlaceTheToy(run);
            Option(run);
            run.Do("call MessageBox.OnOk");
            run.Do("quit");
            // The next start, past the toy's ten minutes.
            run.Server.Clock = () => DateTime.Now.AddMinutes(11);
            Home(run);
            // With the timer done, clicking the toy's status collects it instead of opening its
            // options.
            run.Do("call ToyPlaceManager.OnToyStatusClicked ToyPlaceHolder#0");
            run.Do("wait 3");
            string screen = run.Do("show");
            Assert.Contains("TextNumber=\"5050\" TextNumber=\"100\"", screen);
            Assert.DoesNotContain("[panel] ToyOptionPanel", screen);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void TooFewCoinsOrCrystalsGiveTheGamesMessageAndSpendNothing()
    {
        using (var run = new GameRun())
        {
            // 40 coins cannot pay the 50-coin recharge.
            run.Server.Seed["player"]["playerinfo"]["player_coin"] = 40;
            run.Server.Seed["player"]["playerinfo"]["player_getdayilytime"] = GameServer.Server.Text(DateTime.Now); // today's login gift taken
            Home(run);
            PlaceTheToy(run);
            Option(run);
            run.Do("call MessageBox.OnOk");
            string screen = run.Do("show");
            Assert.Contains("TextMessage=\"金幣不足。\"", screen);
            // Nothing was spent: coins stay 40, crystals 100, and no timer started.
            Assert.Contains("TextNumber=\"40\" TextNumber=\"100\"", screen);
            Assert.DoesNotContain("TextTimer", screen);
        }
        // A second run with its own server starts from a fresh seed, where 10 crystals cannot pay
        // the 50-crystal finish.
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["playerinfo"]["player_crystal"] = 10;
            Home(run);
            PlaceTheToy(run);
            Option(run);
            run.Do("call MessageBox.OnOk");
            Option(run);
            run.Do("call MessageBox.OnOk");
            string screen = run.Do("show");
            Assert.Contains("TextMessage=\"水晶不足。\"", screen);
            // The recharge went through (5450 coins), while the refused finish left the 10
            // crystals and the running timer.
            Assert.Contains("TextNumber=\"5450\" TextNumber=\"10\"", screen);
            Assert.Contains("TextTimer=\"00:09:", screen);
        }
    }

    [Fact]
    public void AToyInASlotIsNotOfferedAgain()
    {
        using (var run = new GameRun())
        {
            Home(run);
            PlaceTheToy(run);
            run.Do("call ToyPlaceManager.OnPlaceHolderClicked ToyPlaceHolder#1");
            // Only the text after the backpack panel's header is searched, so the toy placed in
            // the room does not count.
            Assert.DoesNotContain("招財貓擺飾", run.Do("show").Split("[panel] BackpackPanel")[1]);
        }
    }
}
