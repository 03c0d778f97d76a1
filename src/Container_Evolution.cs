using UnityEngine;
using UGui;

/// <summary>
/// Formula list for evolving the equip chosen in Instead_Evolution: shows the materials of its
/// first evolution target as "owned/needed" and sends the evolution.
/// </summary>
public class Container_Evolution : MonoBehaviour {
    private GridManager myGrid;
    private baseEquip evoTarget;        //進化後的裝備

    void Awake() {
        myGrid = GetComponent<GridManager>();
    }

    /// <summary>
    /// 設置進化素材
    /// </summary>
    public void ReSetEvolution() {
        unitEquip equip = ManagerUI.GameUI.Ins_Evolution.ChooseEquip;
        // Only the first evolution entry is offered; an equip without one shows an empty list.
        evoTarget = equip.Evolutions != null && equip.Evolutions.Length > 0
            ? ManagerData.GameData.GetEquip(equip.Evolutions[0]) : new baseEquip();
        baseGift[] formula = evoTarget.Formula ?? new baseGift[0];

        myGrid.Create_Child(formula.Length);
        for (int i = 0; i < formula.Length; i++) {
            ChildBoard child = myGrid.Grid_List.GetChildList()[i].GetComponentInChildren<ChildBoard>();
            child.SetData(formula[i].GiftID, formula[i].GiftKind, false);
            // Fewer owned than needed is shown in red, e.g. "[ff0000]1[-]/3".
            child.SetMsg(string.Format(formula[i].OwnerCount < formula[i].GiftCount ? "[ff0000]{0}[-]/{1}" : "{0}/{1}",
                formula[i].OwnerCount, formula[i].GiftCount));
        }
        ManagerUI.GameUI.Ins_Evolution.SetEvoPrice(evoTarget.EvolutionPrice);
    }

    /// <summary>
    /// 做進化裝備
    /// </summary>
    public void DoEvolution() {
        unitEquip equip = ManagerUI.GameUI.Ins_Evolution.ChooseEquip;
        // Checks run in order: no target, level not maxed, not enough coins, missing materials.
        string error = null;
        if (evoTarget.ID == 0)
            error = "裝備無法進化";
        else if (!equip.IsLevelMax)
            error = "裝備未達上限等級";
        else if (evoTarget.EvolutionPrice > ManagerSave.Player.PlayerCoin)
            error = "金幣不足";
        else if (evoTarget.Formula != null && System.Array.Exists(evoTarget.Formula, f => f.GiftCount > f.OwnerCount))
            error = "進化素材不足";
        if (error != null) {
            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            ManagerUI.GameUI.UI_Message.BoardOpen(error, true);
            return;
        }

        int oldID = equip.DataID;
        baseEquip target = evoTarget;
        JSONObject send = new JSONObject();
        send.AddField("equipuuid", equip.UUID);
        send.AddField("evolutionid", target.ID);

        ManagerConnect.Item.DoEvolution(send,
            _callback => {
                JSONObject recieve = ManagerInfo.CallbackCheck("Evolution", _callback);
                if (recieve["hasError"].b) {
                    ManagerUI.GameUI.UI_Message.BoardOpen(recieve["message"].str, 1,
                        Tips.eTipButton.OKnCancel,
                        ManagerUI.GameUI.UI_Message.BoardClose);
                    return;
                }

                // The new item is added before the old one leaves; reply formula counts are the
                // remaining amounts, matched to the local formula by index.
                ManagerSave.GameSave.AddEquip(_callback["newequip"]);
                ManagerSave.GameSave.DecEquip(_callback["oldinfo"]["equip"].str);
                for (int i = 0; i < _callback["oldinfo"]["formula"].Count; i++) {
                    ManagerSave.GameSave.UpdateMaterial(target.Formula[i].GiftID, _callback["oldinfo"]["formula"][i].IntNum);
                }
                ManagerSave.Player.PlayerCoin = _callback["coin"].IntNum;
                string newUUID = _callback["newequip"]["equip_uuid"].str;
                ManagerSave.Player.SetNewEquip(newUUID);
                ManagerSave.Player.SaveNewEquips();

                InspectPanel panel = CanvasControl.Instance.FindPanel<InspectPanel>();
                if (panel != null)
                    panel.Refresh(true);

                // The board now shows the evolved equip and its own next evolution.
                ManagerUI.GameUI.Ins_Evolution.SetEquip(newUUID);
                this.ReSetEvolution();
                ManagerUI.GameUI.UI_EvolutionDone.SetEvoInfo(oldID, target.ID);
                ManagerUI.GameUI.UI_EvolutionDone.Show();
            });
    }
}
