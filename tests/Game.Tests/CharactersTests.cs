/*
 * Tests for the character screens, the battle team, equipping, equip reinforce and equip
 * evolution, each driven through a GameRun that signs in to a test server. Seed edits are made on
 * the server's player data before StartHome, so the signed-in player starts with them. Each test
 * sends "call" commands to UI handlers and asserts on the text dump that "show" returns. Last
 * turns a visible name into the "Type#n" target a call needs, and Count gives icon totals that are
 * compared before and after an action. Several tests use "quit" and Start to sign in again, which
 * checks that changes were saved on the server.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>Character info, team edit, equip/unequip, reinforce and evolution.</summary>
public class CharactersTests
{
    /// <summary>The last listed instance of a type whose texts show the name, as "Type#n" (the lists' icons come last).</summary>
    static string Last(string screen, string type, string name)
    {
        // found is overwritten on every hit, so the last matching icon wins; current holds the
        // header of the block being read, or null while that block belongs to another type.
        string found = null, current = null;
        foreach (string line in screen.Split('\n'))
        {
            // A header like "[scene] CharacterIcon#2" sets current to "CharacterIcon#2", and a
            // bare "[scene] CharacterIcon" also matches. Any other header clears current, so the
            // text lines under it are skipped.
            if (line.StartsWith("[")) current = line.Contains("] " + type + "#") || line.TrimEnd().EndsWith("] " + type) ? line.Substring(line.IndexOf("] ") + 2).Trim() : null;
            else if (current != null && line.Contains("TextName=\"" + name + "\"")) found = current.Contains("#") ? current : current + "#0";
        }
        // When no icon shows the name the test fails here, at the lookup, and null is never
        // returned.
        Assert.NotNull(found);
        return found;
    }

    /// <summary>How many icons on the screen show the name.</summary>
    static int Count(string screen, string name) { return screen.Split("TextName=\"" + name + "\"").Length - 1; }

    /// <summary>
    /// Returns the live node inside the server's seed, so assigning to it edits that equip in the
    /// seed; First throws when no equip has the id.
    /// </summary>
    static JsonNode Equip(GameRun run, int id) { return run.Server.Seed["player"]["equips"].AsArray().First(e => (int)e["equip_id"] == id); }

    [Fact]
    public void ACharacterShowsItsLevelStatsAndSkillsFromTheTables()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call InspectPanel.OnButtonHeadClicked");
            // Page 1 of the board holds the character texts asserted below.
            run.Do("call MainBoardUI.ShowPage 1");
            // Andy, level 5 (Normal class) with his level 2 wooden sword: 120+40+9 HP, 30+12+10 Atk, 15+8+3 Def.
            Assert.Contains("TextName=\"安迪\" TextFeature=\"攻擊型\" TextMold=\"衝動\" TextLevel=\"Lv.5\" TextHp=\"169\" TextAtk=\"52\" TextDef=\"26\"", run.Do("show"));
            run.Do("call CharacterPage.OnButtonDetailClicked");
            string detail = run.Do("show");
            Assert.Contains("TextName=\"熱血衝擊\" TextSkillDesc=\"對全體敵人造成150%傷害。\"", detail);
            Assert.Contains("TextName=\"鬥志\"", detail);
            Assert.Contains("SkillName=\"熱血隊長\" SkillText=\"戰鬥獲得的經驗值提升10%。\"", detail);
            // Only exceptions whose text mentions Character or Team fail the test; other
            // exceptions logged during the run are let through.
            Assert.DoesNotContain(run.Exceptions.Cast<object>(), e => e.ToString().Contains("Character") || e.ToString().Contains("Team"));
        }
    }

    [Fact]
    public void AChangedTeamIsSavedAndComesBackAfterANewSignIn()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call InspectPanel.OnButtonHeadClicked");
            Assert.Contains("SkillName=\"熱血隊長\"", run.Do("show"));
            // Slot 1's leader button makes that member the leader, so the leader skill shown
            // switches from 熱血隊長 to 溫柔守護.
            run.Do("call BattleTeamPage.OnSlotLeaderClicked TeamSlotUI#1");
            Assert.Contains("SkillName=\"溫柔守護\"", run.Do("show"));
            run.Do("call MainBoardUI.OnButtonCloseClicked");
            // After quit, Start signs in again against the same server, so the skill seen next
            // must come from the team the server saved.
            run.Do("quit");
            run.Start();
            run.Do("call InspectPanel.OnButtonHeadClicked");
            Assert.Contains("SkillName=\"溫柔守護\" SkillText=\"同類型的同伴防禦力提升15%。\"", run.Do("show"));
        }
    }

    [Fact]
    public void ConfirmingANewLeaderRefreshesTheTeamTotals()
    {
        using (var run = new GameRun())
        {
            // Adds a level 1 character 11004, shown as 菲菲, before StartHome loads the player, so
            // she can be picked from the list.
            run.Server.Seed["player"]["characters"].AsArray().Add(new JsonObject { ["character_id"] = 11004, ["character_level"] = 1, ["character_exp"] = 0, ["character_allexp"] = 0, ["character_mood"] = 5, ["character_appetite"] = 0, ["character_equip"] = "" });
            run.StartHome();
            run.Do("call InspectPanel.OnButtonHeadClicked");
            run.Do("call BattleTeamPage.OnSlotUiClicked TeamSlotUI#0");
            run.Do("call BattleTeamPage.OnCharacterIconClicked " + Last(run.Do("show"), "CharacterIcon", "菲菲"));
            // Worked: the three-member team totals 443 HP, as the next test shows, so 443 − 169 +
            // 110 = 384.
            run.Do("call MessageBox.OnOk");
            // Fifi (level 1) leads in Andy's place: the totals lose Andy's 169 HP and gain her 110.
            Assert.Contains("TextTotalHp=\"384\" TextTotalAtk=\"80\" TextTotalDef=\"57\"", run.Do("show"));
        }
    }

    [Fact]
    public void TheLeaderCannotBeRemovedButAnotherMemberCan()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call InspectPanel.OnButtonHeadClicked");
            run.Do("call BattleTeamPage.OnSlotUiClicked TeamSlotUI#0");
            run.Do("call BattleTeamPage.OnButtonRemoveCliecked");
            // Removing the leader in slot 0 is refused with the game's message, and the totals
            // stay those of all three members.
            Assert.Contains("TextMessage=\"隊長不能移出隊伍。\"", run.Do("show"));
            run.Do("call MessageBox.OnClose");
            // Removing Toto (level 1) leaves the other two in the totals.
            Assert.Contains("TextTotalHp=\"443\"", run.Do("show"));
            // Slot 2 is Toto's: 443 − 343 = 100 HP is his share of the totals.
            run.Do("call BattleTeamPage.OnSlotUiClicked TeamSlotUI#2");
            run.Do("call BattleTeamPage.OnButtonRemoveCliecked");
            Assert.Contains("TextTotalHp=\"343\"", run.Do("show"));
        }
    }

    [Fact]
    public void AFullTeamStillLetsAMemberBeDeselected()
    {
        using (var run = new GameRun())
        {
            run.Server.Seed["player"]["characters"].AsArray().Add(new JsonObject { ["character_id"] = 11004, ["character_level"] = 1, ["character_exp"] = 0, ["character_allexp"] = 0, ["character_mood"] = 5, ["character_appetite"] = 0, ["character_equip"] = "" });
            // With four members the team is full at 443 + 110 = 553 HP; clicking Fifi's icon from
            // slot 3 must take her out rather than be refused.
            run.Server.Seed["player"]["teams"]["battle_teams"][0]["members"] = new JsonArray(11001, 11002, 11003, 11004);
            run.StartHome();
            run.Do("call InspectPanel.OnButtonHeadClicked");
            run.Do("call BattleTeamPage.OnSlotUiClicked TeamSlotUI#3");
            // Fifi (110 HP) leaves the full team of four.
            run.Do("call BattleTeamPage.OnCharacterIconClicked " + Last(run.Do("show"), "CharacterIcon", "菲菲"));
            Assert.Contains("TextTotalHp=\"443\"", run.Do("show"));
        }
    }

    [Fact]
    public void AnEquipPutOnAddsItsStatsAndTakingItOffRemovesThem()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call InspectPanel.OnButtonHeadClicked");
            run.Do("call MainBoardUI.ShowPage 1");
            run.Do("call CharacterPage.OnButtonEquipmentClicked");
            // The leather shield (12/2/6) replaces the wooden sword (9/10/3) on Andy (160/42/23 bare).
            run.Do("call EquipmentPanel.OnIconClicked " + Last(run.Do("show"), "GeneralIcon", "皮盾"));
            // Worked: 160 + 12 = 172 HP, 42 + 2 = 44 Atk, 23 + 6 = 29 Def.
            run.Do("call EquipmentPanel.OnButtonConfirmClicked");
            Assert.Contains("TextHp=\"172\" TextAtk=\"44\" TextDef=\"29\"", run.Do("show"));
            run.Do("call CharacterPage.OnButtonEquipmentClicked");
            // Remove, with no icon picked, takes the worn shield off; the bare 160/42/23 must show
            // now and again after the new sign-in below.
            run.Do("call EquipmentPanel.OnButtonRemoveClicked");
            run.Do("call EquipmentPanel.OnButtonConfirmClicked");
            Assert.Contains("TextName=\"安迪\" TextFeature=\"攻擊型\" TextMold=\"衝動\" TextLevel=\"Lv.5\" TextHp=\"160\" TextAtk=\"42\" TextDef=\"23\"", run.Do("show"));
            run.Do("quit");
            run.Start();
            run.Do("call InspectPanel.OnButtonHeadClicked");
            run.Do("call MainBoardUI.ShowPage 1");
            Assert.Contains("TextHp=\"160\" TextAtk=\"42\" TextDef=\"23\"", run.Do("show"));
        }
    }

    [Fact]
    public void AnEquipWornByAnotherCharacterIsNotOffered()
    {
        using (var run = new GameRun())
        {
            // The shield is marked as worn by character 11002, so Andy's equip list should not
            // offer it.
            Equip(run, 21002)["equip_characterid"] = 11002;
            // StartHome returns the home screen, whose shield icons set the baseline count.
            int shields = Count(run.StartHome(), "皮盾");
            run.Do("call InspectPanel.OnButtonHeadClicked");
            run.Do("call MainBoardUI.ShowPage 1");
            run.Do("call CharacterPage.OnButtonEquipmentClicked");
            string screen = run.Do("show");
            // Finding the bracelet proves the equip list is on screen; an unchanged shield count
            // then proves the worn shield was left out of it.
            Last(screen, "GeneralIcon", "雷電手環");
            Assert.Equal(shields, Count(screen, "皮盾"));
        }
    }

    /// <summary>
    /// Opens the reform panel, picks the wooden sword and enters reinforce, returning that screen;
    /// callers must have signed in first.
    /// </summary>
    static string OpenReinforce(GameRun run)
    {
        run.Do("call MainGameBasePanel.OnButtonEquipReformClicked");
        run.Do("call EquipReformPanel.OnIconClicked " + Last(run.Do("show"), "GeneralIcon", "木劍"));
        run.Do("call EquipReformPanel.OnButtonReinforceClicked");
        return run.Do("show");
    }

    [Fact]
    public void FeedingEquipsLevelsTheEquipCostsCoinsAndUsesThemUp()
    {
        using (var run = new GameRun())
        {
            int shields = Count(run.StartHome(), "皮盾");
            string screen = OpenReinforce(run);
            Assert.Equal(shields + 2, Count(screen, "皮盾")); // in the reform list and in the reinforce list
            run.Do("call EquipReinforcePanel.OnIconClicked " + Last(screen, "GeneralIcon", "皮盾"));
            // Picking the shield and the bracelet as materials fills the preview asserted next.
            run.Do("call EquipReinforcePanel.OnIconClicked " + Last(screen, "GeneralIcon", "雷電手環"));
            // 30 + 30 exp on level 2 with 5 exp (60 to the next level): level 3; 100 + 200 coins for a 1- and a 2-star equip.
            Assert.Contains("TextLevelOld=\"2/20\" TextLevelNew=\"3/20\" TextLevelChanged=\"+1\" TextExp=\"60\" TextMaterialCount=\"2\" TextCoin=\"/5500\" TextCoinCost=\"300\"", run.Do("show"));
            // A high-star material triggers a confirm box first; OnOk sends the request and "wait
            // 3" lets its result reach the screen.
            run.Do("call EquipReinforcePanel.OnButtonConfirmClicked");
            Assert.Contains("TextMessage=\"素材中有高星裝備，確定要強化嗎？\"", run.Do("show"));
            run.Do("call MessageBox.OnOk");
            run.Do("wait 3");
            screen = run.Do("show");
            // 5500 − 300 = 5200 coins remain.
            Assert.Contains("TextNumber=\"5200\"", screen);
            Assert.Contains("TextName=\"木劍\" TextLevel=\"3/20\"", screen);
            // The panel stays open with the selection cleared: old and new level are both the
            // sword's new 3/20 and no material or exp is counted.
            Assert.Contains("TextLevelOld=\"3/20\" TextLevelNew=\"3/20\" TextExp=\"0\" TextMaterialCount=\"0\" TextCoin=\"/5200\"", screen);
            run.Do("call EquipReinforcePanel.OnButtonCancelClicked");
            // Back out of reinforce the two extra shield icons are gone, so the fed shield was
            // used up.
            Assert.Equal(shields, Count(run.Do("show"), "皮盾"));
        }
    }

    [Fact]
    public void WithTooFewCoinsNothingIsFed()
    {
        using (var run = new GameRun())
        {
            // 50 coins against the 100 that one 1-star material costs.
            run.Server.Seed["player"]["playerinfo"]["player_coin"] = 50;
            run.Server.Seed["player"]["playerinfo"]["player_getdayilytime"] = GameServer.Server.Text(System.DateTime.Now); // today's login gift taken
            run.StartHome();
            run.Do("call EquipReinforcePanel.OnIconClicked " + Last(OpenReinforce(run), "GeneralIcon", "皮盾"));
            run.Do("call EquipReinforcePanel.OnButtonConfirmClicked");
            Assert.Contains("TextMessage=\"金幣不足。\"", run.Do("show"));
            run.Do("call MessageBox.OnClose");
            // The refusal keeps the selection: one shield, 30 exp, 100 coins against /50, and the
            // level unchanged at 2/20.
            Assert.Contains("TextLevelOld=\"2/20\" TextLevelNew=\"2/20\" TextExp=\"30\" TextMaterialCount=\"1\" TextCoin=\"/50\" TextCoinCost=\"100\"", run.Do("show"));
        }
    }

    [Fact]
    public void AMaxLevelEquipIsNotReinforcedAndAWornOneIsNoMaterial()
    {
        using (var run = new GameRun())
        {
            // The sword sits at the level cap of 20 and the shield is worn by another character.
            Equip(run, 21001)["equip_level"] = 20;
            Equip(run, 21002)["equip_characterid"] = 11002;
            run.StartHome();
            OpenReinforce(run);
            // OpenReinforce's sword pick hits the cap, so a message box shows instead of the
            // reinforce list.
            Assert.Contains("TextMessage=\"裝備已達等級上限。\"", run.Do("show"));
            run.Do("call MessageBox.OnClose");
            string screen = run.Do("show");
            run.Do("call EquipReformPanel.OnIconClicked " + Last(screen, "GeneralIcon", "雷電手環"));
            run.Do("call EquipReformPanel.OnButtonReinforceClicked");
            // Besides the bracelet itself, the sword and the shield are both worn: the material list stays empty.
            Assert.Equal(Count(screen, "皮盾"), Count(run.Do("show"), "皮盾"));
        }
    }

    /// <summary>
    /// Sets the sword to level 20 in the seed and signs in, then opens evolution for the sword;
    /// because it calls StartHome itself, callers make their own seed edits before calling it.
    /// </summary>
    static string OpenEvolution(GameRun run)
    {
        Equip(run, 21001)["equip_level"] = 20;
        run.StartHome();
        run.Do("call MainGameBasePanel.OnButtonEquipReformClicked");
        run.Do("call EquipReformPanel.OnIconClicked " + Last(run.Do("show"), "GeneralIcon", "木劍"));
        run.Do("call EquipReformPanel.OnButtonEvolutionsClicked");
        return run.Do("show");
    }

    [Fact]
    public void WithTheFormulasMaterialsTheEquipEvolvesAndTheyAreSpent()
    {
        using (var run = new GameRun())
        {
            // One of material 51003, shown as 能量石, is added so the formula's need of one is met.
            run.Server.Seed["player"]["materials"].AsArray().Add(new JsonObject { ["material_id"] = 51003, ["material_count"] = 1 });
            string screen = OpenEvolution(run);
            // Each count reads need/owned, the need in green when owned covers it: 3 gears are
            // needed and 10 owned, 1 energy stone needed and 1 owned; 鐵劍 is the result.
            Assert.Contains("TextName=\"齒輪\" TextCount=\"<color=#4CBF40>3</color>/10\" TextName=\"能量石\" TextCount=\"<color=#4CBF40>1</color>/1\" TextName=\"鐵劍\"", screen);
            Assert.Contains("TextCoinCost=\"500\" TextCoin=\"/5500\"", screen);
            run.Do("call EquipEvolutionsPanel.OnButtonConfirmClicked");
            run.Do("wait 3");
            screen = run.Do("show");
            // 5500 − 500 = 5000 coins remain.
            Assert.Contains("TextNumber=\"5000\"", screen);
            // Removing "\r" makes the line break match on any platform; the reform panel's first
            // entry is now 鐵劍 at 1/20.
            Assert.Contains("[panel] EquipReformPanel\n  texts: TextName=\"鐵劍\" TextLevel=\"1/20\"", screen.Replace("\r", ""));
            // The iron sword (8/14/3 at level 1) stays on Andy.
            run.Do("call EquipReformPanel.OnButtonCloseClicked");
            run.Do("call InspectPanel.OnButtonHeadClicked");
            run.Do("call MainBoardUI.ShowPage 1");
            // Andy's bare 160/42/23 plus 8/14/3 gives 168/56/26.
            Assert.Contains("TextHp=\"168\" TextAtk=\"56\" TextDef=\"26\"", run.Do("show"));
        }
    }

    [Fact]
    public void WithoutTheMaterialsTheEquipDoesNotEvolve()
    {
        using (var run = new GameRun())
        {
            string screen = OpenEvolution(run);
            // With none owned the energy stone reads 1/0, its need coloured, but not in the green
            // used when the need is met.
            Assert.Contains("TextName=\"能量石\" TextCount=\"<color=#", screen);
            Assert.Contains(">1</color>/0\"", screen);
            Assert.DoesNotContain("<color=#4CBF40>1</color>/0", screen);
            run.Do("call EquipEvolutionsPanel.OnButtonConfirmClicked");
            Assert.Contains("TextMessage=\"1:not enough materials\"", run.Do("show"));
            run.Do("call MessageBox.OnClose");
            // After the refusal the sword is still 木劍 at 20/20.
            Assert.Contains("[panel] EquipReformPanel\n  texts: TextName=\"木劍\" TextLevel=\"20/20\"", run.Do("show").Replace("\r", ""));
        }
    }
}
