/// <summary>
/// Spine animation names. ManagerInfo.Animation indexes ManagerInfo.AnimName with the value, so the
/// members follow AnimName exactly; ToString() is played as the animation name.
/// </summary>
public enum E_Anim
{
    Atk, Atk2, Buff, Charge, Daze1, Daze2, Debuff, Die, Dig, Hit, Hit2, Idle, Jump, Raise, Run, Sit,
    Sitting, Skill_01, Skill_02, Skill_03, Skill_04, Skill_05, Walk, Weak, Win, Daze3, Jump_Strong,
}

/// <summary>
/// A battle's star condition (Battles table, EndCondition). 0 to 12 follow
/// ManagerInfo._battleEndCondition; the message key is "BattleCondition_" + name.
/// </summary>
public enum E_BattleEndCondition
{
    /// <summary>Unused slot; always met.</summary>
    None,
    /// <summary>Old name of None.</summary>
    Null = None,
    AllSurvive,
    NonItem,
    BattleWin,
    SkillKnockDown,
    SpecificCharacterOn,
    SpecificCharacterWin,
    SpecificSkillLaunched,
    SpecificSkillToBoss,
    SpecificItemUsed,
    SpecificItemToBoss,
    TeamMemberMore,
    TeamMemberLess,
    NoneAttackItem,
    NoneHealItem,
    NoneActiveSkill,
    NoneHealSkill,
    RoundCount,
}

/// <summary>Turntable rotation: A 0°, B 60°, C 120°, D 180°, E -120°, F -60°.</summary>
public enum E_BattlePosition
{
    Type_A, Type_B, Type_C, Type_D, Type_E, Type_F,
}

/// <summary>First index of the [vertical, horizontal] position grids.</summary>
public enum E_BattlePosVertical
{
    Up, Mid, Down,
}

public enum E_BattlePosHorinzontal
{
    Front, Back,
}

/// <summary>The slot index of a fighter in BattleCharacters.Characters (0 to 5).</summary>
public enum E_BattleCharacterID
{
}

/// <summary>Battle mode of the NGUI battle's BattleInfo (no member is read).</summary>
public enum E_BattleMode
{
}

/// <summary>Battles table, BattleKind.</summary>
public enum E_BattleKind
{
    Battle, Activity,
}

/// <summary>AI table, LaunchMode.</summary>
public enum E_AISkillLaunchMode
{
    All, RandomOne, SequentialCycle,
}

public enum ETutorialAlign
{
    Left, Right,
}

/// <summary>MainBoad: whether a board transition is under way.</summary>
public enum E_BoardType
{
    Done, Running,
}
