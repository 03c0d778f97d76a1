/*
 * Shows one seven-gift page of the player's daily login reward table, and marks today's gift and
 * the days already passed. Refresh reads DailyTableID and DailyIndex from save data and picks the
 * page that holds the current day. It builds a DailyRewardData for each gift on that page and
 * passes today's gift to RefreshTodayReward, which fills the large icon, name and count. It then
 * fills one GeneralDailyRewardInfo row per entry. The confirm button plays a sound and closes the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
  /// <summary>
  /// One row's data: DailyIndex is the 1-based position in the whole gift list, bToday marks the
  /// current day, and bGot marks days before it.
  /// </summary>
  public class DailyRewardData
  {
    public baseElement rewarddata;
    public int DailyIndex = 0;
    public bool bToday = false;
    public bool bGot = false;
  }

  public class DailyLoginRewardPanel : BaseUiPanel
  {
    public const string Name = "UGuiPrefabs/DailyLoginRewardPanel";

    public GridLayoutGroup DailyRewardContainer;
    public GeneralDailyRewardInfo DailyRewardInfoPrefab;
    public List<GeneralDailyRewardInfo> DailyRewardInfos;

    public Button ConfirmDailyRewardButton;
    public Text DailyLoginRewardRemindText;

    public Image GirlImage;

    public GeneralIcon TodayDailyRewardIcon;
    public EnumIcon OtherDailyRewardIcon;
    public Text TodayDailyRewardCountText;
    public Text TodayRewardGiftNameText;

    //--------------------------------------------------------------------------
    // 一次顯示7個禮物，一輪。
    // 像keypage，一樣一頁7個禮物為一組的方式進行表格分組
    private int ShowCount = 7;

    public void Refresh()
    {
      ManagerBundle.GameBundle.GetSpriteAsync("13009", E_BundleKind.Characters, GirlImage);

      int DailyRewardTableID = ManagerSave.Player.DailyTableID;
      int DailyIndex = ManagerSave.Player.DailyIndex;

      // Integer division rounds DailyIndex - 1 down to a multiple of ShowCount. For example,
      // DailyIndex 9 gives (8 / 7) * 7 = 7, so gifts 7 to 13 (days 8 to 14) are shown, while
      // DailyIndex 7 gives start 0.
      int start = ((DailyIndex - 1) / ShowCount) * ShowCount;
      int end = start + ShowCount;

      //--------------------------------------------------------------------------
      // 將資料傳送至DailyRewardData變數
      List<DailyRewardData> rewards = new List<DailyRewardData>();
      var daily = ManagerData.GameData.AllDaily.Find(x => x.ID == DailyRewardTableID);
      for (int i = 0; i < daily.DailyGift.Count; ++i)
      {
        // Only gifts inside the page window are kept, so a table with fewer than end gifts gives a
        // page shorter than seven.
        if (i >= start && i < end)
        {
          DailyRewardData data = new DailyRewardData();
          data.rewarddata = daily.DailyGift[i];
          data.DailyIndex = i + 1;

          // 今日日獎
          if (i == (DailyIndex - 1))
          {
            data.bToday = true;
            RefreshTodayReward(data);

            // Counts the days left on this page after today. For example, DailyIndex 9 gives i = 8
            // and end = 14, so the text shows 5.
            DailyLoginRewardRemindText.text = "獲取最好獎勵還剩" + ((end - i - 1)).ToString() + "天";
          }
          // 昨日日獎
          else if (i < (DailyIndex - 1))
          {
            data.bGot = true;
          }
          rewards.Add(data);
        }
      }

      // The loop below indexes the returned list up to rewards.Count - 1, so it relies on getting
      // at least that many rows.
      DailyRewardInfos = DailyRewardContainer.gameObject.GetComponentsInChildren<GeneralDailyRewardInfo>(DailyRewardInfoPrefab, rewards.Count);
      for (int i = 0; i < rewards.Count; ++i)
      {
        // The second argument is the 1-based position within the page, not the table-wide
        // DailyIndex, so day 9 is passed as 2.
        DailyRewardInfos[i].RefreshGeneralDailyRewardInfo(rewards[i], i + 1);
      }
    }

    //--------------------------------------------------------------------------
    // 關閉面板
    private void OnClosePanel()
    {
      ClosePanel();
    }

    //--------------------------------------------------------------------------
    // 按確定後關閉
    public void OnButtonConfirmedClicked()
    {
      UIAudioHelper.Play(eAudioType.Enter);
      OnClosePanel();
    }

    //--------------------------------------------------------------------------
    // 更新今日日獎
    public void RefreshTodayReward(DailyRewardData rewarddata)
    {
      // 設置icon
      // ItemIcon
      UIHelper.SetEnum(OtherDailyRewardIcon, (int)rewarddata.rewarddata.Kind);
      // The star and name on the shared icon are cleared first so nothing from a previously shown
      // reward stays visible.
      UIHelper.SetActive(TodayDailyRewardIcon.StarUi, false);
      UIHelper.SetText(TodayDailyRewardIcon.TextName, string.Empty);

      // Item, Material and Equip gifts are looked up by DataID and wrapped in a unit object so the
      // icon can draw them; currency kinds below only set a name text.
      if (rewarddata.rewarddata.Kind == E_OwnerKind.Item)
      {
        var item = ManagerData.GameData.GetItem(rewarddata.rewarddata.DataID);

        unitItem newitem = new unitItem()
        {
          Info = item
        };
        TodayDailyRewardIcon.Refresh(newitem);
      }

      if (rewarddata.rewarddata.Kind == E_OwnerKind.Material)
      {
        var meterial = ManagerData.GameData.GetMaterial(rewarddata.rewarddata.DataID);
        unitMaterial newitem = new unitMaterial()
        {
          Info = meterial
        };
        TodayDailyRewardIcon.Refresh(newitem);
      }

      if (rewarddata.rewarddata.Kind == E_OwnerKind.Equip)
      {
        var equip = ManagerData.GameData.GetEquip(rewarddata.rewarddata.DataID);
        unitEquip newitem = new unitEquip()
        {
          Info = equip
        };
        TodayDailyRewardIcon.Refresh(newitem);
      }

      // Currency kinds get a fixed display name, while their picture comes from
      // OtherDailyRewardIcon, which was set from Kind above.
      if (rewarddata.rewarddata.Kind == E_OwnerKind.Coin)
      {
        UIHelper.SetText(TodayRewardGiftNameText, "遊戲幣");
      }

      if (rewarddata.rewarddata.Kind == E_OwnerKind.Biscuit)
      {
        UIHelper.SetText(TodayRewardGiftNameText, "電池");
      }

      if (rewarddata.rewarddata.Kind == E_OwnerKind.Crystal)
      {
        UIHelper.SetText(TodayRewardGiftNameText, "水晶");
      }

      if (rewarddata.rewarddata.Kind == E_OwnerKind.CreativePoint)
      {
        UIHelper.SetText(TodayRewardGiftNameText, "創意點數");
      }

      // Every kind shows its amount as "X" followed by CheckValue.
      TodayDailyRewardCountText.text = "X" + rewarddata.rewarddata.CheckValue.ToString();
    }
  }
}
