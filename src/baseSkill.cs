/*
 * Defines a skill record loaded from game data. baseSkill holds how a skill triggers and whom it
 * targets, its primary and secondary effect values, and its battle presentation settings; the
 * nested LaunchCondition holds the trigger data and AddFunction holds four integer parameters.
 * Init sets defaults, with InitSkill resetting the primary kind, value and presentation fields and
 * InitEffect the secondary effect. Init(JSONObject) calls Init before overwriting from JSON, so
 * optional battle keys keep those defaults. ShowDescription turns Description into display text
 * using the skill's numbers, character names from ManagerData.GameData and the player's name from
 * ManagerSave.
 */
using System;
using ZalviMex;

/// <summary>
/// Trigger data kept as plain values; nothing in this struct evaluates it. Init sets every member
/// to None or 0 except ValueUnit, which defaults to E_Skill_Amount.Unit.
/// </summary>
[Serializable]
public struct LaunchCondition
{
    /// <summary>
    /// 发动时机
    /// </summary>
    public E_LaunchTiming Timing { get; set; }

    /// <summary>
    /// 发动判定类型
    /// </summary>
    public E_LaunchDetail Detail { get; set; }

    /// <summary>
    /// 目标ID
    /// </summary>
    public int _DetailTargetID { get; set; }

    /// <summary>
    /// 判定类型
    /// </summary>
    public E_LaunchDetailType DetailType { get; set; }

    /// <summary>
    /// 目标参数
    /// </summary>
    public E_SkillKind_Target TargetParameter { get; set; }

    /// <summary>
    /// 比较运算符
    /// </summary>
    public E_CompareOperator CompareOperator{get;set;}

    /// <summary>
    /// 具体数值
    /// </summary>
    public int SpecifiedValue { get; set; }

    /// <summary>
    /// 数值单位
    /// </summary>
    public E_Skill_Amount ValueUnit { get; set; }

    /// <summary>
    /// 参数数值
    /// </summary>
    public E_SkillKind_Target TargetParamValue { get; set; }

    /// <summary>
    /// 效果目标
    /// </summary>
    public E_LaunchTargetType LaunchTarget { get; set; }

    /// <summary>
    /// 效果目标ID
    /// </summary>
    public int _LaunchTargetID { get; set; }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init() {
        Timing = E_LaunchTiming.None;                       // 発動タイミング
        Detail = E_LaunchDetail.None;                       // 発動判定
        _DetailTargetID = 0;                                // 発動判定対象
        DetailType = E_LaunchDetailType.None;               //   判定分類
        TargetParameter = E_SkillKind_Target.None;          //   判定対象パラメータ
        CompareOperator = E_CompareOperator.None;           //   比較演算子
        SpecifiedValue = 0;                                 //   規定値
        ValueUnit = E_Skill_Amount.Unit;                    //   規定値単位
        TargetParamValue = E_SkillKind_Target.None;         //   判定対象パラメータ
        LaunchTarget = E_LaunchTargetType.None;             // 発動効果対象
        _LaunchTargetID = 0;                                // 発動効果対象ID
    }
}

/// <summary>
/// Serializable value type: copies are independent, so Init and field writes must target the stored
/// variable.
/// </summary>
[Serializable]
public struct baseSkill
{
    #region
    public int ID { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// 技能大分类
    /// </summary>
    public E_SkillBaseKind SkillBaseKind { get; set; }

    /// <summary>
    /// 技能类型
    /// </summary>
    public E_SkillKind SkillKind { get; set; }

    /// <summary>
    /// Four raw integers; Type is read back one lower through LittleGameType.
    /// </summary>
    [Serializable]
    public struct AddFunction
    {
        public int Type { get; set; }
        public int Value1 { get; set; }
        public int Value2 { get; set; }
        public int Value3 { get; set; }
    }
    /// <summary>
    /// A field rather than a property, so Init(JSONObject) can assign AddFunc.Type and the other
    /// members in place; through a property getter, C# would reject those assignments on the
    /// returned copy.
    /// </summary>
    public AddFunction AddFunc;

    /// <summary>
    /// 发动时机
    /// </summary>
    public E_Skill_Startup SkillStartup { get; set; }

    /// <summary>
    /// 発動条件
    /// </summary>
    public LaunchCondition LaunchCondition;

    /// <summary>
    /// 发动目标
    /// </summary>
    public E_Skill_Target SkillTarget { get; set; }

    /// <summary>
    /// 发动范围
    /// </summary>
    public E_Skill_Range SkillRange { get; set; }

    /// <summary>
    /// 技能效果
    /// </summary>
    public string EffectID { get; set; }

    /// <summary>
    /// 技能效果附属
    /// </summary>
    public string SubEffectID { get; set; }

    /// <summary>
    /// 技能发动目标参数
    /// </summary>
    public E_SkillKind_Target SkillKindTraget { get; set; }

    /// <summary>
    /// 技能效果数值
    /// </summary>
    public int SkillValue { get; set; }

    /// <summary>
    /// 效果数值单位
    /// </summary>
    public E_Skill_Amount SkillValueAmount { get; set; }

    /// <summary>
    /// 发动后的冷却时间
    /// </summary>
    public int SkillCDTime { get; set; }
    /// <summary>
    /// 冷却时间单位
    /// </summary>
    public E_Skill_CDAmount SkillCDTimeAmount { get; set; }

    /// <summary>
    /// 以效果数值为使用回合
    /// </summary>
    public bool UseEffectRound { get; set; }

    /// <summary>
    /// 以效果数值为成功率
    /// </summary>
    public bool UseEffectSuccess { get; set; }

    /// <summary>
    /// 効果種類
    /// </summary>
    public E_SkillKind EffectKind { get; set; }

    /// <summary>
    /// 効果参数
    /// </summary>
    public E_SkillKind_Target EffectKindTraget { get; set; }

    /// <summary>
    /// 効果数值
    /// </summary>
    public int EffectValue { get; set; }

    /// <summary>
    /// 効果数值単位
    /// </summary>
    public E_Skill_Amount EffectValueAmount { get; set; }

    /// <summary>
    /// 効果回合
    /// </summary>
    public int EffectRound { get; set; }

    /// <summary>
    /// 効果成功率
    /// </summary>
    public int EffectSuccess { get; set; }

    /// <summary>
    /// ヘルプ文言
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Builds display text in three steps. Placeholders {0} to {4} in Description are filled with
    /// SkillValue, EffectValue, EffectSuccess, EffectRound and LaunchCondition.SpecifiedValue. Each
    /// [c]id[/c] is replaced by that character's Name, and [s]playname[/s] becomes the player's
    /// name. An empty Description gives an empty string.
    /// </summary>
    public string ShowDescription
    {
        get
        {
            string info = string.Empty;

            if(!string.IsNullOrEmpty(Description))
            {
                // string.Format throws FormatException if Description holds an index above {4} or
                // an unbalanced brace. Example: "Deals {0} damage, {2}% chance" with SkillValue 30
                // and EffectSuccess 80 yields "Deals 30 damage, 80% chance".
                info=string.Format(Description,new object[5]{SkillValue,EffectValue,EffectSuccess,EffectRound,LaunchCondition.SpecifiedValue});
             }
 
		
            string baseInfo=info;
            string otherInfo=string.Empty;

            if (!string.IsNullOrEmpty(baseInfo))
	        {
                info=string.Empty;

                // Each pass appends the text CutStrBeforeKey takes from baseInfo before the next
                // [c], then reads the text up to [/c] as a character id and appends that
                // character's name. The loop ends once baseInfo is used up, so "Calls [c]12[/c]
                // in" becomes "Calls " + the name of character 12 + " in".
                do 
                {
                    info+=valvatecCryptography.CutStrBeforeKey(ref baseInfo,"[c]");
                    if(string.IsNullOrEmpty(baseInfo))
                    {
                        break;
                    }
                    otherInfo=valvatecCryptography.CutStrBeforeKey(ref baseInfo,"[/c]");
                   // int.Parse throws FormatException when the text between the markers is not an
                   // integer.
                   info+=ManagerData.GameData.GetCharacter(int.Parse(otherInfo)).Name;
                } while (!string.IsNullOrEmpty(baseInfo));

                // Runs after the character pass, on the already assembled text.
                info=info.Replace("[s]playname[/s]",ManagerSave.Player.PlayerName);
                
	        }
            return info;
        }
    }

    /// <summary>
    /// 战斗系发动时的位置
    /// </summary>
    public E_SkillCharPos SkillPos { get; set; }

    /// <summary>
    /// 战斗系发动时的动画编号
    /// </summary>
    public E_SkillCharAnim SkillAnim { get; set; }

    /// <summary>
    /// 该技能是否开启
    /// </summary>
    public bool Enable;

    public eCameraMovementType CamMoveType;

    public ZalviMex.eEffectSpawnPos SpawnPositionType;

    public ZalviMex.eCameraShakeType CamShakeType;

    public eAttackShiftingType AttackShiftingType;

    public eAttackMovingType ForwardMovingType;

    public eAttackMovingType BackMovingType;

    public bool IsExtraEffectToSelf;
    #endregion

    /// <summary>
    /// AddFunc.Type is stored one higher than the enum value: Type 3 gives (E_AddFuncType)2, and
    /// Type 0 gives the cast of -1.
    /// </summary>
    public E_AddFuncType LittleGameType { get { return (E_AddFuncType)(AddFunc.Type - 1); } }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        ID = 0;
        Name = string.Empty;
        SkillBaseKind = E_SkillBaseKind.Attack;
        SkillStartup = E_Skill_Startup.Initiative;
        SkillTarget = E_Skill_Target.OtherSide;
        SkillRange = E_Skill_Range.One;
        SkillPos = E_SkillCharPos.TargetPos;
        SkillAnim = E_SkillCharAnim.Skill_01;
        EffectID = string.Empty;
        SubEffectID = string.Empty;
        SkillCDTime = 0;
        SkillCDTimeAmount = E_Skill_CDAmount.Round;
        UseEffectRound = false;
        UseEffectSuccess = false;
        // LaunchCondition is a field, so this call resets the stored struct itself rather than a
        // copy.
        LaunchCondition.Init();

        // InitSkill and InitEffect set the remaining kind, value and presentation fields, so all
        // three steps are needed for a full reset.
        InitSkill();
        InitEffect();

        Description = string.Empty;
        Enable = true;    //技能全开
    }

    /// <summary>
    /// Resets the primary skill kind, target and value plus the six camera, spawn and movement
    /// settings used in battle; EffectKind and the other secondary fields are left untouched.
    /// </summary>
    public void InitSkill()
    {
        SkillKind = E_SkillKind.None;
        SkillKindTraget = E_SkillKind_Target.None;
        SkillValue = 0;
        SkillValueAmount = E_Skill_Amount.Unit;
        CamMoveType = eCameraMovementType.None;
        SpawnPositionType = ZalviMex.eEffectSpawnPos.None;
        CamShakeType = ZalviMex.eCameraShakeType.None;
        AttackShiftingType = eAttackShiftingType.None;
        ForwardMovingType = eAttackMovingType.None;
        BackMovingType = eAttackMovingType.None;
    }

    /// <summary>
    /// Resets the secondary effect; EffectRound 1 and EffectSuccess 100 are its only non-zero
    /// defaults.
    /// </summary>
    public void InitEffect()
    {
        EffectKind = E_SkillKind.None;
        EffectKindTraget = E_SkillKind_Target.None;
        EffectValue = 0;
        EffectValueAmount = E_Skill_Amount.Unit;
        EffectRound = 1;
        EffectSuccess = 100;
        IsExtraEffectToSelf = false;
    }
    

    /// <summary>
    /// JSONデータから内容を更新
    /// </summary>
    /// <param name="_json"></param>
    public void Init(JSONObject _json)
    {
        // Init runs first, so the battle presentation fields keep their None defaults when the
        // JSON lacks their keys.
        Init();
        ID = _json["ID"].IntNum;
        Name = _json["Name"].str;
        // Enum casts from JSON integers are not range-checked; a number with no matching member is
        // stored as is.
        SkillBaseKind = (E_SkillBaseKind)_json["SkillBaseKind"].IntNum;
        SkillKind = (E_SkillKind)_json["SkillKind"].IntNum;

        SkillStartup = (E_Skill_Startup)_json["SkillStartup"].IntNum;
        
        SkillTarget = (E_Skill_Target)_json["SkillTarget"].IntNum;
        SkillRange = (E_Skill_Range)_json["SkillRange"].IntNum;

        SkillPos = (E_SkillCharPos)_json["SkillPos"].IntNum;
        SkillAnim = (E_SkillCharAnim)_json["SkillAnim"].IntNum;
        EffectID = _json["EffectID"].str;
        SubEffectID = _json["SubEffectID"].str;

        SkillKindTraget = (E_SkillKind_Target)_json["SkillKindTraget"].IntNum;
        SkillValue = _json["SkillValue"].IntNum;
        SkillValueAmount = (E_Skill_Amount)_json["SkillValueAmount"].IntNum;

        SkillCDTime = _json["SkillCDTime"].IntNum;
        SkillCDTimeAmount = (E_Skill_CDAmount)_json["SkillCDTimeAmount"].IntNum;

        UseEffectRound = _json["UseEffectRound"].b;
        UseEffectSuccess = _json["UseEffectSuccess"].b;



        // The JSON stores the launch condition as flat keys prefixed with Launch, which are
        // written member by member onto the LaunchCondition field in place.
        LaunchCondition.Timing = (E_LaunchTiming)_json["LaunchTiming"].IntNum;
        LaunchCondition.Detail = (E_LaunchDetail)_json["LaunchDetail"].IntNum;
        LaunchCondition._DetailTargetID = _json["LaunchDetailTargetID"].IntNum;
        LaunchCondition.DetailType = (E_LaunchDetailType)_json["LaunchDetailType"].IntNum;
        LaunchCondition.TargetParameter = (E_SkillKind_Target)_json["LaunchTargetParam"].IntNum;
        LaunchCondition.CompareOperator = (E_CompareOperator)_json["LaunchCompareOperator"].IntNum;
        LaunchCondition.SpecifiedValue = _json["LaunchSpecifiedValue"].IntNum;
        LaunchCondition.ValueUnit = (E_Skill_Amount)_json["LaunchValueUnit"].IntNum;
        LaunchCondition.TargetParamValue = (E_SkillKind_Target)_json["LaunchTargetParamValue"].IntNum;
        LaunchCondition.LaunchTarget = (E_LaunchTargetType)_json["LaunchTargetType"].IntNum;
        LaunchCondition._LaunchTargetID = _json["LaunchTargetID"].IntNum;

        // AddFuncType is kept as stored; LittleGameType subtracts one when reading it.
        AddFunc.Type = _json["AddFuncType"].IntNum;
        AddFunc.Value1 = _json["AddFuncValue1"].IntNum;
        AddFunc.Value2 = _json["AddFuncValue2"].IntNum;
        AddFunc.Value3 = _json["AddFuncValue3"].IntNum;

        EffectKind = (E_SkillKind)_json["EffectKind"].IntNum;
        EffectKindTraget = (E_SkillKind_Target)_json["EffectKindTraget"].IntNum;
        EffectValue = _json["EffectValue"].IntNum;
        EffectValueAmount = (E_Skill_Amount)_json["EffectValueAmount"].IntNum;
        EffectRound = _json["EffectRound"].IntNum;
        EffectSuccess = _json["EffectSuccess"].IntNum;
        Description = _json["Description"].str;
        // Replaces the true that Init set with the JSON value.
        Enable = _json["Enable"].b;

        #region BattleModeFields
        // Each presentation key is read only when present; otherwise the None set by InitSkill
        // remains.
        if (_json.HasField("CamMoveType"))
        CamMoveType = (eCameraMovementType)_json["CamMoveType"].IntNum;

        if (_json.HasField("SpawnPositionType"))
        SpawnPositionType = (ZalviMex.eEffectSpawnPos)_json["SpawnPositionType"].IntNum;

        if (_json.HasField("CamShakeType"))
        CamShakeType = (ZalviMex.eCameraShakeType)_json["CamShakeType"].IntNum;

        if (_json.HasField("AttackShiftingType"))
        AttackShiftingType = (eAttackShiftingType)_json["AttackShiftingType"].IntNum;

        if (_json.HasField("ForwardMovingType"))
        ForwardMovingType = (eAttackMovingType)_json["ForwardMovingType"].IntNum;

        if (_json.HasField("BackMovingType"))
        BackMovingType = (eAttackMovingType)_json["BackMovingType"].IntNum;

        IsExtraEffectToSelf = _json.GetBoolValue("IsExtraEffectToSelf");
        #endregion
    }
}
