using UnityEngine;
using System.Collections.Generic;

namespace ZalviMex
{
    /// <summary>
    /// Turns the stage's clear conditions into a star rating at the end of a battle; needs
    /// GameBattleMode and CTBSystem on the same object.
    /// </summary>
    public class ScoreKeeper : MonoBehaviour
    {
        GameBattleMode MyGameMode;
        CTBSystem MyCTBSystem;

        void OnDestroy()
        {
            MyGameMode = null;
        }

		void Awake()
		{
            MyGameMode = GetComponent<GameBattleMode>();
            MyCTBSystem = GetComponent<CTBSystem>();
		}

		//-------------------------

		public bool[] GetBattleStar()
		{
			// Always three stars; a stage with more than three conditions would index past this
			// array.
			bool[] result = new bool[3];
            baseBattle battleInfo = MyGameMode.GetBattleData();
			// ConditionValue is read at the same index, so it must be at least as long as
			// BattleEndCondition.
			for (int i = 0; i < battleInfo.BattleEndCondition.Length; i++)
			{
                // An unused condition slot counts as earned, so a stage with two conditions still
                // gives the third star.
                if (battleInfo.BattleEndCondition[i] == E_BattleEndCondition.None)
                {
                    result[i] = true;
                }
                else
                {
                    result[i] = CheckBattleCondition(battleInfo.BattleEndCondition[i],
                                                     battleInfo.ConditionValue[i]);
                }
			}

			return result;
		}

        //------------------------------

        /// <summary>
        /// Check a battle end condition.
        /// </summary>
        /// <returns><c>true</c>, if battle condition was met, <c>false</c> otherwise.</returns>
        /// <param name="eType">Condition type.</param>
        /// <param name="inValue">Condition value.</param>
        bool CheckBattleCondition(E_BattleEndCondition eType, int inValue)
        {
            // Condition types without a case here are never met.
            bool result = false;
            switch (eType)
            {
                //Unit base

                //Have all survive in your team.
                case E_BattleEndCondition.AllSurvive:
                    // Met only when no player fighter is dead at the time of the check.
                    result = !BattleHelper.CheckFighterAnyDead(MyGameMode.PlayerFighters);
                    break;

                    //Did not use any item in this battle.
                case E_BattleEndCondition.NonItem:
                    result = MyGameMode.UseItemList.Count == 0;
                    break;

                    //Win this battle finally.
                case E_BattleEndCondition.BattleWin:
                    result = MyGameMode.IsVictory;
                    break;

                    //Last one knock down boss.
                case E_BattleEndCondition.SkillKnockDown:
                    result = MyGameMode.IsSkillKOLast;
                    break;

                    //In value is character id.
                case E_BattleEndCondition.SpecificCharacterOn:
                    // Met when the character with this id is in the player's team, whether or not
                    // it survived or the battle was won.
                    FighterCommander fighter = BattleHelper.GetTargetWithSpecificID(inValue, MyGameMode.PlayerFighters);
                    if (fighter != null)
                        result = true;
                    break;

                    //In value is character id.
                case E_BattleEndCondition.SpecificCharacterWin:
                    FighterCommander fighter2 = BattleHelper.GetTargetWithSpecificID(inValue, MyGameMode.PlayerFighters);
                    // Needs all three: the character is present, still alive and the battle was
                    // won.
                    if ((fighter2 != null) && (!fighter2.IsDead) && MyGameMode.IsVictory)
                        result = true;
                    break;

                    //Use specific skill in this battle, in data is skill
                case E_BattleEndCondition.SpecificSkillLaunched:
                    result = MyGameMode.IsSkillEverUse(inValue);
                    break;

                    //Use specific skill to boss in this battle, in data is skill
                case E_BattleEndCondition.SpecificSkillToBoss:
                    result = MyGameMode.IsSkillToBossEverUse(inValue);
                    break;

                    //Use specific item in this battle, in data is item id.
                case E_BattleEndCondition.SpecificItemUsed:
                    result = MyGameMode.IsItemEverUse(inValue);
                    break;

                    //Use specific item to boss in this battle, in data is item id.
                case E_BattleEndCondition.SpecificItemToBoss:
                    result = MyGameMode.IsItemToBossEverUse(inValue);
                    break;

                    //Have more member in your team, in data is member amount.
                case E_BattleEndCondition.TeamMemberMore:
                    // Strictly more: with a value of 3, a team of 3 fails and a team of 4 passes.
                    result = BattleHelper.CheckFighterPlayCount(MyGameMode.PlayerFighters) > inValue;
                    break;

                    //Have less member in your team, in data is member amount.
                case E_BattleEndCondition.TeamMemberLess:
                    // Strictly fewer: with a value of 3, a team of 2 passes and a team of 3 fails.
                    result = BattleHelper.CheckFighterPlayCount(MyGameMode.PlayerFighters) < inValue;
                    break;

                    //Did not use any attack item in this battle
                case E_BattleEndCondition.NoneAttackItem:
                    bool bExistAttackItem = false;
                    List<int> useItemList = MyGameMode.UseItemList;
                    for (int i = 0; i < useItemList.Count; i++)
                    {
                        // Every used item id must exist in the game data; a null result here would
                        // throw.
                        baseItem checkItem = ManagerData.GameData.GetItem(useItemList[i]);
                        if (checkItem.IsAttackType)
                        {
                            bExistAttackItem = true;
                            break;
                        }
                    }
                    if (!bExistAttackItem)
                    {
                        result = true;
                    }
                    break;

                    //Did not use any heal item in this battle
                case E_BattleEndCondition.NoneHealItem:
                    bool bExistHealItem = false;
                    List<int> useItemList2 = MyGameMode.UseItemList;
                    for (int i = 0; i < useItemList2.Count; i++)
                    {
                        baseItem checkItem = ManagerData.GameData.GetItem(useItemList2[i]);
                        // An item counts as a heal item if any one of its skills is a heal skill.
                        for (int j = 0; j < checkItem.SkillID.Length; j++)
                        {
                            // Skill ids of zero or less mark an empty skill slot.
                            if (checkItem.SkillID[j] <= 0) continue; //no skill.

                            baseSkill checkSkill = ManagerData.GameData.GetSkill(checkItem.SkillID[j]);
                            if (BattleHelper.IsSkillHealType(ref checkSkill))
                            {
                                bExistHealItem = true;
                                break;
                            }
                        }

                        // Stops scanning the remaining items once a heal item is found.
                        if (bExistHealItem) break;
                    }
                    if (!bExistHealItem)
                    {
                        result = true;
                    }
                    break;

                    //Did not use any skill in this battle
                case E_BattleEndCondition.NoneActiveSkill:
                    result = MyGameMode.UseSkillList.Count == 0;
                    break;

                    //Did not use any heal skill in this battle
                case E_BattleEndCondition.NoneHealSkill:
                    bool bExistHealSkill = false;
                    List<int> useSkillList2 = MyGameMode.UseSkillList;
                    for (int i = 0; i < useSkillList2.Count; i++)
                    {
                        baseSkill checkSkill = ManagerData.GameData.GetSkill(useSkillList2[i]);
                        if (BattleHelper.IsSkillHealType(ref checkSkill))
                        {
                            bExistHealSkill = true;
                            break;
                        }
                    }
                    if (!bExistHealSkill)
                    {
                        result = true;
                    }
                    break;

                    //Round count in the end, in data is round limit.
                case E_BattleEndCondition.RoundCount:
                    // Inclusive limit: with a value of 10, finishing in round 10 still earns the
                    // star.
                    result = MyCTBSystem.TotalRound <= inValue;
                    break;
            }

            return result;
        }
    }
}
