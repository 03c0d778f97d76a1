using ZalviMex;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
  public class TeamSlotUI : MonoBehaviour
  {
    /// <summary>
    /// 聚焦圖示
    /// </summary>
    public Image ImageFocus;

    /// <summary>
    /// UI部件：角色背景
    /// </summary>
    public Image ImageCharacterBg;

    /// <summary>
    /// UI部件：角色外框輪廓
    /// </summary>
    public Image ImageCharacterOutline;

    /// <summary>
    /// UI部件：角色圖示
    /// </summary>
    public Image ImageCharacter;

    /// <summary>
    /// UI部件：角色等級
    /// </summary>
    public Text TextCharacterLevel;

    /// <summary>
    /// UI部件：角色職業
    /// </summary>
    public EnumIcon FeatureIcon;

    /// <summary>
    /// UI部件：角色屬性
    /// </summary>
    public EnumIcon PropertyIcon;

    /// <summary>
    /// UI部件：裝備背景
    /// </summary>
    public Image ImageEquipBg;

    /// <summary>
    /// UI部件：輪廓
    /// </summary>
    public Image ImageEquipOutline;

    /// <summary>
    /// UI部件：裝備Icon
    /// </summary>
    public Image ImageEquip;

    /// <summary>
    /// UI部件：裝備等級
    /// </summary>
    public Text TextEquipLevel;

    /// <summary>
    /// UI部件：裝備為空
    /// </summary>
    public Text TextEquipEmpty;

    /// <summary>
    /// UI部件：寶可夢是不是隊長
    /// </summary>
    public Image ImageLeader;

    /// <summary>
    /// UI部分：為空
    /// </summary>
    public Image ImageEmpty;

    /// <summary>
    /// UI部分：Button
    /// </summary>
    public Button ButtonLeader;

    #region 繼承屬性
    /// <summary>
    /// 格子索引
    /// </summary>
    public int Index
    { get; set; }

    /// <summary>
    /// 屬性：裝備
    /// </summary>
    public bool Equiped
    { get; protected set; }

    /// <summary>
    /// 屬性：是不是隊長
    /// </summary>
    public bool Leader
    {
      get { return UIHelper.GetActive(ImageLeader); }
      set
      {
        // The set-leader button only appears on an occupied slot that is not already leader. This
        // reads Data, which may still hold the previous character.
        UIHelper.SetActive(ButtonLeader, !value && Data != null);
        UIHelper.SetActive(ImageLeader, value);
      }
    }

    /// <summary>
    /// 角色數據
    /// </summary>
    public unitCharacter Data
    { get; protected set; }

    /// <summary>
    /// 決定聚焦與否
    /// </summary>
    public bool Focus
    {
      get { return UIHelper.GetActive(ImageFocus); }
      set { UIHelper.SetActive(ImageFocus, value); }
    }
    #endregion 繼承屬性

    /// <summary>
    /// UI部件：格子（UI顯示用的格子）刷新對應是否為隊長
    /// </summary>
    /// <param name="inData"></param>
    /// <param name="inLeader"></param>
    public void Refresh(unitCharacter inData, bool inLeader = false)
    {
      // Leader is set before Data, so the button state it computes uses the old Data. Refresh()
      // below applies the button again with the new Data.
      Leader = inLeader;
      Data = inData;
      Refresh();
    }

    public void Refresh()
    {
      bool active = (Data != null);
      // A slot counts as equipped only when it holds a character whose Equip is not empty.
      Equiped = (active && !unitEquip.IsNullOrEmpty(Data.Equip));

      // 設置初始顏色：白色
      UIHelper.SetColor(ImageEquipOutline, Color.white);
      UIHelper.SetColor(ImageCharacterOutline, Color.white);

      UIHelper.SetActive(ButtonLeader, !Leader && active);
      UIHelper.SetActive(ImageEquipBg, active);
      UIHelper.SetActive(ImageCharacterBg, active);

      // 角色不為空且active == true的情況下才設置裝備
      if (!active)
      {
        // For an empty slot this returns before any of Data's fields or icons are read.
        return;
      }

      // 依角色屬性設置背景顏色
      Color color = ColorSetting.Instance.GetPropertyColor(Data.Property);
      ManagerBundle.GameBundle.GetSpriteAsync(Data.Icon, E_BundleKind.Icon_Characters, ImageCharacter);
      // Data.Equip is read only when the character has equipment data.
      if (Data.Equip != null)
        ManagerBundle.GameBundle.GetSpriteAsync(Data.Equip.Icon, E_BundleKind.Icon_Equips, ImageEquip);
      UIHelper.SetEnum(FeatureIcon, (int)Data.Feature);
      UIHelper.SetEnum(PropertyIcon, (int)Data.Property);
      UIHelper.SetText(TextCharacterLevel, Data.Level.ToString());
      UIHelper.SetColor(ImageCharacterBg, color);
      UIHelper.SetColor(ImageEquipBg, color);
      if (Data.Equip != null)
        UIHelper.SetText(TextEquipLevel, "Lv" + Data.Equip.Level);

      // Either the equipment level or the "empty" text is shown, never both.
      UIHelper.SetActive(TextEquipLevel, Equiped);
      UIHelper.SetActive(TextEquipEmpty, !Equiped);
    }
  }
}
