using ZalviMex;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
  /// <summary>
  /// 勇者技能根部顯示
  /// </summary>
  public class SkillIcon : MonoBehaviour
  {
    /// <summary>
    /// 背景
    /// </summary>
    public Image ImageBg;

    /// <summary>
    /// 基本種類
    /// </summary>
    public EnumIcon SkillBaseKindIcon;

    /// <summary>
    /// 未解鎖圖示
    /// </summary>
    public Image ImageLocked;

    /// <summary>
    /// 專屬技名稱
    /// </summary>
    public Text TextName;

    /// <summary>
    /// 解鎖等級（文字）
    /// </summary>
    public Text TextLevelUnlock;

    /// <summary>
    /// 解鎖等級（縮寫文字）
    /// </summary>
    public Text TextLevelUnlockShort;

    /// <summary>
    /// 整體描述框
    /// </summary>
    public GameObject DescRoot;

    /// <summary>
    /// 發動時機
    /// </summary>
    public EnumText TextSkillStartup;

    /// <summary>
    /// 目標
    /// </summary>
    public EnumText TextSkillTarget;

    /// <summary>
    /// 對象
    /// </summary>
    public EnumText TextSkillRange;

    /// <summary>
    /// 技能描述
    /// </summary>
    public Text TextSkillDesc;

    #region 對應角色專屬技能模組
    /// <summary>
    /// 角色專屬技能
    /// </summary>
    public baseSkill Data
    { get; protected set; }

    /// <summary>
    /// 刷新角色專屬技能模組
    /// </summary>
    /// <param name="inData"></param>
    /// <param name="inUnlock">解鎖狀態</param>
    /// <param name="inUnlockLevel">獲取所需等級</param>
    public void Refresh(baseSkill inData, bool inUnlock, int inUnlockLevel)
    {
      // Data must not be null, because its fields are read below without a check.
      Data = inData;

      //--------------------------------------------------------------------------
      // 解鎖圖片顯示判定
      ImageLocked.gameObject.SetActive(!inUnlock);

      //--------------------------------------------------------------------------
      // 解鎖資訊完整描述
      // 讀取表格文字
      // 格式化文字取代
      // 套用並設置Active = true
      UIHelper.SetActive(TextLevelUnlock, !inUnlock);
      // The table message must contain a {0} placeholder for the unlock level.
      string levelString = string.Format(ManagerData.GameData.GetMessage("SkillLevelUnlock"), inUnlockLevel);
      UIHelper.SetText(TextLevelUnlock, levelString);

      //--------------------------------------------------------------------------
      // 解鎖資訊簡易描述
      // 套用並設置Active = true
      UIHelper.SetActive(TextLevelUnlockShort, !inUnlock);
      UIHelper.SetText(TextLevelUnlockShort, "Lv." + inUnlockLevel);

      //--------------------------------------------------------------------------
      // 勇者技能類型區隔
      // 技能類型ICON顯示
      UIHelper.SetEnum(SkillBaseKindIcon, (int)Data.SkillBaseKind);
      // For a locked skill only the lock image and unlock level show, while the kind icon and
      // description are hidden.
      UIHelper.SetActive(SkillBaseKindIcon, inUnlock);

      //--------------------------------------------------------------------------
      // 技能名稱設置
      UIHelper.SetText(TextName, Data.Name);

      //--------------------------------------------------------------------------
      // 根部顯示
      UIHelper.SetActive(DescRoot, inUnlock);

      // 技能發動時機
      UIHelper.SetEnum(TextSkillStartup, (int)Data.SkillStartup);

      // 技能目標
      UIHelper.SetEnum(TextSkillTarget, (int)Data.SkillTarget);

      // 技能對象
      UIHelper.SetEnum(TextSkillRange, (int)Data.SkillRange);

      //--------------------------------------------------------------------------
      // 技能描述設置顯示
      UIHelper.SetText(TextSkillDesc, Data.ShowDescription);
    }

    #endregion 對應角色專屬技能模組
  }
}
