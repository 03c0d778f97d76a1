/*
 * Shows every distinct reward a lottery can give as an icon grid. Gifts from all of its tables are
 * merged, kept once per ID-and-count pair, and each is looked up by kind to fill its icon and
 * count label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UGui
{
    public class GachaDetailPanel : BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/GachaDetailPanel";

        public GridLayoutGroup GachaDetailContainer;
        public GeneralIcon GachaDetailPrefab;
        public List<GeneralIcon> GachaDetailInfos;

        public void Refresh(baseLottery gachadata)
        {
            List<baseGift> gifts = new List<baseGift>();
            foreach (baseLotteryTable d in gachadata.Tables)
            {
                foreach (baseGift gift in d.Gifts)
                {
                    // Duplicates need both the same GiftID and GiftCount, so one gift in amounts 1
                    // and 3 gives two icons while a second amount of 1 is dropped; the first
                    // occurrence is kept.
                    List<baseGift> same = gifts.FindAll(tmp => tmp.GiftID == gift.GiftID && tmp.GiftCount == gift.GiftCount);
                    if (same.Count == 0)
                    {
                        gifts.Add(gift);
                    }
                }
            }
            // The list is indexed up to gifts.Count, so the helper must return at least that many
            // icons.
            GachaDetailInfos = GachaDetailContainer.gameObject.GetComponentsInChildren(GachaDetailPrefab, gifts.Count);

            for (int i = 0; i < gifts.Count; i++)
            {
                GeneralIcon info = GachaDetailInfos[i];
                switch (gifts[i].GiftKind)
                {
                    case E_OwnerKind.Equip:
                        unitEquip equip = new unitEquip();
                        equip.Equip_SetInfo(gifts[i].GiftID);
                        // Info.ID of 0 means the lookup found nothing, and the icon is left as it
                        // was.
                        if (equip.Info.ID != 0)
                        {
                            info.Refresh(equip);
                        }
                        break;
                    case E_OwnerKind.Item:
                        unitItem item = new unitItem();
                        item.Item_SetInfo(gifts[i].GiftID);
                        if (item.Info.ID != 0)
                        {
                            info.Refresh(item);
                        }
                        break;
                    case E_OwnerKind.Material:
                        unitMaterial material = new unitMaterial();
                        material.Material_SetInfo(gifts[i].GiftID);
                        if (material.Info.ID != 0)
                        {
                            info.Refresh(material);
                        }
                        break;
                    // Character and unknown kinds get no icon refresh, though the count label is
                    // still set below.
                    case E_OwnerKind.Character:
                    default:
                        break;
                }

                // The count label is shown only for amounts above one; its "x" text is written
                // either way.
                UIHelper.SetActive(info.TextCount, gifts[i].GiftCount > 1);
                UIHelper.SetText(info.TextCount, "x" + gifts[i].GiftCount);
            }

            // Scrolls the grid back to the top.
            GachaDetailContainer.transform.localPosition = new Vector2(GachaDetailContainer.transform.localPosition.x, 0);
        }

        public void OnButtonCloseClicked()
        {
            UIAudioHelper.Play(eAudioType.Cancel);
            OnClosePanel();
        }

        private void OnClosePanel()
        {
            ClosePanel();
        }
    }
}
