/*
 * Drives the game through GameRun: it seeds the server's player data, starts at home, invokes UI
 * handlers by name with "call", and asserts on the text that "show" dumps for the current screen.
 * The learning tests open the recipe panel and compare the points, cost and learn-state texts
 * before and after the learn button. The mixing tests first mark recipes as learned in the seed,
 * then open the mix panel and check material counts, coins and the result message. Every seed
 * change is made before StartHome.
 */
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Learning a recipe with creative points, and mixing items by a learned recipe.</summary>
public class RecipesTests
{
    /// <summary>
    /// Replaces the seeded player's flags_mixtable with one entry per given id, so only those mix
    /// ids count as learned; with no ids the list is empty.
    /// </summary>
    static void Learned(GameRun run, params int[] mixIds)
    {
        var flags = new JsonArray();
        foreach (int id in mixIds) flags.Add(new JsonObject { ["flags_mixtable_id"] = id });
        run.Server.Seed["player"]["flags_mixtable"] = flags;
    }

    [Fact]
    public void LearningARecipeSpendsItsPointsAndMarksItLearned()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call MainGameBasePanel.OnButtonRecipeClicked");
            // The panel opens on the Fire page: the bomb recipe, 5 of the player's 10 points.
            Assert.Contains("TextName=\"炸彈\"", run.Do("show"));
            // The dump writes these attributes next to each other in this order, so one Contains
            // checks points, cost and learn state together.
            Assert.Contains("TextCp=\"/10\" TextCpCost=\"5\" TextLearn=\"可以學習\"", run.Do("show"));
            run.Do("call RecipesPanel.OnButtonRecipeLearnClicked");
            // After learning, the points drop from 10 to 5 and the shown cost falls to 0.
            Assert.Contains("TextCp=\"/5\" TextCpCost=\"0\" TextLearn=\"已學會\"", run.Do("show"));
            // Exceptions is cast to object so its entries can be matched by their text; any
            // exception whose text mentions Recipe fails the test.
            Assert.DoesNotContain(run.Exceptions.Cast<object>(), e => e.ToString().Contains("Recipe"));
        }
    }

    [Fact]
    public void ARecipeWhosePrerequisiteIsNotLearnedIsNotLearned()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            run.Do("call MainGameBasePanel.OnButtonRecipeClicked");
            // The Earth page: the strong potion (10 points) needs the potion recipe first.
            run.Do("call MainBoardUI.OnPageButtonClicked PageButton#0");
            // The shake-finished handler is called right after the page button, and the icon index
            // #1 below is counted on the Earth page.
            run.Do("call MainBoardUI.OnChangePageShakeFinished");
            run.Do("call RecipesPanel.OnIconClicked RecipeIcon#1");
            Assert.Contains("TextName=\"高級回復藥\"", run.Do("show"));
            run.Do("call RecipesPanel.OnButtonRecipeLearnClicked");
            // Points and cost both stay at 10, so the learn click changed nothing.
            Assert.Contains("TextCp=\"/10\" TextCpCost=\"10\" TextLearn=\"尚未學會\"", run.Do("show"));
        }
    }

    [Fact]
    public void WithTooFewPointsARecipeIsNotLearned()
    {
        using (var run = new GameRun())
        {
            // Set before StartHome, so the player starts with 3 points, below the bomb's cost of
            // 5.
            run.Server.Seed["player"]["playerinfo"]["player_creative_points"] = 3;
            run.StartHome();
            run.Do("call MainGameBasePanel.OnButtonRecipeClicked");
            run.Do("call RecipesPanel.OnButtonRecipeLearnClicked");
            // The state text still reads as learnable, while a separate text reports too few
            // creative points; the points stay at 3.
            Assert.Contains("TextCp=\"/3\" TextCpCost=\"5\" TextLearn=\"可以學習\" TextRecipeLearn=\"創意點數不足\"", run.Do("show"));
        }
    }

    [Fact]
    public void MixingByALearnedRecipeSpendsItsMaterialsAndCoinsAndGivesTheProduct()
    {
        using (var run = new GameRun())
        {
            Learned(run, 30001);
            run.StartHome();
            run.Do("call MainGameBasePanel.OnButtonMixClicked");
            // The potion: 2 of the player's 3 herbs and 50 coins.
            Assert.Contains("TextName=\"回復藥\" LabelProperty=\"輔助\" TextDesc=\"回復一名同伴30%生命。\" MatName1=\"藥草\" MatCostCount1=\"2/3\"", run.Do("show"));
            run.Do("call MixItemPanel.OnButtonMakeItemClick");
            Assert.Contains("TextMessage=\"藥草X2\\n花費金幣：50\\n製作：回復藥 X 1\"", run.Do("show"));
            run.Do("call MessageBox.OnOk");
            string screen = run.Do("show");
            Assert.Contains("TextMessage=\"<color=#ff0000>回復藥×1</color>\\n合成完成！\"", screen);
            // Herbs fall from 3 to 1, and coins from 5500 to 5450, the 50 the recipe costs.
            Assert.Contains("MatCostCount1=\"2/1\"", screen);
            Assert.Contains("TextNowOwnCoin=\" / 5450\"", screen);
            Assert.Contains("TextCount=\"6\" TextName=\"回復藥\"", screen);
        }
    }

    [Fact]
    public void MissingMaterialsAreShownAndNothingIsMixed()
    {
        using (var run = new GameRun())
        {
            Learned(run, 33008);
            run.StartHome();
            run.Do("call MainGameBasePanel.OnButtonMixClicked");
            // The bomb: 2 gears (10 held) and an energy stone (none held).
            Assert.Contains("MatName1=\"齒輪\" MatCostCount1=\"2/10\" MatName2=\"能量石\" MatCostCount2=\"1/0\"", run.Do("show"));
            // Sent anyway, the server refuses it and the bag and coins stay as they were.
            run.Do("call MixItemPanel.OnButtonMakeItemClick");
            run.Do("call MessageBox.OnOk");
            string screen = run.Do("show");
            // Gears stay at 10, energy stones at 0 and coins at 5500, so the refused mix changed
            // nothing.
            Assert.Contains("MatCostCount1=\"2/10\" MatName2=\"能量石\" MatCostCount2=\"1/0\"", screen);
            Assert.Contains("TextNowOwnCoin=\" / 5500\"", screen);
            Assert.DoesNotContain("合成完成", screen);
        }
    }

    [Fact]
    public void WithNoRecipeLearnedTheMixPanelOpensWithNothingToMake()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            // The handler's own output must contain no "! ", even though the learned list is
            // empty.
            Assert.DoesNotContain("! ", run.Do("call MainGameBasePanel.OnButtonMixClicked"));
            Assert.Contains("[panel] MixItemPanel", run.Do("show"));
        }
    }

    [Fact]
    public void ARecipeWithOneMaterialShowsNoSecondSlot()
    {
        using (var run = new GameRun())
        {
            run.StartHome();
            // The bomb (two materials) on the Fire page, then the potion (one) on the Earth page.
            run.Do("call MainGameBasePanel.OnButtonRecipeClicked");
            run.Do("call RecipesPanel.OnButtonRecipeLearnClicked");
            run.Do("call MainBoardUI.OnPageButtonClicked PageButton#0");
            run.Do("call MainBoardUI.OnChangePageShakeFinished");
            run.Do("call RecipesPanel.OnIconClicked RecipeIcon#0");
            run.Do("call RecipesPanel.OnButtonRecipeLearnClicked");
            run.Do("call MainBoardUI.OnButtonCloseClicked");
            run.Do("call MainGameBasePanel.OnButtonMixClicked");
            // Group 1 is the icon object's name with its optional #n suffix and group 3 is the
            // item name; for each name, the last match is the one clicked.
            var icons = Regex.Matches(run.Do("show"), "\\[scene\\] (GeneralIcon(#\\d+)?)\\s+texts: TextCount=\"\\d+\" TextName=\"(炸彈|回復藥)\"");
            run.Do("call MixItemPanel.OnIconClicked " + icons.Last(m => m.Groups[3].Value == "炸彈").Groups[1].Value);
            Assert.Contains("MatName2=\"能量石\"", run.Do("show"));
            // Clicking the potion after the bomb checks that the second material slot is cleared,
            // and not only that it was never filled.
            run.Do("call MixItemPanel.OnIconClicked " + icons.Last(m => m.Groups[3].Value == "回復藥").Groups[1].Value);
            string screen = run.Do("show");
            Assert.Contains("MatName1=\"藥草\"", screen);
            Assert.DoesNotContain("MatName2=", screen);
        }
    }
}
