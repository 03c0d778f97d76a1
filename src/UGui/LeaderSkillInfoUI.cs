/*
 * Shows a character's leader skill title and description, and hides both texts when the character
 * is null. The description template from game data is filled with the character's leader
 * parameters.
 */
using ZalviMex;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
  public class LeaderSkillInfoUI : MonoBehaviour
  {
    /// <summary>
    /// 隊長技能名
    /// </summary>
    public Text SkillName;

    /// <summary>
    /// 隊長技能描述
    /// </summary>
    public Text SkillText;

    /// <summary>
    /// 刷新隊長技能UI
    /// </summary>
    /// <param name="inCharacter"></param>
    public void Refresh(unitCharacter inCharacter)
    {
      UIHelper.SetActive(SkillName, inCharacter != null);
      UIHelper.SetActive(SkillText, inCharacter != null);
      if (inCharacter == null)
      {
        return;
      }

      var skillDes = ManagerData.GameData.GetLeaderSkillDescription(inCharacter.LeaderSkill);
      var skillPara = inCharacter.LeaderPara;
      // Placeholders {0} to {2} are filled from LeaderPara, so it must hold at least three
      // entries.
      skillDes = string.Format(skillDes, skillPara[0], skillPara[1], skillPara[2]);

      UIHelper.SetText(SkillName, inCharacter.LeaderTitle);
      UIHelper.SetText(SkillText, skillDes);
    }
  }
}
