/*
 * Fills an item detail panel for one of three kinds, chosen by the serialized FormKind: equipment,
 * consumable item or material. Init caches only the widgets that kind uses, so fields belonging to
 * other kinds stay null, and each instance should receive only the setters for its own kind. Each
 * setter has a string overload that reads an owned object from the player's save, and a DataID
 * overload that builds a fresh object from game data. Only the owned overloads show the favorite
 * toggle and record the UUID. SetFavorite later uses that UUID to update the save and the screen
 * that opened this window.
 */
using UnityEngine;

public class JumpShow_Item : MonoBehaviour {
    /// <summary>
    /// Set in the inspector; it decides which children Init caches and which favorite list
    /// SetFavorite edits.
    /// </summary>
    [SerializeField]
    private E_OwnerKind FormKind;

    private UI2DSprite Picture;
    
    private UILabel Name;
    private UILabel Description;
    private UILabel SkillDescription;
    private UILabel SkillDescription2;
    private UILabel HPNum;
    private UILabel ATKNum;
    private UILabel DEFNum;
    private UILabel LVNum;
    private UILabel TypeName;
    private UILabel EquipLV;
    private UILabel EquipEXP;
    private UISlider EquipExpBar;
    private UISprite Specialty;
    private GameObject SkillObj2;
    private UIToggle BtnFavorite;

    /// <summary>
    /// The UUID from the last owned SetEquip or SetItem call. DataID overloads leave it unchanged,
    /// so it can still hold an earlier UUID.
    /// </summary>
    private string TempUUID = string.Empty;

    private void Awake()
    {
        Init();
    }
    
    private void Init()
    {
        // GameObject.Find only sees active objects, so Panel_JumpWindow_2 must be active when this
        // Awake runs.
        Picture = GameObject.Find("Panel_JumpWindow_2").transform.FindChild("Photo_Item").GetComponent<UI2DSprite>();
        Name = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Name");
        Specialty = GeneralUtility.GetTypeInChildren<UISprite>(transform, "Type");
        Description = GeneralUtility.GetTypeInChildren<UILabel>(transform, "SetItem_About");

        // Equip and Item both cache ItemSkill_About, Type_Name and Favorite. Equip adds stat,
        // level and experience widgets, and Item adds the second skill block. Material caches
        // nothing beyond the four common widgets above.
        switch (FormKind)
        {
            case E_OwnerKind.Equip:
                SkillDescription = GeneralUtility.GetTypeInChildren<UILabel>(transform, "ItemSkill_About");
                HPNum = GeneralUtility.GetTypeInChildren<UILabel>(transform, "HP_Num");
                ATKNum = GeneralUtility.GetTypeInChildren<UILabel>(transform, "ATK_Num");
                DEFNum = GeneralUtility.GetTypeInChildren<UILabel>(transform, "DEF_Num");
                LVNum = GeneralUtility.GetTypeInChildren<UILabel>(transform, "LEVEL_Num");
                TypeName = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Type_Name");
                EquipLV = GeneralUtility.GetTypeInChildren<UILabel>(transform, "LV");
                EquipEXP = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Exp_Num");
                EquipExpBar = GeneralUtility.GetTypeInChildren<UISlider>(transform, "Exp_Bar");
                BtnFavorite = GeneralUtility.GetTypeInChildren<UIToggle>(transform, "Favorite");
                break;
            case E_OwnerKind.Item:
                SkillDescription = GeneralUtility.GetTypeInChildren<UILabel>(transform, "ItemSkill_About");
                SkillDescription2 = GeneralUtility.GetTypeInChildren<UILabel>(transform, "ItemSkill_About_2");
                TypeName = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Type_Name");
                // The second skill block is looked up as a Transform and its GameObject is kept,
                // so SetItem can show or hide the whole block.
                SkillObj2 = GeneralUtility.GetTypeInChildren<Transform>(transform, "ItemSkill_2").gameObject;
                BtnFavorite = GeneralUtility.GetTypeInChildren<UIToggle>(transform, "Favorite");
                break;
            case E_OwnerKind.Material:
                break;
        }
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    public void SetEquip(string _uuid)
    {
        // The owned overload reads the equipment from the save and shows its current level and
        // experience.
        unitEquip _equip = ManagerSave.Player.FindEquip(_uuid);
        
        BtnFavorite.gameObject.SetActive(true);
        TempUUID = _uuid;
        // The toggle starts from the save's FavoriteEquips. SetFavorite checks that list again
        // before changing it, so a toggle set to its stored state adds or removes nothing.
        if (ManagerSave.Player.FavoriteEquips.Contains(TempUUID))
            BtnFavorite.Set(true);
        else
            BtnFavorite.Set(false);

        ManagerBundle.GameBundle.GetSpriteAsync(_equip.Picture, E_BundleKind.Equips, Picture, true);
        Name.text = _equip.Name;
        // Specialty is printed as two digits, e.g. Specialty 4 gives UI_KindLight_04.
        Specialty.spriteName = "UI_KindLight_" + string.Format("{0:00}", (int)_equip.Specialty);
        Description.text = _equip.Description;
        SkillDescription.text = _equip.Skill.ShowDescription;
        // The format prints only argument {1}, so the label shows MaxLevel and Level is passed but
        // not printed, e.g. Level 3 with MaxLevel 20 shows 20.
        LVNum.text = string.Format("{1}", _equip.Level, _equip.MaxLevel);
        HPNum.text = string.Format("{0}", _equip.FinalHP);
        ATKNum.text = string.Format("{0}", _equip.FinalAtk);
        DEFNum.text = string.Format("{0}", _equip.FinalDef);
        EquipLV.text = (_equip.Level < _equip.MaxLevel) ? string.Format("LV.{0}", _equip.Level) : string.Format("LV.{0}", _equip.MaxLevel);
        // Below the cap this shows Exp over NeedExp, e.g. 45 and 90 give 45/90 and a bar value of
        // 0.5. At or above the cap the text is MAX and the bar is full.
        EquipEXP.text = (_equip.Level < _equip.MaxLevel) ? string.Format("{0}/{1}", _equip.Exp, _equip.NeedExp) : "MAX";
        EquipExpBar.value = (_equip.Level < _equip.MaxLevel) ?
                                ((float)_equip.Exp / (float)_equip.NeedExp) :
                                (1f);
        // Thunder, Fire, Ice and Earth each get their own label; every other Property value falls
        // to the shared default label.
        switch (_equip.Property)
        {
            case E_Property.Thunder: TypeName.text = "電"; break;
            case E_Property.Fire: TypeName.text = "火"; break;
            case E_Property.Ice: TypeName.text = "冰"; break;
            case E_Property.Earth: TypeName.text = "土"; break;
            default: TypeName.text = "物理"; break;
        }
    }

    public void SetEquip(int _dataID)
    {
        // A fresh equipment object is filled from game data, then its Level is forced to 1, so the
        // preview shows level-1 values. The favorite toggle is hidden because nothing is owned.
        unitEquip _equip = new unitEquip();
        _equip.Equip_SetInfo(_dataID);
        _equip.Level = 1;
        BtnFavorite.gameObject.SetActive(false);
        
        ManagerBundle.GameBundle.GetSpriteAsync(_equip.Picture, E_BundleKind.Equips, Picture, true);
        Name.text = _equip.Name;
        Specialty.spriteName = "UI_KindLight_" + string.Format("{0:00}", (int)_equip.Specialty);
        Description.text = _equip.Description;
        SkillDescription.text = _equip.Skill.ShowDescription;
        LVNum.text = string.Format("{1}", _equip.Level, _equip.MaxLevel);
        HPNum.text = string.Format("{0}", _equip.FinalHP);
        ATKNum.text = string.Format("{0}", _equip.FinalAtk);
        DEFNum.text = string.Format("{0}", _equip.FinalDef);
        // Unlike the owned overload, this has no MaxLevel check, so it always shows the level
        // number and the experience ratio.
        EquipLV.text = string.Format("LV.{0}", _equip.Level);
        EquipEXP.text = string.Format("{0}/{1}", _equip.Exp, _equip.NeedExp);
        EquipExpBar.value = ((float)_equip.Exp / (float)_equip.NeedExp);
        switch (_equip.Property)
        {
            case E_Property.Thunder: TypeName.text = "電"; break;
            case E_Property.Fire: TypeName.text = "火"; break;
            case E_Property.Ice: TypeName.text = "冰"; break;
            case E_Property.Earth: TypeName.text = "土"; break;
            default: TypeName.text = "物理"; break;
        }
    }

    public void SetItem(string _uuid)
    {
        // The owned overload reads the item from the save and restores its favorite state in the
        // same way SetEquip does.
        unitItem _item = ManagerSave.Player.FindItem(_uuid);

        BtnFavorite.gameObject.SetActive(true);
        TempUUID = _uuid;
        if (ManagerSave.Player.FavoriteItems.Contains(TempUUID))
            BtnFavorite.Set(true);
        else
            BtnFavorite.Set(false);

        ManagerBundle.GameBundle.GetSpriteAsync(_item.Picture, E_BundleKind.Items, Picture, true);
        Name.text = _item.Name;
        Specialty.spriteName = "UI_KindLight_" + string.Format("{0:00}", (int)_item.Specialty);
        Description.text = _item.Description;
        // SkillInfo is read at indexes 0 and 1, so it needs at least two entries. The second skill
        // block appears only when the second entry has a non-zero ID.
        SkillDescription.text = _item.SkillInfo[0].ShowDescription;
        if (_item.SkillInfo[1].ID != 0)
        {
            SkillObj2.SetActive(true);
            SkillDescription2.text = _item.SkillInfo[1].ShowDescription;
        }
        else
            SkillObj2.SetActive(false);

        switch (_item.Property)
        {
            case E_Property.Thunder: TypeName.text = "電"; break;
            case E_Property.Fire: TypeName.text = "火"; break;
            case E_Property.Ice: TypeName.text = "冰"; break;
            case E_Property.Earth: TypeName.text = "土"; break;
            default: TypeName.text = "物理"; break;
        }
    }

    public void SetItem(int _dataID)
    {
        unitItem _item = new unitItem();
        _item.Item_SetInfo(_dataID);
        // No favorite toggle for a preview; TempUUID keeps whatever the last owned call stored.
        BtnFavorite.gameObject.SetActive(false);

        ManagerBundle.GameBundle.GetSpriteAsync(_item.Picture, E_BundleKind.Items, Picture, true);
        Name.text = _item.Name;
        Specialty.spriteName = "UI_KindLight_" + string.Format("{0:00}", (int)_item.Specialty);
        Description.text = _item.Description;
        SkillDescription.text = _item.SkillInfo[0].ShowDescription;
        if (_item.SkillInfo[1].ID != 0)
        {
            SkillObj2.SetActive(true);
            SkillDescription2.text = _item.SkillInfo[1].ShowDescription;
        }
        else
            SkillObj2.SetActive(false);
        switch (_item.Property)
        {
            case E_Property.Thunder: TypeName.text = "電"; break;
            case E_Property.Fire: TypeName.text = "火"; break;
            case E_Property.Ice: TypeName.text = "冰"; break;
            case E_Property.Earth: TypeName.text = "土"; break;
            default: TypeName.text = "物理"; break;
        }
    }

    /// <summary>
    /// Materials have no favorite toggle, stats or skills, which matches the four common widgets
    /// that Init caches for this kind.
    /// </summary>
    public void SetMaterial(string _uuid)
    {
        unitMaterial _material = ManagerSave.Player.FindMaterial(_uuid);

        ManagerBundle.GameBundle.GetSpriteAsync(_material.Picture, E_BundleKind.Materials, Picture, true);
        Name.text = _material.Name;
        Specialty.spriteName = "UI_KindLight_" + string.Format("{0:00}", (int)_material.Specialty);
        Description.text = _material.Description;
    }

    public void SetMaterial(int _dataID)
    {
        // A preview material is built from game data, not read from the save.
        unitMaterial _material = new unitMaterial();
        _material.Material_SetInfo(_dataID);

        ManagerBundle.GameBundle.GetSpriteAsync(_material.Picture, E_BundleKind.Materials, Picture, true);
        Name.text = _material.Name;
        Specialty.spriteName = "UI_KindLight_" + string.Format("{0:00}", (int)_material.Specialty);
        Description.text = _material.Description;
    }

    public void SetFavorite(UIToggle _toggle)
    {
        // Works on TempUUID, so it reflects the last owned SetEquip or SetItem. A Material
        // FormKind has no case and changes nothing.
        switch (FormKind)
        {
            case E_OwnerKind.Equip:
                // When the toggle is on, the UUID is added only if it is absent; when it is off,
                // it is removed only if it is present. This keeps the list free of duplicates.
                if (_toggle.value)
                {
                    if (!ManagerSave.Player.FavoriteEquips.Contains(TempUUID))
                    {
                        ManagerSave.Player.SetFavoriteEquip(TempUUID);
                        // Only the screen recorded in LastUIForm is told to mark the equipment.
                        // Any other form receives no refresh.
                        switch (ManagerUI.GameUI.UI_Boad.LastUIForm)
                        {
                            case E_UIForm.Bag: ManagerUI.GameUI.UI_Bag.ShowFavorite(TempUUID, E_OwnerKind.Equip); break;
                            case E_UIForm.EquipFitOut: ManagerUI.GameUI.UI_EquipFitOut.ShowFavorite(TempUUID); break;
                            case E_UIForm.EquipReinforce: ManagerUI.GameUI.UI_EquipReinforce.ShowFavorite(TempUUID); break;
                            case E_UIForm.EquipReadiness: ManagerUI.GameUI.UI_EquipReadiness.ShowFavorite(TempUUID); break;
                        }
                    }
                }
                else
                {
                    if (ManagerSave.Player.FavoriteEquips.Contains(TempUUID))
                    {
                        ManagerSave.Player.RemoveFavoriteEquip(TempUUID);
                        // Removal refreshes the same four screens, calling HideFavorite in place
                        // of ShowFavorite.
                        switch (ManagerUI.GameUI.UI_Boad.LastUIForm)
                        {
                            case E_UIForm.Bag: ManagerUI.GameUI.UI_Bag.HideFavorite(TempUUID, E_OwnerKind.Equip); break;
                            case E_UIForm.EquipFitOut: ManagerUI.GameUI.UI_EquipFitOut.HideFavorite(TempUUID); break;
                            case E_UIForm.EquipReinforce: ManagerUI.GameUI.UI_EquipReinforce.HideFavorite(TempUUID); break;
                            case E_UIForm.EquipReadiness: ManagerUI.GameUI.UI_EquipReadiness.HideFavorite(TempUUID); break;
                        }
                    }
                }
                break;
            case E_OwnerKind.Item:
                // Items follow the same add and remove rules, using FavoriteItems.
                if (_toggle.value)
                {
                    if (!ManagerSave.Player.FavoriteItems.Contains(TempUUID))
                    {
                        ManagerSave.Player.SetFavoriteItem(TempUUID);
                        // For items, only the Bag and UseItem screens are refreshed.
                        switch (ManagerUI.GameUI.UI_Boad.LastUIForm)
                        {
                            case E_UIForm.Bag: ManagerUI.GameUI.UI_Bag.ShowFavorite(TempUUID, E_OwnerKind.Item); break;
                            case E_UIForm.UseItem: ManagerUI.GameUI.UI_UseItem.ShowFavorite(TempUUID); break;
                        }
                    }
                }
                else
                {
                    if (ManagerSave.Player.FavoriteItems.Contains(TempUUID))
                    {
                        ManagerSave.Player.RemoveFavoriteItem(TempUUID);
                        switch (ManagerUI.GameUI.UI_Boad.LastUIForm)
                        {
                            case E_UIForm.Bag: ManagerUI.GameUI.UI_Bag.HideFavorite(TempUUID, E_OwnerKind.Item); break;
                            case E_UIForm.UseItem: ManagerUI.GameUI.UI_UseItem.HideFavorite(TempUUID); break;
                        }
                    }
                }
                break;
        }
    }
}
