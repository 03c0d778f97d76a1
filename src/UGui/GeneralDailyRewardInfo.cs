/*
 * Draws one day of the daily reward table from a DailyRewardData and its position in the table.
 * The day label, colours and overlays come from the today and got flags plus that position. The
 * reward kind decides whether an icon from game data or a currency name is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
	public class GeneralDailyRewardInfo : MonoBehaviour
	{
		public EnumColor DailyInfoBGColor;
		public EnumColor DailyRewardKindImageColor;
		public EnumIcon DailyRewardKindIcon;
		public GeneralIcon DailyRewardGeneralIcon;
		public Text DailyCountText;
		public EnumColor DailyCountColor;
		public Text DailyRewardCountText;
		public Image TodayImage;
		public EnumIcon DailyRewardIcon;
		public Image BlackBGImage;
		public Image TodayGotImage;
		public Text RewardGiftNameText;
		public void RefreshGeneralDailyRewardInfo (DailyRewardData DailyRewardData, int TableRoundIndex)
		{
			if (DailyRewardData.bToday) {
				DailyCountText.text = "今天";
				UIHelper.SetEnum (DailyCountColor, 1);
				UIHelper.SetActive (TodayGotImage, true);
			} else {
				// Other days show their DailyIndex; for example, day 5 reads "第5天".
				DailyCountText.text = "第" + DailyRewardData.DailyIndex.ToString () + "天";
				UIHelper.SetEnum (DailyCountColor, 0);
				UIHelper.SetActive (TodayGotImage, false);
			}
			UIHelper.SetActive (TodayImage, DailyRewardData.bToday);
			// Integer division by 7 gives the week row: positions 0 to 6 use colour 0, and
			// positions 7 to 13 use colour 1.
			UIHelper.SetEnum(DailyInfoBGColor, TableRoundIndex / 7);
			// Claimed days get colour 1 and a black overlay; unclaimed days use colour 2 from the
			// second week on and colour 1 in the first.
			if (DailyRewardData.bGot) {
                UIHelper.SetEnum (DailyRewardKindImageColor, 1);
                UIHelper.SetActive (BlackBGImage, true);
			} else {
                UIHelper.SetActive(BlackBGImage, false);

                if (TableRoundIndex / 7 > 0)
                {
                    UIHelper.SetEnum(DailyRewardKindImageColor, 2);
                }
                else
                {
                    UIHelper.SetEnum(DailyRewardKindImageColor, 1);
                }
                
			}
			UIHelper.SetEnum (DailyRewardKindIcon, (int)DailyRewardData.rewarddata.Kind);
			UIHelper.SetEnum (DailyRewardIcon,  (int)DailyRewardData.rewarddata.Kind);
			// Stars are hidden and the icon name is cleared before any kind-specific fill.
			UIHelper.SetActive (DailyRewardGeneralIcon.StarUi,false);
            UIHelper.SetText(DailyRewardGeneralIcon.TextName, string.Empty);
			// Item, material and equip rewards wrap the static record in a new unit object and
			// pass it to the icon.
			if (DailyRewardData.rewarddata.Kind == E_OwnerKind.Item) {
				baseItem itemdata = ManagerData.GameData.GetItem (DailyRewardData.rewarddata.DataID);
				unitItem unititem = new unitItem();
				unititem.Info = itemdata;
				DailyRewardGeneralIcon.Refresh (unititem);
			}
			if (DailyRewardData.rewarddata.Kind == E_OwnerKind.Material) {
				baseMaterial materialdata = ManagerData.GameData.GetMaterial (DailyRewardData.rewarddata.DataID);
				unitMaterial unitmaterial = new unitMaterial();
				unitmaterial.Info = materialdata;
				DailyRewardGeneralIcon.Refresh (unitmaterial);
			}
			if (DailyRewardData.rewarddata.Kind == E_OwnerKind.Equip) {
				baseEquip equipdata = ManagerData.GameData.GetEquip (DailyRewardData.rewarddata.DataID);
				unitEquip unitequip = new unitEquip();
				unitequip.Info = equipdata;
				DailyRewardGeneralIcon.Refresh (unitequip);
			}
			// Currency kinds only set the gift name text; the general icon keeps its cleared name.
			if (DailyRewardData.rewarddata.Kind == E_OwnerKind.Coin) {
				UIHelper.SetText (RewardGiftNameText,"遊戲幣");
			}
			if (DailyRewardData.rewarddata.Kind == E_OwnerKind.Biscuit) {
				UIHelper.SetText (RewardGiftNameText,"電池");
			}
			if (DailyRewardData.rewarddata.Kind == E_OwnerKind.Crystal) {
				UIHelper.SetText (RewardGiftNameText,"水晶");
			}
			if (DailyRewardData.rewarddata.Kind == E_OwnerKind.CreativePoint) {
				UIHelper.SetText (RewardGiftNameText,"創意點數");
			}
			// CheckValue is the amount shown; for example, 50 reads "X50".
			DailyRewardCountText.text = "X" + DailyRewardData.rewarddata.CheckValue.ToString ();
		}
	}
}
