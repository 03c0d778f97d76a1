/*
 * Fills battle end-condition labels with localized text. Each condition's message is looked up by
 * the key "BattleCondition_" plus the enum name and then formatted with a character, skill or item
 * name, or with the raw number, depending on the condition kind.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace UGui
{
    public class BattleConditionText : MonoBehaviour
    {
        /// <summary>
        /// Each slot shows the condition at the same index in the arrays passed to Refresh.
        /// </summary>
        public List<Text> ConditionTextList = new List<Text>(3);

        public void Refresh(E_BattleEndCondition[] inCondition, int[] inValue)
        {
            // The loop is bounded by the label count, so both arrays must be at least that long. A
            // null label is skipped but still uses up its index.
            for (int i = 0; i < ConditionTextList.Count; ++i)
            {
                if (ConditionTextList[i] == null)
                {
                    continue;
                }
                ConditionTextList[i].text = GetConditionDescription(inCondition[i], inValue[i]);
            }
        }  

        public static string GetConditionDescription(E_BattleEndCondition eType, int inValue)
        {
            // For example, RoundCount with value 5 reads "BattleCondition_RoundCount" and
            // substitutes 5 for its {0} placeholder.
            string result = ManagerData.GameData.GetMessage("BattleCondition_" + eType.ToString());
            switch(eType)
            {
            case E_BattleEndCondition.SpecificCharacterOn:
            case E_BattleEndCondition.SpecificCharacterWin:
                // For these kinds, inValue is an ID that is resolved to a display name before
                // formatting.
                string charName = ManagerData.GameData.GetCharacter(inValue).Name;
                result = string.Format(result, charName);
                break;
            case E_BattleEndCondition.SpecificSkillLaunched:
            case E_BattleEndCondition.SpecificSkillToBoss:
                string skillName = ManagerData.GameData.GetSkill(inValue).Name;
                result = string.Format(result, skillName);
                break;
            case E_BattleEndCondition.SpecificItemUsed:
            case E_BattleEndCondition.SpecificItemToBoss:
                string itemName = ManagerData.GameData.GetItem(inValue).Name;
                result = string.Format(result, itemName);
                break;

            case E_BattleEndCondition.TeamMemberMore:
            case E_BattleEndCondition.TeamMemberLess:
            case E_BattleEndCondition.RoundCount:
                result = string.Format(result, inValue);
                break;

            // These kinds take no argument, so the message is returned as looked up.
            case E_BattleEndCondition.None:
            case E_BattleEndCondition.AllSurvive:
            case E_BattleEndCondition.NonItem:
            case E_BattleEndCondition.BattleWin:
            case E_BattleEndCondition.SkillKnockDown:
                default:
                break;
            }
            return result;
        }
    }
}
