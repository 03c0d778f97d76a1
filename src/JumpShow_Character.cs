/*
 * Fills a character detail panel. Awake caches every label, slider, sprite and child component by
 * hierarchy path. SetCharacter or SetFriendCharacter then writes one character's picture, level,
 * experience, stats, mold label, equipment bonuses and skills into those widgets. SetCharacter
 * looks the character and its equipment up in the player's save by id; SetFriendCharacter takes
 * both objects as given and always hides the equip button. Both setters blank the bonus and
 * equipment fields before refilling them, so a character without equipment shows empty fields
 * instead of the previous character's values. EquipFitOut reads the character stored by the last
 * setter call.
 */
using UnityEngine;

public class JumpShow_Character : MonoBehaviour
{
    /// <summary>
    /// Taken from the Panel_JumpWindow_2 panel rather than from this object's own children;
    /// JumpShow_Item finds its photo under the same panel.
    /// </summary>
    private UI2DSprite CharacterPic;

    private UILabel CharacterName;
    private UILabel CharacterLV;
    private UILabel CharacterEXP;
    private UILabel CharacterHP;
    private UILabel CharacterATK;
    private UILabel CharacterDEF;
    private UILabel CharacterSP;
    private UILabel BonusHP;
    private UILabel BonusATK;
    private UILabel BonusDEF;
    private UILabel BonusSP;
    private UILabel EquipSkill;
    private UILabel EquipInfo;
    private UILabel TypeName;
    private UISlider CharacterExpBar;
    private UISprite CharacterTypeIcon;

    /// <summary>
    /// Assigned by SetSpine, and only the first assignment sticks.
    /// </summary>
    private SourceLoader CharacterSpine;   

    /// <summary>
    /// The character shown by the most recent setter call; EquipFitOut reads its DataID.
    /// </summary>
    private unitCharacter _character;
    private unitEquip _equip;

    private SkillButton SkillManager;
    private ChildBoard EquipIcon;
    private UIButton EquipBtn;

    private UISpriteAnimation MiniChar;

    // 初始化 /////////////////////////////////////////////////////////////
    private void Awake()
    {
        // Caching happens in Awake, so the references are filled once, before Start, and before
        // any setter is expected to run.
        Init();
    }

    private void Init()
    {
        SkillManager = GeneralUtility.GetTypeInChildren<SkillButton>(transform, "Skill");

        // GameObject.Find only returns active objects, so Panel_JumpWindow_2 must be active when
        // this Awake runs.
        CharacterPic = GameObject.Find("Panel_JumpWindow_2").transform.FindChild("Photo_Cha").GetComponent<UI2DSprite>();
        MiniChar = GeneralUtility.GetTypeInChildren<UISpriteAnimation>(transform, "MiniChar");
        CharacterName = transform.FindChild("InfoContainer").FindChild("Name").GetComponent<UILabel>();
        CharacterTypeIcon = transform.FindChild("InfoContainer").FindChild("InfoLight").FindChild("Type").GetComponent<UISprite>();
        CharacterLV = transform.FindChild("Exp").FindChild("Container").FindChild("LV").GetComponent<UILabel>();
        CharacterEXP = transform.FindChild("Exp").FindChild("Container").FindChild("Exp_Num").GetComponent<UILabel>();
        CharacterExpBar = transform.FindChild("Exp").FindChild("Container").FindChild("Exp_Bar").GetComponent<UISlider>();
        CharacterHP = transform.FindChild("InfoContainer").FindChild("Chr_Info").FindChild("HP_Num").GetComponent<UILabel>();
        CharacterATK = transform.FindChild("InfoContainer").FindChild("Chr_Info").FindChild("ATT_Num").GetComponent<UILabel>();
        CharacterDEF = transform.FindChild("InfoContainer").FindChild("Chr_Info").FindChild("DEF_Num").GetComponent<UILabel>();
        CharacterSP = transform.FindChild("InfoContainer").FindChild("Chr_Info").FindChild("Speed_Num").GetComponent<UILabel>();
        BonusHP = transform.FindChild("InfoContainer").FindChild("Chr_Info").FindChild("HP_Bonus").GetComponent<UILabel>();
        BonusATK = transform.FindChild("InfoContainer").FindChild("Chr_Info").FindChild("ATT_Bonus").GetComponent<UILabel>();
        BonusDEF = transform.FindChild("InfoContainer").FindChild("Chr_Info").FindChild("DEF_Bonus").GetComponent<UILabel>();
        BonusSP = transform.FindChild("InfoContainer").FindChild("Chr_Info").FindChild("Speed_Bonus").GetComponent<UILabel>();
        EquipSkill = transform.FindChild("InfoContainer").FindChild("Item_Name").GetComponent<UILabel>();
        EquipInfo = transform.FindChild("InfoContainer").FindChild("Item_Name").FindChild("Item_About").GetComponent<UILabel>();
        TypeName = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Type_Name");

        EquipIcon = GeneralUtility.GetTypeInChildren<ChildBoard>(transform, "ChildBoard");
        EquipBtn = GeneralUtility.GetTypeInChildren<UIButton>(transform, "Button_equip");
    }

    // 設定角色資訊 /////////////////////////////////////////////////////////////
    public void SetCharacter(int _dataID)
    {        
        _character = ManagerSave.Player.FindCharacter(_dataID);
        // The class row is fetched at the level clamped to MaxLevel, e.g. Level 12 with MaxLevel
        // 10 looks up level 10. Its Exp is the denominator for the experience text and bar below.
        baseClassList _nextClass = ManagerData.GameData.GetClass(_character.GrowClass, (_character.Level < _character.MaxLevel) ? _character.Level : _character.MaxLevel);
        _equip = ManagerSave.Player.FindEquip(_character.EquipUUID);
        // Starts as an empty skill and is replaced only when equipment is present.
        baseSkill _skill = new baseSkill();

        // 隱藏穿裝備按鈕
        if (ManagerUI.GameUI.UI_Boad.LastUIForm == E_UIForm.Album)
            EquipBtn.gameObject.SetActive(false);
        else
            EquipBtn.gameObject.SetActive(true);

        // 角色圖
        ManagerBundle.GameBundle.GetSpriteAsync(_character.Picture, E_BundleKind.Characters, CharacterPic, true);

        // 名稱、特性圖
        CharacterName.text = _character.Name;
        // Feature is printed as two digits, e.g. Feature 3 gives UI_GuyIcon_03.
        CharacterTypeIcon.spriteName = string.Format("UI_GuyIcon_{0:00}", (int)_character.Feature);

        // 等級、經驗
        CharacterLV.text = (_character.Level < _character.MaxLevel) ? string.Format("LV.{0}", _character.Level) : string.Format("LV.{0}", _character.MaxLevel);
        // Below the cap this shows current over required, e.g. Exp 30 against class Exp 120 gives
        // 30/120 and a bar value of 0.25. At or above the cap the text is MAX and the bar is full.
        CharacterEXP.text = (_character.Level < _character.MaxLevel) ? string.Format("{0}/{1}", _character.Exp, _nextClass.Exp) : "MAX";
        CharacterExpBar.value = (_character.Level < _character.MaxLevel) ?
                                ((float)_character.Exp / (float)_nextClass.Exp) :
                                (1f);

        // 能力值
        CharacterHP.text = _character.BaseHP.ToString();
        CharacterATK.text = _character.BaseAtk.ToString();
        CharacterDEF.text = _character.BaseDef.ToString();
        // ShowSpeed is already text, so it is assigned as is.
        CharacterSP.text = _character.ShowSpeed;

        // 裝備加成值        
        BonusHP.text = string.Empty;
        // All four bonus labels are blanked here, but only HP, ATK and DEF are refilled later, so
        // the speed bonus stays empty.
        BonusATK.text = string.Empty;
        BonusDEF.text = string.Empty;
        BonusSP.text = string.Empty;

        // Spine
        MiniChar.Pause();
        // The animation is paused while namePrefix switches to the new character's DataID, then
        // restarted so it plays that character's frames.
        MiniChar.namePrefix = _character.DataID.ToString();
        MiniChar.Play();

        // 清空裝備
        EquipSkill.text = string.Empty;
        EquipInfo.text = string.Empty;
        // An empty id resets the equipment icon, so no icon from an earlier character remains.
        EquipIcon.SetData(string.Empty, E_OwnerKind.Equip, false);

        // Each listed E_Mold value sets a fixed label; any other value leaves TypeName holding the
        // text from the previous call.
        switch (_character.Mold)
        {
            case E_Mold.Impulse: TypeName.text = "衝動"; break;
            case E_Mold.Caring: TypeName.text = "體貼"; break;
            case E_Mold.Liberty: TypeName.text = "呆萌"; break;
            case E_Mold.Shrewd: TypeName.text = "精明"; break;
            case E_Mold.Tricky: TypeName.text = "狡猾"; break;
            case E_Mold.Normal: TypeName.text = "平庸"; break;
        }

        // Equipment counts only when it was found and has a non-empty UUID. The bonus numbers come
        // from _character.Equip, while the skill and icon come from _equip.
        if (_equip != null && !string.IsNullOrEmpty(_equip.UUID))
        {
            _skill = ManagerData.GameData.GetSkill(_equip.Skill.ID);

            // 裝備加成值
            BonusHP.text = ManagerInfo.BColor_CharacterInfo_EquipBonus + "+ " + _character.Equip.FinalHP + ManagerInfo.BColor_Done;
            // Each bonus is wrapped between ManagerInfo colour markers, e.g. FinalAtk 40 becomes
            // the bonus marker, "+ 40", then BColor_Done.
            BonusATK.text = ManagerInfo.BColor_CharacterInfo_EquipBonus + "+ " + _character.Equip.FinalAtk + ManagerInfo.BColor_Done;
            BonusDEF.text = ManagerInfo.BColor_CharacterInfo_EquipBonus + "+ " + _character.Equip.FinalDef + ManagerInfo.BColor_Done;
            
            // 裝備技能
            EquipSkill.text = _skill.Name;
            EquipInfo.text = _skill.ShowDescription;
            EquipIcon.SetData(_equip.UUID, E_OwnerKind.Equip, false);
        }

        // 技能
        SkillManager.SetCharacter(_character);
    }

    //設定好友角色資訊
    public void SetFriendCharacter(unitCharacter _friend, unitEquip _friEquip)
    {
        // The friend's character and equipment are used as passed in, with no lookup in the
        // player's save.
        _character = _friend;
        baseClassList _nextClass = ManagerData.GameData.GetClass(_character.GrowClass, (_character.Level < _character.MaxLevel) ? _character.Level : _character.MaxLevel);
        _equip = _friEquip;
        baseSkill _skill = new baseSkill();

        //隱藏穿裝備按鈕
        EquipBtn.gameObject.SetActive(false);

        // 角色圖
        ManagerBundle.GameBundle.GetSpriteAsync(_character.Picture, E_BundleKind.Characters, CharacterPic, true);

        // 名稱、特性圖
        CharacterName.text = _character.Name;
        // Unlike SetCharacter, the icon here comes from Specialty with the UI_KindLight_ prefix,
        // e.g. Specialty 2 gives UI_KindLight_02.
        CharacterTypeIcon.spriteName = "UI_KindLight_" + string.Format("{0:00}", (int)_character.Specialty);

        // 等級、經驗
        CharacterLV.text = (_character.Level < _character.MaxLevel) ? string.Format("LV.{0}", _character.Level) : string.Format("LV.{0}", _character.MaxLevel);
        CharacterEXP.text = (_character.Level < _character.MaxLevel) ? string.Format("{0}/{1}", _character.Exp, _nextClass.Exp) : "MAX";
        CharacterExpBar.value = (_character.Level < _character.MaxLevel) ? ((float)_character.Exp / (float)_nextClass.Exp) : (1f);
        

        // 能力值
        CharacterHP.text = _character.BaseHP.ToString();
        CharacterATK.text = _character.BaseAtk.ToString();
        CharacterDEF.text = _character.BaseDef.ToString();
        CharacterSP.text = _character.ShowSpeed;

        // 裝備加成值        
        BonusHP.text = string.Empty;
        BonusATK.text = string.Empty;
        BonusDEF.text = string.Empty;
        BonusSP.text = string.Empty;

        // Spine
        MiniChar.Pause();
        MiniChar.namePrefix = _character.DataID.ToString();
        MiniChar.Play();

        // 清空裝備
        EquipSkill.text = string.Empty;
        EquipInfo.text = string.Empty;
        EquipIcon.SetData(string.Empty, E_OwnerKind.Equip, false);

        switch (_character.Mold)
        {
            case E_Mold.Impulse: TypeName.text = "衝動"; break;
            case E_Mold.Caring: TypeName.text = "體貼"; break;
            case E_Mold.Liberty: TypeName.text = "呆萌"; break;
            case E_Mold.Shrewd: TypeName.text = "精明"; break;
            case E_Mold.Tricky: TypeName.text = "狡猾"; break;
            case E_Mold.Normal: TypeName.text = "平庸"; break;
        }

        // Here equipment is judged present by a non-zero DataID. Bonuses use the equipment's
        // HPForce, AtkForce and DefForce, and the icon receives the int DataID instead of a UUID.
        if (_equip.DataID != 0)
        {
            _skill = ManagerData.GameData.GetSkill(_equip.Skill.ID);

            // 裝備加成值
            BonusHP.text = ManagerInfo.BColor_CharacterInfo_EquipBonus + "+ " + _equip.HPForce + ManagerInfo.BColor_Done;
            BonusATK.text = ManagerInfo.BColor_CharacterInfo_EquipBonus + "+ " + _equip.AtkForce + ManagerInfo.BColor_Done;
            BonusDEF.text = ManagerInfo.BColor_CharacterInfo_EquipBonus + "+ " + _equip.DefForce + ManagerInfo.BColor_Done;

            // 裝備技能
            EquipSkill.text = _skill.Name;
            EquipInfo.text = _skill.ShowDescription;
            EquipIcon.SetData(_equip.DataID, E_OwnerKind.Equip, false);
        }

        // 技能
        SkillManager.SetCharacter(_character);
    }

    public void SetSpine(GameObject _gameobject)
    {
        // Once CharacterSpine is set, later calls return without looking it up again.
        if (CharacterSpine != null)
        {
            return;
        }
        // Expects the passed object to have a child named Character that carries a SourceLoader.
        CharacterSpine = _gameobject.transform.FindChild("Character").GetComponent<SourceLoader>();
    }

    public void ShowCharacterSpine()
    {

    }

    // 點擊穿裝待機事件 ///////////////////////////////////////////////////////
    public void EquipFitOut()
    {
        // Passes the current character to the fit-out screen before closing this board with
        // UI_Boad.Show_EquipFitOut. It relies on a setter having run first, so that _character is
        // filled.
        ManagerUI.GameUI.UI_EquipFitOut.SetCharacter(_character.DataID);
        ManagerUI.GameUI.UI_Jump.BoardClose(ManagerUI.GameUI.UI_Boad.Show_EquipFitOut);
    }
}
