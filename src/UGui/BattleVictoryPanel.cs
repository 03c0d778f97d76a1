/*
 * Runs the post-victory sequence of a battle as a step machine: the victory page, an optional
 * lottery draw page, an optional reward page and an optional friend request, then leaving the
 * battle scene. Show stores the server result, resets the step to Victory and credits points,
 * crystals and coins at once. The drawing and reward pages receive ShowNext as their completion
 * callback. ShowNext advances CurStep and opens the next page, or skips it when that page has
 * nothing to show. Equipment, items and materials in the result are saved only when the battle is
 * left.
 */
using DG.Tweening;
using ZalviMex;
using System.Collections.Generic;
using UGui;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class BattleVictoryPanel : BaseUiPanel
    {
        /// <summary>
        /// The new modifier hides the member of the same name inherited from BaseUiPanel.
        /// </summary>
        public new const string Name = "UGuiPrefabs/BattleVictoryPanel";

        /// <summary>
        /// ShowNext walks these values in declared order, so this order is the page order. Max only
        /// marks the end of the range.
        /// </summary>
        public enum eVictoryStep
        {
            Victory,
            Talent,
            Drawing,
            Reward,
            Friend,
            End,

            Max
        }

        public VictoryPage VictoryUI;
        public DrawingGiftPage DrawingUI;
        public RewardPage RewardUI;
        public Image BackGround;
        public DOTweenAnimation BgTween;

        /// <summary>
        /// Current position in the sequence. ShowNext increments it before choosing what to show.
        /// </summary>
        public eVictoryStep CurStep;

        /// <summary>
        /// Server result given to Show. It is read again by AddPoints, the reward page, AddReward
        /// and the character save when leaving.
        /// </summary>
        private JSONObject rewardJson;

        #region MonoBehaviour

        void OnDestroy()
        {
            rewardJson = null;
        }

        #endregion

        #region Function

        public void OnPanelClose()
        {
            base.ClosePanel();
        }

        public override void ClosePanel(System.Action inCallback = null)
        {
            base.ClosePanel(inCallback);
        }

        public override void AfterClose()
        {
        }

        public void Show(List<FighterCommander> inFighter, JSONObject inJson, bool[] inStar)
        {
            // Stored first because AddPoints and the later steps read it.
            rewardJson = inJson;

            SetStep(eVictoryStep.Victory);

            UIHelper.SetActive(VictoryUI, true);
            UIHelper.SetActive(DrawingUI, false);
            UIHelper.SetActive(RewardUI, false);
            UIHelper.SetActive(BackGround, false);
            VictoryUI.Show(inFighter, inJson, inStar);

            // Currency is credited as soon as the panel opens, not when the battle is left.
            AddPoints();
        }

        public void ShowNext()
        {
            // Victory and Talent only fall through to the next step, so the first page opened
            // after victory is Drawing. Any value past End, including Max, leaves the battle.
            CurStep = (eVictoryStep)((int)CurStep + 1);

            switch (CurStep)
            {
                case eVictoryStep.Victory:
                    ShowNext();
                    break;
                case eVictoryStep.Talent:
                    ShowNext();
                    break;
                case eVictoryStep.Drawing:
                    ShowDarwingUI();
                    break;
                case eVictoryStep.Reward:
                    ShowRewardUI();
                    break;
                case eVictoryStep.Friend:
                    ShowAddFriendUI();
                    break;
                case eVictoryStep.End:
                default:
                    LeaveBattle();
                    break;
            }
        }

        public void SetStep(eVictoryStep inStep)
        {
            CurStep = inStep;
        }

        public void ShowBackGround(bool bShow)
        {
            UIHelper.SetActive(BackGround, bShow);
            // Hiding restarts the background tween, and showing plays it backwards.
            if (BgTween != null)
            {
                if(!bShow)
                {
                    BgTween.DORestart();
                }
                else
                {
                    BgTween.DOPlayBackwards();
                }            
            }        
        }

        #region Step

        private void ShowTalentUI()
        {
            // Asks the victory page for unlocked talents. If there are any, a message box
            // continues to the next step when closed; otherwise it moves on at once.
            List<int> unlockList = VictoryUI.GetTalentUnlockList();

            if (unlockList.Count > 0)
            {
                MessageBox.Instance.Show(ManagerData.GameData.GetMessage("MessageBox_Title_Infomation"), ManagerData.GameData.GetMessage("VictoryPanel_UnlockTalent"), ShowNext);
            }
            else
            {
                ShowNext();
            }
        }

        private void ShowDarwingUI()
        {
            // The drawing page opens only when the battle cache holds lottery entries. Its OK
            // button later hands control back through ShowNext.
            if (ManagerTempInfo.Temp.NewBattleCache.LotteryCache.Count > 0)
            {
                UIHelper.SetActive(DrawingUI, true);
                DrawingUI.Show(ShowNext);            
            }
            else
            {
                ShowNext();
            }        
        }

        private void ShowRewardUI()
        {
            UIHelper.SetActive(VictoryUI, false);
            UIHelper.SetActive(DrawingUI, false);

            // Lottery results collected on the drawing page. They are checked with the same key
            // test BattleEndHelper uses.
            JSONObject drawingReward = DrawingUI.LotteryResult;
            bool hasLottery = BattleEndHelper.CheckHaveLotteryData(drawingReward);

            if(!hasLottery)
            {
                // Without lottery data, the reward page still opens when the battle cache counts
                // any reward.
                hasLottery = ManagerTempInfo.Temp.NewBattleCache.RewardCount > 0;
            }

            if (hasLottery)
            {
                UIHelper.SetActive(RewardUI, true);
                // Passes the result's reward object, or null when Show was given no result.
                RewardUI.Show(rewardJson != null ? rewardJson["reward"] : null, drawingReward, ShowNext);            
            }
            else
            {
                ShowNext();
            }        
        }

        private void ShowAddFriendUI()
        {
            // Only a stranger is offered a friend request. Any other type moves on to End, which
            // leaves the battle.
            if (ManagerTempInfo.Temp.NewBattleCache.FriendCache.FriendType != eFriendType.STRANGER)
            {
                ShowNext();
                return;
            }


            string comment = string.Format(ManagerData.GameData.GetMessage("VictoryPanel_AddFriend"), ManagerTempInfo.Temp.NewBattleCache.FriendCache.PlayerName);
            // Both answers end in LeaveBattle: yes after the friend request's server reply, no at
            // once.
            MessageBox.Instance.ShowConfirm(ManagerData.GameData.GetMessage("MessageBox_Title_Question"), comment, (bool ret) => {
                if (ret)
                {
                    // add friend
                    AddFriend();
                }
                else
                {
                    LeaveBattle();
                }
            });
        }

        private void AddFriend()
        {
            // The reply is not inspected; the battle is left whichever reply arrives.
            ManagerConnect.Friend.AskFriend(ManagerTempInfo.Temp.NewBattleCache.FriendCache.PlayerID, (JSONObject _value) => {
                LeaveBattle();
            });
        }

        private void LeaveBattle()
        {
            // save character level and exp to local file
            ManagerSave.GameSave.UpdateCharacter(rewardJson);
            // Rewards are saved before the scene change starts.
            AddReward();

            // A GameBattleMode must exist in the scene for the scene change.
            var battle = GameObject.FindObjectOfType<GameBattleMode>();
            battle.BattleEndChangeScene();
        }

        void AddPoints()
        {
            if(rewardJson == null)
            {
                return;
            }

            // starreward is credited as crystals and player_creative_point as creative points,
            // each added to the player's stored totals.
            ManagerSave.Player.PlayerCreative += rewardJson.GetIntValue("player_creative_point");
            ManagerSave.Player.PlayerCrystal += rewardJson.GetIntValue("starreward");
            ManagerSave.Player.PlayerCoin += rewardJson.GetIntValue("coin");

            // check info loterry
            JSONObject reward = rewardJson["reward"];
            if (reward != null)
            {
                if (reward.HasField("info") && reward["info"].Count > 0)
                {
                    JSONObject infos = reward["info"];

                    for (int i = 0; i < infos.Count; i++)
                    {
                        JSONObject info = infos[i];

                        // Coins in reward.info use the layout of kind at index 0 and amount at
                        // index 2. Other kinds are ignored here.
                        E_OwnerKind kind = (E_OwnerKind)info[0].IntNum;
                        if (kind == E_OwnerKind.Coin)
                        {
                            ManagerSave.Player.PlayerCoin += info[2].IntNum;
                        }
                    }
                }
            }
        }

        void AddReward()
        {
            // Nothing is saved when there is no result or no reward object.
            if(rewardJson == null || !rewardJson.HasField("reward"))
            {
                return;
            }

            var reward = rewardJson["reward"];

            // Each add call receives the whole reward object, and only when that category's array
            // has elements.
            if (reward.HasField("equips") && reward["equips"].Count > 0)
            {
                ManagerSave.GameSave.AddEquips(reward);
            }
            if (reward.HasField("items") && reward["items"].Count > 0)
            {
                ManagerSave.GameSave.AddItems(reward);
            }
            if (reward.HasField("materials") && reward["materials"].Count > 0)
            {
                ManagerSave.GameSave.AddMaterials(reward);
            }
        }

        #endregion

        #endregion
    }
}
