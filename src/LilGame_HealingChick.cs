/// <summary>
/// Healing chick: every tap on a chick calls one more; Result is the chick count, which
/// SkillUtility.Aft_AddFunc_Chick clamps into [AddFunc.Value1, Value2]. Reaching Value2 ends it.
/// </summary>
public class LilGame_HealingChick : LilGame_Base
{
    public override string _tipStr { get { return "點擊小雞！！！"; } }

    public void OnClickChick()
    {
        if (!FuncRunning) { return; }
        Result += 1;
        if (SkillInfo.AddFunc.Value2 > 0 && Result >= SkillInfo.AddFunc.Value2) { EndFunc(); }
    }
}
