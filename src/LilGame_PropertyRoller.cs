/// <summary>
/// Property roller: the roller shows 1 Fire, 2 Ice, 3 Earth, 4 Thunder in turn, 0.25 s each; the
/// stop keeps the one shown as Result. Without a stop Result stays 0 (Physical in BattleManager).
/// </summary>
public class LilGame_PropertyRoller : LilGame_Base
{
    const float RollStep = 0.25f;

    public override string _tipStr { get { return "點擊停止轉盤！！！"; } }

    public int CurSlot { get { return 1 + (int)(Elapsed / RollStep) % 4; } }

    public void OnClickStop()
    {
        if (!FuncRunning) { return; }
        Result = CurSlot;
        EndFunc();
    }
}
