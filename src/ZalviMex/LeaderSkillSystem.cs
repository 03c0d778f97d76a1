using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalviMex
{
    /// <summary>
    /// The player's team-leader skill in battle (LeaderSkillData of the leader character).
    /// Parameter[0] is the amount per count (percent, or for ComboAtkBySameCreature the number of
    /// attacks that earn an extra swing), Parameter[1] caps the percent (0 = no cap).
    /// - UseItemPlusAtk: +P0% base attack per item used in this battle.
    /// - DefUpByKind: +P0% base defence per team member of the leader's creature type.
    /// - AngrySpeedUpByProperty: +P0% rage gain per team member with the leader's current property.
    /// - AtkTwiceByFullAngry: a fighter with full rage attacks twice.
    /// - ComboAtkBySameCreature: every P0-th attack of a fighter of the leader's creature type swings twice.
    /// - ShareDamageBySameCreature: hits of the leader's creature type also strike the enemy leader.
    /// The object lives in the battle scene, so a new battle starts from a clean state.
    /// </summary>
    public class LeaderSkillSystem : MonoBehaviour
    {
        private static LeaderSkillSystem _instance;
        public static LeaderSkillSystem Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new GameObject("LeaderSkillSystem").AddComponent<LeaderSkillSystem>();
                return _instance;
            }
        }

        public UnityEngine.UI.Text BuffIconText;
        private LeaderSkillData MyData;
        private int MyValue;
        private FighterCommander ExtraSwingFighter;
        private int ExtraSwingCalls;

        public eLeaderSkill SkillType { get { return MyData.eType; } }
        public string SkillName { get { return MyData.Name; } }

        void Awake()
        {
            MyData.Init();
            if (BuffIconText == null)
            {
                BuffIconText = new GameObject("BuffIcon").AddComponent<UnityEngine.UI.Text>();
                BuffIconText.transform.SetParent(transform);
            }
            BuffIconText.gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            if (_instance == this) _instance = null;
        }

        public void Init(LeaderSkillData inData)
        {
            MyData = inData;
            MyValue = 0;
            ExtraSwingFighter = null;
        }

        /// <summary>The current bonus in percent of the value skills (0 for the others).</summary>
        public int GetData()
        {
            return MyValue;
        }

        private float Para(int idx)
        {
            return (MyData.Parameter != null && idx < MyData.Parameter.Length) ? MyData.Parameter[idx] : 0f;
        }

        private List<FighterCommander> Team
        {
            get
            {
                GameBattleMode mode = FindObjectOfType<GameBattleMode>();
                return (mode == null || mode.PlayerFighters == null) ? new List<FighterCommander>() : mode.PlayerFighters;
            }
        }

        private FighterCommander Leader { get { return Team.Find(x => x != null && x.IsTeamLeader && !x.IsEmpty); } }

        private bool IsLeaderCreature(FighterCommander inFighter)
        {
            FighterCommander leader = Leader;
            return inFighter != null && inFighter.MySide == E_Side.Player && leader != null && inFighter.MyCreatureType == leader.MyCreatureType;
        }

        public void UpdateViewData(eLeaderSkill eType, E_Skill_Amount eAmount)
        {
            if (eType == eLeaderSkill.None || eType != SkillType) return;
            int count = 0;
            FighterCommander leader = Leader;
            switch (eType)
            {
                case eLeaderSkill.UseItemPlusAtk:
                    GameBattleMode mode = FindObjectOfType<GameBattleMode>();
                    count = mode == null ? 0 : mode.UseItemList.Count;
                    break;
                case eLeaderSkill.DefUpByKind:
                    count = Team.FindAll(x => x != null && !x.IsEmpty && IsLeaderCreature(x)).Count;
                    break;
                case eLeaderSkill.AngrySpeedUpByProperty:
                    count = leader == null ? 0 : Team.FindAll(x => x != null && !x.IsEmpty && x.Property == leader.Property).Count;
                    break;
                default:
                    return;
            }
            MyValue = Mathf.RoundToInt(Para(0) * count);
            if (Para(1) > 0) MyValue = System.Math.Min(MyValue, Mathf.RoundToInt(Para(1)));
            BuffIconText.text = SkillName + " +" + MyValue + (eAmount == E_Skill_Amount.Percent ? "%" : string.Empty);
        }

        public void ShowBuffIcon(bool bShow, float delay)
        {
            StopAllCoroutines();
            if (!bShow || SkillType == eLeaderSkill.None)
                BuffIconText.gameObject.SetActive(false);
            else
                StartCoroutine(ShowBuffIconLater(delay));
        }

        private IEnumerator ShowBuffIconLater(float delay)
        {
            if (delay > 0f) yield return new WaitForSeconds(delay);
            if (string.IsNullOrEmpty(BuffIconText.text)) BuffIconText.text = SkillName;
            BuffIconText.gameObject.SetActive(true);
        }

        /// <summary>At the start of a fight the leader says its skill, when the table asks for it.</summary>
        public void ShowLeaderHint()
        {
            FighterCommander leader = Leader;
            BattleViewSystem view = FindObjectOfType<BattleViewSystem>();
            if (SkillType == eLeaderSkill.None || leader == null || leader.IsDead || view == null) return;
            if (!ManagerData.GameData.IsLeaderShowHint(SkillType)) return;
            view.ShowFighterTalk(leader, ManagerData.GameData.GetLeaderSkillDescription(SkillType), 2f);
        }

        public bool IsConditionOK(eLeaderSkill eType, FighterCommander inFighter)
        {
            if (eType != SkillType || inFighter == null || inFighter.MySide != E_Side.Player || inFighter.IsDead) return false;
            switch (eType)
            {
                case eLeaderSkill.AtkTwiceByFullAngry:
                    return inFighter.Mp >= 100;
                case eLeaderSkill.ComboAtkBySameCreature:
                case eLeaderSkill.ShareDamageBySameCreature:
                    return IsLeaderCreature(inFighter);
                default:
                    return false;
            }
        }

        /// <summary>A fighter's turn begins: decides whether this attack earns an extra swing.</summary>
        public void OnAttackStart(FighterCommander inFighter)
        {
            ExtraSwingFighter = null;
            ExtraSwingCalls = 0;
            bool bExtra = IsConditionOK(eLeaderSkill.AtkTwiceByFullAngry, inFighter);
            if (IsConditionOK(eLeaderSkill.ComboAtkBySameCreature, inFighter))
            {
                inFighter.LeaderData.Counter++;
                if (inFighter.LeaderData.Counter >= Mathf.Max(1, Mathf.RoundToInt(Para(0))))
                {
                    inFighter.LeaderData.Counter = 0;
                    bExtra = true;
                }
            }
            if (bExtra) ExtraSwingFighter = inFighter;
        }

        /// <summary>
        /// Asked on the first hit of a swing and after the swing's animation; true grants the
        /// extra swing. The first two asks of a granted attack answer true (the hit's answer is
        /// not used; an animation without hits asks once), so the extra swing is given once.
        /// </summary>
        public bool OnAttacking(FighterCommander inFighter)
        {
            if (inFighter == null || inFighter != ExtraSwingFighter) return false;
            return ++ExtraSwingCalls <= 2;
        }

        public void OnAttackPerformEnd(FighterCommander inFighter)
        {
            if (inFighter == ExtraSwingFighter) ExtraSwingFighter = null;
        }
    }
}
