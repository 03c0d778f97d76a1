using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// The list of everything won: the battle's rewards, then the lottery draws, in
    /// BattleEndHelper's order. Crystal and creative points are summed into their own texts; every
    /// other entry gets an icon. OK goes on to the panel's next step.
    /// </summary>
    public class RewardPage : MonoBehaviour
    {
        public GameObject RewardContainer;
        public GeneralIcon RewardIconPrefab;
        public Text CrystalText;
        public Text PointText;

        private Action onNext;

        void OnDestroy()
        {
            onNext = null;
        }

        /// <summary>
        /// inReward is the "reward" part of the Battle_End reply, inLottery the draws' totals
        /// ("L_" keys); either may be null.
        /// </summary>
        public void Show(JSONObject inReward, JSONObject inLottery, Action inCallback)
        {
            onNext = inCallback;
            List<NewBattleCache.LotteryCacheData> list = BattleEndHelper.GetBattleEndReward(inReward);
            list.AddRange(BattleEndHelper.GetBattleEndReward(inLottery));

            int crystal = 0, point = 0;
            List<NewBattleCache.LotteryCacheData> iconList = new List<NewBattleCache.LotteryCacheData>();
            for (int i = 0; i < list.Count; i++)
            {
                E_OwnerKind kind = (E_OwnerKind)list[i].Kind;
                if (kind == E_OwnerKind.Crystal)
                    crystal += list[i].Count;
                else if (kind == E_OwnerKind.Point)
                    point += list[i].Count;
                else
                    iconList.Add(list[i]);
            }
            UIHelper.SetText(CrystalText, crystal.ToString());
            UIHelper.SetText(PointText, point.ToString());

            if (RewardContainer == null || RewardIconPrefab == null)
                return;
            List<GeneralIcon> icons = RewardContainer.GetComponentsInChildren<GeneralIcon>(RewardIconPrefab, iconList.Count);
            for (int i = 0; i < icons.Count; i++)
                GiftBox.ShowReward(icons[i], icons[i].TextCount, iconList[i]);
        }

        /// <summary>
        /// Goes on once; later taps do nothing.
        /// </summary>
        public void OnOkClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            Action callback = onNext;
            onNext = null;
            if (callback != null)
                callback();
        }
    }
}
