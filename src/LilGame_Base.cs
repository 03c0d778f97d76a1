using UnityEngine;

/// <summary>
/// Base of the older controller's timed little games (AddFuncController starts them and reads
/// CurTime/ActiveTime for its time bar and Result for the skill). A game runs ActiveTime seconds
/// or until it ends on success, then tells the controller.
/// </summary>
public class LilGame_Base : MonoBehaviour
{
    public float ActiveTime = 5f;
    public float CurTime;
    public int Result;
    [SerializeField] protected bool FuncRunning = false;
    protected baseSkill SkillInfo = new baseSkill();

    public virtual string _tipStr { get { return string.Empty; } }

    /// <summary>
    /// Seconds since GameStart.
    /// </summary>
    protected float Elapsed { get { return ActiveTime - CurTime; } }

    public void SetSkill(baseSkill _skill)
    {
        SkillInfo = _skill;
    }

    public virtual void GameStart()
    {
        if (FuncRunning) { return; }
        Result = 0;
        CurTime = ActiveTime;
        FuncRunning = true;
    }

    protected virtual void Update()
    {
        if (!FuncRunning) { return; }
        CurTime -= Time.deltaTime;
        if (CurTime <= 0f) { EndFunc(); }
    }

    protected void EndFunc()
    {
        if (!FuncRunning) { return; }
        FuncRunning = false;
        CurTime = 0f;
        if (AddFuncController.AdFunc != null)
            AddFuncController.AdFunc.EndFunc();
    }
}
