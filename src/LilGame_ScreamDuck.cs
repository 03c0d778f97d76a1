using UnityEngine;

/// <summary>
/// Scream duck: the duck screams in the middle of every 1 s beat; a press within 0.15 s of it
/// hits, and Result is the try that hit (1 to 3, fewer tries give the larger confusion chance in
/// SkillUtility.Aft_AddFunc_Duck). Three misses or the time up leave Result 0.
/// </summary>
public class LilGame_ScreamDuck : LilGame_Base
{
    const float Beat = 1f;
    const int MaxTry = 3;
    int _tries;

    public override string _tipStr { get { return "看準時機按鴨子！！！"; } }

    public override void GameStart()
    {
        if (!FuncRunning) { _tries = 0; }
        base.GameStart();
    }

    public void OnPressDuck()
    {
        if (!FuncRunning) { return; }
        _tries += 1;
        float phase = Elapsed / Beat;
        bool hit = Mathf.Abs(phase - Mathf.FloorToInt(phase) - 0.5f) * Beat <= 0.15f;
        if (hit) { Result = _tries; }
        if (hit || _tries >= MaxTry) { EndFunc(); }
    }
}
