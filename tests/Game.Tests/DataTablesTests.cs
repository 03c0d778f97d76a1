/*
 * Loads every data table through ManagerData.ReadFile on a bare engine host and checks that rows
 * come back by id and link up: a character to its normal attack skill, an event to its battle.
 */
using UnityEngine;
using Xunit;

/// <summary>The data tables in src/Resources, read as the game reads them.</summary>
public class DataTablesTests
{
    [Fact]
    public void ReadFileLoadsEveryTableAndTheRowsComeBackThroughTheGettersAndAreConsistent()
    {
        EngineHost.Reset();
        // Resetting the host and clearing earlier exceptions gives the load a fresh engine, so
        // only this load's exceptions count.
        Debug.Exceptions.Clear();
        var data = new GameObject("GameManager").AddComponent<ManagerData>();
        data.StartCoroutine(data.ReadFile());

        Assert.True(EngineHost.RunUntil(() => ManagerData.IsReady, 10f));
        Assert.Empty(Debug.Exceptions);

        baseCharacter character = ManagerData.GameData.GetCharacter(11001);
        Assert.Equal(11001, character.ID);
        Assert.NotEqual(0, ManagerData.GameData.GetSkill(character.NormalAttackSkill).ID);
        Assert.Equal(21001, ManagerData.GameData.GetEquip(21001).ID);
        baseBattle battle = ManagerData.GameData.GetBattle(ManagerData.GameData.GetEvent(101001).BattleID);
        Assert.NotEqual(0, battle.ID);
        Assert.Equal(300, ManagerData.GameData.GetParameterInt("BiscuitRecoveryTimer"));
        Assert.NotEqual("Server_404", ManagerData.GameData.GetMessage("Server_404"));
        // An unknown key comes back as the key itself, which is why a known key is checked for a
        // different text.
        Assert.Equal("No_Such_Key", ManagerData.GameData.GetMessage("No_Such_Key"));
    }
}
