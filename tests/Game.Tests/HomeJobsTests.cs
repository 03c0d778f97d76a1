/*
 * Tests of home-screen actions, each driving a fresh GameRun through text commands ("call",
 * "show", "wait", "quit") and checking the rendered screen text or the server's stored player
 * record. Most tests seed the server's player JSON before starting, then use Home to sign in and
 * dismiss the login gift, so coin counts start at 5500. Static helpers read the server's private
 * per-player state, extract list names, switch backpack pages and sample the mascot's bubbles.
 */
using System.IO;
using Xunit;

/// <summary>What a player does from the home screen.</summary>
public class HomeJobsTests
{
    // The sign-in gives the first day's login gift: 500 coins on the seed's 5000.
    static string Home(GameRun run)
    {
        run.StartHome();
        // Dismissing the daily login panel is what credits the gift; the tests below expect 5500
        // coins afterwards.
        return run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
    }

    [Fact]
    public void BiscuitsBoughtWithCrystalsFillTheBar()
    {
        using (var run = new GameRun())
        {
            Home(run);
            run.Do("call InspectPanel.OnButtionBiscuitClicked");
            // The price prompt names the cost (30) and the seed's current crystals (100).
            Assert.Contains("要花費30水晶把體力補滿到10嗎？(目前水晶：100)", run.Do("show"));
            run.Do("call MessageBox.OnOk");
            string screen = run.Do("show");
            // After confirming: biscuits full at 10/10, coins still 5500, crystals 100 - 30 = 70.
            Assert.Contains("TextBiscuit=\"10/10\" TextNumber=\"5500\" TextNumber=\"70\"", screen);
            Assert.Contains("體力已補滿！", screen);
            run.Do("call MessageBox.OnOk");
            run.Do("call InspectPanel.OnButtionBiscuitClicked");
            // A second tap on a full bar is refused before any price is asked.
            Assert.Contains("體力已經是滿的。", run.Do("show"));
        }
    }

    [Fact]
    public void TooFewCrystalsBuyNothing()
    {
        using (var run = new GameRun())
        {
            // Setting crystals below the 30 a refill costs makes the purchase fail.
            run.Server.Seed["player"]["playerinfo"]["player_crystal"] = 20;
            Home(run);
            run.Do("call InspectPanel.OnButtionBiscuitClicked");
            run.Do("call MessageBox.OnOk");
            string screen = run.Do("show");
            Assert.Contains("水晶不足。", screen);
            // Nothing changed: biscuits stay 8/10 and crystals stay at 20.
            Assert.Contains("TextBiscuit=\"8/10\" TextNumber=\"5500\" TextNumber=\"20\"", screen);
        }
    }

    [Fact]
    public void TakingAMailMovesItsGiftIntoTheBagAndTakingAllEmptiesTheBox()
    {
        using (var run = new GameRun())
        {
            Home(run);
            run.Do("call DockPanel.OnButtonMailboxClicked");
            string screen = run.Do("show");
            Assert.Contains("MailDescText=\"金幣x1000、回復藥x2\" MailTitleText=\"新手禮\"", screen);
            Assert.Contains("MailDescText=\"水晶x50、皮盾x1\" MailTitleText=\"營運派送\"", screen);
            // Claims the first listed mail, the 新手禮 one: coins 5500 + 1000 = 6500, crystals
            // untouched.
            run.Do("call GeneralMailInfo.OnButtonGotMailClicked");
            screen = run.Do("show");
            Assert.Contains("TextNumber=\"6500\" TextNumber=\"100\"", screen);
            Assert.DoesNotContain("新手禮", screen);
            // The bag's first item had 5 recovery potions, and the mail's two make 7.
            Assert.Equal(7, Server(run)["items"][0]["item_count"].GetValue<int>());
            run.Do("call MessageBox.OnOk");
            // Take-all claims the remaining mail: crystals 100 + 50 = 150, and its shield joins
            // the three seeded equips.
            run.Do("call MailBoxPanel.OnButtonTakeAllMailClicked");
            screen = run.Do("show");
            Assert.Contains("TextNumber=\"6500\" TextNumber=\"150\"", screen);
            Assert.DoesNotContain("GeneralMailInfo", screen);
            Assert.Equal(4, Server(run)["equips"].AsArray().Count);
            run.Do("call MessageBox.OnOk");
            // With the box empty, take-all only shows the no-mail message.
            run.Do("call MailBoxPanel.OnButtonTakeAllMailClicked");
            Assert.Contains("已無信件", run.Do("show"));
        }
    }

    /// <summary>The state the server keeps for the one player who signed in.</summary>
    static System.Text.Json.Nodes.JsonObject Server(GameRun run)
    {
        // Reads the server's private "players" map by reflection; the tests need the server-side
        // record, not just what the screen shows.
        var f = typeof(GameServer.Server).GetField("players", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var players = (System.Collections.Generic.Dictionary<string, System.Text.Json.Nodes.JsonObject>)f.GetValue(run.Server);
        // Takes the last stored player, which with a single sign-in per run is the one under test.
        return System.Linq.Enumerable.Last(players.Values);
    }

    [Fact]
    public void AFinishedAchievementsGiftIsClaimedOnceAndAnUnfinishedOneNot()
    {
        using (var run = new GameRun())
        {
            Home(run);
            run.Do("call DockPanel.OnButtonAchievemntClicked");
            Assert.Contains("AchievementTitle=\"初次勝利\" ProcessStepText=\"1 / 1\"", run.Do("show"));
            // The first achievement row is claimed: its 500 coins bring 5500 to 6000, and the row
            // leaves the list.
            run.Do("call AchievementPanel.OnGotAchievementButtonClick GeneralAchievementInfo");
            string screen = run.Do("show");
            Assert.Contains("獲得遊戲幣:500", screen);
            Assert.Contains("TextNumber=\"6000\"", screen);
            Assert.DoesNotContain("初次勝利", screen);
            run.Do("call MessageBox.OnOk");
            // The first row now is 收藏家, 3 of 5 (the new player's equips): the server refuses it and nothing is given.
            run.Do("call AchievementPanel.OnGotAchievementButtonClick GeneralAchievementInfo");
            screen = run.Do("show");
            Assert.Contains("achievement not finished or already claimed", screen);
            // Coins stay 6000 and crystals 100, so the refused claim gave nothing.
            Assert.Contains("TextNumber=\"6000\" TextNumber=\"100\"", screen);
            // The server's first stored achievement record still reads status 2 after the refusal.
            Assert.Equal(2, Server(run)["flags_achievement"][0]["status"].GetValue<int>());
        }
    }

    [Fact]
    public void AFinishedDailyAchievementGivesItsItem()
    {
        using (var run = new GameRun())
        {
            // Seeds daily achievement id 3 with count 3 and status 1, so it shows 3 / 3 and can be
            // claimed.
            run.Server.Seed["player"]["flags_achievement"].AsArray().Add(new System.Text.Json.Nodes.JsonObject { ["id"] = 3, ["count"] = 3, ["status"] = 1 });
            Home(run);
            run.Do("call DockPanel.OnButtonDailyAchievemntClicked");
            Assert.Contains("AchievementTitle=\"每日戰鬥\" ProcessStepText=\"3 / 3\"", run.Do("show"));
            run.Do("call AchievementPanel.OnGotAchievementButtonClick GeneralAchievementInfo");
            Assert.Contains("回復藥", run.Do("show"));
            // One recovery potion is added to the bag's 5.
            Assert.Equal(6, Server(run)["items"][0]["item_count"].GetValue<int>());
        }
    }

    [Fact]
    public void TheDailyRewardShowsTodayFromTheTableAndTheDaysLeftInTheWeek()
    {
        using (var run = new GameRun())
        {
            // Three days taken before: this sign-in is the fourth, and its 10 crystals are given.
            run.Server.Seed["player"]["playerinfo"]["player_getdayilynum"] = 3;
            // StartHome is used without Home, so the reward panel is still open for the
            // assertions.
            string screen = run.StartHome();
            Assert.Contains("DailyCountText=\"第3天\"", screen);
            Assert.Contains("DailyCountText=\"今天\" DailyRewardCountText=\"X10\" RewardGiftNameText=\"水晶\"", screen);
            // Four days out of seven taken leaves 7 - 4 = 3 days to the best reward.
            Assert.Contains("獲取最好獎勵還剩3天\" TodayDailyRewardCountText=\"X10\" TodayRewardGiftNameText=\"水晶\"", screen);
            // Crystals 100 + 10 = 110; no coin gift is given on this day, so coins stay 5000.
            Assert.Contains("TextNumber=\"5000\" TextNumber=\"110\"", screen);
            // Confirming closes the panel, and the next "show" confirms it stays closed.
            Assert.DoesNotContain("DailyLoginRewardPanel", run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked"));
            Assert.DoesNotContain("DailyLoginRewardPanel", run.Do("show"));
            run.Do("quit");
            // A new start on the next day: the fifth day's 3 herbs join the bag's 3.
            run.Server.Clock = () => System.DateTime.Now.AddDays(1);
            run.Start();
            Assert.Contains("DailyCountText=\"今天\" DailyRewardCountText=\"X3\"", run.Do("show"));
            run.Do("call DailyLoginRewardPanel.OnButtonConfirmedClicked");
            run.Do("call DockPanel.OnButtonBackpackClicked");
            Page(run, 1);
            Assert.Contains("TextCount=\"6\" TextName=\"藥草\"", run.Do("show"));
        }
    }

    // The seventh sign-in is the last day of the first week's page, not the first of the next.
    [Fact]
    public void TheSeventhDayIsShownOnTheFirstWeeksPage()
    {
        using (var run = new GameRun())
        {
            // Six days already taken makes this sign-in the seventh.
            run.Server.Seed["player"]["playerinfo"]["player_getdayilynum"] = 6;
            Assert.Contains("DailyCountText=\"今天\"", run.StartHome());
        }
    }

    /// <summary>The names the open lists show, in their order on screen (the detail of the focused icon last).</summary>
    static string Names(string screen)
    {
        // Collects every TextName value in screen order, so a substring check on the joined list
        // tests sort order.
        return string.Join(",", System.Linq.Enumerable.Select(System.Text.RegularExpressions.Regex.Matches(screen, "TextName=\"([^\"]*)\""), m => m.Groups[1].Value));
    }

    /// <summary>A tap on a page button (eBackpackPage: 0 shop items, 1 materials, 2 items, 3 equips), then the animation event that shows the page.</summary>
    static void Page(GameRun run, int page)
    {
        // The page switch completes only after the shake animation event, which the next call
        // fires by hand.
        run.Do("call MainBoardUI.OnPageButtonClicked PageButton#" + page);
        run.Do("call MainBoardUI.OnChangePageShakeFinished");
    }

    [Fact]
    public void TheBackpackListsEachPageSortsAndMarksAFavourite()
    {
        using (var run = new GameRun())
        {
            // Adds one more material entry so the materials page has three to sort.
            run.Server.Seed["player"]["materials"].AsArray().Add(new System.Text.Json.Nodes.JsonObject { ["material_id"] = 51003, ["material_count"] = 1 });
            Home(run);
            run.Do("call DockPanel.OnButtonBackpackClicked");
            // Equips by star, ascending (then by exp): 皮盾 and 木劍 have one star, 雷電手環 two; 木劍, the first owned, is focused.
            string screen = run.Do("show");
            Assert.Contains("TextSortName=\"星級\"", screen);
            Assert.Contains("皮盾,木劍,雷電手環,木劍", Names(screen));
            Assert.Contains("TextLevel=\"LV.2\" TextName=\"木劍\"", screen);
            // SortUI#1 is the page's sort bar (SortUI, the panel's own SortUi, is wired to nothing).
            run.Do("call SortUI#1.OnSortButtonAscClicked");
            // Toggling the direction reverses the star order.
            Assert.Contains("雷電手環,木劍,皮盾", Names(run.Do("show")));
            // Marks the focused 木劍 as favourite; sorting by favourite then puts it first.
            run.Do("call BackpackPanel.OnButtonFavoriteClicked");
            run.Do("call SortUI#1.OnSortButtonClicked");
            screen = run.Do("show");
            Assert.Contains("TextSortName=\"最愛\"", screen);
            Assert.Contains("木劍,雷電手環,皮盾", Names(screen));
            Page(run, 2);
            screen = run.Do("show");
            Assert.Contains("TextCount=\"5\" TextName=\"回復藥\"", screen);
            Assert.Contains("TextCount=\"2\" TextName=\"炸彈\"", screen);
            Page(run, 1);
            Assert.Contains("齒輪,藥草,能量石", Names(run.Do("show")));
            // On the materials page the same toggle reverses that page's own order.
            run.Do("call SortUI#1.OnSortButtonAscClicked");
            Assert.Contains("能量石,齒輪,藥草", Names(run.Do("show")));
            Page(run, 0);
            screen = run.Do("show");
            Assert.Contains("TextName=\"招財貓擺飾\"", screen);
            // The shop-items page shows no sort bar.
            Assert.DoesNotContain("TextSortName", screen);
            Assert.Empty(run.Exceptions);
            run.Do("quit");
            // Quitting saves preferences; FEquip holds the favourites as a JSON array stored
            // inside a string, hence the escaped quote.
            Assert.Contains("\"FEquip\":\"[\\u0022", File.ReadAllText(run.PrefsFile));
        }
    }

    /// <summary>The bubbles the mascot shows over two simulated minutes (one every 12 to 15 s, at random among those whose condition holds).</summary>
    static string Bubbles(GameRun run)
    {
        Home(run);
        string seen = "";
        // Ten rounds of 12 s cover 120 simulated seconds, enough for several bubbles at one every
        // 12 to 15 s.
        for (int i = 0; i < 10; i++) { seen += run.Do("show"); run.Do("wait 12"); }
        return seen;
    }

    [Fact]
    public void TheMascotRemindsOfNewMailOnlyWhileThereIsSome()
    {
        // With the seeded mails present, at least one mail reminder should appear in two minutes.
        using (var run = new GameRun())
            Assert.Matches("TextChat=\"(有新的信件喔！|信箱裡有禮物，快去看看！)\"", Bubbles(run));
        using (var run = new GameRun())
        {
            // Clearing the mailbox before sign-in removes the condition for mail reminders, while
            // other bubbles still appear.
            run.Server.Seed["player"]["mails"].AsArray().Clear();
            string seen = Bubbles(run);
            Assert.Contains("TextChat=", seen);
            Assert.DoesNotMatch("有新的信件喔！|信箱裡有禮物", seen);
        }
    }
}
