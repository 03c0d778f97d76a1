/*
 * Drives the battle preparation page, using the battle ID held in
 * ManagerTempInfo.Temp.NewBattleCache as its shared state. Refresh looks that battle up, plays a
 * timed intro animation and redraws the per-visit parts. It redraws the name, description,
 * conditions, cost, stars and background only when the ID differs from the last one shown. The
 * fight button runs a chain of callbacks: a readiness check, a notice about unused items, an item
 * upload, then the friend panel, whose callback sends the battle-begin request and switches scene.
 * The hide button clears the cache and may bring back the battle menu. Static helpers turn team
 * and enemy levels into averages and a five-step difficulty band.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

namespace UGui
{
    public class PrepareMissionPage : MonoBehaviour
    {
        /// <summary>
        /// Sprite name in the character bundle that is loaded into HawkEyesImage whenever the
        /// battle details are redrawn.
        /// </summary>
        public string HawkEyesID = "80007";
        public Text LevelNameText;
        public Text LevelDescriptionText;
        public Text LevelCost;
        public Text LevelBiscuitText;
        public PrepareItemGrid ItemUI;
        public BattleConditionText ConditionUI;
        public EnumIcon[] StarList;
        public MissionDifficultImage DifficultUI;
        public Image BackgroundImage;
        public CharacterIcon FriendIcon;
        /// <summary>
        /// Used by SetBackground when the battle has no background name, so an unset value leaves
        /// the image with no sprite.
        /// </summary>
        public Sprite DefaultBgSprite = null;

        public GameObject BuyBatteryButton;
        public GameObject BackObject;

        /// <summary>
        /// Revealed one by one by PlayTweening, 0.1 s apart.
        /// </summary>
        public GameObject WinTextA, WinTextB, WinTextC, WinTextD;
        public Text WinText;
        public Outline WinOutline;
        public Transform WinConditionTran;

        public Transform DifficultTran;
        public ImageUVAnimation DifficultAnim;

        public GameObject UsingItemObject;
        public GameObject ItemButton;
        public GameObject FriendButton;
        public GameObject FightButton;
        public GameObject CostButton;

        public Image FrontMask;
        public BattleTeamInfo TeamInfo;
        public Button ButtonEditTeam;

        /// <summary>
        /// ID of the battle whose details were last drawn. It starts at 0, so the first Refresh for
        /// any other ID draws them.
        /// </summary>
        int mCurrentBattleID = 0;

        public Text MyScoreText;
        public Text EnemyScoreText;

        public Image HawkEyesImage;

        public EnumColor StageLevelTitle;
        public EnumColor NowLevelTitle;
        public EnumColor StageLevel;
        public EnumColor NowLevel;

        public GameObject SfxFight;

        /// <summary>
        /// The opening plays and difficulty, items, team and level estimate are redrawn on every call. Name,
        /// description, conditions, cost, stars and background are redrawn only when the battle ID changes.
        /// </summary>
        public void Refresh()
        {
            // The team edit button is shown only when the tutorial allows character info;
            // OnEditorTeamClick checks the same condition again.
            UIHelper.SetActive(ButtonEditTeam, TutorialManager.CanShowCharacterInfo());

            int inID = ManagerTempInfo.Temp.NewBattleCache.BattleID;
            baseBattle thisBattle = ManagerData.GameData.GetBattle(inID);
            // For a disabled battle, Refresh returns before hiding the battle menu or starting the
            // intro, so the page keeps whatever it showed before.
            if (!thisBattle.Enable)
            {
                Debug.LogError("PrepareMissionPage refresh failed by given ID: " + inID);
                return;
            }
            CanvasControl.Instance.HidePanel<BattleMenuPanel>();
            StartCoroutine(PlayTweening());
            UpdateDifficult(ref thisBattle);
            UpdatePrepareItem();
            UpdateTeamInfo();
            UpdateLevelInfo(ref thisBattle);
            // From here on, only a different battle causes a redraw; returning to the same battle
            // keeps the earlier name, stars and background.
            if (mCurrentBattleID == thisBattle.ID)
                return;

            mCurrentBattleID = thisBattle.ID;
            ManagerTempInfo.Temp.EventCache.SceneryName = thisBattle.SceneryID;

            // An empty description falls back to a message looked up by key.
            if (string.IsNullOrEmpty(thisBattle.Description))
                UIHelper.SetText(LevelDescriptionText, ManagerData.GameData.GetMessage("BattlePreparePanel_HawkNoHint"));
            else
                UIHelper.SetText(LevelDescriptionText, thisBattle.Description);

            UpdateLevelName(thisBattle.BattleKind, thisBattle.Name);
            UpdateBattleCondition(thisBattle.BattleEndCondition, thisBattle.ConditionValue);
            UpdateCost(thisBattle.Biscuit);
            UpdateStar(thisBattle.ID);

            // Skips reloading when the current sprite already has the same name. Because
            // IsSameBackground reports true when BackgroundImage is null, SetBackground is never
            // reached without an image.
            if (!IsSameBackground(thisBattle.Background))
                SetBackground(thisBattle.Background);

            ManagerBundle.GameBundle.GetSpriteAsync(HawkEyesID, E_BundleKind.Characters, this.HawkEyesImage, true);
        }

        public void OnFightingClick()
        {
            // Each stage continues only when the one before reports true. SendFightRequestToServer
            // is not called here; it is handed to the friend panel as its callback.
            if (!ZalviMex.BattlePrepareHelper.IsReadyForBattle(ManagerTempInfo.Temp.NewBattleCache.BattleID))
                return;

            ZalviMex.BattlePrepareHelper.NoticeNoUsingItem(
                (ret) =>
                {
                    if (ret)
                    {
                        ZalviMex.BattlePrepareHelper.SendUsingItemsToServer(
                            (work) =>
                            {
                                if (work)
                                {
                                    PrepareFriendPanel panel = CanvasControl.Instance.ShowPanel<PrepareFriendPanel>("UGuiPrefabs/PrepareFriendPanel");
                                    if (panel != null)
                                        panel.Refresh(() => SendFightRequestToServer());
                                }
                            });
                    }
                });
        }

        public void OnItemClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            // BattlePreparePanel.ShowPage is passed as the callback the item panel receives.
            PrepareItemPanel panel = CanvasControl.Instance.ShowPanel<PrepareItemPanel>("UGuiPrefabs/PrepareItemPanel");
            BattlePreparePanel battlePage = CanvasControl.Instance.FindPanel<BattlePreparePanel>();
            if (panel != null)
                panel.Refresh(battlePage.ShowPage);
        }

        public void OnFriendClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            PrepareFriendPanel panel = CanvasControl.Instance.ShowPanel<PrepareFriendPanel>("UGuiPrefabs/PrepareFriendPanel");
            BattlePreparePanel battlePage = CanvasControl.Instance.FindPanel<BattlePreparePanel>();
            if (panel != null)
                panel.Refresh(battlePage.ShowPage);
        }

        /// <summary>
        /// inIdx is the team slot to focus once the character info panel is open; the click sound
        /// plays even when the tutorial blocks the panel.
        /// </summary>
        public void OnEditorTeamClick(int inIdx)
        {
            UIAudioHelper.Play(eAudioType.Enter);
            if (!TutorialManager.CanShowCharacterInfo())
                return;

            CharacterInfoPanel panel = CanvasControl.Instance.ShowPanel<CharacterInfoPanel>("UGuiPrefabs/CharacterInfoPanel");
            panel.SetDefaultPage((int)CharacterInfoPanel.ECharacterInfoPage.TeamUp);
            // The focus is applied after the end of the frame so the panel opened above has been
            // set to its team page first.
            StartCoroutine(LateSetTeamFocus(inIdx));
        }

        IEnumerator LateSetTeamFocus(int inIdx)
        {
            yield return new WaitForEndOfFrame();
            // The panel is fetched again after the wait, and no focus is set if it is gone by
            // then.
            CharacterInfoPanel panelTeam = CanvasControl.Instance.GetPanel<CharacterInfoPanel>("UGuiPrefabs/CharacterInfoPanel");
            if (panelTeam != null)
                panelTeam.SetTeamFocus(inIdx);
        }

        public void OnBuyBisuitClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            // After a battery purchase, the cost text and buy button are recomputed for the battle
            // currently in the cache.
            ZalviMex.CostCrystalHelper.BuyBattery(() =>
            {
                int battleID = ManagerTempInfo.Temp.NewBattleCache.BattleID;
                baseBattle thisBattle = ManagerData.GameData.GetBattle(battleID);
                UpdateCost(thisBattle.Biscuit);
            });
        }

        public void OnAdviceClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            // Advised items are chosen for the current battle, and the item grid is then redrawn
            // to show them.
            ZalviMex.BattlePrepareHelper.SetAdviceUsingItem(ManagerTempInfo.Temp.NewBattleCache.BattleID, () =>
            {
                UpdatePrepareItem();
            });
        }

        void SendFightRequestToServer()
        {
            // The team index is reset before it is read into the request below.
            ManagerSave.Player.ReSetTeamIndex();
            // The request starts from the cache's own content and adds the event ID, battle ID,
            // team index and friend player ID.
            JSONObject outJson = ManagerTempInfo.Temp.NewBattleCache.GetCache();

            outJson.AddField("eventid", ManagerTempInfo.Temp.NewBattleCache.EventID); //event 挑戰
            outJson.AddField("battleid", ManagerTempInfo.Temp.NewBattleCache.BattleID);
            outJson.AddField("teamidx", ManagerSave.Player.TeamIndex);
            outJson.AddField("friendid", ManagerTempInfo.Temp.NewBattleCache.FriendCache.PlayerID);

            ManagerConnect.Battle.BattleBegin(outJson, (_callback) =>
            {
                string strConnectError = ManagerData.GameData.GetMessage("Connect_FightError");
                // When the server check fails, the check receives the fight error message and the
                // battle does not start.
                if (!ManagerInfo.ServerCallbackCheck(strConnectError, _callback))
                    return;

                BattleStart(_callback);
            });
        }

        void BattleStart(JSONObject _json)
        {
            //播音效
            Obrivel.AudioSingleton.Instance.Play(this.SfxFight, 0);
            
            CanvasControl.Instance.HidePanel<DockPanel>();
            CanvasControl.Instance.HidePanel<InspectPanel>();
            
            // The friend ID is read before BattleBeginCache stores the server reply in the same
            // cache, and that friend is removed from the player's reinforcement list.
            string oldFriendID = ManagerTempInfo.Temp.NewBattleCache.FriendCache.PlayerID;
            if (!string.IsNullOrEmpty(oldFriendID))
                ManagerSave.Player.RemoveReinforcementFriend(oldFriendID);

            ManagerTempInfo.Temp.NewBattleCache.BattleBeginCache(_json);
            // The scene change comes last, after the panels are hidden and the cache holds the
            // server reply.
            ManagerMain.GameMain.ChangeScene(E_Scene.MainBattle);
        }

        public void OnHideClick()
        {
            // In the event scene, control returns to the event: the controller collider is
            // re-enabled, the EventInput depth is set to 3, and the fail talk runs. Each Find
            // result is used without a check, so those objects must exist there.
            if (Util.SceneHelper.CheckScene(E_Scene.MainEvent))
            {
                GameObject.Find("_controller").GetComponent<BoxCollider>().enabled = true;
                GameObject.Find("EventInput").GetComponent<UIPanel>().depth = 3;
                EventManager eventManager = GameObject.Find("EventManager").GetComponent<EventManager>();
                eventManager.DoExecFailTalk();
            }
            // Both the battle cache and the stored fail talk are cleared, along with the scenery
            // name set by Refresh.
            ManagerTempInfo.Temp.NewBattleCache.Clear();
            ManagerTempInfo.Temp.NewBattleCache.ClearFailedTalk();
            ManagerTempInfo.Temp.EventCache.SceneryName = string.Empty;

            CanvasControl.Instance.HidePanel<BattlePreparePanel>();
            // The battle menu is shown again only if one exists and the closed battle's kind is
            // Battle or Activity.
            BattleMenuPanel panel = CanvasControl.Instance.FindPanel<BattleMenuPanel>();
            if (panel != null)
            {
                // Clear above keeps the battle ID, so this is the battle just closed.
                int battleId = ManagerTempInfo.Temp.NewBattleCache.BattleID;
                baseBattle thisBattle = ManagerData.GameData.GetBattle(battleId);
                if (thisBattle.BattleKind == E_BattleKind.Battle || thisBattle.BattleKind == E_BattleKind.Activity)
                    CanvasControl.Instance.ShowPanel<BattleMenuPanel>("UGuiPrefabs/BattleMenuPanel");
            }
        }

        void UpdateLevelName(E_BattleKind eType, string inName)
        {
            UIHelper.SetText(LevelNameText, string.Format("{0}", inName));
        }

        void UpdateBattleCondition(E_BattleEndCondition[] inCondition, int[] inValue)
        {
            if (ConditionUI != null)
                ConditionUI.Refresh(inCondition, inValue);
        }

        void UpdateStar(int inID)
        {
            BattleFlag data = ManagerSave.Flags.GetBattleFlag(inID);
            // One image per star slot: 1 when earned, 0 otherwise, and all 0 when the flag has no
            // star array. For example, BattleStar {true, false, true} gives 1, 0, 1. A non-null
            // array needs at least StarList.Length entries.
            for (int i = 0; i < StarList.Length; i++)
            {
                StarList[i].SetImage(data.BattleStar != null ? (data.BattleStar[i] ? 1 : 0) : 0);
            }
        }

        void UpdateCost(int inCost)
        {
            // The text reads "cost/batteries". For a cost of 6 with 10 batteries it shows "6/10"
            // and hides the buy button. With 6 batteries it shows "6/6" and the buy button
            // appears, because the test is >=.
            int intNewCost = ZalviMex.CostCrystalHelper.GetPlayerBatteryNow();
            UIHelper.SetText(LevelCost, string.Format("{0}/{1}", inCost, intNewCost));
            UIHelper.SetActive(BuyBatteryButton, inCost >= intNewCost);
        }

        void UpdateGift(baseGift[] giftList)
        {
        }

        void UpdateDifficult(ref baseBattle refData)
        {
            if (DifficultUI != null)
                DifficultUI.Refresh(ref refData);
        }

        bool IsSameBackground(string inBg)
        {
            // A null image counts as the same, so no load is tried. An image without a sprite
            // counts as different, and otherwise the sprite's name is compared to the background
            // name.
            if (BackgroundImage == null)
                return true;
            if (BackgroundImage.sprite == null)
                return false;
            return BackgroundImage.sprite.name.Equals(inBg);
        }

        void SetBackground(string inBg)
        {
            // Loads the named sprite from the chapter bundle asynchronously; an empty name gets
            // DefaultBgSprite at once.
            if (!string.IsNullOrEmpty(inBg))
                ManagerBundle.GameBundle.GetSpriteAsync(inBg, E_BundleKind.Chapters, BackgroundImage, false);
            else
                BackgroundImage.sprite = DefaultBgSprite;
        }

        void UpdatePrepareItem()
        {
            if (ItemUI != null)
            {
                ItemUI.RefreshPlayerUsingItem();
            }
        }

        void UpdateFriendIcon()
        {
            if (FriendIcon == null)
            {
                UIHelper.SetActive(FriendIcon, false);
                return;
            }

            FriendIcon.Refresh(ManagerTempInfo.Temp.NewBattleCache.FriendCache.ItsID == 0 ? null : ManagerTempInfo.Temp.NewBattleCache.FriendCache.HelperCharacter);
        }

        /// <summary>
        /// Timeline from the start, in seconds: WinTextA appears at 0.2, B at 0.3, C at 0.4 with
        /// the text fading in, and D at 0.5. The condition block slides back from 0.6 to 1.0. The
        /// item area and buttons appear at 2.0, 2.1, 2.2, 2.3 and 2.4. At 2.5 the back object is
        /// shown, FrontMask is hidden and the ready message is sent. If the object is deactivated
        /// before then, Unity stops the coroutine and the message is not sent.
        /// </summary>
        IEnumerator PlayTweening()
        {
            //Page Item Default
            UIHelper.SetActive(FrontMask, true);
            UIHelper.SetActive(BackObject, false);

            UIHelper.SetActive(WinTextA, false);
            UIHelper.SetActive(WinTextB, false);
            UIHelper.SetActive(WinTextC, false);
            UIHelper.SetActive(WinTextD, false);

            UIHelper.SetActive(UsingItemObject, false);
            UIHelper.SetActive(ItemButton, false);
            UIHelper.SetActive(FriendButton, false);
            UIHelper.SetActive(FightButton, false);
            UIHelper.SetActive(CostButton, false);

            // A zero-length fade makes the text and outline transparent at once, ready for the
            // fade-in at 0.4 s.
            WinText.DOFade(0, 0);
            WinOutline.DOFade(0, 0);
            var origiWinCondPos = WinConditionTran.localPosition;
            // Moves the condition block 750 units to the right; the saved position is where
            // DOLocalMove brings it back. The two-argument Vector3 sets z to 0.
            WinConditionTran.localPosition = new Vector3(WinConditionTran.localPosition.x + 750.0f, WinConditionTran.localPosition.y);

            //Performace begins
            StartCoroutine(ProcessDifficultTween());
            yield return new WaitForSeconds(0.2f);

            UIHelper.SetActive(WinTextA, true);
            yield return new WaitForSeconds(0.1f);

            UIHelper.SetActive(WinTextB, true);
            yield return new WaitForSeconds(0.1f);

            UIHelper.SetActive(WinTextC, true);
            WinText.DOFade(1, 0.2f).SetEase(Ease.InSine);
            WinOutline.DOFade(1, 0.2f).SetEase(Ease.InSine);
            yield return new WaitForSeconds(0.1f);

            UIHelper.SetActive(WinTextD, true);
            yield return new WaitForSeconds(0.1f);

            WinConditionTran.DOLocalMove(origiWinCondPos, 0.4f).SetEase(Ease.InSine);
            yield return new WaitForSeconds(0.4f);

            yield return new WaitForSeconds(1.0f);
            UIHelper.SetActive(UsingItemObject, true);
            yield return new WaitForSeconds(0.1f);

            UIHelper.SetActive(ItemButton, true);
            yield return new WaitForSeconds(0.1f);

            UIHelper.SetActive(FriendButton, true);
            yield return new WaitForSeconds(0.1f);

            UIHelper.SetActive(FightButton, true);
            yield return new WaitForSeconds(0.1f);

            UIHelper.SetActive(CostButton, true);
            yield return new WaitForSeconds(0.1f);

            UIHelper.SetActive(BackObject, true);
            UIHelper.SetActive(FrontMask, false);

            Util.FrameworkManager.Instance.SendMessage("BattlePreparePanel_Ready");
        }

        IEnumerator ProcessDifficultTween()
        {
            // The animation is reset and disabled, the block is placed at a fixed start position
            // and held for 1 s, then moved back over 1 s. The animation is re-enabled only once it
            // arrives, 2 s in, which is the same moment the item area appears in PlayTweening.
            float duration = 1f;
            DifficultAnim.Reset();
            UIHelper.SetEnable(DifficultAnim, false);

            var origDifficultPos = DifficultTran.localPosition;
            DifficultTran.localPosition = new Vector3(2147.0f, 294.0f);
            yield return new WaitForSeconds(1f);

            DifficultTran.DOLocalMove(origDifficultPos, duration).SetEase(Ease.InSine);
            yield return new WaitForSeconds(duration);
            
            UIHelper.SetEnable(DifficultAnim, true);
        }

        public void UpdateTeamInfo()
        {
            if (TeamInfo != null)
                TeamInfo.Refresh();
        }

        /***** 基礎戰力計算 *****/
        void UpdateLevelInfo(ref baseBattle data)
        {
            // The enemy score is the battle's AdviceLevel when that is positive, otherwise the
            // average enemy level. The difference is enemy minus player. For example, player 30
            // against enemy 38 gives 8, which is band 1; the band is written to both NowLevel
            // enums.
            int playerScore = GetPlayerAvarageLevel(); //玩家等級積分
            int enemyScore = (data.AdviceLevel > 0) ? data.AdviceLevel : GetEnemyAvarageLevel(ref data); //怪物等級積分
            int diff = enemyScore - playerScore;

            int difLvX = GetDifficultyLevel(diff);

            UIHelper.SetText(MyScoreText, playerScore.ToString());
            UIHelper.SetText(EnemyScoreText, enemyScore.ToString());

            UIHelper.SetEnum(NowLevelTitle, difLvX);
            UIHelper.SetEnum(NowLevel, difLvX);
        }

        /// <summary>
        /// Bands by enemy-minus-player difference: 11 or more gives 0, 6 to 10 gives 1, 0 to 5
        /// gives 2, -5 to -1 gives 3, and -6 or less gives 4. A lower band therefore means the
        /// enemy is further above the player.
        /// </summary>
        public static int GetDifficultyLevel(int inLvDiff)
        {
            int lv = 0;
            if (inLvDiff > 10)
                lv = 0;
            else if (inLvDiff > 5)
                lv = 1;
            else if (inLvDiff > -1)
                lv = 2;
            else if (inLvDiff > -6)
                lv = 3;
            else
                lv = 4;

            return lv;
        }
        /// <summary>
        /// 取得隊伍成員平均等級
        /// </summary>
        public static int GetPlayerAvarageLevel()
        {
            // Integer average of the current team's levels. Slots holding 0 and IDs with no
            // character found are skipped, and a friend with a non-zero ItsID adds ItsLevel as one
            // more member. Levels 20, 25 and a friend at 30 give 75 / 3 = 25, while 20 and 21 give
            // 41 / 2 = 20 because the division truncates. With nobody counted, the divisor becomes
            // 1 and the result is 0.
            int lvs = 0;
            int mems = 0;
            List<int> list = ManagerSave.Player.PlayerTeams.CurrentTeam.members;
            for (int i = 0; i < list.Count; i++)
            {
                unitCharacter main = null;
                main = !list[i].Equals(0) ? ManagerSave.Player.FindCharacter(list[i]) : null;
                if (main == null)
                    continue;

                lvs += main.Level;
                mems++;
            }

            if (ManagerTempInfo.Temp.NewBattleCache.FriendCache.ItsID != 0)
            {
                lvs += ManagerTempInfo.Temp.NewBattleCache.FriendCache.ItsLevel;
                mems++;
            }

            if (mems == 0)
                mems = 1;

            return lvs / mems;
        }
        /// <summary>
        /// 取得敵方隊伍成員平均等級
        /// </summary>
        public static int GetEnemyAvarageLevel(ref baseBattle refBattle)
        {
            // Counts every enemy with an ID above 0 across all waves and truncates the average the
            // same way; with no such enemy the result is 0.
            int lvs = 0;
            int mems = 0;
            for (int i = 0; i < refBattle.Waves.Count; i++)
            {
                baseEnemy[] enemyArray = refBattle.Waves[i].Enemys;
                for (int j = 0; j < enemyArray.Length; j++)
                {
                    if (enemyArray[j].ID > 0)
                    {
                        lvs += enemyArray[j].Level;
                        mems++;
                    }
                }
            }

            if (mems == 0)
                mems = 1;

            return lvs / mems;
        }
        /// <summary>
        /// 計算難度
        /// </summary>
        public void GetMissionDifficultRate(baseBattle refBattle, ref int myScore, ref int enemyScore)
        {
            // Adds to myScore and enemyScore without resetting them, so callers set the starting
            // values. Each member scores HP * 0.2 (truncated) + Atk + Def; for example HP 1000,
            // Atk 150, Def 80 gives 200 + 150 + 80 = 430.
            List<int> list = ManagerSave.Player.PlayerTeams.CurrentTeam.members;
            for (int i = 0; i < list.Count; i++)
            {
                unitCharacter main = null;
                main = !list[i].Equals(0) ? ManagerSave.Player.FindCharacter(list[i]) : null;
                if (main == null)
                    continue;

                myScore += (int)(main.HP * 0.2f);
                myScore += (main.Atk);
                myScore += (main.Def);
            }

            if (ManagerTempInfo.Temp.NewBattleCache.FriendCache.ItsID != 0)
            {
                // The friend is scored from base stats plus its equipment's final stats, and with
                // no equipment only the base stats count.
                unitCharacter main = ManagerTempInfo.Temp.NewBattleCache.FriendCache.HelperCharacter;
                unitEquip equip = ManagerTempInfo.Temp.NewBattleCache.FriendCache.HelperEquip;

                myScore += (int)((main.BaseHP + (equip != null ? equip.FinalHP : 0)) * 0.2f);
                myScore += (main.BaseAtk + (equip != null ? equip.FinalAtk : 0));
                myScore += (main.BaseDef + (equip != null ? equip.FinalDef : 0));
            }

            for (int i = 0; i < refBattle.Waves.Count; i++)
            {
                baseEnemy[] enemyArray = refBattle.Waves[i].Enemys;
                for (int j = 0; j < enemyArray.Length; j++)
                {
                    unitCharacter enemy = enemyArray[j].Character;
                    if (enemy == null)
                        continue;

                    // Each enemy's equipment is built from its data at max level. The wave's level
                    // is written into the enemy character object before its per-class stats are
                    // read, so that object keeps the new level afterwards.
                    unitEquip equip = new unitEquip();
                    equip.Equip_SetInfo(enemyArray[j].Equip);
                    equip.Level = equip.MaxLevel;
                    enemy.Level = enemyArray[j].Level;

                    enemyScore += (int)((enemy.HPforEnemy(enemyArray[j].GrowClass) + equip.FinalHP) * 0.2f);
                    enemyScore += (enemy.AtkforEnemy(enemyArray[j].GrowClass) + equip.FinalAtk);
                    enemyScore += (enemy.DefforEnemy(enemyArray[j].GrowClass) + equip.FinalDef);

                }
            }
        }
    }
}
