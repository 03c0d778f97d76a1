/*
 * Picks attack targets for automatic fighters, handles a character going down, moves the enemy
 * formation and drives battle HUD highlighting and speed toggling, all as part of the battle
 * manager. Target choice reads each side's SortedFC list, its FightChars list and the
 * BattlePosInfo slot grids, and skips dead or empty slots throughout. Enemy movement is a
 * coroutine that waits for InitDone, starts one tween per occupied enemy slot, and sets
 * EnemyMoving until RunFinish clears it. The two SelectHighlight overloads share the
 * _highlighting, _preTargetSide and _targetList fields, so the state left by one call affects the
 * next.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using GameDatabase.Enums;
using GameDatabase.DataModel;
using AdvancedInspector;
using DG.Tweening;

public partial class BattleManager : MonoBehaviour
{
    #region ~ AI Calculate ~

    /// <summary>
    /// Returns the opposing character that _fc should attack, chosen by its BaseInfo.Mold, or null
    /// when no living, non-empty candidate fits the rule or the mold is Normal.
    /// </summary>
    FightCharacter _ModeAI(FightCharacter _fc)
    {
        FightCharacter _target = null;

        // Filled only by the Liberty branch, which needs every candidate before drawing one at
        // random.
        List<FightCharacter> _lives = new List<FightCharacter>();

        // Player fighters search EnemySide and BattlePosInfo.Enemies; enemy fighters search
        // PlayerSide and BattlePosInfo.Players.
        switch (_fc.Side)
        {
            #region 玩家方角色AI

            case E_Side.Player:

                switch (_fc.BaseInfo.Mold)
                {
                    //選單位攻擊力最高的
                    case E_Mold.Impulse:

                        // The sorted result is written back into SortedFC, so it stays in this
                        // order for any later reader. OrderByDescending is stable, so units with
                        // equal Atk keep the order the previous sort left.
                        EnemySide.SortedFC = EnemySide.SortedFC.OrderByDescending(x => x.Atk).ToList();
                        for (int i = 0; i < EnemySide.SortedFC.Count; i++)
                        {
                            // The first unit in sort order that is alive and occupied is returned
                            // at once; if every entry is dead or empty, the loop ends and the
                            // method returns null.
                            if (!EnemySide.SortedFC[i].isDead && !EnemySide.SortedFC[i].IsEmpty)
                            {
                                _target = EnemySide.SortedFC[i];
                                return _target;
                            }
                        }

                        break;

                    //選單位防禦力最低的
                    case E_Mold.Caring:

                        // Ascending by Def: with Def values 12, 5 and 8, the unit with 5 is tried
                        // first, then 8, then 12.
                        EnemySide.SortedFC = EnemySide.SortedFC.OrderBy(x => x.Def).ToList();
                        for (int i = 0; i < EnemySide.SortedFC.Count; i++)
                        {
                            if (!EnemySide.SortedFC[i].isDead && !EnemySide.SortedFC[i].IsEmpty)
                            {
                                _target = EnemySide.SortedFC[i];
                                return _target;
                            }
                        }

                        break;

                    //隨機攻擊一個單位
                    case E_Mold.Liberty:

                        //取出活著
                        for (int i = 0; i < EnemySide.FightChars.Count; i++)
                        {
                            if (!EnemySide.FightChars[i].isDead && !EnemySide.FightChars[i].IsEmpty)
                            {
                                _lives.Add(EnemySide.FightChars[i]);
                            }
                        }


                        // Random.Range with int arguments excludes the upper bound, so three
                        // survivors give an index of 0, 1 or 2. With no survivors the range is
                        // empty and the guard below yields null instead of indexing.
                        var randomIndex = UnityEngine.Random.Range(0, _lives.Count);
                        _target = _lives.Count > 0 ? _lives[randomIndex] : null;

                        break;

                    //選單位hp最低的
                    case E_Mold.Shrewd:

                        // Ascending by Hp, so the most damaged living unit is tried first; ties
                        // keep the previous SortedFC order.
                        EnemySide.SortedFC = EnemySide.SortedFC.OrderBy(x => x.Hp).ToList();
                        for (int i = 0; i < EnemySide.SortedFC.Count; i++)
                        {
                            if (!EnemySide.SortedFC[i].isDead && !EnemySide.SortedFC[i].IsEmpty)
                            {
                                _target = EnemySide.SortedFC[i];
                                return _target;
                            }
                        }

                        break;

                    //專打後排
                    case E_Mold.Tricky:

                        // The search order depends on the attacker's own vertical position, not on
                        // the target's. For Enemies the second index is scanned 1 before 0 in
                        // every case.
                        switch (_fc._posVer)
                        {
                            case E_BattlePosVertical.Up:

                                #region 五->三->一 或 四->二->零

                                // Visits Enemies[0,1], [1,1], [2,1], then [0,0], [1,0], [2,0], and
                                // returns the first living, occupied slot.
                                for (int i = 1; i >= 0; i--)
                                {
                                    // Length / Rank on a two-dimensional array is half its element
                                    // count, so a grid of six slots gives three values of j here.
                                    for (int j = 0; j < (BattlePosInfo.Enemies.Length / BattlePosInfo.Enemies.Rank); j++)
                                    {
                                        if (!BattlePosInfo.Enemies[j, i].isDead && !BattlePosInfo.Enemies[j, i].IsEmpty)
                                        {
                                            _target = BattlePosInfo.Enemies[j, i];
                                            return _target;
                                        }
                                    }
                                }

                                #endregion

                                break;

                            case E_BattlePosVertical.Mid:

                                #region 七->五->三->一 或 八->六->四->二->零

                                //餐二
                                for (int i = 1; i >= 0; i--)
                                {
                                    // Mid order is Enemies[1,1], [0,1], then [2,1] just below,
                                    // then the same three rows for index 0.
                                    if (!BattlePosInfo.Enemies[i, 1].isDead && !BattlePosInfo.Enemies[i, 1].IsEmpty)
                                    {
                                        _target = BattlePosInfo.Enemies[i, 1];
                                        return _target;
                                    }
                                }

                                //餐五
                                if (!BattlePosInfo.Enemies[2, 1].isDead && !BattlePosInfo.Enemies[2, 1].IsEmpty)
                                {
                                    _target = BattlePosInfo.Enemies[2, 1];
                                    return _target;
                                }


                                //單零
                                for (int i = 1; i >= 0; i--)
                                {
                                    if (!BattlePosInfo.Enemies[i, 0].isDead && !BattlePosInfo.Enemies[i, 0].IsEmpty)
                                    {
                                        _target = BattlePosInfo.Enemies[i, 0];
                                        return _target;
                                    }
                                }

                                //餐六
                                if (!BattlePosInfo.Enemies[2, 0].isDead && !BattlePosInfo.Enemies[2, 0].IsEmpty)
                                {
                                    _target = BattlePosInfo.Enemies[2,0];
                                    return _target;
                                }

                                #endregion

                                break;

                            case E_BattlePosVertical.Down:

                                #region 九->七->五->三->一 或 十->八->六->四->二->零

                                // Down order runs the rows backwards: Enemies[2,1], [1,1], [0,1],
                                // then [2,0], [1,0], [0,0].
                                for (int i = 1; i >= 0; i--)
                                {
                                    for (int j = 2; j >= 0; j--)
                                    {
                                        if (!BattlePosInfo.Enemies[j, i].isDead && !BattlePosInfo.Enemies[j, i].IsEmpty)
                                        {
                                            _target = BattlePosInfo.Enemies[j, i];
                                            return _target;
                                        }
                                    }
                                }

                                #endregion

                                break;
                        }
                        break;

                    // Normal picks no target here, so the caller receives null.
                    case E_Mold.Normal: break;
                }
                break;

            #endregion

            #region 敵方角色AI

            case E_Side.Enemy:

                // Mirrors the player branch against PlayerSide. Players is indexed the other way
                // round: the first index is the one scanned 1 before 0, the second is the row.
                switch (_fc.BaseInfo.Mold)
                {
                    //選單位攻擊力最高的
                    case E_Mold.Impulse:

                        PlayerSide.SortedFC = PlayerSide.SortedFC.OrderByDescending(x => x.Atk).ToList();
                        for (int i = 0; i < PlayerSide.SortedFC.Count; i++)
                        {
                            if (!PlayerSide.SortedFC[i].isDead && !PlayerSide.SortedFC[i].IsEmpty)
                            {
                                _target = PlayerSide.SortedFC[i];
                                return _target;
                            }
                        }

                        break;

                    //選單位防禦力最低的
                    case E_Mold.Caring:

                        // Same lowest-Def rule; note that this also reorders PlayerSide.SortedFC
                        // for every later user.
                        PlayerSide.SortedFC = PlayerSide.SortedFC.OrderBy(x => x.Def).ToList();
                        for (int i = 0; i < PlayerSide.SortedFC.Count; i++)
                        {
                            if (!PlayerSide.SortedFC[i].isDead && !PlayerSide.SortedFC[i].IsEmpty)
                            {
                                _target = PlayerSide.SortedFC[i];
                                return _target;
                            }
                        }

                        break;

                    //隨機攻擊一個單位
                    case E_Mold.Liberty:

                        //取出活著
                        for (int i = 0; i < PlayerSide.FightChars.Count; i++)
                        {
                            if (!PlayerSide.FightChars[i].isDead && !PlayerSide.FightChars[i].IsEmpty)
                            {
                                _lives.Add(PlayerSide.FightChars[i]);
                            }
                        }


                        // Same exclusive upper bound as the player branch; the empty case is
                        // handled by the guard on the next line.
                        var randomIndex = UnityEngine.Random.Range(0, _lives.Count);
                        _target = _lives.Count > 0 ? _lives[randomIndex] : null;

                        break;

                    //選單位hp最低的
                    case E_Mold.Shrewd:

                        PlayerSide.SortedFC = PlayerSide.SortedFC.OrderBy(x => x.Hp).ToList();
                        for (int i = 0; i < PlayerSide.SortedFC.Count; i++)
                        {
                            if (!PlayerSide.SortedFC[i].isDead && !PlayerSide.SortedFC[i].IsEmpty)
                            {
                                _target = PlayerSide.SortedFC[i];
                                return _target;
                            }
                        }

                        break;

                    //專打後排
                    case E_Mold.Tricky:

                        switch (_fc._posVer)
                        {

                            case E_BattlePosVertical.Up:

                                #region 五->三->一 或 四->二->零

                                // Visits Players[1,0], [1,1], [1,2], then [0,0], [0,1], [0,2].
                                for (int i = 1; i >= 0; i--)
                                {
                                    for (int j = 0; j < (BattlePosInfo.Players.Length / BattlePosInfo.Players.Rank); j++)
                                    {
                                        if (!BattlePosInfo.Players[i, j].isDead && !BattlePosInfo.Players[i, j].IsEmpty)
                                        {
                                            _target = BattlePosInfo.Players[i, j];
                                            return _target;
                                        }
                                    }
                                }

                                #endregion

                                break;

                            case E_BattlePosVertical.Mid:

                                #region 七->五->三->一 或 八->六->四->二->零

                                // Mid order is Players[1,1], [1,0], then [1,2], then the same
                                // pattern with first index 0.
                                for (int i = 1; i >= 0; i--)
                                {
                                    if (!BattlePosInfo.Players[1, i].isDead && !BattlePosInfo.Players[1, i].IsEmpty)
                                    {
                                        _target = BattlePosInfo.Players[1, i];
                                        return _target;
                                    }
                                }

                                if (!BattlePosInfo.Players[1, 2].isDead && !BattlePosInfo.Players[1, 2].IsEmpty)
                                {
                                    _target = BattlePosInfo.Players[1, 2];
                                    return _target;
                                }


                                for (int i = 1; i >= 0; i--)
                                {
                                    if (!BattlePosInfo.Players[0, i].isDead && !BattlePosInfo.Players[0, i].IsEmpty)
                                    {
                                        _target = BattlePosInfo.Players[0, i];
                                        return _target;
                                    }
                                }

                                if (!BattlePosInfo.Players[0, 2].isDead && !BattlePosInfo.Players[0, 2].IsEmpty)
                                {
                                    _target = BattlePosInfo.Players[0,2];
                                    return _target;
                                }

                                #endregion

                                break;

                            case E_BattlePosVertical.Down:

                                #region 九->七->五->三->一 或 十->八->六->四->二->零

                                // Down order is Players[1,2], [1,1], [1,0], then [0,2], [0,1],
                                // [0,0].
                                for (int i = 1; i >= 0; i--)
                                {
                                    for (int j = 2; j >= 0; j--)
                                    {
                                        if (!BattlePosInfo.Players[i, j].isDead && !BattlePosInfo.Players[i, j].IsEmpty)
                                        {
                                            _target = BattlePosInfo.Players[i, j];
                                            return _target;
                                        }
                                    }
                                }

                                #endregion

                                break;
                        }
                        break;

                    case E_Mold.Normal: break;
                }

                break;

                #endregion
        }

        // Reached only when no branch returned early: Liberty's pick, or null for Normal, an
        // unmatched position, or no survivors.
        return _target;
    }


    #endregion

    /// <summary>
    /// Looks up a character by its database ID on the given side only; any other side value leaves
    /// the result null.
    /// </summary>
    public FightCharacter GetTargetWithSpecificID(int _id, E_Side _side)
    {
        FightCharacter _target = null;

        switch (_side)
        {
            case E_Side.Player:
                // List.Find returns the first character whose BaseInfo.DataID matches, so with
                // duplicate IDs only the earliest entry in FightChars is found; no match returns
                // null.
                _target = PlayerSide.FightChars.Find(x => x.BaseInfo.DataID.Equals(_id));
                break;

            case E_Side.Enemy:
                _target = EnemySide.FightChars.Find(x => x.BaseInfo.DataID.Equals(_id));
                break;
        }

        return _target;
    }

    /// <summary>
    /// Reacts to a character going down: losing when the player side is wiped, or ending the wave
    /// when the enemy side is.
    /// </summary>
    public void CharacterDown(FightCharacter _fc)
    {
        switch (_fc.Side)
        {
            case E_Side.Player:

                // Checked after this character is already down, so IsAnyCharAlive sees the updated
                // side.
                if(!IsAnyCharAlive(_fc.Side)) LoseBattle();

                break;
            case E_Side.Enemy:
                //清除被佔用的鎖定
                FightCharacter _oldTarget;
                // Only a downed enemy can be the locked target, so the lock is checked and passed
                // back to SetTargetLock only when it points at this character.
                if (IsLockTarget(out _oldTarget))
                {
                    if(_oldTarget.Equals(_fc)) SetTargetLock(_fc);
                }

                //世紀寶箱模式
                PerformGiftBox(_fc);

                // Runs after the lock and gift-box handling, so both finish before the wave can
                // end.
                if(!IsAnyCharAlive(_fc.Side)) EndWave();

                break;
        }
    }

    #region ~  ~

    /// <summary>
    /// Swaps two transforms' positions with a one-second delay and a 0.75-second OutCubic tween
    /// each.
    /// </summary>
    IEnumerator ExchangePos(Transform _A, Transform _B)
    {
        // Both positions are captured before the wait, so each transform moves to where the other
        // stood when the coroutine started, not after the delay.
        Vector3 _posA = _A.position;
        Vector3 _posB = _B.position;

        yield return new WaitForSeconds(1f);

        DOTween.To(() => _A.position, x => _A.position = x, _posB, 0.75f).SetEase(Ease.OutCubic);
        DOTween.To(() => _B.position, x => _B.position = x, _posA, 0.75f).SetEase(Ease.OutCubic);
    }

    public void BackLinePlayers(E_RunMode _mode)
    {
    }

    /// <summary>
    /// Runs the move as a coroutine so it can wait for initialisation without blocking the caller.
    /// </summary>
    public void EnemyMove(E_RunMode _mode)
    {
        StartCoroutine(LateEnemyMove(_mode));
    }

    IEnumerator LateEnemyMove(E_RunMode _mode)
    {
        // Polls every 0.2 seconds until InitDone is set; the destination arrays are not read
        // before then.
        while (!InitDone)
        {
            yield return new WaitForSeconds(0.2f);
        }

        Transform[] _targets = null;
        // Attack sends enemies to their formation positions and Retreat to RunPos; each adds a
        // one-second pause before moving.
        switch (_mode)
        {
            case E_RunMode.Attack:
                _targets = EnemySide._charPositions;

                yield return new WaitForSeconds(1f);

                break;

            case E_RunMode.Retreat:
                _targets = EnemySide.RunPos;

                yield return new WaitForSeconds(1f);

                break;
        }

        #region 2016.12.12 陣型更動位置設定

        // Set before any tween starts and cleared by RunFinish when a move tween completes.
        EnemyMoving = true;

        // i runs over Length / Rank values and j over Rank values, so a six-slot grid gives i =
        // 0..2 and j = 0..1.
        for (int i = 0; i < BattlePosInfo.Enemies.Length / BattlePosInfo.Enemies.Rank; i++)
        {
            for (int j = 0; j < BattlePosInfo.Enemies.Rank; j++)
            {
                FightCharacter _fc = BattlePosInfo.Enemies[i, j];
                if(_fc.IsEmpty) continue;

                // Maps a grid slot to a destination index: j = 0 keeps i (0, 1, 2), while j = 1
                // reverses into 5, 4, 3. For example Enemies[1,1] gives 1 + 3 = 4.
                int _index = 0;
                if(j == 0)
                {
                    _index = i;
                }
                if (j == 1)
                {
                    if(i == 0)
                    {
                        _index = i + 5;
                    }
                    if (i == 1)
                    {
                        _index = i + 3;
                    }
                    if (i == 2)
                    {
                        _index = i + 1;
                    }
                }

                // Each tween takes 0.85 seconds with InOutSine and calls RunFinish on completion.
                // Its ID joins "Mov_", the side and BattleCharID, so this character's move tween
                // can be found by ID.
                var _tween = _fc.transform.DOMove(_targets[_index].position, 0.85f).SetEase(Ease.InOutSine).
                    OnComplete(() =>
                    {
                        RunFinish();
                    }).SetId("Mov_" + _fc.Side + _fc.BattleCharID);

                // Sets facing: for Retreat a non-reversed enemy gets -1 and a reversed one 1; for
                // Attack it is the opposite, so retreating turns each enemy around compared with
                // attacking.
                var _scaleX = _mode == E_RunMode.Retreat ? BattlePosInfo.Enemies[i, j].IsReverse ? 1 : -1 :
                    BattlePosInfo.Enemies[i, j].IsReverse ? -1 : 1;

                var _scaleY = 1f;

                if (BattlePosInfo.Enemies[i, j].IsBoss)
                {
                    _scaleX = _mode == E_RunMode.Retreat ? BattlePosInfo.Enemies[i, j].IsReverse ? 1 : -1 :
                        BattlePosInfo.Enemies[i, j].IsReverse ? -1 : 1;
                    _scaleY = 1f;
                }

                BattlePosInfo.Enemies[i, j].transform.localScale = new Vector3(_scaleX, _scaleY, 1f);

                // Called after the tween and scale are set, so the run state starts together with
                // the movement.
                BattlePosInfo.Enemies[i, j].Running(true);
            }
        }

        #endregion
    }

    /// <summary>
    /// Ends the movement for the whole formation at once. Every move tween calls this, so the first
    /// tween to finish already stops all running states and clears EnemyMoving.
    /// </summary>
    void RunFinish()
    {

        // Unlike the move loop, empty slots are not skipped here, so every slot's Running(false)
        // is called.
        for (int i = 0; i < BattlePosInfo.Enemies.Length / BattlePosInfo.Enemies.Rank; i++)
        {
            for (int j = 0; j < BattlePosInfo.Enemies.Rank; j++)
                BattlePosInfo.Enemies[i, j].Running(false);
        }

        EnemyMoving = false;
    }

    #endregion

    public void AutoBtn(UISprite _btn)
    {
        // Toggles between normal speed 1 and double speed 2 on each press.
        TimeScale = TimeScale == 1f ? 2 : 1;

        SetTimeScale(TimeScale, true, true);

        // The sprite is chosen from the new TimeScale, so the button always shows the state just
        // applied.
        _btn.spriteName = TimeScale == 1f ? "Btn_InSpeed_01" : "Btn_InSpeed_02";
    }

    /// <summary>
    /// Returns the retreat point for the enemy whose GameObject name contains _targetName.
    /// </summary>
    public Transform GetRunPos(string _targetName)
    {
        Transform _runtarget = null;

        int _index = 0;

        
        // FindIndex returns the first matching position in FightChars, and that same index is used
        // in RunPos, so both lists must keep matching order.
        _index = EnemySide.FightChars.FindIndex(x => x.name.Contains(_targetName));
        _runtarget = EnemySide.RunPos[_index];

        return _runtarget;
    }

    #region ~ Common ~

    void SetWaveUI()
    {
        // Shows progress as current over total, e.g. wave 2 of 5 reads "2/5".
        UIAnimation.WaveHud.text = BattleInfo.CurWave + "/" + BattleInfo.TotalWave;
    }

    /// <summary>
    /// Shows or hides the HP bar of every character on one side that is not dead.
    /// </summary>
    public void SetHPHUD(E_Side _side, bool _active)
    {
        switch (_side)
        {
            case E_Side.Player:
                // Players is walked with the first index over Rank and the second over Length /
                // Rank, matching its transposed layout against Enemies below.
                for (int i = 0; i < BattlePosInfo.Players.Rank; i++)
                {
                    for (int j = 0; j < (BattlePosInfo.Players.Length / BattlePosInfo.Players.Rank); j++)
                    {
                        // Only dead characters are skipped, so empty slots still receive the
                        // ShowHPHUD call.
                        if (!BattlePosInfo.Players[i, j].isDead)
                        {
                            BattlePosInfo.Players[i, j].ShowHPHUD(_active);
                        }
                    }
                }

                break;

            case E_Side.Enemy:
                for (int i = 0; i < (BattlePosInfo.Enemies.Length / BattlePosInfo.Enemies.Rank); i++)
                {
                    for (int j = 0; j < BattlePosInfo.Enemies.Rank; j++)
                    {
                        if (!BattlePosInfo.Enemies[i, j].isDead)
                        {
                            BattlePosInfo.Enemies[i, j].ShowHPHUD(_active);
                        }     
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Turns the selection highlight on or off for the characters a skill can target. Under
    /// UseLimitedItemRules only the named side is lit and the other side is cleared when the target
    /// side changes; otherwise both sides always follow _active.
    /// </summary>
    public void SelectHighlight(bool _active, E_Skill_Target _targetSide)
    {
        if (UseLimitedItemRules)
        {
            // True only when switching an existing highlight to the other side while turning on,
            // e.g. from OurSide to OtherSide; then the old side is turned off first.
            var _cancel = _active && _highlighting && _targetSide != _preTargetSide;

            switch (_targetSide)
            {
                case E_Skill_Target.OurSide:

                    #region 取消對方顯示

                    if (_cancel)
                    {
                        for (int i = 0; i < EnemySide.FightChars.Count; i++)
                        {
                            var _fc = EnemySide.FightChars[i];

                            // A character is skipped only if it is empty, dead or running and its
                            // highlight is already off, so an unavailable character whose
                            // highlight is still showing still receives the call.
                            if ((_fc.IsEmpty || _fc.isDead || _fc.IsRunning) && !_fc.mSelectHighlight._SelectHighlight.activeSelf)
                                continue;

                            _fc.HighlightHUD(false, new Color(0.4f, 0.8f, 1f, 0.88f));
                        }
                    }

                    #endregion

                    for (int i = 0; i < PlayerSide.FightChars.Count; i++)
                    {
                        var _fc = PlayerSide.FightChars[i];

                        if ((_fc.IsEmpty || _fc.isDead || _fc.IsRunning) && !_fc.mSelectHighlight._SelectHighlight.activeSelf)
                            continue;

                        _fc.HighlightHUD(_active, new Color(0.4f, 0.8f, 1f, 0.88f));
                    }

                    break;

                case E_Skill_Target.OtherSide:

                    #region 取消自方顯示

                    if (_cancel)
                    {
                        for (int i = 0; i < PlayerSide.FightChars.Count; i++)
                        {
                            var _fc = PlayerSide.FightChars[i];

                            if ((_fc.IsEmpty || _fc.isDead || _fc.IsRunning) && !_fc.mSelectHighlight._SelectHighlight.activeSelf)
                                continue;

                            _fc.HighlightHUD(false, new Color(0.4f, 0.8f, 1f, 0.88f));
                        }
                    }

                    #endregion

                    for (int i = 0; i < EnemySide.FightChars.Count; i++)
                    {
                        var _fc = EnemySide.FightChars[i];

                        if ((_fc.IsEmpty || _fc.isDead || _fc.IsRunning) && !_fc.mSelectHighlight._SelectHighlight.activeSelf)
                            continue;

                        _fc.HighlightHUD(_active, new Color(0.4f, 0.8f, 1f, 0.88f));
                    }

                    break;

                // BothSides lights both lists and never triggers the cancel step, since there is
                // no opposite side to clear.
                case E_Skill_Target.BothSides:

                    for (int i = 0; i < PlayerSide.FightChars.Count; i++)
                    {
                        var _fc = PlayerSide.FightChars[i];

                        if ((_fc.IsEmpty || _fc.isDead || _fc.IsRunning) && !_fc.mSelectHighlight._SelectHighlight.activeSelf)
                            continue;

                        _fc.HighlightHUD(_active, new Color(0.4f, 0.8f, 1f, 0.88f));
                    }

                    for (int i = 0; i < EnemySide.FightChars.Count; i++)
                    {
                        var _fc = EnemySide.FightChars[i];

                        if ((_fc.IsEmpty || _fc.isDead || _fc.IsRunning) && !_fc.mSelectHighlight._SelectHighlight.activeSelf)
                            continue;

                        _fc.HighlightHUD(_active, new Color(0.4f, 0.8f, 1f, 0.88f));
                    }

                    break;
            }

            // _preTargetSide is only updated while a highlight is on, so after turning off it
            // still holds the last side shown for the next _cancel check.
            _highlighting = _active;

            if (_highlighting)
            {
                _preTargetSide = _targetSide;
            }
        }
        else
        {
            // Without the limited rules both sides are highlighted regardless of _targetSide, and
            // _preTargetSide is left unchanged.
            for (int i = 0; i < PlayerSide.FightChars.Count; i++)
            {
                var _fc = PlayerSide.FightChars[i];

                if ((_fc.IsEmpty || _fc.isDead || _fc.IsRunning) && !_fc.mSelectHighlight._SelectHighlight.activeSelf)
                    continue;

                _fc.HighlightHUD(_active, new Color(0.4f, 0.8f, 1f, 0.88f));
            }

            for (int i = 0; i < EnemySide.FightChars.Count; i++)
            {
                var _fc = EnemySide.FightChars[i];

                if ((_fc.IsEmpty || _fc.isDead || _fc.IsRunning) && !_fc.mSelectHighlight._SelectHighlight.activeSelf)
                    continue;

                _fc.HighlightHUD(_active, new Color(0.4f, 0.8f, 1f, 0.88f));
            }

            _highlighting = _active;
        }
    }

    /// <summary>
    /// Builds and highlights the list of characters a skill of range _type would hit when aimed at
    /// _target, and returns that list. The list is also kept in _targetList until the next call
    /// replaces it.
    /// </summary>
    public List<FightCharacter> SelectHighlight(FightCharacter _target, E_Skill_Range _type, E_Skill_Target _targetSide, bool _isDragIn)
    {
        // A fresh list each call, so a rejected target below returns an empty list and nothing is
        // highlighted.
        _targetList = new List<FightCharacter>();

        if (UseLimitedItemRules)
        {
            //自動阻擋不合乎規則的技能目標
            switch (_targetSide)
            {
                case E_Skill_Target.OtherSide:

                    // Under the limited rules an enemy-only skill cannot be aimed at a player and
                    // an ally-only skill cannot be aimed at an enemy; BothSides is not checked.
                    if (_target.Side == E_Side.Player) return _targetList;

                    break;

                case E_Skill_Target.OurSide:

                    if (_target.Side == E_Side.Enemy) return _targetList;

                    break;
            }
        }

        // Dragging in uses a reddish RGBA colour; otherwise the same light blue as the other
        // overload.
        Color _highlight = _isDragIn ? new Color(1f, 0.4f, 0.4f, 0.88f) : new Color(0.4f, 0.8f, 1f, 0.88f);

        switch (_type)
        {
            // One and Self both take only the aimed-at character, without checking whether it is
            // dead or empty.
            case E_Skill_Range.One:
                _targetList.Add(_target);
                _target.HighlightHUD(true, _highlight);
                break;

            case E_Skill_Range.Self:
                _targetList.Add(_target);
                _target.HighlightHUD(true, _highlight);
                break;

            case E_Skill_Range.Horizontal:

                switch (_target.Side)
                {
                    case E_Side.Player:
                        // Loops _ForeBackIndex.Rank times, which is 2 for a two-dimensional table,
                        // reading FightChars indices from the row chosen by the target's _posVer.
                        for (int i = 0; i < _ForeBackIndex.Rank; i++)
                        {
                            var _index = _ForeBackIndex[(int)_target._posVer, i];

                            var _highCharacter = PlayerSide.FightChars[_index];
                            if (_highCharacter.isDead || _highCharacter.IsEmpty) continue;

                            _targetList.Add(PlayerSide.FightChars[_index]);
                            _highCharacter.HighlightHUD(true, _highlight);
                        }
                        break;
                    case E_Side.Enemy:
                        for (int i = 0; i < _ForeBackIndex.Rank; i++)
                        {
                            var _index = _ForeBackIndex[(int)_target._posVer, i];

                            var _highCharacter = EnemySide.FightChars[_index];
                            if (_highCharacter.isDead || _highCharacter.IsEmpty) continue;

                            _targetList.Add(_highCharacter);
                            _highCharacter.HighlightHUD(true, _highlight);
                        }
                        break;
                }
                break;

            case E_Skill_Range.Vertical:

                switch (_target.Side) 
                {
                    case E_Side.Player:
                        // Reads Length / Rank FightChars indices from the _RowIndex row chosen by
                        // the target's _posHor; a table of six entries gives three indices per
                        // row.
                        for (int i = 0; i < _RowIndex.Length / _RowIndex.Rank; i++)
                        {
                            var _index = _RowIndex[(int)_target._posHor, i];

                            var _verCharacter = PlayerSide.FightChars[_index];
                            if (_verCharacter.isDead || _verCharacter.IsEmpty) continue;

                            _targetList.Add(_verCharacter);
                            _verCharacter.HighlightHUD(true, _highlight);
                        }
                        break;

                    case E_Side.Enemy:
                        for (int i = 0; i < _RowIndex.Length / _RowIndex.Rank; i++)
                        {
                            var _index = _RowIndex[(int)_target._posHor, i];

                            var _verCharacter = EnemySide.FightChars[_index];
                            if (_verCharacter.isDead || _verCharacter.IsEmpty) continue;

                            _targetList.Add(_verCharacter);
                            _verCharacter.HighlightHUD(true, _highlight);
                        }
                        break;
                }
                break;

            // Takes every living, occupied character on the target's side, in FightChars order.
            case E_Skill_Range.All:

                switch (_target.Side) 
                {
                    case E_Side.Player:
                        for (int i = 0; i < PlayerSide.FightChars.Count; i++)
                        {
                            var _fc = PlayerSide.FightChars[i];
                            if (_fc.isDead || _fc.IsEmpty) continue;

                            _targetList.Add(_fc);
                            _fc.HighlightHUD(true, _highlight);
                        }
                        break;

                    case E_Side.Enemy:
                        for (int i = 0; i < EnemySide.FightChars.Count; i++)
                        {
                            var _fc = EnemySide.FightChars[i];
                            if (_fc.isDead || _fc.IsEmpty) continue;

                            _targetList.Add(_fc);
                            _fc.HighlightHUD(true, _highlight);
                        }
                        break;
                }
                break;
        }             

        return _targetList;
    }

    #region ~ skill feedback ~

    /// <summary>
    /// Returns at once; the effects are applied later by the LateAssignSkillEffect coroutine on
    /// this MonoBehaviour.
    /// </summary>
    public void AssignSkillEffect(baseSkill _skill, List<FightCharacter> _tarList, bool _playVFX)
    {
        StartCoroutine(LateAssignSkillEffect(_skill, _tarList, _playVFX));
    }

    #endregion


    #endregion
}
