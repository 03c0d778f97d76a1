using System;
using UnityEngine;
using LitJson;

#region 檔案列舉

/// <summary>
/// 檔案列舉
/// </summary>
public enum E_Datas
{
    /// <summary>
    /// The member name goes into the file name through GetAssetName, so renaming a member changes
    /// which file is read.
    /// </summary>
    AchievementExchangeAward,       //d_aea
    /// <summary>
    /// The code in the trailing comment is not used by GetAssetName.
    /// </summary>
    AchievementGroup,               //d_ag
    AchievementPrimaryAward,        //d_ap
    AlchemyMaterial,                //d_an
    AlchemyTarget,                  //d_at
    ArtNickName,                    //d_arn
    BaseJob,                        //d_bj
    BloodlineSuppressor,            //d_bs
    /// <summary>
    /// Same trailing code as Character.
    /// </summary>
    Change,                         //d_ch
    Chapter,                        //d_cp
    /// <summary>
    /// Shares the code with Change; the member name is what gets read.
    /// </summary>
    Character,                      //d_ch
    CharacterProfession,            //d_cpf
    CharacterProperty,              //d_cpp
    CharacterStructure,             //d_cs
    Concentratetype,                //d_ct
    ConditionFormula,               //d_cf
    Condition,                      //d_cd
    Conditiontype,                  //d_cdt
    DailyActivity,                  //d_da
    DailyActivitySettings,          //d_das
    Description,                    //d_de
    EnemySort,                      //d_es
    EnemyStructure,                 //d_ems
    EquipSet,                       //d_eqs
    Evaluate,                       //d_ev
    ExtensionProperty,              //d_ep
    Group,                          //d_gp
    ItemGroup,                      //d_ig
    Item,                           //d_it
    JobStructure,                   //d_js
    LuckyChapterInfo,               //d_lci
    LvOne,                          //d_lo
    LvTwo,                          //d_lt
    MagicAddCondition,              //d_mac
    MagicAmendment,                 //d_ma
    MagicArea,                      //d_marea
    MagicAtk,                       //d_matk
    MagicCost,                      //d_mcost
    MagicExtra,                     //d_mec
    Magic,                          //d_magic
    MailGroup,                      //d_mg
    Mail,                           //d_mail
    MapChara,                       //d_mpc
    MapEvent,                       //d_mpe
    ModelConfig,                    //d_mc
    MultipleZenithStructure,        //d_mzs
    MultipleStructure0,             //d_ms0
    MultipleStructure1,             //d_ms1
    MyStructure,                    //d_mses
    NoviceGift,                     //d_ng
    /// <summary>
    /// Trailing whitespace after the comment has no effect.
    /// </summary>
    NowCharacteristic,              //d_nc   
    PlayMapData,                    //d_pm    
    Position,                       //d_po
    Reward,                         //d_rw
    ShopExchangeInfo,               //d_si
    ShopGroup,                      //d_sg
    Shop,                           //d_shop
    StarLevel,                      //d_sl
    StructuresBasic,                //d_sb
    StructuresExtraction,           //d_se
    StructuresHidden,               //d_sh
    TacticalProfession,             //d_tp
    TacticalStructure,              //d_tse
    Tips,                           //d_tips
    TurntableChapterInfo,           //d_tc
    TutorialTable,                  //d_tt
    Type,                           //d_ty
    WeaponStructure,                //d_wse
    /// <summary>
    /// Added after TutorialTable and Type, out of alphabetical order, so values before it are
    /// unchanged.
    /// </summary>
    GachaHint,                      //d_gh
    CreateInit,
    Characters,
    Equips,
    Items,
    Materials,
    ShopItems,
    Skills,
    Events,
    Classes,
    Battles,
    Conversation,
    Missions,
    Mix,
    Achievement,
    Skilltree,
    EnemyAI,
    Parameter,
    Dailys,
    Message,
    SkillSetting,
    Lottery,
    LeaderSkill,
    ChocoRemind,
}

/// <summary>
/// 檔案讀取工具
/// </summary>
public class DataReadRequest
{
    /// <summary>
    /// The table to read.
    /// </summary>
    public E_Datas Data;
    /// <summary>
    /// Called with the loaded TextAsset.
    /// </summary>
    public Action<TextAsset> FileReader;

    /// <summary>
    /// Keeps the table and the reader together as one request.
    /// </summary>
    public DataReadRequest(E_Datas inData, Action<TextAsset> inFileReader)
    {
        Data = inData;
        FileReader = inFileReader;
    }

    public string GetAssetName()
    {
        // Language prefix plus "_d_" plus the enum name; for example prefix "x" and Item give
        // "x_d_Item". NowLanguage must be a valid index into _dataLang.
        return ManagerInfo._dataLang[(int)ManagerInfo.NowLanguage] + "_d_" + Data;
    }
}

#endregion
