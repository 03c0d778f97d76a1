using UnityEngine;

/// <summary>
/// Final step of the skill formulas: turns a computed amount into the points dealt.
/// </summary>
public static class FormulaUtility
{
    /// <summary>
    /// A hit always deals at least 1 point, as FightCharacter.ApplyDamage keeps at least 1 after
    /// defence; 0 or a negative amount (no crabs, a weak team) gives 1.
    /// </summary>
    public static int AttackPoint(int inValue)
    {
        return Mathf.Max(1, inValue);
    }
}
