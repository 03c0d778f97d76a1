/*
 * Drives an equipment reinforce screen. It shows the chosen equip's stats and stars, lists the
 * player's spare equips, items and materials as candidates, and sends the selected set to the
 * server. SetNowEquip must run first, because SetReinforce and DoReinforce look up the equip
 * through the equipUUID it stores. Each toggle change goes through SetReinforce, which keeps the
 * three UUID lists, the success value and the cost in step and rewrites the labels. DoReinforce
 * sends those lists and, when the reply has no error, empties them and zeroes both totals.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UGui;

public class Containt_Item : MonoBehaviour {

    private GridManager myGrid;
    private UIGrid Grid_Star;
    private GameObject Obj_Star;
    /// <summary>
    /// Flat list handed to the GridManager, cleared and rebuilt on each SetEquips call.
    /// </summary>
    private List<baseElement> temp_Element = new List<baseElement>();
    /// <summary>
    /// Filled by SetEquips with the equips whose CharacterID is 0.
    /// </summary>
    private List<unitEquip> temp_Equips = new List<unitEquip>();
    /// <summary>
    /// UUIDs of the selected materials, one list per kind. SetReinforce caps their combined size at
    /// 10, and that size multiplies the cost.
    /// </summary>
    private List<string> tempEquips = new List<string>();
    private List<string> tempItems = new List<string>();
    private List<string> tempMaterials = new List<string>();
    /// <summary>
    /// Equip being reinforced, set by SetNowEquip and looked up again by SetReinforce and
    /// DoReinforce.
    /// </summary>
    private string equipUUID = string.Empty;

    /// <summary>
    /// Success chance in whole percent, summed from the selected materials. Nothing caps it, so two
    /// equips show as 160%.
    /// </summary>
    private int rSuccess = 0;
    private int rCost = 0;
    private UILabel now_HP;
    private UILabel now_Atk;
    private UILabel now_Def;
    private UILabel Reinforce_Success;
    private UILabel Reinforce_Cost;
    private UI2DSprite equipIcon;
    private UISprite equipType;

    private void Awake()
    {
        myGrid = GetComponent<GridManager>();
        // Every widget is found under the scene object with this exact name. If that object is
        // absent, Find returns null and this line throws.
        Transform temp = GameObject.Find("InsteadBoard_Reinforce").transform;
        Grid_Star = GeneralUtility.GetTypeInChildren<UIGrid>(temp, "Grid");
        Obj_Star = GeneralUtility.GetTypeInChildren<Transform>(temp, "Star").gameObject;
        equipIcon = GeneralUtility.GetTypeInChildren<UI2DSprite>(temp, "HeadPic");
        equipType = GeneralUtility.GetTypeInChildren<UISprite>(temp, "Type");
        now_HP = GeneralUtility.GetTypeInChildren<UILabel>(temp,"HP_Num");
        now_Atk = GeneralUtility.GetTypeInChildren<UILabel>(temp,"ATK_Num");
        now_Def = GeneralUtility.GetTypeInChildren<UILabel>(temp,"DEF_Num");
        Reinforce_Success = GeneralUtility.GetTypeInChildren<UILabel>(temp,"Label_Success");
        Reinforce_Cost = GeneralUtility.GetTypeInChildren<UILabel>(temp, "Label_Cost");
    }

    private void Start()
    {
    }

    public void SetNowEquip(unitCharacter _character)
    {
        equipUUID = _character.EquipUUID;
        ManagerBundle.GameBundle.GetSpriteAsync(_character.Equip.Icon, E_BundleKind.Icon_Equips, equipIcon, true);
        // The specialty is padded to two digits, so specialty 3 selects the sprite UI_Kind_03.
        equipType.spriteName = "UI_Kind_" + string.Format("{0:00}", (int)_character.Equip.Specialty);
        now_HP.text = string.Format("{0} / {1}", _character.Equip.HPForce, _character.Equip.MaxHP);
        now_Atk.text = string.Format("{0} / {1}", _character.Equip.AtkForce, _character.Equip.MaxAtk);
        now_Def.text = string.Format("{0} / {1}", _character.Equip.DefForce, _character.Equip.MaxDef);
        // rSuccess is in percent, so 95 becomes 0.95 and the format prints 95%.
        Reinforce_Success.text = string.Format("{0:0%}", (rSuccess / 100f));
        Reinforce_Cost.text = string.Format("{0:N0}", rCost);
        Create_Star(_character.Equip);
    }

    /// <summary>
    /// Brings the star grid's child count to the equip's Star value. The first child is reactivated
    /// before counting, so a star hidden by Dec_Star counts again. For example, Star 2 with 4
    /// children gives difStar -2 and two Dec_Star calls.
    /// </summary>
    private void Create_Star(unitEquip _equip)
    {
        // create equip star
        if(!Grid_Star.GetChildList()[0].gameObject.activeSelf)
            Grid_Star.GetChildList()[0].gameObject.SetActive(true);
        int difStar = _equip.Star - Grid_Star.GetChildList().Count;
        if (difStar > 0)
        {
            for (int i = 0; i < difStar; i++)
                Add_Star();
        }
        else
        {
            difStar = Mathf.Abs(difStar);
            for (int i = 0; i < difStar; i++)
                Dec_Star();
        }
    }

    private void Add_Star()
    {
        GameObject clone = NGUITools.AddChild(Grid_Star.gameObject, Obj_Star);
        // The clone is already in the child list here, so with two stars before it the new one is
        // named Star_2.
        clone.name = "Star_" + (Grid_Star.GetChildList().Count - 1);
        Grid_Star.Reposition();
    }

    private void Dec_Star()
    {
        Transform child = Grid_Star.GetChildList()[Grid_Star.GetChildList().Count - 1];
        // The last star is hidden instead of destroyed, so the grid keeps one child for
        // Create_Star to reactivate. A Star of 0 therefore leaves one hidden child.
        if (Grid_Star.GetChildList().Count == 1)
            child.gameObject.SetActive(false);
        else
            NGUITools.Destroy(child.gameObject);
        Grid_Star.Reposition();
    }


    // create reinforce material list
	public void SetEquips()
	{
        // set the equips
        temp_Equips.Clear();
        foreach (unitEquip equip in ManagerSave.Player.Equips)
        {
            if (equip.CharacterID != 0)
                continue;
            temp_Equips.Add(equip);
        }

        // Elements are added as equips, then items, then materials, and the grid receives them in
        // that order.
        int _index = -1;
        temp_Element.Clear();
        baseElement element;
        // Equips bound to a character (CharacterID not 0) are left out.
        foreach (unitEquip equip in ManagerSave.Player.Equips)
        {
            if (equip.CharacterID != 0)
                continue;
            element = new baseElement();
            element.Init();
            element.DataID = equip.DataID;
            element.UUID = equip.UUID;
            element.Kind = E_OwnerKind.Equip;
            temp_Element.Add(element);
        }
        foreach (unitItem item in ManagerSave.Player.Items)
        {
            // item already be using
            _index = Array.IndexOf(ManagerSave.Player.UsingItems, item.UUID);
            if (_index >= 0)
                continue;
            element = new baseElement();
            element.Init();
            element.DataID = item.DataID;
            element.UUID = item.UUID;
            element.Kind = E_OwnerKind.Item;
            temp_Element.Add(element);
        }
        // Every material is offered without filtering.
        foreach (unitMaterial material in ManagerSave.Player.Materials)
        {
            element = new baseElement();
            element.Init();
            element.DataID = material.DataID;
            element.UUID = material.UUID;
            element.Kind = E_OwnerKind.Material;
            temp_Element.Add(element);
        }

        // The grid is sized to the element count before the elements are assigned to it.
        myGrid.Create_Child(temp_Element.Count);
        myGrid.Set_Child(temp_Element);
	}

    /// <summary>
    /// Called when a material toggle changes. It reads the kind and UUID from the toggle's
    /// ChildBoard, updates the matching selection list and rSuccess, then recomputes the cost and
    /// both labels.
    /// </summary>
    public void SetReinforce(UIToggle _toggle)
    {
        ChildBoard _child = _toggle.GetComponent<ChildBoard>();
        E_Specialty _specialtyChild = E_Specialty.None;
        E_Specialty _specialtyNow = E_Specialty.None;
        // Each case returns early if the UUID no longer exists in the save, so a stale toggle
        // leaves the totals and labels unchanged.
        switch (_child.Kind)
        {
            case E_OwnerKind.Equip:
                if (!ManagerSave.Player.CheckEquip(_child.UUID))
                    return;
                _specialtyChild = ManagerSave.Player.FindEquip(_child.UUID).Specialty;
                _specialtyNow = ManagerSave.Player.FindEquip(equipUUID).Specialty;
                break;
            case E_OwnerKind.Item:
                if (!ManagerSave.Player.CheckItem(_child.UUID))
                    return;
                _specialtyChild = ManagerSave.Player.FindItem(_child.UUID).Specialty;
                _specialtyNow = ManagerSave.Player.FindEquip(equipUUID).Specialty;
                break;
            case E_OwnerKind.Material:
                if (!ManagerSave.Player.CheckMaterial(_child.UUID))
                    return;
                _specialtyChild = ManagerSave.Player.FindMaterial(_child.UUID).Specialty;
                _specialtyNow = ManagerSave.Player.FindEquip(equipUUID).Specialty;
                break;
        }
        // The count is taken before this change, so the cap check sees the selection as it stood.
        int materialCount = tempEquips.Count + tempItems.Count + tempMaterials.Count;
        if (_toggle.value)
        {
            switch (_child.Kind)
            {
                case E_OwnerKind.Equip:
                    if (!tempEquips.Contains(_child.UUID))
                    {
                        // With 10 selected, the toggle is switched back off and the method returns
                        // before the labels are redrawn. If that switch re-enters this method, the
                        // off branch finds the UUID absent and changes nothing.
                        if (materialCount >= 10)
                        {
                            _toggle.Set(false);
                            return;
                        }
                        tempEquips.Add(_child.UUID);
                        // Weights are 80 per equip, 15 per item and 5 per material, plus 10 when
                        // the specialty matches the equip's. For example, one matching equip and
                        // two plain materials give 80+10+5+5 = 100.
                        rSuccess += 80;
                        if (_specialtyChild == _specialtyNow)
                            rSuccess += 10;
                    }
                    break;
                case E_OwnerKind.Item:
                    if (!tempItems.Contains(_child.UUID))
                    {
                        if (materialCount >= 10)
                        {
                            _toggle.Set(false);
                            return;
                        }
                        tempItems.Add(_child.UUID);
                        rSuccess += 15;
                        if (_specialtyChild == _specialtyNow)
                            rSuccess += 10;
                    }
                    break;
                case E_OwnerKind.Material:
                    if (!tempMaterials.Contains(_child.UUID))
                    {
                        if (materialCount >= 10)
                        {
                            _toggle.Set(false);
                            return;
                        }
                        tempMaterials.Add(_child.UUID);
                        rSuccess += 5;
                        if (_specialtyChild == _specialtyNow)
                            rSuccess += 10;
                    }
                    break;
            }
        }
        else
        {
            switch (_child.Kind)
            {
                case E_OwnerKind.Equip:
                    // Removal subtracts exactly what adding gave, because both specialties are
                    // read the same way each call. A UUID that is not in the list changes nothing.
                    if (tempEquips.Contains(_child.UUID))
                    {
                        tempEquips.Remove(_child.UUID);
                        rSuccess -= 80;
                        if (_specialtyChild == _specialtyNow)
                            rSuccess -= 10;
                    }
                    break;
                case E_OwnerKind.Item:
                    if (tempItems.Contains(_child.UUID))
                    {
                        tempItems.Remove(_child.UUID);
                        rSuccess -= 15;
                        if (_specialtyChild == _specialtyNow)
                            rSuccess -= 10;
                    }
                    break;
                case E_OwnerKind.Material:
                    if (tempMaterials.Contains(_child.UUID))
                    {
                        tempMaterials.Remove(_child.UUID);
                        rSuccess -= 5;
                        if (_specialtyChild == _specialtyNow)
                            rSuccess -= 10;
                    }
                    break;
            }
        }
    
        // The count is recounted after the change because it multiplies the cost.
        materialCount = tempEquips.Count + tempItems.Count + tempMaterials.Count;

        unitEquip equip = ManagerSave.Player.FindEquip(equipUUID);
        int _base = equip.AtkForce + equip.DefForce + equip.HPForce;

        // With t = ceil((_base+1)/10), cost = t × 500 × ceil(t² × 0.25) × materialCount. For
        // example, _base 24 gives t = 3 and ceil(2.25) = 3, so each material costs 4500. _base 0
        // costs 500 per material, and no selection costs 0.
        rCost = Mathf.CeilToInt((_base + 1) / 10f) * 500 *
                Mathf.CeilToInt(Mathf.Pow(Mathf.Ceil((_base + 1f) / 10f), 2) * 0.25f) * materialCount;

        Reinforce_Success.text = string.Format("{0:0%}", (rSuccess / 100f));
        // [FF0000]…[-] is NGUI color markup, which shows the cost in red when the player's coins
        // fall short.
        if (rCost > ManagerSave.Player.PlayerCoin)
            Reinforce_Cost.text = string.Format("[FF0000]{0:N0}[-]", rCost);
        else
            Reinforce_Cost.text = string.Format("{0:N0}", rCost);
    }

    public void DoReinforce()
    {
        // Refuses to send with no material selected or too few coins, and shows a one-button
        // message instead.
        if (tempEquips.Count == 0 && tempItems.Count == 0 && tempMaterials.Count == 0)
        {
            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            ManagerUI.GameUI.UI_Message.BoardOpen("未選擇強化素材", true);
            return;
        }
        if (rCost > ManagerSave.Player.PlayerCoin)
        {
            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            ManagerUI.GameUI.UI_Message.BoardOpen("金幣不足", true);
            return;
        }

        // The request carries the target equip UUID and one UUID array per material kind.
        var _json = new JSONObject();
        _json.AddField("equipuuid", equipUUID);
        _json.AddField("equips", new JSONObject(JSONObject.Type.ARRAY));
        _json.AddField("items", new JSONObject(JSONObject.Type.ARRAY));
        _json.AddField("materials", new JSONObject(JSONObject.Type.ARRAY));

        foreach (string _uuid in tempEquips)
            _json["equips"].Add(_uuid);
        foreach (string _uuid in tempItems)
            _json["items"].Add(_uuid);
        foreach (string _uuid in tempMaterials)
            _json["materials"].Add(_uuid);

        ManagerConnect.Item.DoReinforce(_json, (_callback) =>
        {
            var temp = "Reinforce";
            // CallbackCheck turns the reply into hasError and message fields. On error the
            // selection is kept and a message board is shown, with BoardClose as its action.
            var _check = ManagerInfo.CallbackCheck(temp, _callback);
            if (_check["hasError"].b)
            {
                ManagerUI.GameUI.UI_Message.BoardOpen(_check["message"].str, 1, Tips.eTipButton.OKnCancel,
                                                      () => { ManagerUI.GameUI.UI_Message.BoardClose(); });
                return;
            }

            // Only the stored state is reset. The labels and toggles keep their current look until
            // SetReinforce or SetNowEquip runs again.
            tempEquips.Clear();
            tempItems.Clear();
            tempMaterials.Clear();
            rSuccess = 0;
            rCost = 0;
        });
    }

}
