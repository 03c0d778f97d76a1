/*
 * Runs the battle screen's presentation: wave and result banners, per-fighter HUDs, floating
 * damage and buff text, skill cut-ins, the speed, auto and pause settings, and the item bar. Awake
 * fetches the battle mode and CTB system from the same GameObject, and this class drives both of
 * them. Fighters push changes in through handlers attached by the Register methods, and each
 * handler looks up the fighter's FighterHUD in a shared dictionary that AddFighterInfoHUD fills.
 * Item use runs from the item controller's click event through a target check into a coroutine.
 * The coroutine flies a trail particle, checks the targets again once it lands, and then either
 * applies the item or refunds it. The speed-up and auto flags live both in fields and in
 * PlayerPrefs, so Start can restore them in a later battle.
 */
namespace ZalviMex
{
    using System.Collections;
    using System.Collections.Generic;
    using DG.Tweening;
    using Obrivel;
    using UGui;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// MonoBehaviour that expects GameBattleMode and CTBSystem components on its own GameObject and
    /// a BattleCamera somewhere in the scene. Most public fields are scene references set in the
    /// inspector.
    /// </summary>
    public class BattleViewSystem : MonoBehaviour
    {
        public UILabel WaveText;
        public CS_TweenPlayer WaveHUD;
        public CS_TweenPlayer AlertHUD;
        public UnityEngine.UI.Text AlertText;
        public CS_TweenPlayer WinHUD;
        public CS_TweenPlayer LoseHUD;
        public GameObject NewSkillSpeedLine;
        public GameObject UIBlocker;
        public GameObject BattleUIObj;
        public GameObject ItemObject;
        public UITweener ItemTween;
        public UnityEngine.UI.Image AttributeImage;
        public GameObject CharacterInfoObj;
        public GameObject SettingObject;
        public UITweener SettingTween;
        public UnityEngine.UI.Text RoundText;
        public UnityEngine.UI.Button PauseButton;
        public UnityEngine.UI.Button SpeedButton;
        public UnityEngine.UI.Button AutoButton;
        public UnityEngine.UI.Text SettingWaveText;
        public RectTransform GearTran;
        public EnumIcon SpeedIcon;
        public EnumIcon PauseIcon;
        public EnumIcon AutoIcon;
        public UnityEngine.UI.Text DropGiftText;
        public DOTweenAnimation TextTween;
        /// <summary>
        /// Current speed-up state. It starts false and only OnSettingSpeedClick flips it, which
        /// also writes it to PlayerPrefs and applies the time scale.
        /// </summary>
        private bool bSpeedUp;
        /// <summary>
        /// Current auto state. Only OnSettingAutoClick flips it, and that handler mirrors it into
        /// PlayerPrefs and BattleHelper.IsAutoSkill.
        /// </summary>
        private bool bAuto;
        public CS_TweenPlayer FlashNormal;
        public CS_TweenPlayer FlashStrong;
        public CS_TweenPlayer FlashRed;
        public GameObject MessageUIObj;
        public UnityEngine.UI.Image MessageBaseImage;
        public UnityEngine.UI.Text MessageText;
        public EnumIcon MessageIcon;
        public EnumOutlineColor MessageOutline;
        /// <summary>
        /// Cached in Start, so PlayMessageText must not run before Start has finished.
        /// </summary>
        private Transform MessageUITrans;
        /// <summary>
        /// The three message tweens are kept so that a new talent message can complete the previous
        /// ones before it starts its own.
        /// </summary>
        private Tweener MsgImageTween;
        private Tweener MsgTextTween;
        private Tweener MsgMoveTween;
        private GameBattleMode MyBattleMode;
        private BattleCamera MyBattleCam;
        private CTBSystem MyCTBSystem;
        public UIItemController MyItemController;
        /// <summary>
        /// Index returned by GetNowSupportItem for the support item currently offered. It is passed
        /// back to UseSupportItem, and while it is zero on the first wave TrySupportItem applies
        /// its delay gate.
        /// </summary>
        private int NowSupportIdx;
        /// <summary>
        /// Counts gated TrySupportItem calls on the first wave that did not show the support UI. It
        /// is reset to zero when the UI opens or when a support item is used up.
        /// </summary>
        private int TrySupportCount;
        public GameObject TrailParticleNormal;
        public GameObject TrailParticleFire;
        public GameObject TrailParticleIce;
        public GameObject TrailParticleThunder;
        public GameObject TrailParticleEarch;
        public Canvas NewUICanvas;
        public Camera NewUICamera;
        public GameObject TextHUDObject;
        public GameObject HitHUDObject;
        public GameObject BuffHintHUD;
        /// <summary>
        /// World-space gap added above a fighter's bound height when its HUD is placed.
        /// </summary>
        public float HpHeightOffset = 0.1f;
        /// <summary>
        /// Horizontal start position of the talent message before it slides to x = 0. The player
        /// side uses the negative value and the enemy side the positive one.
        /// </summary>
        public float MessageOffset = 700f;
        /// <summary>
        /// One HUD per fighter, filled only by AddFighterInfoHUD. Most handlers index it directly,
        /// so a fighter that was never added makes the indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<FighterCommander, FighterHUD> HudMap = new Dictionary<FighterCommander, FighterHUD>();
        public float ItemHintDuration = 1.5f;
        /// <summary>
        /// Gate for TrySupportItem. ShowSupportUI clears it, and only RemoveSupportItem sets it
        /// again, once the support slot's count reaches zero.
        /// </summary>
        private bool EnableSupportItem = true;
        public float BuffHintDuration = 2f;
        /// <summary>
        /// Flight time of the item trail and the wait before the item takes effect. SetItemInfo
        /// replaces it with the "UseItemDuration" game parameter when that parameter exists.
        /// </summary>
        public float UseItemDuration = 0.3f;
        public Ease RotEase = Ease.InBack;
        public Ease MoveEase = Ease.InCubic;
        /// <summary>
        /// Vertical multipliers for the three inner trail points, which sit at 25%, 50% and 75% of
        /// the horizontal distance. Values above 1 place a point beyond the target's height, so the
        /// trail arcs past the target and then comes down onto it.
        /// </summary>
        public float[] UseItemYOffset = new float[] { 0.9f, 2f, 1.5f };

        /// <summary>
        /// Read-only view of bSpeedUp for other components.
        /// </summary>
        public bool IsSpeedUp { get { return bSpeedUp; } }

        private void OnDestroy()
        {
            // Drops the cached references. The message tweens are only unreferenced here; they are
            // not killed.
            MyBattleMode = null;
            MyBattleCam = null;
            MyCTBSystem = null;
            MessageUITrans = null;
            MsgImageTween = null;
            MsgTextTween = null;
            MsgMoveTween = null;
        }

        void Awake()
        {
            // Both components are taken from this GameObject, while the camera is searched for
            // across the whole scene. Start and most handlers use them without null checks.
            MyBattleMode = GetComponent<GameBattleMode>();
            MyBattleCam = FindObjectOfType<BattleCamera>();
            MyCTBSystem = GetComponent<CTBSystem>();
        }

        void Start()
        {
            // Runs twelve hit HUDs through the same CreatePooled path used for real hits, at y =
            // -777 with a value of 777, before any real hit occurs.
            Vector3 inPos = Vector3.up * -777f;
            for(int i = 0; i < 12; i++) {
                this.PlayNewHitHud(inPos, 777, false, false);
            }
            // The battle control group starts hidden. OnSkillEnd and outside callers show it later
            // with ShowBattleUITween(true).
            this.ShowBattleUITween(false);
            this.PlaySettingButton(false);
            // Saved settings are restored through the click handlers. Because bSpeedUp and bAuto
            // start false, one toggle turns each on, and it also applies the 2x time scale or the
            // auto flag, rewrites the pref and plays the click sound.
            if(this.IsPlayerPrefSpeedUp()) {
                this.OnSettingSpeedClick();
            }
            if(this.IsPlayerPrefAuto()) {
                this.OnSettingAutoClick();
            }
            // Icons are set explicitly because the click handlers do not run when the prefs are
            // off.
            this.SetSpeedUpIcon(this.bSpeedUp);
            this.SetAutoIcon(this.bAuto);
            this.SetPauseIcon(false);
            this.SetDripGiftCount(0, 0f);
            this.ShowCharacterInfo(false);
            // Zero-length fades put the message text and its backing image at alpha 0, so
            // PlayMessageText fades them in from transparent.
            this.MessageText.DOFade(0f, 0f);
            this.MessageBaseImage.DOFade(0f, 0f);
            this.MessageUITrans = this.MessageUIObj.transform;
            // Listeners are attached only to buttons that are assigned.
            if(this.SpeedButton != null) {
                this.SpeedButton.onClick.AddListener(OnSettingSpeedClick);
            }
            if(this.PauseButton != null) {
                this.PauseButton.onClick.AddListener(OnSettingPauseClick);
            }
            if(this.AutoButton != null) {
                this.AutoButton.onClick.AddListener(OnSettingAutoClick);
            }

            //暫時處理教學關卡戰鬥模式顯示
            if(MyBattleMode != null && !this.MyBattleMode.IsStandaloneMode() && Util.FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Main) == false) {
                // 尚未完成主線教學，隱藏倍速/自動/暫停按鈕
                SpeedButton.SetActive(false);
                PauseButton.SetActive(false);
                AutoButton.SetActive(false);
            }
        }

        #region TweenGUI
        public void PlayTransition(bool inLeave)
        {
            // The same loading panel is used in both directions. inLeave only chooses the leave or
            // enter parameters, and the change-scene sound plays either way.
            LoadingPanel panel = CanvasControl.Instance.ShowPanel<LoadingPanel>("UGuiPrefabs/LoadingPanel");
            panel.Refresh(inLeave ? LoadingParam.WaveLeaveParam : LoadingParam.WaveEnterParam);
            UIAudioHelper.Play(eAudioType.ChangeScene);
        }

        public void ShowVictoryHUD(EventDelegate inEvent)
        {
            this.WinHUD.PlayForward(inEvent);
        }

        public void SetWinHudAlpha(bool alpha)
        {
            // Nothing happens when WinHUD has no TweenAlpha component. Otherwise alpha is passed
            // straight to Play.
            TweenAlpha t_Alpha = WinHUD.GetComponent<TweenAlpha>();
            if(t_Alpha != null) {
                t_Alpha.Play(alpha);
            }
        }

        public void ShowLoseHUD(bool bShow)
        {
            // Each show reactivates the lose HUD and calls ResetAll before PlayForward. Hiding
            // only deactivates the object.
            if(bShow) {
                this.LoseHUD.gameObject.SetActive(true);
                this.LoseHUD.ResetAll(false, string.Empty);
                this.LoseHUD.PlayForward(null);
            }
            else {
                this.LoseHUD.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// wave is zero-based and shown one-based: wave 0 of 5 reads "1/5" on both the wave banner
        /// and the settings label.
        /// </summary>
        public void ShowWave(bool isBoss, int wave, int total)
        {
            this.SetSettingWave(wave, total);
            this.WaveText.text = (wave + 1).ToString() + "/" + total.ToString();
            if(isBoss) {
                this.AlertHUD.gameObject.SetActive(true);
                this.AlertHUD.ResetAll(false, string.Empty);
                this.AlertHUD.PlayForward(null);
                // The boss alert text fades to 0.1 alpha and back in six 0.35 s yoyo loops, which
                // gives three blinks over about 2.1 s, starting after a 0.5 s delay.
                this.AlertText.DOFade(0.1f, 0.35f).SetEase(Ease.InCirc).SetLoops(6, LoopType.Yoyo).SetAutoKill(true).SetDelay(0.5f);

                Singleton<AudioSingleton>.Instance.PlayPool("SFX_UI_Bosswarning", 0f);
            }
            else {
                this.WaveHUD.PlayForward(null, 2);
            }
        }
        #endregion

        #region Call From GameBattleMode
        public void ShowBattleUI(bool bShow)
        {
            BattleUIObj.SetActive(bShow);
        }

        /// <summary>
        /// Toggles the in-battle controls as one group: attribute image, settings, item bar, item
        /// selection, CTB highlight and the leader-skill buff icons with a 0.5 s argument. It is
        /// called with false in Start and by OnSkillLaunch, and with true by OnSkillEnd.
        /// </summary>
        public void ShowBattleUITween(bool bShow)
        {
            this.ShowAttributeImage(bShow);
            this.ShowSettingUI(bShow);
            this.ShowItem(bShow);
            this.MyItemController.DeselectItem(bShow);
            this.MyCTBSystem.ShowHighlight(bShow);
            LeaderSkillSystem.Instance.ShowBuffIcon(bShow, 0.5f);
        }

        public void ShowItem(bool bShow)
        {
            this.ItemTween.Play(bShow);
        }

        public void ShowCharacterInfo(bool bShow)
        {
            CharacterInfoObj.SetActive(bShow);
        }

        public void ShowAttributeImage(bool bShow)
        {
            AttributeImage.SetEnable(bShow);
        }

        public void ShowSettingUI(bool bShow)
        {
            this.SettingTween.Play(bShow);
        }

        public void PlaySettingButton(bool bShow)
        {
            // bShow is not read here. Each call turns the gear a further -90° over 0.4 s relative
            // to its current angle, so repeated calls keep turning it.
            GearTran.DOLocalRotate(new Vector3(0f, 0f, -90f), 0.4f, RotateMode.Fast).SetAutoKill(true).SetRelative(true);
        }

        public void SetSpeedUpIcon(bool bShow)
        {
            // Image index 1 means active and 0 means inactive. The pause and auto icons below
            // follow the same convention.
            this.SpeedIcon.SetImage(bShow ? 1 : 0);
        }

        public void SetPauseIcon(bool bPause)
        {
            this.PauseIcon.SetImage(bPause ? 1 : 0);
        }

        public void SetAutoIcon(bool bAuto)
        {
            this.AutoIcon.SetImage(bAuto ? 1 : 0);
        }

        public void SetRoundText(int inRound)
        {
            // Values are clamped to two digits: 120 shows "99" and -3 shows "0".
            RoundText.SetText(Mathf.Clamp(inRound, 0, 99).ToString());
        }

        public void SetSettingWave(int inWave, int inTotal)
        {
            // Uses the same zero-based to one-based display as ShowWave.
            SettingWaveText.SetText((inWave + 1).ToString() + "/" + inTotal.ToString());
        }

        /// <summary>
        /// Sets the count text at once and restarts the optional DOTweenAnimation with inDelay as
        /// its delay. It also schedules a zero-length DOTween that writes the same string again
        /// after inDelay.
        /// </summary>
        public void SetDripGiftCount(int inCount, float inDelay = 0f)
        {
            DropGiftText.SetText(inCount.ToString());
            if(TextTween != null) {
                TextTween.delay = inDelay;
                TextTween.DORestart(false);
            }
            DOTween.To(() => DropGiftText.text, x => DropGiftText.text = x, inCount.ToString(), 0f).SetDelay(inDelay);
        }

        public bool IsPlayerPrefSpeedUp()
        {
            // A missing key defaults to 0, which reads as off. Any stored value above 0 counts as
            // on.
            return PlayerPrefs.GetInt("SpeedUp", 0) > 0;
        }

        public void SetPlayerPrefSpeedUp(bool bSpeedUp)
        {
            // Stored as 1 for on and 0 for off, which IsPlayerPrefSpeedUp reads back. The auto
            // pref below uses the same scheme.
            PlayerPrefs.SetInt("SpeedUp", (!bSpeedUp) ? 0 : 1);
        }

        public bool IsPlayerPrefAuto()
        {
            return PlayerPrefs.GetInt("Auto", 0) > 0;
        }

        public void SetPlayerPrefAuto(bool bAuto)
        {
            PlayerPrefs.SetInt("Auto", (!bAuto) ? 0 : 1);
        }
        #endregion

        #region Event Register
        /// <summary>
        /// Each Register method adds one of this class's handlers to the matching fighter event,
        /// and its UnRegister partner removes the same handler. Most handlers index HudMap, so the
        /// fighter should go through AddFighterInfoHUD before it is registered.
        /// </summary>
        public void RegisterHitPointHudEvent(FighterCommander inFighter)
        {
            inFighter.AddHitPointEvent(OnHitPointChanged);
        }
        public void UnRegisterHitPointHudEvent(FighterCommander inFighter)
        {
            inFighter.RemoveHitPointEvent(OnHitPointChanged);
        }

        public void RegisterAngryPointEvent(FighterCommander inFighter)
        {
            inFighter.AddAngryEvent(OnAngryPointChanged);
        }
        public void UnRegisterAngryPointEvent(FighterCommander inFighter)
        {
            inFighter.RemoveAngryEvent(OnAngryPointChanged);
        }

        public void RegisterOnSkillEvent(FighterCommander inFighter)
        {
            inFighter.AddOnSkillEvent(OnSkillLaunch);
        }
        public void UnRegisterOnSkillEvent(FighterCommander inFighter)
        {
            inFighter.RemoveOnSkillEvent(OnSkillLaunch);
        }

        public void RegisterSkillEndEvent(FighterCommander inFighter)
        {
            inFighter.AddSkillEndEvent(OnSkillEnd);
        }
        public void UnRegisterSkillEndEvent(FighterCommander inFighter)
        {
            inFighter.RemoveSkillEndEvent(OnSkillEnd);
        }

        public void RegisterAddBuffEvent(FighterCommander inFighter)
        {
            inFighter.AddAddBuffEvent(OnAddBuffEvent);
        }
        public void UnRegisterAddBuffEvent(FighterCommander inFighter)
        {
            inFighter.RemoveAddBuffEvent(OnAddBuffEvent);
        }

        public void RegisterRemoveBuffEvent(FighterCommander inFighter)
        {
            inFighter.AddRemoveBuffEvent(OnRemoveBuffEvent);
        }
        public void UnRegisterRemoveBuffEvent(FighterCommander inFighter)
        {
            inFighter.RemoveRemoveBuffEvent(OnRemoveBuffEvent);
        }

        public void RegisterPropertyEvent(FighterCommander inFighter)
        {
            inFighter.AddPropertyEvent(OnPropertyEvent);
        }
        public void UnRegisterPropertyEvent(FighterCommander inFighter)
        {
            inFighter.RemovePropertyEvent(OnPropertyEvent);
        }

        public void RegisterTalentSkillEvent(FighterCommander inFighter)
        {
            inFighter.AddTalentSkillEvent(OnTalentSkill);
        }
        public void UnRegisterTalentSkillEvent(FighterCommander inFighter)
        {
            inFighter.RemoveTalentSkillEvent(OnTalentSkill);
        }

        public void RegisterBuffNotifyEvent(FighterCommander inFighter)
        {
            inFighter.AddSkillBuffEvent(OnBuffNotifyEvent);
        }
        public void UnRegisterBuffNotifyEvent(FighterCommander inFighter)
        {
            inFighter.RemoveSkillBuffEvent(OnBuffNotifyEvent);
        }

        public void RegisterIdiotEvent(FighterCommander inFighter)
        {
            inFighter.AddIdiotEvent(OnIdiotNotify);
        }
        public void UnRegisterIdiotEvent(FighterCommander inFighter)
        {
            inFighter.RemoveIdiotEvent(OnIdiotNotify);
        }
        #endregion

        #region Fighter Status
        /// <summary>
        /// Called by the fighter on every HP change. It places a floating number over the fighter's
        /// head, adds camera shake and screen flashes for skill hits, refreshes the item hints when
        /// HP falls below half, and updates the HP bar.
        /// </summary>
        private void OnHitPointChanged(FighterCommander inFighter, int inValue, bool isCritical, bool bHeal)
        {
            // Integer percent of max HP: 350 damage against 1000 HP gives 35. A negative value,
            // such as a heal, uses its absolute size.
            int t_Rate = Mathf.Abs(inValue) * 100 / inFighter.TempTotalHP;

            Vector3 inOffsetPos = inFighter.GetTransform().position;
            inOffsetPos.y += BattleHelper.GetSkillSpawnTypeOffset(inFighter.BoundSizeY, eEffectSpawnPos.Head);

            // Converts the world point to screen space with the main camera, then into the UI
            // camera's world space. z is then fixed at 10.
            Vector3 final = Camera.main.WorldToScreenPoint(inOffsetPos);
            final = this.NewUICamera.ScreenToWorldPoint(final);
            Vector3 inPos = new Vector3(final.x, final.y, 10f);

            this.PlayNewHitHud(inPos, inValue, isCritical, bHeal);

            //trigger HitPunch
            if(inValue > 0 && inFighter.IsSkillAtk == true) {
                MyBattleCam.PunchCamera(new Vector2(0.3f, 0.2f), 0.3f, 14, 1f);
                this.Flash((t_Rate > 33) ? E_Flash.Strong : E_Flash.Normal);
                if(inFighter.MySide == E_Side.Player) {
                    this.Flash(E_Flash.Red);
                }
            }

            // Integer half of max HP: with 1001 max HP, half is 500, so the hint refresh runs only
            // once HP is 499 or less.
            if(inFighter.TempTotalHP / 2 > inFighter.Hp) {
                RefreshUsableItemHint();
            }

            UpdateFighterHpUI(inFighter);
        }

        public void UpdateFighterHpUI(FighterCommander inFighter)
        {
            // The fighter must already be in HudMap, or the indexer throws.
            HudMap[inFighter].UpdateHP(inFighter.Hp, inFighter.TempTotalHP);
        }

        /// <summary>
        /// Unlike PlayNewHitHud, this leaves the pooled object under its current parent and plays
        /// it through CS_HitHUDObj, passing isInit along.
        /// </summary>
        private void PlayHitHud(Vector3 inPosition, int inValue, bool isCritical, bool isInit = false, bool bHeal = false)
        {
            GameObject t_Hud = ObjectPoolManager.CreatePooled(HitHUDObject, inPosition, Quaternion.identity);
            CS_HitHUDObj t_HudObj = t_Hud.GetComponent<CS_HitHUDObj>();
            if(t_HudObj != null) {
                t_HudObj.Play(inValue, inPosition, isInit, isCritical, bHeal);
            }
        }

        /// <summary>
        /// Reparents the pooled HUD under NewUICanvas, so the UI-camera position computed by
        /// callers applies. Nothing is played if the pool returns null or the object lacks a
        /// VFXHitHUD.
        /// </summary>
        private void PlayNewHitHud(Vector3 inPosition, int inValue, bool isCritical = false, bool bHeal = false)
        {
            GameObject t_Hud = ObjectPoolManager.CreatePooled(HitHUDObject, inPosition, Quaternion.identity);
            if(t_Hud != null) {
                Transform t_Tran = t_Hud.transform;
                t_Tran.SetParent(NewUICanvas.transform);
                VFXHitHUD t_HudObj = t_Hud.GetComponent<VFXHitHUD>();
                if(t_HudObj != null) {
                    t_HudObj.Play(inPosition, inValue, isCritical, bHeal);
                }
            }
        }

        /// <summary>
        /// Floating text shown for 1 s under NewUICanvas. ProcessUseItem uses it for the "Oops!"
        /// popup.
        /// </summary>
        public void PlayHitHudOops(Vector3 inPosition, string inString)
        {
            GameObject t_Hud = ObjectPoolManager.CreatePooled(TextHUDObject, inPosition, Quaternion.identity);
            if(t_Hud != null) {
                t_Hud.transform.SetParent(NewUICanvas.transform);
                VFXTextHUD t_HudObj = t_Hud.GetComponent<VFXTextHUD>();
                if(t_HudObj != null) {
                    t_HudObj.PlayText(inString, 1f, inPosition);
                }
            }
        }

        /// <summary>
        /// Updates the AP bar. The leader-skill talk is shown on every AP change for which the
        /// AtkTwiceByFullAngry condition holds, not only the first one.
        /// </summary>
        private void OnAngryPointChanged(FighterCommander inFighter, int inCurrent, int inTotal)
        {
            HudMap[inFighter].UpdateAP(inCurrent, inTotal);
            if(LeaderSkillSystem.Instance.IsConditionOK(eLeaderSkill.AtkTwiceByFullAngry, inFighter)) {
                this.ShowLeaderSkillTalk(inFighter);
            }
        }

        /// <summary>
        /// Clones the CharacterInfoObj template under BattleUIObj. The HUD starts with its UI
        /// hidden but its visibility flag on, so a later ShowFighterInfoUI call reveals it.
        /// Dictionary.Add throws if the fighter was already added. If the clone has no FighterHUD,
        /// it stays in the scene but is never mapped.
        /// </summary>
        public void AddFighterInfoHUD(FighterCommander inFighter)
        {
            GameObject obj = Instantiate(CharacterInfoObj, Vector3.zero, Quaternion.identity) as GameObject;
            if(obj == null) {
                return;
            }
            obj.transform.SetParent(BattleUIObj.transform);
            obj.name = inFighter.name + " HUD";
            FighterHUD t_HUD = obj.GetComponent<FighterHUD>();
            if(t_HUD != null) {
                t_HUD.Init(inFighter);
                t_HUD.ShowUI(false);
                t_HUD.SetVisable(true);
                this.HudMap.Add(inFighter, t_HUD);
            }
        }

        /// <summary>
        /// Re-runs Init on a fighter that is already mapped, for example after its data has
        /// changed.
        /// </summary>
        public void UpdateFighterInfoHUD(FighterCommander inFighter)
        {
            if(this.HudMap[inFighter] != null) {
                this.HudMap[inFighter].Init(inFighter);
            }
        }

        /// <summary>
        /// Called to keep HUDs above their fighters. RefreshBound runs first so that BoundSizeY is
        /// current: a fighter at y = 1 with bound height 1.5 places its HUD at 1 + 1.5 + 0.1 = 2.6.
        /// The property icon is refreshed on the same pass.
        /// </summary>
        public void UpdateFighterInfoHUDPosition()
        {
            foreach(KeyValuePair<FighterCommander, FighterHUD> data in this.HudMap) {
                data.Key.RefreshBound();
                Vector3 t_Pos = data.Key.GetTransform().position;
                t_Pos.y += data.Key.BoundSizeY + HpHeightOffset;
                data.Value.UpdatePosition(t_Pos);
                data.Value.SetPropertyImage(data.Key.Property);
            }
        }

        /// <summary>
        /// Dead fighters are skipped, so their HUDs keep whatever state they were left in.
        /// </summary>
        public void ShowFighterInfoUI(bool bShow, float delay = 0f)
        {
            foreach(KeyValuePair<FighterCommander, FighterHUD> data in this.HudMap) {
                if(!data.Key.IsDead) {
                    data.Value.ShowUI(bShow, delay);
                }
            }
        }

        /// <summary>
        /// Refreshes the HP bars of every living fighter.
        /// </summary>
        public void UpdateFighterUpUI()
        {
            foreach(KeyValuePair<FighterCommander, FighterHUD> data in this.HudMap) {
                if(true != data.Key.IsDead) {
                    UpdateFighterHpUI(data.Key);
                }
            }
        }

        /// <summary>
        /// Does nothing for a dead fighter. Otherwise the fighter must be in HudMap.
        /// </summary>
        public void ShowFighterInfoUI(FighterCommander inFighter, bool bShow, float delay = 0f)
        {
            if(inFighter.IsDead != true) {
                this.HudMap[inFighter].ShowUI(bShow, delay);
            }
        }

        public void SetFighterInfoVisable(bool bShow)
        {
            foreach(KeyValuePair<FighterCommander, FighterHUD> data in this.HudMap) {
                if(!data.Key.IsDead) {
                    data.Value.SetVisable(bShow);
                }
            }
        }

        /// <summary>
        /// Sets renderer visibility on every mapped fighter except the caster and the listed
        /// targets. During a skill this hides everyone else, and showing them again uses the same
        /// exclusions.
        /// </summary>
        public void ShowFighterRenderer(bool bShow, FighterCommander inSelf, List<FighterCommander> inList)
        {
            foreach(KeyValuePair<FighterCommander, FighterHUD> data in this.HudMap) {
                FighterCommander key = data.Key;
                if(key == inSelf) {
                    continue;
                }
                if(inList.Contains(key)) {
                    continue;
                }
                key.SetRendererVisable(bShow);
            }
        }
        #endregion

        #region HUD Event
        /// <summary>
        /// Starts the active-skill cut-in. It hides the controls, blocks input, follows the caster
        /// with the camera and hides non-participants, then freezes time while ActiveSkillPanel
        /// plays. The panel receives RewindSkillHUD as its callback to resume play, and OnSkillEnd
        /// undoes the rest later.
        /// </summary>
        private void OnSkillLaunch(FighterCommander inFighter)
        {
            //drop camera & focus
            Singleton<AudioSingleton>.Instance.PlayPool(InfoSP.SfxStartSkill, 0f);
            this.ShowBattleUITween(false);
            this.UIBlocker.SetActive(true);
            this.MyBattleCam.PlayMovement(eCameraMovementType.FollowCharacter, inFighter.GetSkeletonTransform());

            ActiveSkillPanel panel = CanvasControl.Instance.ShowPanel<ActiveSkillPanel>("UGuiPrefabs/SkillTransition");
            if(panel != null) {
                panel.Refresh(inFighter, RewindSkillHUD);
            }

            this.SkillBackground(true);
            this.ShowFighterRenderer(false, inFighter, inFighter.FinalTargetList);
            this.SetFighterInfoVisable(false);
            this.ShowFighterInfoUI(false, 0f);
            // Time scale 0 freezes the battle during the cut-in panel. The skill use is logged
            // with a flag for whether a boss is among its final targets.
            MyBattleMode.SetTimeScale(0f, false, false);
            MyCTBSystem.ActiveInputObjects(false);
            MyBattleMode.AddUseSkillList(inFighter.NowSkill.ID, inFighter.IsFinalTargetHaveBoss());

            // 主動技發動時關閉 Support UI
            CanvasControl.Instance.HidePanel<SupportUI>(null);
        }

        /// <summary>
        /// Callback from ActiveSkillPanel. It resumes at scale 1 and switches the camera to the
        /// skill's own movement type. The speed-up scale comes back only in OnSkillEnd.
        /// </summary>
        public void RewindSkillHUD(FighterCommander inFighter)
        {
            MyBattleMode.SetTimeScale(1f, false, false);
            MyBattleCam.PlayMovement(inFighter.NowSkill.CamMoveType, inFighter.GetSkeletonTransform());
            CanvasControl.Instance.HidePanel<ActiveSkillPanel>(null);
        }

        /// <summary>
        /// Reverses OnSkillLaunch. The time scale comes from MyBattleMode.TimeScale, so a battle
        /// sped up to 2 returns to 2 rather than 1. The fighter HUDs reappear after 0.5 s, and only
        /// while enemies are still alive.
        /// </summary>
        private void OnSkillEnd(FighterCommander inFighter)
        {
            // rewind camera & focus
            MyBattleMode.SetTimeScale(1f * MyBattleMode.TimeScale, true, false);
            MyCTBSystem.ActiveInputObjects(true);
            MyBattleCam.PlayMovement(eCameraMovementType.Original, null);
            this.ShowBattleUITween(true);
            this.SkillBackground(false);
            this.ShowFighterRenderer(true, inFighter, inFighter.FinalTargetList);
            this.SetFighterInfoVisable(true);
            this.UIBlocker.SetActive(false);
            if(MyBattleMode.IsEnemyAlive()) {
                this.ShowFighterInfoUI(true, 0.5f);
            }
        }

        public void SkillBackground(bool bForward)
        {
            NewSkillSpeedLine.SetActive(bForward);
        }

        private void OnTalentSkill(FighterCommander inFighter)
        {
            // Player talents slide in from -700 and enemy talents from +700 with the default
            // offset. The icon and outline use index 1 for the player and 0 for the enemy.
            float offset = (inFighter.MySide == E_Side.Player) ? -MessageOffset : MessageOffset;
            this.PlayMessageText(inFighter.NowSkill.Name, FighterCommander.ShowSkillTextDuration, offset);
            int idx = 0;
            if(inFighter.MySide == E_Side.Player) {
                idx = 1;
            }
            else {
                idx = 0;
            }
            this.SetMessageIcon(idx);
        }

        /// <summary>
        /// Shows the skill name banner. Running tweens from an earlier message are completed first
        /// so they do not fight the new ones. The text alpha is then forced to 0, so the fade
        /// always starts from transparent.
        /// </summary>
        private void PlayMessageText(string inText, float duration, float inOffset)
        {
            this.MessageTextVisable(true);
            this.MessageUITrans.localPosition = new Vector3(inOffset, this.MessageUITrans.localPosition.y, this.MessageUITrans.localPosition.z);

            if(this.MsgImageTween != null) {
                this.MsgImageTween.Complete();
            }
            if(this.MsgTextTween != null) {
                this.MsgTextTween.Complete();
            }
            if(this.MsgMoveTween != null) {
                this.MsgMoveTween.Complete();
            }

            Color t_TextColor = MessageText.color;
            t_TextColor.a = 0f;
            MessageText.color = t_TextColor;

            // Two yoyo loops fade in over duration and back out over another duration. The image
            // peaks at 0.7 alpha and the text at 1. The slide to x = 0 takes a third of the
            // duration. MessageUIObj stays active after the fade ends.
            this.MsgImageTween = this.MessageBaseImage.DOFade(0.7f, duration).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutQuart).SetAutoKill(true);
            this.MsgTextTween = this.MessageText.DOFade(1f, duration).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutQuart).SetAutoKill(true);
            this.MsgMoveTween = MessageUIObj.transform.DOLocalMoveX(0f, duration / 3f, false).SetEase(Ease.InOutQuart).SetAutoKill(true);
            this.MessageText.text = inText;
        }

        private void SetMessageIcon(int inIdx)
        {
            // The icon and outline colour share one index, so both always switch sides together.
            this.MessageIcon.SetImage(inIdx);
            this.MessageOutline.SetColor(inIdx);
        }

        private void MessageTextVisable(bool bShow)
        {
            this.MessageUIObj.SetActive(bShow);
        }

        public void Flash(E_Flash _flash)
        {
            // E_Flash values other than Normal, Strong and Red do nothing.
            switch(_flash) {
                case E_Flash.Normal:
                    this.FlashNormal.PlayForward(null);
                    break;
                case E_Flash.Strong:
                    this.FlashStrong.PlayForward(null);
                    break;
                case E_Flash.Red:
                    this.FlashRed.PlayForward(null);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A buff change can change which items have a valid target, so the usable-item glow is
        /// recomputed after the status icon updates.
        /// </summary>
        public void OnAddBuffEvent(FighterCommander inFighter, E_SkillKind_Target eType, bool bGood, int inCount)
        {
            this.HudMap[inFighter].AddStatus(eType, bGood, inCount);
            RefreshUsableItemHint();
        }

        public void OnRemoveBuffEvent(FighterCommander inFighter, E_SkillKind_Target eType, bool bGood, int inCount)
        {
            // RemoveStatus receives only the type and the good/bad flag. inCount is not passed on.
            this.HudMap[inFighter].RemoveStatus(eType, bGood);
            RefreshUsableItemHint();
        }

        public void ClearBuffStatus(FighterCommander inFighter)
        {
            this.HudMap[inFighter].ClearStatus();
        }

        public void OnPropertyEvent(FighterCommander inFighter)
        {
            // Updates the property icon and refreshes the leader-skill view that depends on
            // property.
            this.HudMap[inFighter].SetPropertyImage(inFighter.Property);
            LeaderSkillSystem.Instance.UpdateViewData(eLeaderSkill.AngrySpeedUpByProperty, E_Skill_Amount.Percent);
        }

        /// <summary>
        /// Builds a floating buff hint from the skill-kind hint template with three arguments:
        /// signed value, "%" or empty, and the number of rounds. If the template is empty, nothing
        /// is shown and the item hints are not refreshed.
        /// </summary>
        public void OnBuffNotifyEvent(FighterCommander inFighter, E_SkillKind_Target inType, E_SkillKind inKind, int inValue, E_Skill_Amount inAmount, int inRound)
        {
            string msg = string.Empty;
            string basicMsg = ManagerData.GameData.GetSkillKindDataHint(inType);
            string value = string.Empty;
            if(string.IsNullOrEmpty(basicMsg)) {
                return;
            }

            // Reduction negates the value, so 20 becomes "-20". Any other kind is prefixed with
            // "+". For example, +15 percent for 3 rounds passes "+15", "%" and "3".
            if(inKind == E_SkillKind.Reduction) {
                value = (-inValue).ToString();
            }
            else {
                value = "+" + inValue.ToString();
            }

            msg = string.Format(basicMsg, value,
                (inAmount == E_Skill_Amount.Percent) ? "%" : string.Empty, inRound.ToString());

            this.ShowFighterHint(inFighter, msg);
            RefreshUsableItemHint();
        }

        public void ShowFighterHint(FighterCommander inFighter, string inMessage)
        {
            // The hint spawns at the fighter's HUD position, moves under NewUICanvas and lasts
            // BuffHintDuration, which is 2 s by default.
            Vector3 inPos = this.HudMap[inFighter].GetTransform().position;
            GameObject t_Buff = ObjectPoolManager.CreatePooled(BuffHintHUD, inPos, Quaternion.identity);
            if(t_Buff != null) {
                t_Buff.transform.SetParent(NewUICanvas.transform);
                VFXTextHUD t_BuffObj = t_Buff.GetComponent<VFXTextHUD>();
                if(t_BuffObj != null) {
                    t_BuffObj.PlayText(inMessage, BuffHintDuration, inPos);
                }
            }
        }

        public void OnIdiotNotify(FighterCommander inFighter)
        {
            // The fighter must be in HudMap.
            this.HudMap[inFighter].ShowLoveEmoji(true);
        }

        public void ShowLeaderSkillTalk(FighterCommander inFighter)
        {
            // No talk is shown when no leader skill is set. Otherwise the skill name appears for 1
            // s.
            if(LeaderSkillSystem.Instance.SkillType == eLeaderSkill.None) {
                return;
            }
            this.ShowFighterTalk(inFighter, LeaderSkillSystem.Instance.SkillName, 1f);
        }

        public void ShowFighterTalk(FighterCommander inFighter, string inMsg, float inDuration)
        {
            // Empty or null messages are dropped before HudMap is touched.
            if(string.IsNullOrEmpty(inMsg)) {
                return;
            }
            HudMap[inFighter].ShowTalk(inMsg, inDuration);
        }
        #endregion

        #region Event
        public void OnSettingSpeedClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            this.bSpeedUp = !this.bSpeedUp;
            this.SetSpeedUpIcon(this.bSpeedUp);
            this.SetPlayerPrefSpeedUp(this.bSpeedUp);
            // Toggles between 1x and 2x time scale and stores the choice, so the next battle's
            // Start can restore it.
            this.MyBattleMode.SetTimeScale((!this.bSpeedUp) ? 1f : 2f, true, true);
        }

        public void OnSettingPauseClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            // Pausing opens BattlePausePanel. Toggling back only flips the flag and the icon.
            this.MyBattleMode.IsPause = !this.MyBattleMode.IsPause;
            this.SetPauseIcon(this.MyBattleMode.IsPause);
            if(this.MyBattleMode.IsPause) {
                BattlePausePanel panel = CanvasControl.Instance.ShowPanel<BattlePausePanel>("UGuiPrefabs/BattlePausePanel");
                if(panel != null) {
                    panel.Refresh();
                }
            }
        }

        /// <summary>
        /// Take Care : AutoSkill means Auto CTB skill.
        /// </summary>
        public void OnSettingAutoClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            this.bAuto = !this.bAuto;
            this.SetAutoIcon(this.bAuto);
            this.SetPlayerPrefAuto(this.bAuto);
            // The flag is copied into the static BattleHelper.IsAutoSkill so that code outside
            // this component can read it.
            BattleHelper.IsAutoSkill = this.bAuto;
        }
        #endregion

        #region Item UI
        public void UpdateItemProgress()
        {
            // Forwarded to the item controller.
            MyItemController.UpdateItemProgress();
        }

        public void SetItemInfo(List<unitItem> itemList, List<int> countList)
        {
            // The support slot starts inactive until ShowSupportUI offers an item. Each call adds
            // another ReceiveUseItemClick subscription. The "UseItemDuration" game parameter, if
            // present, overrides the inspector value.
            MyItemController.SetItem(itemList, countList);
            MyItemController.ActiveSupportItem(false);
            MyItemController.ClickItemEvent += ReceiveUseItemClick;
            if(ManagerData.GameData.IsParameterValueExist("UseItemDuration")) {
                UseItemDuration = ManagerData.GameData.GetParameterValue("UseItemDuration", 0f);
            }
        }

        /// <summary>
        /// The first enabled skill of kind AddFunction routes the item to the mini-game path. Items
        /// without such a skill go through normal target checks and the trail.
        /// </summary>
        private void ReceiveUseItemClick(int idx, unitItem item, baseSkill[] skills)
        {
            bool bLittleGame = false;
            int lilleGameIdx = 0;
            for(int i = 0; i < skills.Length; i++) {
                if(!skills[i].Enable) {
                    continue;
                }
                if(skills[i].SkillKind == E_SkillKind.AddFunction) {
                    bLittleGame = true;
                    lilleGameIdx = i;
                    break;
                }
            }
            if(bLittleGame) {
                HandleLittleGame(idx, skills[lilleGameIdx], item.DataID);
            }
            else {
                HandleUseItem(idx, item, skills);
            }
        }

        private void HandleLittleGame(int idx, baseSkill inSkill, int itemID)
        {
            // The mini-game path consumes the item immediately, with no target check, trail or
            // refund. It logs the use with a boss flag taken from the enemy list.
            MyItemController.RemoveCount(idx);
            MyCTBSystem.AddLittleGame(inSkill);
            MyBattleMode.AddUseItemList(itemID, BattleHelper.CheckBossExist(MyBattleMode.EnemyFighters));

            RemoveSupportItem(idx);
        }

        /// <summary>
        /// Finds the first enabled skill that has a valid target and uses it to pick where the
        /// trail lands. The item count is taken only when such a skill is found. The target lists
        /// built here are used only for this check; ProcessUseItem builds its own.
        /// </summary>
        private void HandleUseItem(int idx, unitItem item, baseSkill[] skills)
        {
            bool haveTarget = false;
            eItemMessageType eMsg = eItemMessageType.OK;
            List<FighterCommander>[] final = new List<FighterCommander>[skills.Length];
            FighterCommander singleFighter = null;
            Vector3 trailPos = Vector3.zero;
            for(int i = 0; i < skills.Length; i++) {
                if(!skills[i].Enable) {
                    continue;
                }
                //Check valid skill & target
                final[i] = BattleHelper.SelectItemPossibleTargets(skills[i].SkillTarget, MyBattleMode.PlayerFighters, MyBattleMode.EnemyFighters);
                // The CTB-selected fighter is passed only in this first check, not in the later
                // one.
                final[i] = BattleHelper.ProcessItemAvaiableTarget(skills[i].SkillRange, skills[i].SkillKindTraget, skills[i].EffectKindTraget, final[i], out eMsg, MyCTBSystem.GetSelectFighter());

                //Setup
                if(eMsg == eItemMessageType.OK) {
                    haveTarget = true;

                    //Find trail particle pos
                    if(skills[i].SkillRange != E_Skill_Range.All && final[i].Count == 1) {
                        singleFighter = final[i][0];
                        trailPos = singleFighter.transform.position;
                        trailPos.y += BattleHelper.GetSkillSpawnTypeOffset(singleFighter.BoundY, skills[i].SpawnPositionType);
                    }
                    else if(skills[i].SkillTarget == E_Skill_Target.OtherSide) {
                        trailPos = MyBattleMode.SpawnPositionInfo.EnemyMiddle.position;
                    }
                    else if(skills[i].SkillTarget == E_Skill_Target.OurSide) {
                        trailPos = MyBattleMode.SpawnPositionInfo.PlayerMiddle.position;
                    }
                    else {
                        trailPos = MyBattleMode.SpawnPositionInfo.MiddlePosition.position;
                    }

                    // Stops at the first enabled skill whose check returns OK.
                    break;
                }
            }

            // With no valid target, eMsg is the result of the last enabled skill checked, and it
            // decides which hint text appears.
            if(!haveTarget) {
                ShowItemStateMessage(eMsg, idx);
                MyItemController.PlayItemUICancel(idx);
                return;
            }

            //Now, we can use it
            MyItemController.RemoveCount(idx);

            // The count is already deducted here. ProcessUseItem adds it back if its own check
            // fails.
            StartCoroutine(ProcessUseItem(idx, item, skills, trailPos, singleFighter));
        }

        /// <summary>
        /// Flies the trail for UseItemDuration and then checks targets again, because the battle
        /// keeps running during the flight. It then either applies every enabled skill or refunds
        /// the item. The trail goes back to the pool on both paths.
        /// </summary>
        private IEnumerator ProcessUseItem(int idx, unitItem item, baseSkill[] skills, Vector3 trailPos, FighterCommander singleFighter = null)
        {
            Vector3 startPos = MyItemController.GetUIPosition(idx);
            Vector3 finalPos = WorldToNewUIPoint(trailPos);
            GameObject trailObj = SpawnTrailParticle(startPos, finalPos, this.UseItemDuration, MyItemController.GetItemIconName(idx), item.Property);

            yield return new WaitForSeconds(UseItemDuration);

            /// re-check active skill
            bool bActive = false;
            eItemMessageType eMsgType = eItemMessageType.OK;
            List<FighterCommander>[] finalTarget = new List<FighterCommander>[skills.Length];
            for(int i = 0; i < skills.Length; i++) {
                if(!skills[i].Enable) {
                    continue;
                }
                if(singleFighter != null) { //single target

                    //Pre-Check
                    if(singleFighter.IsDead || ((singleFighter.IsAttacking) && singleFighter.MySide == E_Side.Enemy)) {
                        bActive = false;
                        eMsgType = eItemMessageType.NoTarget;
                        break;
                    }

                    //Now, we can check kind...
                    bool bSkill = BattleHelper.IsItemHaveTarget(skills[i].SkillKindTraget, singleFighter, out eMsgType);
                    if(bSkill) {
                        finalTarget[i] = new List<FighterCommander>();
                        finalTarget[i].Add(singleFighter);
                    }
                    else {
                        bool bEffect = BattleHelper.IsItemHaveTarget(skills[i].EffectKindTraget, singleFighter, out eMsgType);
                        if(bEffect) {
                            finalTarget[i] = new List<FighterCommander>();
                            finalTarget[i].Add(singleFighter);
                        }
                    }

                }
                else {  //multi target
                    // Multi-target skills re-select from the current fighter lists, without the
                    // selected fighter.
                    finalTarget[i] = BattleHelper.SelectItemPossibleTargets(skills[i].SkillTarget, MyBattleMode.PlayerFighters, MyBattleMode.EnemyFighters);
                    finalTarget[i] = BattleHelper.ProcessItemAvaiableTarget(skills[i].SkillRange, skills[i].SkillKindTraget, skills[i].EffectKindTraget, finalTarget[i], out eMsgType);
                }

                // bActive becomes true as soon as any enabled skill checks out OK. Later failures
                // do not clear it.
                if(eMsgType == eItemMessageType.OK) {
                    bActive = true;
                    continue;
                }
            }

            //final make sure everything is right
            if(bActive) {
                for(int i = 0; i < skills.Length; i++) {
                    if(!skills[i].Enable) {
                        continue;
                    }
                    // Every enabled skill is applied to its own target list, and each one is
                    // logged separately with a boss flag taken from that list.
                    BattleHelper.ProcessSkillEffect(ref skills[i], finalTarget[i], item.Property);

                    //Log Add Item
                    MyBattleMode.AddUseItemList(item.DataID, BattleHelper.CheckBossExist(finalTarget[i]));
                }

                LeaderSkillSystem.Instance.UpdateViewData(eLeaderSkill.UseItemPlusAtk, E_Skill_Amount.Percent);

                RemoveSupportItem(idx);
            }
            else {
                // Failure undoes HandleUseItem: it shows the hint, cancels the slot UI, restores
                // the count and cooldown, and pops "Oops!" where the trail landed.
                ShowItemStateMessage(eMsgType, idx);
                MyItemController.PlayItemUICancel(idx);
                MyItemController.AddCount(idx);
                MyItemController.RecoveryCoolDown(idx);
                this.PlayHitHudOops(finalPos, "Oops!");
            }

            if(trailObj != null) {
                ObjectPoolManager.DestroyPooled(trailObj);
            }
        }

        /// <summary>
        /// Returns null when no trail prefab is assigned. Otherwise it spawns the trail and tweens
        /// it along a five-point curve from start to to, spinning and shrinking to half scale over
        /// duration, with the item icon loaded into its Image.
        /// </summary>
        public GameObject SpawnTrailParticle(Vector3 start, Vector3 to, float duration, string iconName, E_Property eType = E_Property.Type_Non)
        {
            if(TrailParticleNormal == null) {
                return null;
            }
            GameObject trail = Singleton<VisualEffectSingleton>.Instance.Play(TrailParticleNormal, start, Vector3.zero);
            if(trail != null) {
                // Example with default offsets: from (0, 0) to (8, 10), the inner points are (2,
                // 9), (4, 20) and (6, 15), then the end point (8, 10). All points use the target's
                // z.
                Vector3 v2 = new Vector3(start.x + (to.x - start.x) * 0.25f, start.y + (to.y - start.y) * this.UseItemYOffset[0], to.z);
                Vector3 v3 = new Vector3(start.x + (to.x - start.x) * 0.5f, start.y + (to.y - start.y) * this.UseItemYOffset[1], to.z);
                Vector3 v4 = new Vector3(start.x + (to.x - start.x) * 0.75f, start.y + (to.y - start.y) * this.UseItemYOffset[2], to.z);
                Vector3[] path = new Vector3[] { start, v2, v3, v4, to };

                Transform t_Tran = trail.transform;
                // A Catmull-Rom path passes through every point, which gives the rising and
                // falling arc. The value 10 is the path resolution.
                Tween t_MoveTween = t_Tran.DOPath(path, duration, PathType.CatmullRom, PathMode.Sidescroller2D, 10, null).SetAutoKill(true).SetEase(this.MoveEase);
                // The spin direction depends on whether the target lies left or right of the
                // battle middle.
                bool reverse = MyBattleMode.SpawnPositionInfo.MiddlePosition.transform.position.x > to.x;
                t_Tran.DOBlendableRotateBy(new Vector3(0f, 0f, (!reverse) ? -1080 : 1f), duration, RotateMode.FastBeyond360).SetEase(RotEase).SetAutoKill(true);

                // Reparented under the UI canvas, then scale is reset to 1 before shrinking to
                // 0.5.
                t_Tran.parent = NewUICanvas.transform;
                t_Tran.localScale = Vector3.one;
                t_Tran.DOScale(0.5f, duration).SetEase(MoveEase).SetAutoKill(true);

                Image icon = trail.GetComponentInChildren<Image>();
                if(icon != null) {
                    ManagerBundle.GameBundle.GetSpriteAsync(iconName, E_BundleKind.Icon_Items, icon);
                }
            }

            return trail;
        }

        /// <summary>
        /// Falls back to the unchanged world position when the UI camera or canvas is missing.
        /// Otherwise the result uses the canvas's z so it sits on the UI plane.
        /// </summary>
        private Vector3 WorldToNewUIPoint(Vector3 inPos)
        {
            if(NewUICamera == null || NewUICanvas == null) {
                return inPos;
            }
            Vector3 final = Camera.main.WorldToScreenPoint(inPos);
            Vector3 pos = NewUICamera.ScreenToWorldPoint(final);
            return new Vector3(pos.x, pos.y, NewUICanvas.transform.position.z);
        }

        public void ShowItemStateMessage(eItemMessageType eType, int idx)
        {
            string mgs = string.Empty;
            // Only these five results produce text, looked up as "Battle_Item_" plus the enum
            // name, such as "Battle_Item_FullHp". Other results, and messages that resolve empty,
            // show nothing.
            switch(eType) {
                case eItemMessageType.FullHp:
                case eItemMessageType.FullBuff:
                case eItemMessageType.CleanDebuff:
                case eItemMessageType.Enemy:
                case eItemMessageType.NoTarget:
                    mgs = ManagerData.GameData.GetMessage("Battle_Item_" + eType.ToString());
                    break;
                default:
                    break;
            }

            if(!string.IsNullOrEmpty(mgs)) {
                PlayItemMessageText(idx, mgs, ItemHintDuration);
            }
        }

        public void PlayItemMessageText(int idx, string inString, float inTime)
        {
            MyItemController.PlayItemText(idx, inString, inTime);
        }

        public int GetUseItemTotalCount()
        {
            return MyItemController.GetTotalUseItemCount();
        }

        /// <summary>
        /// Offers the next support item. It needs a non-empty support list and no offer already
        /// pending. On wave 0 with support index 0, the offer is held back by a counter and a
        /// random check.
        /// </summary>
        public void TrySupportItem()
        {
            List<SupportItem> itemList = ManagerTempInfo.Temp.NewBattleCache.SupportList;
            if(itemList == null || itemList.Count == 0) {
                return;
            }

            //No summon screen if...
            if(!EnableSupportItem) {
                return;
            }
            // With the defaults of 5 and 33, the first four gated calls each show the UI only if
            // BattleHelper.RandomRange100(33) returns true. On the fifth call the count reaches 5
            // and the UI shows regardless.
            if(MyBattleMode.BattleInfo.CurWave == 0 && NowSupportIdx == 0) {
                int needCount = ManagerData.GameData.GetParameterInt("TrySupportItemMax", 5);
                int surprise = ManagerData.GameData.GetParameterInt("TrySupportItemRandom", 33);
                TrySupportCount = TrySupportCount + 1;

                if(TrySupportCount < needCount && !BattleHelper.RandomRange100(surprise)) {
                    return;
                }
            }

            ShowSupportUI();
        }

        /// <summary>
        /// Blocks further offers and resets the counter before fetching the item. With no current
        /// item, the support slot is turned off, and offers stay blocked until RemoveSupportItem
        /// runs.
        /// </summary>
        public void ShowSupportUI()
        {
            this.EnableSupportItem = false;
            this.TrySupportCount = 0;

            SupportItem item = ManagerTempInfo.Temp.NewBattleCache.GetNowSupportItem(out NowSupportIdx);
            if(item == null) {
                this.MyItemController.ActiveSupportItem(false);
                return;
            }

            SupportUI panel = CanvasControl.Instance.ShowPanel<SupportUI>("UGuiPrefabs/SupportUI");
            if(panel != null) {
                panel.Refresh(item);
            }
        }

        /// <summary>
        /// Only the support slot, once its count reaches zero, marks the item used and re-enables
        /// offers. Other slots, or a support slot with uses left, change nothing.
        /// </summary>
        public void RemoveSupportItem(int idx)
        {
            if(idx == UIItemController.SupportIdx && MyItemController.GetItemCount(idx) == 0) {
                ManagerTempInfo.Temp.NewBattleCache.UseSupportItem(NowSupportIdx);
                this.EnableSupportItem = true;
                this.TrySupportCount = 0;
            }
        }

        /// <summary>
        /// Sets each slot's glow: off when its count is zero or below, on when some enabled skill
        /// of the item has a target. Slots without a count entry keep their current glow.
        /// </summary>
        public void RefreshUsableItemHint()
        {
            List<UIItemUnit> itemUIList = MyItemController.UIItemList;
            for(int i = 0; i < itemUIList.Count; i++) {
                if(MyItemController.ItemCountList.Count <= i) {
                    continue;
                }
                if(MyItemController.ItemCountList[i] <= 0) {
                    itemUIList[i].PlayUseableVfx(false);
                }
                else if(HaveUsableTarget(MyItemController.SkillInfoList[i])) {
                    itemUIList[i].PlayUseableVfx(true);
                }
                else {
                    itemUIList[i].PlayUseableVfx(false);
                }
            }
        }

        /// <summary>
        /// Checks only player fighters accepted by PickItemCanUseFighter, and only each enabled
        /// skill's SkillKindTraget. It returns true on the first fighter that matches any skill,
        /// and false for an empty skill array or empty pick list.
        /// </summary>
        private bool HaveUsableTarget(baseSkill[] inSkill)
        {
            bool isUsable = false;
            List<FighterCommander> t_PickList = BattleHelper.PickItemCanUseFighter(MyBattleMode.PlayerFighters);
            for(int i = 0; i < inSkill.Length; i++) {
                if(!inSkill[i].Enable) {
                    continue;
                }

                for(int j = 0; j < t_PickList.Count; j++) {
                    isUsable = BattleHelper.IsItemHaveTarget(inSkill[i].SkillKindTraget, t_PickList[j]);
                    if(isUsable) {
                        break;
                    }
                }

                if(isUsable) {
                    break;
                }
            }
            return isUsable;
        }
        #endregion
    }
}
