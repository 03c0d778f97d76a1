/*
 * Drives the friend panel and the gacha panel through the Player's commands against the in-process
 * server. Two players are made by switching PrefsFile between starts, so each start signs in as
 * the player its prefs file holds while the server keeps invites, friends and gifts across the
 * switch. FriendPage opens a page, Potion finds the potion icon to give, and AskedByASecondPlayer
 * leaves the first player signed in with the second one's invite waiting, so tests call it before
 * reading pages.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Friends and gacha.</summary>
public class FriendsAndGachaTests
{
    /// <summary>
    /// The message the game shows when the server refuses a request; both the second same-day gift
    /// and the search for 999999999 expect it.
    /// </summary>
    const string ServerRefused = "伺服器處理失敗，請稍後再試。";

    /// <summary>Opens the friend panel on a page (0 invites, 1 search, 2 my friends) as the page buttons do.</summary>
    static string FriendPage(GameRun run, int page)
    {
        run.Do("call DockPanel.OnButtonFriendsClicked");
        // Page 0 is the page the panel opens on, so only other pages press a page button and then
        // finish its change.
        if (page != 0)
        {
            run.Do("call MainBoardUI.OnPageButtonClicked PageButton#" + page);
            run.Do("call MainBoardUI.OnChangePageShakeFinished");
        }
        return run.Do("show");
    }

    /// <summary>The bag's potion icon that the gift page shows (the last one: the home screen's icons come first).</summary>
    static string Potion(GameRun run)
    {
        // Group 1 is the icon's name, such as GeneralIcon or GeneralIcon#3, which OnBagItemClick
        // takes; the count must be 1 or more. With no match m.Count - 1 is -1 and the indexer
        // throws, failing the test.
        var m = Regex.Matches(run.Do("show"), "\\[scene\\] (GeneralIcon(#\\d+)?)\\s+texts: TextCount=\"[1-9]\\d*\" TextName=\"回復藥\"");
        return m[m.Count - 1].Groups[1].Value;
    }

    /// <summary>A first player at home, then a second who finds the first by id and asks; the first is signed in again.
    /// Returns what the second player's search showed.</summary>
    static string AskedByASecondPlayer(GameRun run)
    {
        run.StartHome();
        // The first player's nine-digit id, read from the search page, is what the second player
        // types.
        string first = Regex.Match(FriendPage(run, 1), "TextPlayerID=\"(\\d{9})\"").Groups[1].Value;
        run.Do("quit");
        string firstPrefs = run.PrefsFile;

        // A new prefs file makes the next Start sign in as a second player on the same server.
        run.PrefsFile = firstPrefs + ".second";
        run.Start();
        FriendPage(run, 1);
        run.Do("set SearchFriendPage.TextSearchID " + first);
        run.Do("call SearchFriendPage.OnInputTextEditOver");
        string found = run.Do("show");
        // Opening the found player's detail sends the ask that the first player later sees as an
        // invite.
        run.Do("call GeneralFriendInfo.OnButtonDetailClick");
        run.Do("quit");

        // The first prefs file signs the first player back in; the invite stays on the server.
        run.PrefsFile = firstPrefs;
        run.Start();
        return found;
    }

    [Fact]
    public void AcceptAnInviteThenSendAFriendAGiftOncePerDay()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            // The seeded server holds one invite, from Toto, out of a limit of 20.
            string invites = FriendPage(run, 0);
            Assert.Contains("TextPlayerName=\"Toto\"", invites);
            Assert.Contains("TextInviteCount=\"1/20\"", invites);
            // Accepting Toto makes two friends with the seeded Mira, hence 2/20.
            run.Do("call GeneralFriendInfo.OnButtonDetailClick");
            run.Do("call FriendInfoPanel.OnPanelClose");
            string friends = FriendPage(run, 2);
            Assert.Contains("TextPlayerName=\"Mira\"", friends);
            Assert.Contains("TextPlayerName=\"Toto\"", friends);
            Assert.Contains("TextFriendsCount=\"2/20\"", friends);

            run.Do("call GeneralFriendInfo.OnButtonDetailClick");
            run.Do("call MyFriendPage.OnBagItemClick " + Potion(run));
            run.Do("call MyFriendPage.OnSelectItem");
            run.Do("call MessageBox.OnOk");
            string screen = run.Do("show");
            // Either name may appear, so the test does not depend on which friend's detail the
            // click opens.
            Assert.Matches("已送禮物給(Mira|Toto)。贈送完成。", screen);

            run.Do("call MessageBox.OnClose");
            run.Do("call GeneralFriendInfo.OnButtonDetailClick");
            // One potion went with the gift; the refused second gift below leaves the count at 4.
            Assert.Contains("TextCount=\"4\" TextName=\"回復藥\"", run.Do("show"));
            run.Do("call MyFriendPage.OnBagItemClick " + Potion(run));
            run.Do("call MyFriendPage.OnSelectItem");
            run.Do("call MessageBox.OnOk");
            screen = run.Do("show");
            Assert.Contains(ServerRefused, screen);
            Assert.Contains("TextCount=\"4\" TextName=\"回復藥\"", screen);
        }
    }

    [Fact]
    public void OnePlayerFindsAnotherByIdAndAsksAndTheOtherAccepts()
    {
        using (var run = new GameRun())
        {
            Assert.Contains("TextPlayerName=\"Newcomer\"", AskedByASecondPlayer(run));
            string invites = FriendPage(run, 0);
            Assert.Contains("TextPlayerName=\"Newcomer\"", invites);
            Assert.Contains("TextPlayerName=\"Toto\"", invites);
            run.Do("call GeneralFriendInfo.OnButtonDetailClick");
            run.Do("call FriendInfoPanel.OnPanelClose");
            Assert.Contains("TextFriendsCount=\"2/20\"", FriendPage(run, 2));
        }
    }

    [Fact]
    public void RejectingAllInvitesRejectsEachOfThem()
    {
        using (var run = new GameRun())
        {
            AskedByASecondPlayer(run);
            Assert.Contains("TextPlayerName=\"Newcomer\"", FriendPage(run, 0));
            // The reload after quit reads the invites from the server again, so neither rejected
            // one comes back.
            run.Do("call NoticeFriendPage.OnButtonAllReject");
            run.Do("quit");
            run.Start();
            string invites = FriendPage(run, 0);
            Assert.DoesNotContain("TextPlayerName=\"Newcomer\"", invites);
            Assert.DoesNotContain("TextPlayerName=\"Toto\"", invites);
        }
    }

    [Fact]
    public void FindingAnIdThatDoesNotExistShowsTheGamesMessage()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            FriendPage(run, 1);
            // A nine-digit id no one has gets the refusal message, while the five-digit 12345
            // below gets the not-found message.
            run.Do("set SearchFriendPage.TextSearchID 999999999");
            run.Do("call SearchFriendPage.OnInputTextEditOver");
            Assert.Contains(ServerRefused, run.Do("show"));
            run.Do("call MessageBox.OnClose");
            run.Do("set SearchFriendPage.TextSearchID 12345");
            run.Do("call SearchFriendPage.OnInputTextEditOver");
            Assert.Contains("找不到這位玩家。", run.Do("show"));
        }
    }

    [Fact]
    public void ASingleDrawTakesItsCoinsAndGivesWhatTheLotteryHolds()
    {
        using (var run = new GameRun())
        {
            // A seeded Random makes the server's draw the same on every run.
            run.Server.GachaRandom = new Random(1);
            run.StartHome();
            run.Do("call MainGameBasePanel.OnButtonCapsuleToyClicked");
            run.Do("call GachaPanel.OnOneShotGachaButtonClicked");
            run.Do("call MessageBox.OnOk");
            run.Do("wait 3");
            string screen = run.Do("show");
            Assert.Contains("TextNumber=\"5000\"", screen);
            Assert.Matches("\\[panel\\] GachaResultPanel\\s+texts: GachaResultInfoNameText=\"", screen);
        }
    }

    [Fact]
    public void AMultiDrawGivesTenAndWithTooFewCrystalsNothingIsDrawn()
    {
        using (var run = new GameRun())
        {
            // 4600 coins less the ten-draw leave 600, so the draw cost 4000 coins; crystals stay
            // at 100.
            run.Server.Seed["player"]["playerinfo"]["player_coin"] = 4600;
            run.Server.GachaRandom = new Random(2);
            run.StartHome();
            run.Do("call MainGameBasePanel.OnButtonCapsuleToyClicked");
            run.Do("call GachaPanel.OnMutiShotGachaButtonClicked");
            run.Do("call MessageBox.OnOk");
            run.Do("wait 3");
            string screen = run.Do("show");
            Assert.Contains("TextNumber=\"600\" TextNumber=\"100\"", screen);
            // Ten results, each showing its name (a character also opens its detail panel).
            Assert.Equal(10, Regex.Matches(screen, "GachaResultInfoNameText=").Count);
            Assert.Contains("GachaResultInfoNameText=\"回復藥\" GachaResultInfoCountText=\"X2\"", screen);
            Assert.DoesNotContain("GachaResultInfoNameText=\"火焰杖\" GachaResultInfoCountText=", screen); // an equip drawn once shows no count

            run.Do("call GachaResultPanel.OnButtonCloseClicked");
            // The second kind's multi-draw with 100 crystals opens no confirmation, leaves coins
            // and crystals at 600 and 100, and shows no result panel.
            run.Do("call GachaPanel.OnSelectGachaButtonClicked GachKindInfo#1");
            run.Do("call GachaPanel.OnMutiShotGachaButtonClicked");
            screen = run.Do("show");
            Assert.DoesNotContain("[panel] MessageBox", screen);
            Assert.Contains("TextNumber=\"600\" TextNumber=\"100\"", screen);
            Assert.DoesNotContain("GachaResultPanel", screen);
        }
    }
}
