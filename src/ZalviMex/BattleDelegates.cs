namespace ZalviMex
{
    public delegate void DelegateFighterAction(FighterCommander inFighter);

    public delegate void DelegateHitPointChanged(FighterCommander inFighter, int inValue, bool isCritical, bool bHeal);

    /// <summary>A buff (bGood) or debuff was added or removed; inCount is the rounds left.</summary>
    public delegate void DelegateFighterBuff(FighterCommander inFighter, E_SkillKind_Target eType, bool bGood, int inCount);

    public delegate void DelegateSkillBuffNotify(FighterCommander inFighter, E_SkillKind_Target inType, E_SkillKind inKind,
                                                 int inValue, E_Skill_Amount inAmount, int inRound);

    public delegate void DelegateLittleGameAction();

    public delegate void DelegateLittleGameEnd(eLittleGameResult inResult, int inValue);

    /// <summary>A battle item slot was clicked: its index, item and skills.</summary>
    public delegate void DelegateClickItem(int idx, unitItem item, baseSkill[] skills);
}
