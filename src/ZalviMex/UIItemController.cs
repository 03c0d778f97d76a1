/*
 * Keeps one battle's item bar as parallel lists indexed by slot: item info, skills, remaining
 * count, starting count and elapsed cooldown. It mirrors each slot into a UIItemUnit. SetItem
 * fills the regular slots, and SetSupportItem writes the support item into slot SupportIdx.
 * Pointer events track press and hover state. A release over an icon whose hint is not showing
 * calls ProcessItemClick, which checks count and cooldown before raising ClickItemEvent.
 * UpdateItemProgress must run every frame to advance cooldowns. CheatFullItem toggles a mode that
 * skips the count and cooldown checks and freezes count changes.
 */
using UnityEngine;
using System.Collections.Generic;


namespace ZalviMex
{
    public class UIItemController : MonoBehaviour
    {
        /// <summary>
        /// SetSupportItem appends when the lists are no longer than this index. The appended entry
        /// lands here only if they hold exactly five regular items at that point.
        /// </summary>
        public const int SupportIdx = 5;

        public List<UIItemUnit> UIItemList;

        public Sprite BackSpriteIce;
        public Sprite BackSpriteFire;
        public Sprite BackSpriteEarth;
        public Sprite BackSpriteThunder;
        public Sprite BackSpriteNormal;

        public Sprite ButtonSpriteIce;
        public Sprite ButtonSpriteFire;
        public Sprite ButtonSpriteEarth;
        public Sprite ButtonSpriteThunder;
        public Sprite ButtonSpriteNormal;

        /// <summary>
        /// These five lists share one index per slot and must stay the same length. SetItem and
        /// SetSupportItem are the only places here that add entries.
        /// </summary>
        public List<unitItem> ItemInfoList;
        public List<baseSkill[]> SkillInfoList;
        public List<int> ItemCountList;
        public List<int> ItemTotalCount;
        /// <summary>
        /// Holds elapsed time since last use, not time remaining. A slot is ready once this value
        /// reaches the item's CoolDownTime.
        /// </summary>
        public List<float> ItemCD;

        public int NowSelectidx;
        public bool IsPointDown;
        public bool IsEnterIcon;

        public DelegateClickItem ClickItemEvent;

        /// <summary>
        /// Toggled by CheatFullItem. While set, ProcessItemClick ignores count and cooldown, and
        /// AddCount and RemoveCount do nothing.
        /// </summary>
        bool bCheat;

        //------------------------------------

        /// <summary>
        /// Battle Manger init item data.
        /// </summary>
        /// <param name="itemList"></param>
        public void SetItem(List<unitItem> itemList, List<int> countList)
        {
            // The lists are rebuilt, so calling SetItem again drops everything, including any
            // support slot added earlier.
            ItemInfoList = new List<unitItem>();
            SkillInfoList = new List<baseSkill[]>();
            ItemCountList = new List<int>();
            ItemTotalCount = new List<int>();

            ItemCD = new List<float>();
            for (int i = 0; i < itemList.Count; i++)
            {
                // countList must have at least as many entries as itemList.
                ItemCountList.Add(countList[i]);
                ItemTotalCount.Add(countList[i]);

                ItemInfoList.Add(itemList[i]);
                // Elapsed cooldown starts at the full CoolDownTime, so every item is usable from
                // the first click.
                ItemCD.Add(itemList[i].CoolDownTime);

                // A disabled item still gets a two-element skill array, which keeps SkillInfoList
                // aligned with the other lists.
                SkillInfoList.Add(itemList[i].ItemInfo.Enable ? itemList[i].SkillInfo : new baseSkill[2]);
            }

            //------ UI init start ------
            for (int i = 0; i < itemList.Count; i++)
            {
                // Assumes UIItemList has a unit for every item. SetItemImage, SetCount and
                // SetCoolDown check the bound, but the two hint calls after them do not.
                SetItemImage(i, ItemInfoList[i].Picture, ItemInfoList[i].Property, ItemInfoList[i].IsAttackTypeIcon);
                SetCount(i, ItemCountList[i]);
                SetCoolDown(i);
				UIItemList[i].SetSimpleHintText(ItemInfoList[i].SimpleDescription);
				UIItemList[i].ShowSimpleHint(false, 0);
            }

            // Gathers the main and sub effect IDs of every enabled skill. Duplicates are not
            // removed, so a shared effect is played once per occurrence.
            List<string> initVFXList = new List<string>();
			for (int i = 0; i < SkillInfoList.Count; i++)
			{
				for (int j = 0; j < SkillInfoList[i].Length; j++)
				{
					if (SkillInfoList[i][j].Enable)
					{
						if (!string.IsNullOrEmpty(SkillInfoList[i][j].EffectID)) { initVFXList.Add(SkillInfoList[i][j].EffectID); }
						if (!string.IsNullOrEmpty(SkillInfoList[i][j].SubEffectID)) { initVFXList.Add(SkillInfoList[i][j].SubEffectID); }
					}
				}
			}
			Vector3 hidePos = new Vector3(0, -100, 0);
			for (int i = 0; i < initVFXList.Count; i++)
			{
				// Each effect is played once at y = -100 with a zero vector, before any item is
				// used.
				Singleton<Obrivel.VisualEffectSingleton>.Instance.Play(initVFXList[i], hidePos, Vector3.zero);
			}
        }

        public void SetSupportItem(int inID, int inCount)
        {
            unitItem item = new unitItem();
            item.Item_SetInfo(inID);
            item.OwnerCount = inCount;

            // The first call appends a sixth entry to every list. Later calls overwrite slot
            // SupportIdx, replacing both the remaining and the total count.
            if (ItemCountList.Count <= SupportIdx)
            {
                ItemCountList.Add(inCount);
                ItemTotalCount.Add(inCount);
                ItemInfoList.Add(item);
                ItemCD.Add(item.CoolDownTime);
                SkillInfoList.Add(item.ItemInfo.Enable ? item.SkillInfo : new baseSkill[2]);
            }
            else
            {
                ItemCountList[SupportIdx] = inCount;
                ItemTotalCount[SupportIdx] = inCount;
                ItemInfoList[SupportIdx] = item;
                ItemCD[SupportIdx] = item.CoolDownTime;
                SkillInfoList[SupportIdx] = item.ItemInfo.Enable ? item.SkillInfo : new baseSkill[2];
            }

            // Refreshes the slot's UI the same way SetItem does for regular slots.
            SetItemImage(SupportIdx, ItemInfoList[SupportIdx].Picture, ItemInfoList[SupportIdx].Property, ItemInfoList[SupportIdx].IsAttackTypeIcon);
            SetCount(SupportIdx, ItemCountList[SupportIdx]);
            SetCoolDown(SupportIdx);
            UIItemList[SupportIdx].SetSimpleHintText(ItemInfoList[SupportIdx].SimpleDescription);
            UIItemList[SupportIdx].ShowSimpleHint(false, 0);
        }

        /// <summary>
        /// ActiveSupportItem toggles the whole slot object, while ShowSupportItem toggles only the
        /// item inside it. SupportUI uses the first to reveal an empty slot and the second to
        /// reveal the item.
        /// </summary>
        public void ActiveSupportItem(bool bActive)
        {
            UIItemList[SupportIdx].gameObject.SetActive(bActive);
        }

        public void ShowSupportItem(bool bShow)
        {
            UIItemList[SupportIdx].ShowItem(bShow);
        }

        public void ProcessItemClick(int idx)
        {
            // Out-of-range slots, slots without a data ID and slots without skills are ignored
            // silently, with no cancel effect.
            if (idx >= ItemInfoList.Count) return;
            if (ItemInfoList[idx].DataID <= 0 || 
                SkillInfoList[idx].Length == 0) return;
            
			// An empty slot gets the cancel punch instead of being used.
			if (ItemCountList[idx] <= 0 && !bCheat)
			{
				PlayItemUICancel(idx);
				return;
			}
			
			// Example: with CoolDownTime 10 and 4 s elapsed, the item is still cooling, so it gets
			// the cancel punch.
			if (ItemCD[idx] < ItemInfoList[idx].CoolDownTime && !bCheat)
			{
				PlayItemUICancel(idx);
				return;
			}
            
            PlayTapVfx(idx);

            // Only the tap effect and the event happen here. The count drop and the cooldown
            // restart happen in RemoveCount, which the event handler has to call.
            if (ClickItemEvent != null)
            {
                //idx, item, skills
                ClickItemEvent(idx, ItemInfoList[idx], SkillInfoList[idx]);
            }
        }

        public void ProcessOnHold(int idx)
        {
            Debug.Log("ProcessOnHold: " + idx);
        }

        //-------------- UI part ------------------

        public void SetItemImage(int idx, string strPicture, E_Property eType, bool bAttackType)
        {
            if (idx >= UIItemList.Count) return;

            UIItemUnit unit = UIItemList[idx];
            // An empty picture hides the item image, but the property sprites below are still
            // applied.
            if (string.IsNullOrEmpty(strPicture))
            {
                unit.ShowItem(false);
            }
            else
            {
                ManagerBundle.GameBundle.GetSpriteAsync(strPicture, E_BundleKind.Items, unit.ItemImage); 

                // This method only ever disables BackImage for non-attack items. It never enables
                // it again.
                if (!bAttackType)
                {
                    unit.BackImage.enabled = false;
                }
            }

            // Mask and button share one sprite per property. Properties not listed here fall back
            // to the normal set.
            switch (eType)
            {
                case E_Property.Earth:
                    unit.BackImage.sprite = BackSpriteEarth;
                    unit.MaskImage.sprite = ButtonSpriteEarth;
                    unit.ButtonImage.sprite = ButtonSpriteEarth;
                    break;
                case E_Property.Fire:
                    unit.BackImage.sprite = BackSpriteFire;
                    unit.MaskImage.sprite = ButtonSpriteFire;
                    unit.ButtonImage.sprite = ButtonSpriteFire;
                    break;
                case E_Property.Ice:
                    unit.BackImage.sprite = BackSpriteIce;
                    unit.MaskImage.sprite = ButtonSpriteIce;
                    unit.ButtonImage.sprite = ButtonSpriteIce;
                    break;
                case E_Property.Thunder:
                    unit.BackImage.sprite = BackSpriteThunder;
                    unit.MaskImage.sprite = ButtonSpriteThunder;
                    unit.ButtonImage.sprite = ButtonSpriteThunder;
                    break;
                default:
                    unit.BackImage.sprite = BackSpriteNormal;
                    unit.MaskImage.sprite = ButtonSpriteNormal;
                    unit.ButtonImage.sprite = ButtonSpriteNormal;
                    break;
            }
        }

        public void SetItemMask(int idx, float iNow, float iTotal)
        {
            if (idx >= UIItemList.Count) return;

            // A zero total is shown as a full mask (1 of 1) rather than being passed on as a zero
            // divisor.
            if (iTotal == 0)
            {
                UIItemList[idx].SetMaskFillAmount(1, 1);
            }
            else
            {
                UIItemList[idx].SetMaskFillAmount(iNow, iTotal);
            }
        }

        public void SetCount(int idx, int inCount)
        {
            if (idx >= UIItemList.Count) return;

            UIItemList[idx].SetCount(inCount);
        }

        public void AddCount(int idx)
        {
            if (idx >= ItemCountList.Count) return;
            
            // Counts stay fixed while cheat mode is on.
            if (bCheat) return;
            
            SetCount(idx, ++ItemCountList[idx]);
        }

        public void RemoveCount(int idx)
        {
            if (idx >= ItemCountList.Count) return;

            if (bCheat) return;

            SetCount(idx, --ItemCountList[idx]);
            // Using an item sets elapsed cooldown back to 0, so the full CoolDownTime must pass
            // again before the next use.
            ItemCD[idx] = 0;
            SetCoolDown(idx);
        }

		public void SetItemDataCount(int idx, int inValue)
		{
			// Changes only the remaining count. ItemTotalCount is unchanged, so the difference
			// counts as used in GetTotalUseItemCount.
			ItemCountList[idx] = inValue;
            SetCount(idx, inValue);
		}

        public void SetItemDataTotal(int idx, int inValue)
        {
            // Raising the total without changing the remaining count makes more uses count in
            // GetTotalUseItemCount.
            ItemTotalCount[idx] = inValue;
        }

        public int GetItemCount(int idx)
        {
            if (idx >= ItemCountList.Count) return 0;

            return ItemCountList[idx];
        }

        public void SetCDData(int idx, float inValue)
        {
			ItemCD[idx] = inValue;
			SetCoolDown(idx);
        }

        public void SetCoolDown(int idx)
        {
            if (idx >= UIItemList.Count) return;
            
            // An empty slot shows no cooldown, whatever time has elapsed.
            if (ItemCountList[idx] == 0)
            {
                UIItemList[idx].SetCD(0, 0);
            }
            else
            {
                UIItemList[idx].SetCD(ItemCD[idx], ItemInfoList[idx].CoolDownTime);
            }
        }

        public void RecoveryCoolDown(int idx)
        {
            if (idx >= ItemCD.Count) return;
            
            // Example: with CoolDownTime 10, elapsed becomes 9.5, leaving 0.5 s until the item is
            // ready.
            ItemCD[idx] = ItemInfoList[idx].CoolDownTime * 0.95f;
            SetCoolDown(idx);
        }

        public Transform GetUITransform(int idx)
        {
            if (idx >= UIItemList.Count) return null;

            return UIItemList[idx].GetTransform();
        }

        public Vector3 GetUIPosition(int idx)
        {
            if (idx >= UIItemList.Count) return Vector3.zero;

            return UIItemList[idx].GetTransform().position;
        }

        //=========================== Event part ========================

        public void CheatFullItem()
        {
            // Each call flips the mode, so two calls turn it back off.
            bCheat = !bCheat;
        }

        public void UpdateItemProgress()
        {
            // Elapsed time keeps growing past CoolDownTime without a cap. Empty slots accumulate
            // time but their UI is not refreshed.
            for (int i = 0; i < ItemCD.Count; i++)
            {
                ItemCD[i] += Time.deltaTime;
                if (ItemCountList[i] != 0)
                {
                    SetCoolDown(i);
                }
            }
        }

        public void PlayItemUICancel(int idx)
        {
            if (idx >= UIItemList.Count) return;

            UIItemList[idx].PlayPunch();
        }

        public void PlayTapVfx(int idx)
        {
            if (idx >= UIItemList.Count) return;

            UIItemList[idx].PlayTapVfx();
        }

        public string GetItemIconName(int idx)
        {
            return ItemInfoList[idx].Icon;
        }

        public void PlayItemText(int idx, string inString, float inTime)
        {
            if (idx >= UIItemList.Count) return;

            UIItemList[idx].PlayText(inString, inTime);
        }

        //=================== UI event ===================================

        public void OnTriggerPointEnter(int idx)
        {
            // Enter and exit matter only while pressed, so dragging across icons moves the
            // selection to the icon under the pointer.
            if (!IsPointDown) return;

            IsEnterIcon = true;
            NowSelectidx = idx;
            ShowItemSimpleHint(true, idx, 0);
            PlayClick(true, idx);
        }

        public void OnTriggerPointExit(int idx)
        {
            if (!IsPointDown) return;

            IsEnterIcon = false;
            ShowItemSimpleHint(false, NowSelectidx);
            PlayClick(false, idx);
        }

        public void OnTriggerPointDown(int idx)
        {
            IsPointDown = true;
            IsEnterIcon = true;
            NowSelectidx = idx;
            // The hint appears 0.3 s after the press. A release before it shows counts as a click,
            // and a later release counts as reading the hint.
            ShowItemSimpleHint(true, idx, 0.3f);
            PlayClick(true, idx);
        }

        public void OnTriggerPointUp(int idx)
        {
            // The click goes to NowSelectidx, the last icon entered while pressed, not to the icon
            // that reported the release.
            if (IsPointDown && IsEnterIcon)
            {
                PlayClick(false, NowSelectidx);
                if (!IsSimpleHintActive(NowSelectidx)) //For detail skill text active.
                {
                    ProcessItemClick(NowSelectidx);
                }
            }

            // Runs whether or not a click happened, so every release closes the hint and ends the
            // press.
            ShowItemSimpleHint(false, NowSelectidx);
            IsPointDown = false;
        }

        public void ShowItemSimpleHint(bool bShow, int idx = 0, float delay = 0)
        {
            if (idx >= UIItemList.Count) return;
            UIItemList[idx].ShowSimpleHint(bShow, delay);
        }

        public void ActiveItemSimpleHint(bool bActive, int idx = 0)
        {
            if (idx >= UIItemList.Count) return;
            UIItemList[idx].SimpleHintEnable(bActive);
        }

        public void ActiveAllSimpleHint(bool bActive)
        {
            for (int i = 0; i < UIItemList.Count; i++)
            {
                UIItemList[i].SimpleHintEnable(bActive);
            }
        }
        
        public bool IsSimpleHintActive(int idx = 0)
        {
            if (idx >= UIItemList.Count) return false;
            return UIItemList[idx].IsSimpleHintShowing();
        }

        public void DeselectItem(bool bShow)
        {
            if (bShow)
            {
                ActiveAllSimpleHint(true);
            }
            else
            {
                // Clearing both flags makes a release that follows this call skip the click.
                IsPointDown = false;
                IsEnterIcon = false;
                ShowItemSimpleHint(false, NowSelectidx);
                ActiveAllSimpleHint(false);
            }
        }

        public void PlayClick(bool bPlay, int idx)
        {
            if (idx >= UIItemList.Count) return;

            UIItemList[idx].PlayClick(bPlay);
        }

        public int GetTotalUseItemCount()
        {
            // Sums starting minus remaining per slot. For example, totals [3, 2] and remaining [1,
            // 2] give 2. Replacing the support item resets its total, so earlier uses of that slot
            // drop out of the sum.
            int useItemCount = 0;
            for (int i = 0; i < ItemTotalCount.Count; i++)
            {
                useItemCount += (ItemTotalCount[i] - ItemCountList[i]);
            }

            return useItemCount;
        }

        public Transform GetSupportIconTransform()
        {
            // Index SupportIdx must exist in UIItemList. The null check covers only an unassigned
            // or destroyed unit.
            if (UIItemList[SupportIdx] != null)
            {
                return UIItemList[SupportIdx].transform;
            }

            return null;
        }
    }
}
