/*
 * Lists all of a character's talent skills as SkillIcon rows. Each skill is marked unlocked when
 * its ID appears in the character's current Talents, and is given the level at the same index in
 * TalentsLevel. A null character hides the icons.
 */
using ZalviMex;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
  /// <summary>
  /// 勇者技能顯示
  /// 勇者右方
  /// </summary>
  public class SkillInfoUI : MonoBehaviour
  {
    //--------------------------------------------------------------------
    /// <summary>
    /// 角色技能圖片
    /// </summary>
    public SkillIcon SkillIconPrefab;

    public GridLayoutGroup SkillIconRoot;

    private List<SkillIcon> SkillIcons;

    /// <summary>
    /// 顯示技能的角色
    /// </summary>
    private unitCharacter _character;

    /// <summary>
    /// 刷新技能資訊面板
    /// </summary>
    /// <param name="inCharacter">顯示技能的角色</param>
    public void Refresh(unitCharacter inCharacter)
    {
      _character = inCharacter;
      if (_character == null)
      {
        GameObjectExtensions.HideComponentsInChildren<SkillIcon>(SkillIconRoot.gameObject, SkillIconPrefab);
        return;
      }

      // 設定"全數"專屬技能及等級
      var skills = _character.TalentsAllInfo;
      // Copied into a list so that Exists can be checked for each skill below.
      var unlockedSkills = _character.Talents.ToList();

      if (skills == null || unlockedSkills == null)
      {
        return;
      }

      //--------------------------------------------------------------------
      // 刷新
      // （從根部批發顯示）多個技能本體
      SkillIcons = (SkillIconRoot.gameObject).GetComponentsInChildren<SkillIcon>(SkillIconPrefab, skills.Length);

      // 重複模組
      for (int i = 0; i < skills.Length; i++)
      {
        var icon = SkillIcons[i];
        var skill = skills[i];
        // 於引擎表格讀取獲取等級解鎖技能
        var talentLevel = _character.TalentsLevel[i];
        // 判定勇者是否解鎖該技能
        var isUnlocked = unlockedSkills.Exists(x => x.ID == skill.ID);

        icon.Refresh(skill, isUnlocked, talentLevel);
      }
    }
  }
}
