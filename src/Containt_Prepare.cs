/*
 * Shows one character and its equipment on the preparation panel: portrait, base stats, equip
 * stats, a star row sized to the equip's star count, and the equip-change and reinforce buttons.
 * Awake finds every widget by name under this transform, replacing inspector values, and then
 * calls SetCharacter with no ID to show an empty slot. SetCharacter is the single entry point for
 * refreshing the panel. It also sets tempCharacter, which the button handlers read later.
 */
using UnityEngine;

public class Containt_Prepare : MonoBehaviour
{
    [SerializeField]
    private UI2DSprite characterPic;        // 角色圖
    [SerializeField]
    private UILabel characterName;          // 角色名稱
    [SerializeField]
    private UILabel characterHP;            // 角色HP
    [SerializeField]
    private UILabel characterATK;           // 角色ATK
    [SerializeField]
    private UILabel characterDEF;           // 角色DEF
    [SerializeField]
    private UILabel equipName;              // 裝備名稱
    [SerializeField]
    private UILabel equipHP;                // 裝備HP
    [SerializeField]
    private UILabel equipATK;               // 裝備ATK
    [SerializeField]
    private UILabel equipDEF;               // 裝備DEF

    /// <summary>
    /// The character on display. ID 0 gives a fresh unitCharacter, whose DataID the button handlers
    /// test against 0.
    /// </summary>
    private unitCharacter tempCharacter;

    [SerializeField]
    private UIButton btn_EquipChoose;
    [SerializeField]
    private UIButton btn_EquipReinforce;

    [SerializeField]
    private UIGrid Grid_Star;
    [SerializeField]
    private GameObject Obj_Star;
    [SerializeField]
    private ChildBoard characterBoard;
    [SerializeField]
    private ChildBoard equipBoard;

    void Awake()
    {
        characterBoard = GeneralUtility.GetTypeInChildren<ChildBoard>(base.transform.FindChild("Sprite"), "ChildBoard");
        characterPic = GeneralUtility.GetTypeInChildren<UI2DSprite>(base.transform, "CharacterPic");
        characterName = GeneralUtility.GetTypeInChildren<UILabel>(base.transform.FindChild("NameBox"), "Name");
        characterHP = GeneralUtility.GetTypeInChildren<UILabel>(base.transform, "HP_Num");
        characterATK = GeneralUtility.GetTypeInChildren<UILabel>(base.transform, "ATK_Num");
        characterDEF = GeneralUtility.GetTypeInChildren<UILabel>(base.transform, "DEF_Num");

        equipBoard = GeneralUtility.GetTypeInChildren<ChildBoard>(base.transform.FindChild("InfoBox"), "ChildBoard");
        equipName = GeneralUtility.GetTypeInChildren<UILabel>(base.transform.FindChild("InfoBox"), "Name");
        equipHP = GeneralUtility.GetTypeInChildren<UILabel>(base.transform.FindChild("InfoBox"), "E_HP");
        equipATK = GeneralUtility.GetTypeInChildren<UILabel>(base.transform.FindChild("InfoBox"), "E_ATK");
        equipDEF = GeneralUtility.GetTypeInChildren<UILabel>(base.transform.FindChild("InfoBox"), "E_DEF");

        btn_EquipChoose = GeneralUtility.GetTypeInChildren<UIButton>(base.transform, "Button_Equip");
        btn_EquipReinforce = GeneralUtility.GetTypeInChildren<UIButton>(base.transform, "Button_Reinforce");
        Grid_Star = GeneralUtility.GetTypeInChildren<UIGrid>(base.transform.FindChild("InfoBox"), "StarGrid");
        Obj_Star = GeneralUtility.GetTypeInChildren<Transform>(base.transform.FindChild("InfoBox"), "Star").gameObject;

        SetCharacter();
    }


    /// <summary>
    /// 如果沒傳入值顯示空資訊
    /// </summary>
    /// <param name="_characterID">如果沒傳入值顯示空資訊</param>
    public void SetCharacter(int _characterID = 0, System.Action _pressed = null)
    {
        // An ID of 0 means an empty slot: a new unitCharacter, both buttons off and blank stat
        // labels.
        tempCharacter = (_characterID == 0) ? new unitCharacter() : ManagerSave.Player.FindCharacter(_characterID);

        // 以下確認BTN是否開啟
        if (_characterID == 0)
        {
            btn_EquipChoose.isEnabled = false;
            btn_EquipReinforce.isEnabled = false;
        }
        else
        {
            btn_EquipChoose.isEnabled = true;
            btn_EquipReinforce.isEnabled = true;
        }

        // Reinforce is also off when no equip is worn, or when all three force values have reached
        // their maximums.
        if (string.IsNullOrEmpty(tempCharacter.EquipUUID))
        {
            btn_EquipReinforce.isEnabled = false;
        }
        else if (tempCharacter.Equip.AtkForce >= tempCharacter.Equip.MaxAtk &&
                    tempCharacter.Equip.DefForce >= tempCharacter.Equip.MaxDef &&
                    tempCharacter.Equip.HPForce >= tempCharacter.Equip.MaxHP)
        {
            btn_EquipReinforce.isEnabled = false;
        }

        ManagerBundle.GameBundle.GetSpriteAsync(tempCharacter.Icon, E_BundleKind.Icon_Characters, characterPic, true);
        characterName.text = tempCharacter.Name;
        characterBoard.SetData(_characterID);
        // Base stats are blanked for the empty slot instead of showing the fresh character's
        // values.
        characterHP.text = (_characterID != 0) ? tempCharacter.BaseHP.ToString() : "";
        characterATK.text = (_characterID != 0) ? tempCharacter.BaseAtk.ToString() : "";
        characterDEF.text = (_characterID != 0) ? tempCharacter.BaseDef.ToString() : "";

        if (string.IsNullOrEmpty(tempCharacter.Equip.UUID))
        {
            equipBoard.SetData(string.Empty, E_OwnerKind.Equip, false);
        }
        else
        {
            equipBoard.SetData(tempCharacter.Equip.UUID, E_OwnerKind.Equip, false);
        }
        equipName.text = tempCharacter.Equip.Name;
        // 如果是空裝備則不顯示數字。
        equipHP.text = (tempCharacter.Equip.DataID != 0) ? "+" + tempCharacter.Equip.HPForce : "";
        equipATK.text = (tempCharacter.Equip.DataID != 0) ? "+" + tempCharacter.Equip.AtkForce : "";
        equipDEF.text = (tempCharacter.Equip.DataID != 0) ? "+" + tempCharacter.Equip.DefForce : "";

        Create_Star();
        // The optional callback runs after the whole panel has been refreshed.
        if (_pressed != null) _pressed();
    }

    private void Create_Star()
    {
        // The grid always keeps at least its first child as the template; it is reactivated here
        // and may be hidden again below.
        if (!Grid_Star.GetChildList()[0].gameObject.activeSelf)
        {
            Grid_Star.GetChildList()[0].gameObject.SetActive(true);
        }

        // The grid grows or shrinks by the gap between the equip's stars and its current children.
        // With 3 stars and 1 child, 2 stars are added. With 0 stars and 1 child, the one child is
        // hidden, so no stars show.
        int _Star = tempCharacter.Equip.Star - Grid_Star.GetChildList().Count;
        if (_Star > 0)
        {
            for (int i = 0; i < _Star; i++)
            {
                Add_Star();
            }
        }
        else
        {
            _Star = Mathf.Abs(_Star);
            for (int i = 0; i < _Star; i++)
            {
                Dec_Star();
            }
        }
    }

    private void Add_Star()
    {
        // Clones the star template into the grid and names it by its position, then lays the grid
        // out again.
        GameObject _temp = NGUITools.AddChild(Grid_Star.gameObject, this.Obj_Star);
        _temp.name = "Star_" + (Grid_Star.GetChildList().Count - 1);
        Grid_Star.Reposition();
    }

    private void Dec_Star()
    {
        Transform _temp = Grid_Star.GetChildList()[Grid_Star.GetChildList().Count - 1];
        // The last remaining child is only hidden, not destroyed, so Add_Star always has a
        // template to clone.
        if (Grid_Star.GetChildList().Count == 1)
        {
            _temp.gameObject.SetActive(false);
        }
        else
        {
            NGUITools.Destroy(_temp.gameObject);
        }
        Grid_Star.Reposition();
    }

    /// <summary>
    /// 角色選擇格子
    /// </summary>
    public void Button_Characters()
    {
        // 創建裝備可用角色列表
        ManagerUI.GameUI.UI_Characters.Equip_SetCharacters();
        // The character list is built before the board is shown.
        ManagerUI.GameUI.UI_Boad.Show_Characters();
    }

    // 裝備變更按鈕
    public void Button_EquipChoose()
    {
        // With no character chosen, a one-button message asks the player to pick one first.
        // Otherwise only a message is shown.
        if (tempCharacter.DataID == 0)
        {
            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            ManagerUI.GameUI.UI_Message.BoardOpen("請先選擇角色", true);
        }
        else
        {
            ManagerUI.GameUI.UI_Message.BoardOpen("功能已停用", true);
        }
    }

    // 裝備強化按鈕
    public void Button_Reinforce()
    {
        if (tempCharacter.DataID == 0)
        {
            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            ManagerUI.GameUI.UI_Message.BoardOpen("請先選擇角色", true);
        }
        else
        {
            // Reinforce opens only when a character with an equip is shown; each other case shows
            // a one-button message.
            if (string.IsNullOrEmpty(tempCharacter.EquipUUID))
            {
                ManagerUI.GameUI.UI_Message.ButtonCount = 1;
                ManagerUI.GameUI.UI_Message.BoardOpen("角色沒有裝備", true);
                return;
            }
            ManagerUI.GameUI.UI_Boad.Show_EquipReinforce();
        }
    }
}
