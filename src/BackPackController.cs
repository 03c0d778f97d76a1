/*
 * Runs a battle item bar whose per-slot arrays hold five slots. SetItems builds each slot's data
 * and widgets from item id strings, then marks the controller ready. Input handlers pass a slot
 * widget's name to RefreshTargetItem, which sets LastIndex; later methods use LastIndex to index
 * both Items and ItemObjs. A press starts a stopwatch that FixedUpdate turns into a tip after 300
 * ms; dragging out of the pack moves a copy under the pointer, while a click or double select
 * picks targets by itself. AssignItemEffect applies the skill to _targetList and spends one use,
 * and ResetAll then clears the drag, highlights, targets and mode.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BackPackController : MonoBehaviour
{
    #region Struct
    /// <summary>
    /// Widgets of one slot; UITexture, UILabel and the other members are reference types, so copies
    /// of the struct still change the same scene objects.
    /// </summary>
    [System.Serializable]
    private struct ItemObj
    {
        public UITexture Obj;
        public UILabel Amount;
        public UILabel MaxAmount;
        public CDTimer Timer;
        public UISprite Bg;
        public ParticleSystem CDReadyEffect;

        public void Init()
        {
            Obj = null;
            Amount = null;
            MaxAmount = null;
            Timer = null;
            Bg = null;
            CDReadyEffect = null;
        }

        /// <summary>
        /// Picks the first background sprite when the item's first skill is an Assist skill, and
        /// the second sprite for any other kind.
        /// </summary>
        public void SetItem(unitItem _item)
        {
            string _spriteA = "Btn_ItemBox_01";
            string _spriteB = "Btn_ItemBox_02";
            Bg.spriteName = _item.SkillInfo[0].SkillBaseKind == E_SkillBaseKind.Assist ? _spriteA : _spriteB;
        }

        public void SetTexture(Texture _tex)
        {
            Obj.mainTexture = _tex;
        }

        /// <summary>
        /// Shows remaining over maximum uses, red when none are left. The callback gets true when
        /// UseCount is zero or below, so the caller decides whether to block the slot or start its
        /// cooldown.
        /// </summary>
        public void RefreshObj(unitItem _item, System.Action<bool> _isLast)
        {
            bool _last;

            if (_item.UseCount <= 0)
            {
                Amount.color = Color.red;
                MaxAmount.color = Color.red;
                _last = true;
            }
            else
            {
                Amount.color = Color.white;
                Amount.effectColor = new Color(0.28f, 0.1f, 0.48f);
                MaxAmount.color = Color.white;
                MaxAmount.effectColor = new Color(0.28f, 0.1f, 0.48f);
                _last = false;
            }
            Amount.text = _item.UseCount.ToString();

            // A one-digit maximum gets a space after the slash to keep the width: 5 gives "/ 5",
            // 12 gives "/12".
            string _maxSlash = _item.ItemInfo.MaxCounts.ToString().Length > 1 ? "/" : "/ ";
            MaxAmount.text = string.Format("{0}{1}", _maxSlash, _item.ItemInfo.MaxCounts.ToString());

            _isLast(_last);
        }

        public void CoolDown()
        {
            Timer.CoolDown();
        }

        public void BlockObj()
        {
            Timer.BlockObj();
        }
    }
    #endregion

    #region Predicate
    private static System.Predicate<FightCharacter> agg;
    #endregion

    #region Enum
    /// <summary>
    /// OnHover is set once the tip has shown, and it makes OnBtnClick and SelectItemProcess ignore
    /// input until ResetAll returns the mode to None.
    /// </summary>
    public enum ActionMode
    {
        None,
        OnClick,
        OnDrag,
        OnHover,
    }
    #endregion

    #region Json
    [SerializeField]
    private ItemTipObj _itemTipObj;
    #endregion

    #region Inspector
    /// <summary>
    /// Static handle set in Awake, so it points at the most recently awakened instance.
    /// </summary>
    public static BackPackController bpController;

    [AdvancedInspector.Inspect]
    [AdvancedInspector.ReadOnly]
    public ActionMode mActionMode = ActionMode.None;

    [AdvancedInspector.Inspect]
    [AdvancedInspector.ReadOnly]
    public bool ItemActivated = false;

    [AdvancedInspector.Inspect]
    [AdvancedInspector.ReadOnly]
    public bool IsTipShowing = false;

    [AdvancedInspector.Inspect]
    [AdvancedInspector.ReadOnly]
    public bool FingerInPack = false;

    [AdvancedInspector.Inspect]
    [AdvancedInspector.ReadOnly]
    public bool AddingEffect = false;

    [AdvancedInspector.Inspect]
    [AdvancedInspector.ReadOnly]
    public Transform DraggedObj;
    #endregion

    #region Private Variable
    /// <summary>
    /// Stays false until SetItems finishes; input handlers, FixedUpdate and AssignItemEffect do
    /// nothing useful before then.
    /// </summary>
    private bool _isReady = false;

    public int _targetCount = 0;
    #endregion

    #region Variable
    [AdvancedInspector.Inspect, AdvancedInspector.ReadOnly]
    public List<unitItem> Items = new List<unitItem>();

    [SerializeField]
    private List<ItemObj> ItemObjs = new List<ItemObj>();

    /// <summary>
    /// Slot under the current action, or -1 for none; set by RefreshTargetItem and cleared by
    /// ResetAll.
    /// </summary>
    public int LastIndex = -1;

    /// <summary>
    /// Per-slot flags set by AssignItemEffect: used at all, and used on a target list that held a
    /// boss.
    /// </summary>
    public bool[] _ItemUsed = new bool[5];
    public bool[] _ItemToBoss = new bool[5];
    #endregion

    #region Select Status Variable
    /// <summary>
    /// Per-slot select counts for the double-select path; the second select on the same slot fires
    /// the item.
    /// </summary>
    private int[] SelectCount = new int[5];
    private int LastSelectIndex = -1;
    #endregion

    #region Skill Data
    [AdvancedInspector.Inspect, AdvancedInspector.ReadOnly]
    public E_Skill_Range _type = E_Skill_Range.One;
    /// <summary>
    /// Characters the pending effect will hit, filled by OnBtnClick or SetTargetCharacter and
    /// emptied by ResetAll and LeaveTarget.
    /// </summary>
    private List<FightCharacter> _targetList = new List<FightCharacter>();
    #endregion

    #region Hover Function Variable
    /// <summary>
    /// Times how long a press has lasted, so a long enough press shows the item tip.
    /// </summary>
    private System.Diagnostics.Stopwatch SW = new System.Diagnostics.Stopwatch();
    #endregion

    private void Awake()
    {
        bpController = this;
        ResetSelectStatus();
    }

    /// <summary>
    /// Each entry is an item id string or empty, and Items grows by one entry per slot in the same
    /// order, so a slot index works for both Items and ItemObjs.
    /// </summary>
    public void SetItems(string[] _items)
    {
        for (int i = 0; i < _items.Length; i++)
        {
            ItemObjs[i].Init();
            unitItem _itemData = new unitItem();

            if (string.IsNullOrEmpty(_items[i]))
            {
                // An empty entry leaves a null item; the slot is then blocked and its timer hidden
                // below.
                _itemData = null;
            }
            else
            {
                _itemData = ManagerSave.Player.FindItem(int.Parse(_items[i])); // UsingItems holds data ids (ManagerSave.SetUseItem)
                int _ownCount = _itemData.OwnerCount > _itemData.MaxCounts ? _itemData.MaxCounts : _itemData.OwnerCount;

                // With a battle cache the remaining uses come from that slot's recorded usage,
                // e.g. a capped count of 5 with 2 used gives 3. Otherwise the owned count is capped at
                // MaxCounts, e.g. 7 owned with a max of 5 gives 5.
                _itemData.UseCount = ManagerTempInfo.Temp.BattleCache.CacheExist() 
                    ? _ownCount - ManagerTempInfo.Temp.BattleCache.BattleStatus.ItemUsage[i] : _ownCount;

                _itemData.OriCount = _ownCount;
            }
            Items.Add(_itemData);

            if (_itemData != null)
            {
                ItemObjs[i].Timer.gameObject.SetActive(true);

                ItemObjs[i].SetItem(_itemData);
                SetItemPic(_itemData,ItemObjs[i]);
                // Blocks the slot at setup when no uses remain.
                ItemObjs[i].RefreshObj(_itemData, (bool _isLast) =>
                {
                    if (_isLast)
                    {
                        ItemObjs[i].BlockObj();
                    }
                });
                // The skill's CD time is divided by 1000 before it goes to the slot timer, along
                // with the effect to play when the cooldown ends.
                ItemObjs[i].Timer.SetTimer(_itemData.SkillInfo[0].SkillCDTime / 1000, ItemObjs[i].CDReadyEffect);

                if (_itemData.SkillInfo[0].SkillKind == E_SkillKind.AddFunction)
                {
                    // AddFunc.Type is shifted down by one to index E_AddFuncType, so a Type of 1
                    // maps to the enum value 0.
                    AddFuncController.AdFunc.SetSkill((E_AddFuncType)(_itemData.SkillInfo[0].AddFunc.Type - 1), _itemData.SkillInfo[0]);
                }
            }
            else
            {
                ItemObjs[i].BlockObj();
                ItemObjs[i].Timer.gameObject.SetActive(false);
            }

            //set the item pos
            _itemTipObj.SetItemPos(ItemObjs[i].Obj.transform.localPosition, i);
        }

        _isReady = true;
    }

    /// <summary>
    /// Loads the picture through a coroutine; the callback sets the texture on the slot's UITexture
    /// whenever loading completes.
    /// </summary>
    private void SetItemPic(unitItem _item, ItemObj _obj)
    {
        StartCoroutine(ManagerBundle.GameBundle.GetTexture(_item.Picture, E_BundleKind.Items, (Texture _back) => {
            _obj.SetTexture(_back);
        }));
    }

    #region Check Mouse State
    /// <summary>
    /// While no wave has begun every tick resets the bar. Drag position updates first; then a press
    /// held 300 ms or more without dragging shows the tip for LastIndex and switches to hover mode.
    /// </summary>
    void FixedUpdate()
    {
        //For Unity Editor Inspector;
        _targetCount = _targetList.Count;

        if (_isReady == false)
        {
            return;
        }

        if (BattleManager.battleManager.WaveBegin == false)
        {
            ResetAll();
            return;
        }

        if (mActionMode == ActionMode.OnDrag)
        {
            UpdateDrag();
        }

        if (SW.IsRunning == false)
        {
            return;
        }

        double _elapsedMS = SW.Elapsed.TotalMilliseconds;

        if (mActionMode != ActionMode.OnDrag && _elapsedMS >= 300d)
        {
            _itemTipObj.Show(Items[LastIndex], LastIndex);
            SW.Stop();
            SW.Reset();
            mActionMode = ActionMode.OnHover;
            IsTipShowing = true;
        }
    }
    #endregion

    #region OnDrag
    private void UpdateDrag()
    {
        if(DraggedObj == null)
        {
            return;
        }
        Vector3 mousePos = Input.mousePosition;
        // Offsets the copy 35 pixels left and 40 up from the pointer before converting to world
        // space, so the finger does not hide it.
        DraggedObj.position = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(mousePos.x - 35, mousePos.y + 40, mousePos.z));
    }
    #endregion

    #region On Input Event
    /// <summary>
    /// Press on a slot: chooses it and starts the hold timer, ignored while an effect is being
    /// applied.
    /// </summary>
    public void OnItemInput(Transform _self)
    {
        if (_isReady == false || BattleManager.battleManager.WaveBegin == false)
        {
            return;
        }
        if (AddingEffect)
        {
            return;
        }

        RefreshTargetItem(_self.name);
        OnBtnDown();
    }
    #endregion

    #region OnMouse Event
    private void RefreshTargetItem(string _name)
    {
        int _target = ItemObjs.FindIndex(x => x.Obj.name.Equals(_name));
        LastIndex = _target.Equals(LastIndex) ? LastIndex : _target;
        // Stores the skill range that SetTargetCharacter later passes to the battle manager.
        _type = Items[LastIndex].SkillInfo[0].SkillRange;
    }

    /// <summary>
    /// While the tip is up, sliding onto another slot switches both the chosen slot and the tip.
    /// </summary>
    public void OnDragOver(Transform _self)
    {
        if (mActionMode != ActionMode.OnHover)
        {
            return;
        }
        RefreshTargetItem(_self.name);
        _itemTipObj.Show(Items[LastIndex], LastIndex);
    }

    /// <summary>
    /// Leaving before the 300 ms mark cancels the pending tip.
    /// </summary>
    public void OnDragOut()
    {
        SW.Stop();
        SW.Reset();
    }

    /// <summary>
    /// Runs when a pressed finger leaves the pack. The tip is hidden, and a cooling or used-up slot
    /// stops there; otherwise a 1.2-scale copy of the slot widget starts at the slot, drag mode
    /// begins and characters on the skill's target side are highlighted.
    /// </summary>
    public void OnPackDragOut()
    {
        if (FingerInPack == false || ItemActivated == true)
        {
            return;
        }
        if (IsTipShowing == true)
        {
            _itemTipObj.Hide();
            IsTipShowing = false;
        }

        if (ItemObjs[LastIndex].Timer.IsCooling == true)
        {
            return;
        }
        if (Items[LastIndex].UseCount <= 0)
        {
            return;
        }

        DraggedObj = NGUITools.AddChild(this.gameObject, ItemObjs[LastIndex].Obj.gameObject).transform;
        DraggedObj.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        DraggedObj.position = ItemObjs[LastIndex].Obj.transform.position;

        mActionMode = ActionMode.OnDrag;
        ItemActivated = true;

        _itemTipObj.PopHighlight(ItemObjs[LastIndex].Obj.transform);

        BattleManager.battleManager.SelectHighlight(true, Items[LastIndex].SkillInfo[0].SkillTarget);
    }
    #endregion

    #region OnBtn Event
    /// <summary>
    /// Stop then Start resumes the stopwatch without clearing it; clearing happens on release, drag
    /// out or when the tip shows.
    /// </summary>
    private void OnBtnDown()
    {
        SW.Stop();
        SW.Start();
        mActionMode = ActionMode.None;
        FingerInPack = true;
    }

    /// <summary>
    /// Releasing over anything other than a slot, or over nothing, clears double-select counts. The
    /// tip closes and AssignItemEffect runs, which applies the item only if one is active with
    /// targets and otherwise resets everything.
    /// </summary>
    public void OnBtnUp(Transform _self)
    {
        SW.Stop();
        SW.Reset();

        bool _reset = false;

        if (_self != null)
        {
            bool _isPackItem = ItemObjs.Exists(x => x.Obj.name.Equals(_self.name));

            if (_isPackItem == false)
            {
                _reset = true;
            }
        }
        else
        {
            _reset = true;
        }

        if (_reset == true)
        {
            ResetSelectStatus();
            LastSelectIndex = -1;
        }

        if (IsTipShowing == true)
        {
            _itemTipObj.Hide();
            IsTipShowing = false;
        }

        FingerInPack = false;
        AssignItemEffect();
    }

    #region Switch Function From Double Click
    /// <summary>
    /// Double-select path. Selecting slot 2 raises its count from 0 to 1 and highlights it;
    /// selecting it again raises it to 2, which fires OnBtnClick and clears the counts. Selecting
    /// slot 3 after one select on slot 2 first clears counts and highlight, leaving slot 3 at 1.
    /// </summary>
    public void SelectItemProcess(Transform _self)
    {
        Debug.Log("SelectItemProcess:" + _self.name);
        if (_isReady == false || BattleManager.battleManager.WaveBegin == false)
        {
            return;
        }

        if (mActionMode == ActionMode.OnHover)
        {
            return;
        }

        if(AddingEffect)
        {
            return;
        }

        int _index = ItemObjs.FindIndex(x => x.Obj.name.Equals(_self.name));

        // A cooling or used-up slot clears all counts, so a half-finished double select never
        // carries over.
        if (ItemObjs[_index].Timer.IsCooling == true)
        {
            ResetSelectStatus();
            return;
        }

        if (Items[_index].UseCount <= 0)
        {
            ResetSelectStatus();
            return;
        }

        if (LastSelectIndex != -1 && LastSelectIndex != _index)
        {
            ResetSelectStatus();
            _itemTipObj.HideHighlight();
        }

        if (SelectCount[_index] < 2)
        {
            LastSelectIndex = _index;
            _itemTipObj.PopHighlight(ItemObjs[_index].Obj.transform);
            SelectCount[_index] += 1;
        }

        if (SelectCount[_index] > 1)
        {
            OnBtnClick(_self);
            ResetSelectStatus();
        }
    }

    private void ResetSelectStatus()
    {
        for (int i = 0; i < 5; i++)
        {
            SelectCount[i] = 0;
        }
    }
    #endregion

    /// <summary>
    /// Activates the slot and picks targets without dragging. With range All every usable character
    /// on the skill's side is taken; otherwise the usable one with the lowest Hp, or the locked
    /// enemy for enemy skills. Usable means not empty, dead or running.
    /// </summary>
    public void OnBtnClick(Transform _self)
    {
        if (_isReady == false || BattleManager.battleManager.WaveBegin == false)
        {
            return;
        }

        if (mActionMode == ActionMode.OnHover)
        {
            return;
        }

        if (AddingEffect)
        {
            return;
        }

        RefreshTargetItem(_self.name);

        if (ItemObjs[LastIndex].Timer.IsCooling == true)
        {
            return;
        }

        if (Items[LastIndex].UseCount <= 0)
        {
            return;
        }

        mActionMode = ActionMode.OnClick;
        ItemActivated = true;

        _itemTipObj.PopHighlight(ItemObjs[LastIndex].Obj.transform);

        //Target
        FightCharacter _target = BattleManager.battleManager.PlayerSide.FightChars[0];
        List<FightCharacter> _targetlist = new List<FightCharacter>();
        // Large starting value so the first usable character with less Hp replaces it.
        int _HP = 100000000;

        if (Items[LastIndex].SkillInfo[0].SkillTarget == E_Skill_Target.OurSide)
        {
            for (int i = 0; i < BattleManager.battleManager.PlayerSide.FightChars.Count; i++)
            {
                FightCharacter _mate = BattleManager.battleManager.PlayerSide.FightChars[i];

                if (_mate.IsEmpty || _mate.isDead || _mate.IsRunning)
                {
                    continue;
                }

                //For 全體效果會需要施放對象
                if (Items[LastIndex].SkillInfo[0].SkillRange == E_Skill_Range.All)
                {
                    _targetlist.Add(_mate);
                }

                else if (_mate.Hp < _HP)
                {
                    _HP = _mate.Hp;
                    _target = _mate;
                }
            }
        }
        else
        {
            for (int i = 0; i < BattleManager.battleManager.EnemySide.FightChars.Count; i++)
            {
                FightCharacter _enemy = BattleManager.battleManager.EnemySide.FightChars[i];

                if (_enemy.IsEmpty || _enemy.isDead || _enemy.IsRunning)
                {
                    continue;
                }

                //For 全體效果會需要施放對象
                if (Items[LastIndex].SkillInfo[0].SkillRange == E_Skill_Range.All)
                {
                    _targetlist.Add(_enemy);
                }

                else
                {
                    FightCharacter _lockTarget = null;
                    // The locked target is checked inside the loop, so it overrides lowest Hp only
                    // when at least one usable enemy exists.
                    if (BattleManager.battleManager._CurTargetLock)
                    {
                        _lockTarget = BattleManager.battleManager._CurTargetLock.GetComponent<FightCharacter>();
                    }

                    if (_lockTarget != null)
                    {
                        _target = _lockTarget;
                    }
                    else if (_enemy.Hp < _HP)
                    {
                        _HP = _enemy.Hp;
                        _target = _enemy;
                    }
                }
            }
        }

        // Range All replaces the list; a single target is appended to what the list already holds.
        if (Items[LastIndex].SkillInfo[0].SkillRange == E_Skill_Range.All)
        {
            _targetList = _targetlist;
        }
        else
        {
            _targetList.Add(_target);
        }

        AssignItemEffect();
    }
    #endregion

    #region On Target Event
    /// <summary>
    /// While an item is active, the battle manager highlights this character and returns the whole
    /// set hit by range _type, which replaces the target list.
    /// </summary>
    public void SetTargetCharacter(FightCharacter _target)
    {
        if (ItemActivated == false || _target.isDead || _target.IsEmpty)
        {
            return;
        }

        _targetList = BattleManager.battleManager.SelectHighlight(_target, _type, Items[LastIndex].SkillInfo[0].SkillTarget, true);
    }

    /// <summary>
    /// Only removes the highlight; the target list is unchanged until LeaveTarget clears it.
    /// </summary>
    public void RemoveTargetCharacter(FightCharacter _target)
    {
        if (ItemActivated == false || _target.isDead || _target.IsEmpty)
        {
            return;
        }

        BattleManager.battleManager.SelectHighlight(_target, _type, Items[LastIndex].SkillInfo[0].SkillTarget, false);
    }

    public void LeaveTarget()
    {
        _targetList.Clear();
    }
    #endregion

    #region Effect
    /// <summary>
    /// Any failed check resets the bar. AddingEffect blocks a second entry, which only drops the
    /// drag copy. Otherwise the skill is applied, one use spent and the slot refreshed: if UseCount
    /// is then zero or below the slot is blocked, otherwise its cooldown starts.
    /// </summary>
    public void AssignItemEffect()
    {
        if (_isReady == false || BattleManager.battleManager.WaveBegin == false)
        {
            ResetAll();
            return;
        }

        if (ItemActivated == false || _targetList.Count <= 0)
        {
            ResetAll();
            return;
        }

        if (ItemObjs[LastIndex].Timer.IsCooling == true)
        {
            ResetAll();
            return;
        }

        if (AddingEffect)
        {
            if (DraggedObj != null)
            {
                NGUITools.Destroy(DraggedObj);
                DraggedObj = null;
            }
            return;
        }
        // Set before the effect is applied so input and repeat calls are refused until ResetAll
        // clears it.
        AddingEffect = true;

        unitItem _item = Items[LastIndex];
        BattleManager.battleManager.AssignSkillEffect(_item.SkillInfo[0], _targetList, true);

        _item.Spend(1);
        ItemObjs[LastIndex].RefreshObj(_item, (bool _isLast) => {
            if (_isLast == false)
            {
                ItemObjs[LastIndex].CoolDown();
            }
            else
            {
                ItemObjs[LastIndex].BlockObj();
            }
        });

        _ItemUsed[LastIndex] = true;

        if (_targetList.FindIndex(x => x.IsBoss == true) > -1)
        {
            _ItemToBoss[LastIndex] = true;
        }

        ResetAll();
    }

    /// <summary>
    /// Does nothing without a battle manager. With targets, only highlights on the last item's
    /// target side are cleared; with none, both sides are cleared. LastIndex returns to -1 last,
    /// since the highlight step still reads it.
    /// </summary>
    public void ResetAll()
    {
        if (BattleManager.battleManager == null)
        {
            return;
        }
        if (DraggedObj != null)
        {
            NGUITools.Destroy(DraggedObj);
            DraggedObj = null;
        }

        ItemActivated = false;

        _itemTipObj.HideHighlight();

        if (_targetList.Count > 0)
        {
            if (LastIndex != -1)
            {
                BattleManager.battleManager.SelectHighlight(false, Items[LastIndex].SkillInfo[0].SkillTarget);
            }
        }
        else
        {
            BattleManager.battleManager.SelectHighlight(false, E_Skill_Target.BothSides);
        }

        _targetList.Clear();
        FingerInPack = false;
        AddingEffect = false;
        _itemTipObj.Hide();
        IsTipShowing = false;
        LastIndex = -1;
        mActionMode = ActionMode.None;
    }
    #endregion
}
