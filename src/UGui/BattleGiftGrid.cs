/*
 * Shows the reward icons for a battle's gifts. A gift counts as obtainable when its chance and
 * count are positive and its kind is not None. The grid hides itself when no gift qualifies and
 * otherwise builds one GeneralIcon per obtainable gift, in array order. When more gifts qualify
 * than MaxGiftCount, the icon of the gift with the second-highest chance is hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
namespace UGui
{
    public class BattleGiftGrid : MonoBehaviour
    {
            public			GameObject		GiftGridObject;
            public			GeneralIcon		GiftUnitObject;
            public			Sprite			HiddenGiftSprite;
            public          bool            HideImage;
            public int MaxGiftCount = 3;

            bool bIgnore = false;
            int mIgnoreIdx = 0;
            public void Refresh(baseGift[] inGift, bool bHideImage = false)
            {
                HideImage = bHideImage;
                int availableCnt = 0;
                // Maps icon index to gift index; for example, if gifts 0 and 2 qualify, this holds
                // [0, 2].
                List<int> onlyUseCanGetGiftIndexList = new List<int>();
                int MaxChanceGiftIndex = 0;
                int tempMaxChance = 0;
				
				int giftLength = inGift.Length;
                for (int i = 0; i < giftLength; ++i)
                {
                    if (inGift[i].Chances > 0 && inGift[i].GiftKind != E_OwnerKind.None && inGift[i].GiftCount > 0)
                    {
                        availableCnt++;
                        onlyUseCanGetGiftIndexList.Add(i);
                        // With >= a tie goes to the later gift; for chances 50, 30, 50 the maximum
                        // is index 2.
                        if (inGift[i].Chances >= tempMaxChance){
                            tempMaxChance = inGift[i].Chances;
                            MaxChanceGiftIndex = i;
                        }
                    }
                }
                UIHelper.SetActive(gameObject, !(availableCnt == 0));

                // iconList[i] belongs to gift onlyUseCanGetGiftIndexList[i].
                List<GeneralIcon> iconList = GameObjectExtensions.GetComponentsInChildren<GeneralIcon>(GiftGridObject, GiftUnitObject, availableCnt);
                for (int i = 0; i < iconList.Count; ++i)
                {
                    iconList[i].RefreshGift(inGift[onlyUseCanGetGiftIndexList[i]], bHideImage);
                }

                // Exactly one icon is hidden in this branch; for example, 5 obtainable gifts with
                // MaxGiftCount 3 leave 4 icons visible.
                if (availableCnt > MaxGiftCount)
                {
                    //Find max chances gift except MaxChanceGiftIndex.
                    int secondChanceGiftIndex = 0;
                    // The same filter is applied, but the top gift is skipped; with chances 50,
                    // 30, 50 (top index 2) the second is index 0.
                    int tempSecondChance = 0;
                    for (int i = 0; i <giftLength; ++i)
                    {
                        if (inGift[i].Chances > 0 && inGift[i].GiftKind != E_OwnerKind.None && inGift[i].GiftCount > 0)
                        {
                            if (i == MaxChanceGiftIndex)
                            {
                                continue;
                            }
                            if (inGift[i].Chances >= tempSecondChance)
                            {
                                tempSecondChance = inGift[i].Chances;
                                secondChanceGiftIndex = i;
                            }
                        }
                    }
                    //Hide 2nd max.
                    iconList[onlyUseCanGetGiftIndexList.IndexOf(secondChanceGiftIndex)].gameObject.SetActive(false);
                }
            }
    }
}
