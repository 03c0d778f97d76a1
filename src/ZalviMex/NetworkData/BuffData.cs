/*
 * Models a buff the player holds and the reward exchange for it. BuffData wraps an optional
 * BuffEffect whose millisecond end time drives timeout and status. SetData copies another instance
 * into a new effect and clears the local collected flag. The request and response classes carry a
 * buff reward call, and the response forwards key-presence checks to its RewardData.
 */
using System;

namespace ZalviMex.NetworkData
{
    /// <summary>
    /// 用道具時得到的 buff 資料
    /// </summary>
    public class BuffData
    {
        public int buff_kind; // 玩家得到的 buff, 3:每日任務, 4:道具
        public int buff_type;
        public BuffEffect buff_effect;

        /// <summary>
        /// Reads buff_effect without a null check, so an effect must be present.
        /// </summary>
        public baseShopItem Info
        {
            get { return ManagerData.GameData.GetShopItem(buff_effect.shopitem_id); }
        }

        public E_BuffKind Kind
        {
            get { return (E_BuffKind)buff_kind; }
        }


        public E_ToyStatus ToyStatus
        {
            // A missing effect gives Idle, and a still-running effect gives Working. Once the
            // effect has expired, buff_type 4 returns to Idle while any other type becomes Used.
            get
            {
                if (buff_effect == null)
                    return E_ToyStatus.Idle;

                if (!IsTimeOut)
                    return E_ToyStatus.Working;

                return buff_type == 4 ? E_ToyStatus.Idle : E_ToyStatus.Used;
            }
        }

        public void SetData(BuffData inBuff)
        {
            buff_kind = inBuff.buff_kind;
            buff_type = inBuff.buff_type;
            if (inBuff.buff_effect == null)
            {
                buff_effect = null;
            }
            else
            {
                // A new BuffEffect is built, so later changes to the source's effect object do not
                // reach this copy.
                buff_effect = new BuffEffect()
                {
                    time = inBuff.buff_effect.time,
                    value = inBuff.buff_effect.value,
                    shopitem_id = inBuff.buff_effect.shopitem_id,
                    toyplace = inBuff.buff_effect.toyplace
                };
            }
            IsCollected = false;
        }

        public bool IsTimeOut
        {
            get
            {
                // A missing effect counts as timed out.
                if (buff_effect == null)
                    return true;

                return buff_effect.IsTimeOut;
            }

        }

        public bool IsCollected { get; set; }       // 只是表示金幣是否已被收集, 未存在 server

        public bool IsCollectable
        {
            // Keyed on buff_kind, not buff_type, so only kind 4 is excluded.
            get { return buff_kind != 4; }
        }
    }


    /// <summary>
    /// buff 內容
    /// </summary>
    public class BuffEffect
    {
        public string time; // buff 結束時間, 15:xxxx buff 結束時間
        public int value; //  buff 效果, 6 全隊回復、 11 當玩家體力回滿時, 結束 buff
        public int shopitem_id; // buff 道具 ID
        public int toyplace; // 卡片位置, 3~6

        public baseShopItem GetInfo()
        {
            return ManagerData.GameData.GetShopItem(shopitem_id);
        }

        public DateTime EndTime
        {
            get { return Util.DateTimeHelper.MsToDateTime(time); }
        }

        public int LeftSeconds
        {
            // Truncated to whole seconds; it goes negative once the end time has passed.
            get { return (int)(EndTime - Util.DateTimeHelper.DateTimeNow).TotalSeconds; }
        }

        public string LeftTimeString
        {
            get { return Util.DateTimeHelper.SecondsToTimeString(LeftSeconds); }
        }

        public bool IsTimeOut
        {
            // Equal times already count as timed out.
            get { return Util.DateTimeHelper.DateTimeNow >= EndTime; }
        }
    }

    // === Buff 收錢回應 ===
    public class RequestBuffReward
    {
        public int flag; // 一定要 1
        public int action; // 一定要 16
        public int character_id;
        public int buff_type; // 3 為任務 buff, 4 為道具 buff
    }

    public class ResponseBuffReward
    {
        public int flag; // 一定要 1
        public int action; // 一定要 16
        public int crystal;
        public RewardData reward;
        public int character_id;
        public int character_friendship;
        public int buff_kind;
        public int buff_type;

        /// <summary>
        /// Checks the data update count.
        /// </summary>
        /// <param name="inJson">In json.</param>
        public void CheckChanged(SimpleJson.JsonObject inJson)
        {
            // Runs only when the raw JSON has a "reward" object and a reward was parsed; the flags
            // then come from RewardData.CheckChanged.
            if (!inJson.ContainsKey("reward"))
                return;

            SimpleJson.JsonObject jReward = inJson["reward"] as SimpleJson.JsonObject;
            if (reward != null && jReward != null)
            {
                reward.CheckChanged(jReward);
            }
        }
    }



}
