/*
 * Adds up the HP, Atk and Def of a battle team's members and shows the totals. Each total and its
 * label are colored against a stored baseline: green when higher, red when lower, white when
 * equal. Calling Refresh with inReset true makes the current totals the new baseline, so later
 * refreshes show the change from it. Members are looked up from their IDs in player save data, and
 * IDs of 0 or IDs with no match add nothing.
 */
using ZalviMex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
  /// <summary>
  /// 隊伍資訊
  /// </summary>
  public class TeamInfoUI : MonoBehaviour
  {
    /// <summary>
    /// 血量文字
    /// </summary>
    public Text TextTotalHp;

    /// <summary>
    /// 攻擊文字
    /// </summary>
    public Text TextTotalAtk;

    /// <summary>
    /// 防衛文字
    /// </summary>
    public Text TextTotalDef;

    /// <summary>
    /// 血量text
    /// </summary>
    public Text LabelHp;

    /// <summary>
    /// 攻擊text
    /// </summary>
    public Text LabelAtk;

    /// <summary>
    /// 防衛text
    /// </summary>
    public Text LabelDef;

    /// <summary>
    /// 舊血量
    /// </summary>
    protected int OldHp;

    /// <summary>
    /// 舊攻擊
    /// </summary>
    protected int OldAtk;

    /// <summary>
    /// 舊防衛
    /// </summary>
    protected int OldDef;

    /// <summary>
    /// 新血量
    /// </summary>
    protected int NewHp;

    /// <summary>
    /// 新攻擊
    /// </summary>
    protected int NewAtk;

    /// <summary>
    /// 新防衛
    /// </summary>
    protected int NewDef;

    /// <summary>
    /// 刷新隊伍資訊
    /// </summary>
    /// <param name="inTeam">隊伍</param>
    /// <param name="inReset">是否重置</param>
    public void Refresh(ZalviMex.NetworkData.BattleTeamData inTeam, bool inReset = false)
    {
      // 尋找隊伍成員
      var members = TeamToCharacters(inTeam.members);

      // 基礎數值
      NewHp = 0;
      // Totals restart from zero on every call, so they reflect only the current members.
      NewAtk = 0;
      NewDef = 0;

      foreach (var member in members)
      {
        NewHp += member.HP;
        NewAtk += member.Atk;
        NewDef += member.Def;
      }

      // The totals are written before the baseline comparison, which only changes their colors.
      UIHelper.SetText(TextTotalHp, NewHp.ToString());
      UIHelper.SetText(TextTotalAtk, NewAtk.ToString());
      UIHelper.SetText(TextTotalDef, NewDef.ToString());

      // 是否重置
      if (inReset)
      {
        // A reset happens before coloring, so new equals old and all three come out white. Until
        // the first reset the old values keep their default of 0, so any positive total shows
        // green.
        OldHp = NewHp;
        OldAtk = NewAtk;
        OldDef = NewDef;
      }

      RefreshTextColor(NewHp, OldHp, LabelHp, TextTotalHp);
      RefreshTextColor(NewAtk, OldAtk, LabelAtk, TextTotalAtk);
      RefreshTextColor(NewDef, OldDef, LabelDef, TextTotalDef);
    }

    /// <summary>
    /// 刷新文字顏色（平等顏色：白，大於：綠色，小於紅色）
    /// </summary>
    /// <param name="inNewValue">新數值</param>
    /// <param name="inOldValue">舊數值</param>
    /// <param name="inTexts">可多個文字進行改變</param>
    protected void RefreshTextColor(int inNewValue, int inOldValue, params Text[] inTexts)
    {
      // Colors are looked up by name from ColorSetting on every call.
      Color green = ColorSetting.Instance.GetTextColor("TextGreen");
      Color red = ColorSetting.Instance.GetTextColor("TextRed");
      Color white = ColorSetting.Instance.GetTextColor("TextWhite");
      // For example, OldAtk 120 with NewAtk 150 turns green, and NewAtk 100 turns red.
      if (inNewValue > inOldValue)
      {
        SetTextsColor(green, inTexts);
      }
      else if (inNewValue < inOldValue)
      {
        SetTextsColor(red, inTexts);
      }
      else
      {
        SetTextsColor(white, inTexts);
      }
    }

    /// <summary>
    /// 設置文字顏色
    /// </summary>
    /// <param name="inColor"></param>
    /// <param name="inTexts"></param>
    protected void SetTextsColor(Color inColor, params Text[] inTexts)
    {
      foreach (var text in inTexts)
      {
        UIHelper.SetColor(text, inColor);
      }
    }

    /// <summary>
    /// 儲存隊員清單
    /// </summary>
    /// <param name="inTeamList"></param>
    private IEnumerable<unitCharacter> TeamToCharacters(ICollection<int> inTeamList)
    {
      List<unitCharacter> charactersToReturn = new List<unitCharacter>();
      // A null or empty member list gives an empty result, so all totals become 0.
      if (inTeamList == null || inTeamList.Count == 0)
      {
        return charactersToReturn;
      }

      foreach (int id in inTeamList)
      {
        // An ID of 0 marks an empty team position and is skipped.
        if (id == 0)
        {
          continue;
        }

        // Characters the save data cannot find are left out of the result.
        unitCharacter character = ManagerSave.Player.FindCharacter(id);
        if (character != null)
        {
          charactersToReturn.Add(character);
        }
      }

      return charactersToReturn;
    }
  }
}
