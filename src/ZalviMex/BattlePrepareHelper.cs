/*
 * Static helpers run while preparing a battle: they check the player's biscuit balance and
 * backpack before entry, show confirmation prompts when no item or friend is chosen, fill the
 * used-item slots with advised items, and upload those slots. Item choice flows from a battle's
 * AdviceItemsKind targets into GetAdviceItem, which uses FindSpecifySkillType to match owned
 * items. SetAdviceUsingItem writes the result into ManagerSave.Player.UsingItems and sets
 * IsUsingItemDirty so that SendUsingItemsToServer actually sends it. The notice methods either
 * hand their callback to a confirmation dialog or invoke it with true at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZalviMex.NetworkData;
using UGui;

namespace ZalviMex
{
    /// <summary>
    /// 战斗系公共方法类
    /// </summary>
    public static class BattlePrepareHelper
    {
        /// <summary>
        /// Battle flag id that unlocks friend help; it is passed as the fallback to GetParameterInt
        /// and replaced by that call's result every time IsFriendHelpUnlock runs, so later calls
        /// pass the previously returned value.
        /// </summary>
        public static int LockLevelID = 101020;
        /// <summary>
        /// 是否有足够的行动力进战斗
        /// </summary>
        /// <returns></returns>
        public static bool IsReadyForBattle(int battleID)
        {
            bool flag = true;
            baseBattle data = ManagerData.GameData.GetBattle(battleID);

            // Entry needs at least the battle's Biscuit cost: with a cost of 5, a balance of 4
            // shows the not-enough message and returns false, while a balance of 5 passes.
            if (ManagerSave.Player.PlayerBiscuit < data.Biscuit)
            {
                MessageBox.ShowMessage(
                     ManagerData.GameData.GetMessage("MessageBox_Title_Notice"),
                     ManagerData.GameData.GetMessage("Connect_BetteryNotEnough"),
                     null);
                return false;
            }

            // Checked only after the biscuit test passes, so at most one message appears per call.
            if (ManagerInfo.CheckBackpackFull)
            {
                MessageBox.ShowMessage(
                    ManagerData.GameData.GetMessage("MessageBox_Title_Notice"),
                    ManagerData.GameData.GetMessage("Connect_BagFull"),
                    null);
                return false;
            }
            return flag;
        }

        /// <summary>
        /// 没有使用道具的提醒
        /// </summary>
        public static void NoticeNoUsingItem(Action<bool> inCallback)
        {
            // Stays true unless some slot holds a UUID that resolves to an item the player owns;
            // blank slots and UUIDs with no matching item count as empty.
            bool isAllEmpty = true;
            foreach (string itemUUID in ManagerSave.Player.UsingItems)
            {
                if (!string.IsNullOrEmpty(itemUUID))
                {
                    int uuid;
                    // A UUID that does not parse leaves uuid at 0, which is then looked up like
                    // any other id.
                    int.TryParse(itemUUID, out uuid);
                    unitItem item = ManagerSave.Player.FindItem(uuid);

                    if (item != null)
                    {
                        isAllEmpty = false;
                        break;
                    }
                }
            }

            // With no usable item the dialog receives inCallback and decides what it is called
            // with; otherwise the caller continues at once with true.
            if (isAllEmpty)
            {
                MessageBox.Instance.ShowConfirm(ManagerData.GameData.GetMessage("MessageBox_Title_Notice")
                  , ManagerData.GameData.GetMessage("BattlePreparePanel_NoticeUsingItem"), inCallback);
            }
            else
            {
                if (inCallback != null)
                {
                    inCallback(true);
                }
            }
        }

        /// <summary>
        /// 没有朋友协助的提醒
        /// </summary>
        public static void NoticeNoFriend(Action<bool> inCallback)
        {
            // The prompt appears only when no friend is picked (ItsID 0) and friend help is
            // already unlocked; while help is still locked the callback gets true directly.
            bool isEmptyFriend = ManagerTempInfo.Temp.NewBattleCache.FriendCache.ItsID.Equals(0) && IsFriendHelpUnlock();
            if (isEmptyFriend)
            {
                MessageBox.Instance.ShowConfirm(ManagerData.GameData.GetMessage("MessageBox_Title_Notice")
                  , ManagerData.GameData.GetMessage("BattlePreparePanel_NoticeFriend"), inCallback);
            }
            else
            {
                if (inCallback != null)
                {
                    inCallback(true);
                }
            }
        }

        public static bool IsFriendHelpUnlock()
        {
            LockLevelID = ManagerData.GameData.GetParameterInt("UnlockUseFriendLevel", LockLevelID);
            // A configured level of 0 means no lock, so friend help is available from the start.
            if(0 == LockLevelID)
            {
                return true;
            }
            // Otherwise help unlocks once the player holds the battle flag for that level id.
            return ManagerSave.Flags.HasBattleFlag(LockLevelID);
        }

        /// <summary>
        /// 发送使用的道具到服务器端
        /// </summary>
        /// <param name="inCallback"></param>
        public static void SendUsingItemsToServer(Action<bool> inCallback)
        {
            //未变化的没必要发送到服务器 
            if (!ManagerSave.Player.IsUsingItemDirty)
            {
                if (inCallback != null)
                {
                    inCallback(true);
                }

                return;
            }

            string keyType = "useitems";
            JSONObject jsonObj = new JSONObject();
            // Builds a JSON object of the form {"useitems": [...]} whose array holds the slot
            // strings.
            jsonObj.AddField(keyType, new JSONObject(JSONObject.Type.ARRAY));

            //保持顺序
            foreach (string txt in ManagerSave.Player.UsingItems)
            {
                // Every slot string is appended, empty ones included, so the array has exactly one
                // entry per slot.
                jsonObj[keyType].Add(txt);
            }

            // The lambda runs when the server replies: inCallback gets false if
            // ServerCallbackCheck rejects the reply (it is passed the EventObj_Error message
            // text), and true after the reply is logged.
            ManagerConnect.Revision.DoUseItem(jsonObj,
                (JSONObject _value) =>
            {
                string ErrorString = ManagerData.GameData.GetMessage("EventObj_Error");

                if (!ManagerInfo.ServerCallbackCheck(ErrorString, _value))
                {
                    if (inCallback != null)
                    {
                        inCallback(false);
                    }

                    return;
                }

                ManagerInfo.ValvatecLog("UseItem", _value.ToString(), ManagerInfo.LogType.Normal);

                if (inCallback != null)
                {
                    inCallback(true);
                }
            });
        }

        /// <summary>
        /// 设置为推荐的道具并记录点击状态
        /// </summary>
        /// <param name="inBattleID"></param>
        /// <param name="inCallback"></param>
        public static void SetAdviceUsingItem(int inBattleID, Action inCallback)
        {
            Obrivel.GoogleAnalyticsSingleton.Instance.LogEvent(eTrackerEvent.Battle.ToString(),
                                                                eBattleAction.AdviceItem.ToString(),
                                                                inBattleID.ToString(), 0L);

            int[] tempIDs = GetAdviceItem(inBattleID);

            // Slot i receives advice entry i as a string, "0" where no item was found; UsingItems
            // must have at least as many slots as the battle has advice kinds, and slots beyond
            // that count keep their previous contents.
            for (int keyIndex = 0; keyIndex < tempIDs.Length; keyIndex++)
            {
                ManagerSave.Player.UsingItems[keyIndex] = tempIDs[keyIndex].ToString();
            }

            // Marking dirty makes the next SendUsingItemsToServer upload these slots instead of
            // returning early.
            ManagerSave.Player.IsUsingItemDirty = true;

            if (inCallback != null)
            {
                inCallback();
            }
        }

        /// <summary>
        /// 获得战斗的推荐的道具
        /// </summary>
        /// <param name="inBattleID"></param>
        /// <returns></returns>
        public static int[] GetAdviceItem(int inBattleID)
        {
            // Looks up the battle and delegates with its AdviceItemsKind array.
            return GetAdviceItem(ManagerData.GameData.GetBattle(inBattleID).AdviceItemsKind);
        }

        /// <summary>
        /// Returns one item DataID per target kind, 0 when nothing fits, in three passes. First,
        /// each non-None kind takes the first owned item with a matching skill. Then the remaining
        /// pool is narrowed to items carrying an enabled advice-type or AddFunction skill. Finally
        /// every still-empty slot, None slots included, takes a random item from that pool. A
        /// picked item with a positive DataID leaves the pool, so it fills no second slot.
        /// </summary>
        public static int[] GetAdviceItem(E_SkillKind_Target[] inType)
        {
            int[] tempIDs = new int[inType.Length];
            List<unitItem> itemlistBad = new List<unitItem>();
            // Working copy made by ToList, so the removals below never change
            // ManagerSave.Player.Items itself.
            List<unitItem> Itemlist = ManagerSave.Player.Items.ToList<unitItem>();
            for (int i = 0; i < inType.Length; i++)
            {
                if (inType[i] == E_SkillKind_Target.None)
                {
                    continue;
                }

                unitItem haveItem = FindSpecifySkillType(inType[i], Itemlist);

                if (haveItem != null)
                {
                    tempIDs[i] = haveItem.DataID;
                    Itemlist.Remove(haveItem);
                }
            }

            // Pool filter: isOk stays true for an item none of whose enabled skills has an advice
            // type (by SkillKindTraget or EffectKindTraget) or is an AddFunction skill, and also
            // for items with no enabled skill. Such items are collected first and removed after
            // the loop, so the list is not changed while it is indexed.
            for (int i = 0; i < Itemlist.Count; i++)
            {
                baseSkill[] skilllist = Itemlist[i].SkillInfo;
                bool isOk = true;

                for (int j = 0; j < skilllist.Length; j++)
                {
                    baseSkill skill = skilllist[j];
                    if (!skill.Enable )
                    {
                        continue;
                    }

                    if (BattleHelper.IsSkillAdviceType(skill.SkillKindTraget)
                        || BattleHelper.IsSkillAdviceType(skill.EffectKindTraget)
                        || skill.SkillKind == E_SkillKind.AddFunction)
                    {
                        isOk = false;
                    }

                    if (!isOk)
                    {
                        break;
                    }

                }
                if (isOk)
                {
                    itemlistBad.Add(Itemlist[i]);
                }
            }

            for (int i = 0; i < itemlistBad.Count; i++)
            {
                Itemlist.Remove(itemlistBad[i]);
            }

            // Example: with three kinds where pass one matched only slot 0 and the pool holds
            // items B and C, slot 1 takes B or C at random and slot 2 gets the other. With an
            // empty pool the loop stops and the zeros remain.
            for (int i = 0; i < inType.Length; i++)
            {
                if (Itemlist.Count == 0)
                {
                    break;
                }
                if (tempIDs[i] > 0)
                {
                    continue;
                }

                // Random.Range with int arguments excludes the upper bound, so the index always
                // lies within the list.
                unitItem item = Itemlist[UnityEngine.Random.Range(0, Itemlist.Count)];
                if (item != null)
                {
                    tempIDs[i] = item.DataID;
                }
                // Only a positive id counts as a pick; an item whose DataID is 0 or less stays in
                // the pool and the slot keeps that value.
                if (tempIDs[i] > 0)
                {
                    Itemlist.Remove(item);
                }
            }

            return tempIDs;
        }

        /// <summary>
        /// 是否有技能发动
        /// </summary>
        /// <param name="inList"></param>
        /// <returns></returns>
        public static bool HaveAvaliableItem(List<int> inList)
        {
            bool result = false;

            for (int i = 0; i < inList.Count; i++)
            {
                baseItem item = ManagerData.GameData.GetItem(inList[i]);
                if (!item.Enable)
                {
                    continue;
                }
                for (int j = 0; j < item.SkillID.Length; j++)
                {
                    baseSkill skill = ManagerData.GameData.GetSkill(item.SkillID[j]);
                    if (!skill.Enable )
                    {
                        continue;
                    }
                    if (skill.SkillKind == E_SkillKind.None)
                    {
                        continue;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the id of the first enabled item, in list order, that has an enabled, non-None
        /// skill matching inType, or 0 if there is none. A heal-type inType accepts any heal skill;
        /// otherwise SkillKindTraget or EffectKindTraget must equal inType exactly.
        /// </summary>
        public static int FindSpecifySkillType(E_SkillKind_Target inType, List<int> inList)
        {
            // Computed once, so each skill only needs the skill-side heal test.
            bool isHealType = BattleHelper.IsSkillHealType(inType);

            for (int i = 0; i < inList.Count; i++)
            {
                baseItem item = ManagerData.GameData.GetItem(inList[i]);
                if (!item.Enable)
                {
                    continue;
                }

                for (int j = 0; j < item.SkillID.Length; j++)
                {
                    baseSkill skill = ManagerData.GameData.GetSkill(item.SkillID[j]);
                    if (!skill.Enable )
                    {
                        continue;
                    }
                    if (skill.SkillKind == E_SkillKind.None)
                    {
                        continue;
                    }
                    if (isHealType && BattleHelper.IsSkillHealType(ref skill))
                    {
                        return inList[i];
                    }

                    if (skill.SkillKindTraget == inType || skill.EffectKindTraget == inType)
                    {
                        return inList[i];
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Same search over owned items using each item's SkillInfo, returning the item itself or
        /// null; unlike the id overload it checks no item-level Enable flag.
        /// </summary>
        public static unitItem FindSpecifySkillType(E_SkillKind_Target inType, List<unitItem> inList)
        {
            bool isHealType = BattleHelper.IsSkillHealType(inType);

            for (int i = 0; i < inList.Count; i++)
            {
                baseSkill[] skilllist = inList[i].SkillInfo;
                for (int j = 0; j < skilllist.Length; j++)
                {
                    baseSkill skill = skilllist[j];
                    if (!skill.Enable )
                    {
                        continue;
                    }
                    if (skill.SkillKind == E_SkillKind.None)
                    {
                        continue;
                    }
                    if (isHealType && BattleHelper.IsSkillHealType(ref skill))
                    {
                        return inList[i];
                    }

                    if (skill.SkillKindTraget == inType || skill.EffectKindTraget == inType)
                    {
                        return inList[i];
                    }
                }
            }
            return null;
        }

    }
}
