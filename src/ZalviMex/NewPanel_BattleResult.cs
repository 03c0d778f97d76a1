using UnityEngine;

namespace ZalviMex
{
    /// <summary>
    /// The newer NGUI result board, found by ManagerUI on the battle scene's "NewPanel_BattleResult";
    /// nothing calls into it: the result is shown by Panel_BattleResult or UGui.BattleVictoryPanel.
    /// </summary>
    public class NewPanel_BattleResult : MonoBehaviour
    {
    }
}
