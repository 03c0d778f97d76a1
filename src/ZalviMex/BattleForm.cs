/*
 * Serializable data types used in battle. They cover per-fighter buffs with limited uses and the
 * transforms that place both teams, which can be flipped or shifted along x. They also hold the
 * choices made by the semi-automatic AI and the support items offered in a level. SkillBuff,
 * FighterPositionData and EnemyAIModule carry logic; the other two types hold only fields.
 */
using System;
using UnityEngine;
using UGui;

using DG.Tweening;

namespace ZalviMex
{
    #region Defined

    /// <summary>
    /// 角色身上的buff屬性
    /// </summary>
    [Serializable]
    public class SkillBuff
    {
        public eSkillActiveTiming eTiming;
        public int BuffValue;
        public E_Skill_Amount eAmount;
        public int AvaliableCount;

        /// <summary>
        /// A count of 100 or more is treated as unlimited: it is never decremented and this returns
        /// false. Otherwise one use is taken first, so a count of 1 returns true (now 0) and a
        /// count of 3 returns false (now 2).
        /// </summary>
        public bool UseOnceAndCheckIsEmpty()
        {
            if (AvaliableCount >= 100)
                return false;

            return (--AvaliableCount <= 0);
        }

        public bool IsEmpty()
        {
            return (AvaliableCount <= 0);
        }
    }

    [Serializable]
    public class FighterPositionData
    {
        public Transform SpawnPointRoot;

        // Battle group
        public Transform PlayerGroup;
        public Transform EnemyGroup;
        public Transform OtherGroup;

        // Battle relative
        public Transform[] PlayerSpawnPosition;
        public Transform[] PlayerBattlePosition;
        public Transform[] EnemySpawnPosition;
        public Transform[] EnemyBattlePosition;

        // Special position
        public Transform MiddlePosition;
        public Transform EnemyMiddle;
        public Transform EnemyOutSide;
        public Transform PlayerMiddle;
        public Transform PlayerOutSide;

        /// <summary>
        /// Flipped by each InverseSpawnPoint call and read by SpawnPointRootMoveNext to choose the
        /// direction along x.
        /// </summary>
        private bool bInverse = false;
        public float MoveDist = 15f;

        public void InverseSpawnPoint()
        {
            if (SpawnPointRoot != null)
            {
                // Rotate with an axis and angle turns about the root's local up, so two calls
                // bring it back to its starting facing.
                SpawnPointRoot.Rotate(Vector3.up, 180f);
            }

            bInverse = !bInverse;
        }

        public void SetSpawnPointRoot(Vector3 inPosition)
        {
            if (SpawnPointRoot != null)
            {
                SpawnPointRoot.position = inPosition;
            }
        }

        public void SpawnPointRootMoveNext()
        {
            if (SpawnPointRoot != null)
            {
                // Shifts by MoveDist along world x: with the default 15, by +15 normally or by -15
                // after an odd number of inversions.
                SpawnPointRoot.position = new Vector3(SpawnPointRoot.position.x + (MoveDist * ((bInverse) ? -1f : 1f)), SpawnPointRoot.position.y, SpawnPointRoot.position.z);
            }
        }

        // support replay
        public void InitPlayerGroupPosition(int count = 6)
        {
            // On a missing child, the error is logged and the method returns before touching
            // either array, so earlier values remain.
            Transform spawnGroup = PlayerGroup.FindChild("SpawnPosition");
            if (spawnGroup == null)
            {
                Debug.LogError("Initialize fighter position data failed: could not find gameobject");
                return;
            }

            // The battle layout is chosen by team size, e.g. a count of 4 looks for BattlePosition
            // (4).
            Transform battleeGroup = PlayerGroup.FindChild("BattlePosition (" + count + ")");
            if (battleeGroup == null)
            {
                Debug.LogError("Initialize fighter position data failed: could not find gameobject");
                return;
            }

            PlayerSpawnPosition = new Transform[spawnGroup.childCount];
            // The spawn array is sized by the spawn group's child count; the battle array is sized
            // by count and filled from the battle layout's children.
            for (int i = 0; i < spawnGroup.childCount; i++)
            {
                PlayerSpawnPosition[i] = spawnGroup.GetChild(i);
            }

            PlayerBattlePosition = new Transform[count];
            // Battle slots are filled in child order, so slot i is the layout's i-th child.
            for (int i = 0; i < battleeGroup.childCount; i++)
            {
                PlayerBattlePosition[i] = battleeGroup.GetChild(i);
            }
        }

        // support replay
        public void InitEnemyGroupPosition(int count = 6)
        {
            Transform spawnGroup = EnemyGroup.FindChild("SpawnPosition");
            if (spawnGroup == null)
            {
                Debug.LogError("Initialize fighter position data failed: could not find gameobject");
                return;
            }

            Transform battleeGroup = EnemyGroup.FindChild("BattlePosition (" + count + ")");
            if (battleeGroup == null)
            {
                Debug.LogError("Initialize fighter position data failed: could not find gameobject");
                return;
            }

            // The enemy spawn array always has six slots, filled in child order from the spawn
            // group.
            EnemySpawnPosition = new Transform[6];
            for (int i = 0; i < spawnGroup.childCount; i++)
            {
                EnemySpawnPosition[i] = spawnGroup.GetChild(i);
            }

            EnemyBattlePosition = new Transform[count];
            for (int i = 0; i < battleeGroup.childCount; i++)
            {
                EnemyBattlePosition[i] = battleeGroup.GetChild(i);
            }
        }
    }

    /// <summary>
    /// 在戰鬥時記錄角色的命中數值 (Buff)
    /// </summary>
    [Serializable]
    public class BuffInfo
    {
        public E_SkillKind_Target eType;
        public bool IsGood;
        public int AvaliableCount;
    }

    /// <summary>
    /// As a struct it is copied on assignment, so Init must run on the stored instance for the
    /// reset to take effect there.
    /// </summary>
    public struct EnemyAIModule
    {
        /// <summary>
        /// 半自動AI有做決策了
        /// </summary>
        public bool IsLaunched;

        /// <summary>
        /// 半自動AI是否有指定角色(指定角色的情況下會蒐尋Targets)
        /// </summary>
        public bool UseSpecify;

        /// <summary>
        /// 半自動AI指定的角色
        /// </summary>
        public FighterCommander SpecifyTarget;

        /// <summary>
        /// 半自動AI選擇的主動技能
        /// </summary>
        public baseSkill LaunchSkill;

        /// <summary>
        /// 半自動AI是否要使出終極技能
        /// </summary>
        public bool IsSuperSkill;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Init clears the decision flags and the target but leaves LaunchSkill as it was.
            IsLaunched = false;
            UseSpecify = false;
            IsSuperSkill = false;
            SpecifyTarget = null;
        }
    }

    /// <summary>
    /// 關卡中的道具資訊
    /// </summary>
    [Serializable]
    public class SupportItem
    {
        public string player_name;
        public int character_id;
        public int item_id;
        public bool IsUsed;
        /// <summary>
        /// A new entry starts unused with a count of 1.
        /// </summary>
        public int count = 1;
    }

    #endregion
}
