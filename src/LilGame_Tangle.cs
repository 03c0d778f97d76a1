/*
 * Runs a timed tapping mini-game inside a battle. StartFunc needs a skill with a nonzero ID and no
 * run already active or pending. It caches both battle sides, then a coroutine waits until nobody
 * is attacking. The coroutine then pauses the fight, starts the stopwatch, shows the input area,
 * spawns a rumble effect and tweens every living, non-empty character to the centre. While
 * running, each TangleTouchInput call adds effects and counts one input. FixedUpdate ends the run
 * after ActiveTime. The characters then return to their slots, each one gets the skill through
 * AddFuncProcess on arrival, and the fight resumes two seconds later.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class LilGame_Tangle : MonoBehaviour
{
    #region UI Settings

    [SerializeField] GameObject RumbleEffect;
    [SerializeField] GameObject TouchEffect;
    [SerializeField] GameObject InputSection;

    public string _tipStr { get { return "快速點擊畫面！！！"; } }

    #endregion;

    public E_Side TargetSide;
    /// <summary>
    /// Measures the current run; FixedUpdate reads it to drive CurTime and the timeout.
    /// </summary>
    System.Diagnostics.Stopwatch SW = new System.Diagnostics.Stopwatch();

    [AdvancedInspector.Inspect, AdvancedInspector.ReadOnly] Transform RumbleTrans;
    [SerializeField] Transform RemotePic;

    public float ActiveTime = 3f;
    /// <summary>
    /// This is ActiveTime in milliseconds, computed once in Awake. Later edits to ActiveTime change
    /// CurTime but not the end threshold.
    /// </summary>
    double _activeTime;

    [SerializeField] bool FuncRunning = false;
    /// <summary>
    /// Blocks a second StartFunc while LateStartFunc is still waiting for attacks to finish.
    /// </summary>
    bool _startPending = false;
    TweenAlpha _widgetTween;

    baseSkill SkillInfo = new baseSkill();

    /*   Fighting-Related   */
    List<FightCharacter> Players;
    List<FightCharacter> Enemies;
    Transform[] PlayerPos;
    Transform[] EnemyPos;


    void Awake()
    {
        _widgetTween = GetComponent<TweenAlpha>();

        _activeTime = ActiveTime * 1000;
        InputSection.SetActive(false);
    }

    void OnDisable()
    {
        // Coroutines stop when the object is disabled, so a waiting start is dropped as well.
        _startPending = false;
    }

    public void SetSkill(baseSkill _skill){
        SkillInfo = _skill;
    }

    void FixedUpdate()
    {
        if (!FuncRunning) { return; }

        // In use for calculate time
        if (!SW.IsRunning) { return; }

        double _tms = SW.Elapsed.TotalMilliseconds;
        // This is the remaining seconds. For example, with ActiveTime 3 and 1250 ms elapsed,
        // CurTime is 1.75.
        float _ts = ActiveTime - (float)_tms / 1000;

        CurTime = _ts;

        if (_tms >= _activeTime)
        {
            EndFunc();
            // The stop and reset make later FixedUpdates return early and let the next run count
            // from zero.
            SW.Stop();
            SW.Reset();
        }
    }

    GameObject _rumbleObj;

    public int InputCount;
    public float CurTime;

    /// <summary>
    /// Called from UI button
    /// </summary>
    public void StartFunc()
    {
        if (FuncRunning || _startPending){return;}
        // A skill with ID 0 never starts, so SetSkill has to supply a real skill first.
        if (SkillInfo.ID == 0) { return; }
        
        // 初始化
        if (Players == null || Enemies == null || PlayerPos == null || EnemyPos == null) {
            InitChars();        
        }

        // Cancels a destroy still queued from the previous run, which would otherwise remove the
        // rumble object this run is about to create.
        CancelInvoke("LateDestroyRumble");

        _startPending = true;
        StartCoroutine(LateStartFunc());
    }

    IEnumerator LateStartFunc()
    {
        // Polls every 0.2 s.
        while (BattleManager.battleManager.IsSomeoneAttacking){
            yield return new WaitForSeconds(0.2f);
        }

        if (!RumbleTrans) {
            RumbleTrans = BattleManager.battleManager.OtherPosInfo.CenterPos;
        }

        _widgetTween.PlayForward();

        // Pauses the battle until LateEndFunc sets this back two seconds after the run ends.
        BattleManager.battleManager.FightBegin = false;

        InputCount = 0;
        FuncRunning = true;
        _startPending = false;

        // Stopwatch.Start resumes from the accumulated time. Elapsed begins at zero only because
        // FixedUpdate resets it after each timeout.
        SW.Stop();
        SW.Start();

        InputSection.SetActive(true);

        // The rumble effect spawns 2 units above and 1 unit lower in z than the centre position.
        Vector3 _v3 = new Vector3(RumbleTrans.position.x, RumbleTrans.position.y+2, RumbleTrans.position.z - 1);
        _rumbleObj = ObjectPoolManager.CreatePooled(RumbleEffect, _v3, Quaternion.identity);
        ParticleSystem _r = _rumbleObj.GetComponent<ParticleSystem>();
        _r.Play();

        TweenChars(true);
    }

    public void EndFunc() {
        StartCoroutine(LateEndFunc());
    }

    IEnumerator LateEndFunc()
    {
        FuncRunning = false;
        InputSection.SetActive(false);

        // Emission stops now, and the object is destroyed two seconds later through the Invoke
        // below.
        _rumbleObj.GetComponent<ParticleSystem>().Stop();

        Invoke("LateDestroyRumble", 2);

        TweenChars(false);

        AddFuncController.AdFunc.EndFunc();

        // The fight resumes and the widget fades out only after the returning tweens have had time
        // to finish.
        yield return new WaitForSeconds(2.0f);
        
        BattleManager.battleManager.FightBegin = true;

        _widgetTween.PlayReverse();
    }

    void LateDestroyRumble()
    {
        Destroy(_rumbleObj);
    }

    void InitChars()
    {
        Players = BattleManager.battleManager.PlayerSide.FightChars;
        Enemies = BattleManager.battleManager.EnemySide.FightChars;

        PlayerPos = BattleManager.battleManager.PlayerSide._charPositions;
        EnemyPos = BattleManager.battleManager.EnemySide._charPositions;
    }

    void TweenChars(bool _isStart)
    {
        // Dead or empty slots are skipped. The loop index is passed on so LateTweenChar and
        // RewindTweenEnd look up the same list entry and slot.
        for (int i = 0; i < Players.Count; i++)
        {
            if (Players[i].isDead || Players[i].IsEmpty) { continue; }

            BattleManager.battleManager.IsAttacking(Players[i]._IdName, true);
            TweenChar(E_Side.Player, i, _isStart);
        }
        for (int i = 0; i < Enemies.Count; i++)
        {
            if (Enemies[i].isDead || Enemies[i].IsEmpty) { continue; }

            BattleManager.battleManager.IsAttacking(Enemies[i]._IdName, true);
            TweenChar(E_Side.Enemy, i, _isStart);
        }
    }

    void TweenChar(E_Side _side, int _index, bool _isStart)
    {
        StartCoroutine(LateTweenChar(_side, _index, _isStart));
    }

    IEnumerator LateTweenChar(E_Side _side, int _index, bool _isStart)
    {
        FightCharacter _fc = _side == E_Side.Player ? Players[_index] : Enemies[_index];
        _fc.ShowHPHUD(false);

        // The jump animation starts first, and the move begins 0.035 s later.
        _fc.SKAnim.PlayAnim(ManagerInfo.Animation(E_Anim.Jump), 2.2f, false);

        yield return new WaitForSeconds(0.035f);

        if (_isStart)
        {
            // Moves the character to the rumble centre in 0.15 s.
            DOTween.To(() => _fc.transform.position,
                x => _fc.transform.position = x,
                RumbleTrans.position,
                0.15f
            ).SetEase(Ease.InOutSine);
        }
        else {
            // The return target is the character's own slot on its side, at the same index.
            Vector3 _orinPos = _side == E_Side.Player ? PlayerPos[_index].position : EnemyPos[_index].position;
            var _tween = DOTween.To(() => _fc.transform.position,
                x => _fc.transform.position = x,
                _orinPos,
                0.15f
            ).SetEase(Ease.InOutSine);

            // Only the return trip triggers the skill, once per character as it arrives.
            _tween.OnComplete(() => RewindTweenEnd(_side, _index));
        }
    }

    void RewindTweenEnd(E_Side _side, int _index) {
        FightCharacter _fc = null;

        switch (_side)
        {
            case E_Side.Player:
                _fc = Players[_index];
                break;
            case E_Side.Enemy:
                _fc = Enemies[_index];
                break;
        }

        // Applies the skill to this character and then resets its status.
        BattleManager.battleManager.AddFuncProcess(SkillInfo, _fc);
        _fc.ResetStatusPort();
    }

    public void TangleTouchInput() {
        // Input outside a run is ignored.
        if (!FuncRunning) { return; }

        Vector3 _tapPos;

        // Spawns one touch effect per active touch, converted through the UI camera. InputCount
        // still rises by one per call, however many touches there are.
        foreach (Touch _t in Input.touches)
        {
            _tapPos = UICamera.currentCamera.ScreenToWorldPoint(_t.position);
            ObjectPoolManager.CreatePooled(TouchEffect, _tapPos, Quaternion.identity);
        }

        // Remote feedback
        RemotePic.DOShakePosition(1, 10, 10);

        CameraController.CamController.ShakeCamera(CameraController.ShakeMode.iTweenShake, new Vector2(1, 0.6f), 0.35f, 10);
        
        InputCount += 1;
    }
}
