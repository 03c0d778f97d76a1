/*
 * Runs one wave-based battle scene from loading to the result screen. Start waits for the
 * managers, loads the battle record and its scenery, and fills the player and enemy slots from
 * child objects. It registers every slot with BattleViewSystem and CTBSystem, builds the data for
 * each wave, restores any saved cache, then starts the first wave. Each wave runs fighters in, may
 * play a chat and a boss intro, and starts a CTB round; EndFighting then leads through the enemy
 * retreat to EndWave, which sets up the next wave or calls GameEnd. GameEnd posts the result to
 * the server, resending until a reply arrives, and shows the victory panel or the lose HUD, where
 * the player may pay crystals to continue.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZalviMex
{
    /// <summary>
    /// Awake reads both required components with GetComponent, so they are always present;
    /// ScoreKeeper has no such attribute, so it is fetched the same way without that guarantee.
    /// </summary>
    [RequireComponent(typeof(BattleViewSystem))]
    [RequireComponent(typeof(CTBSystem))]
    public class GameBattleMode : MonoBehaviour
    {
        public bool InverseMode = false;

        [SerializeField]
        public FighterPositionData SpawnPositionInfo;
        [SerializeField]
        public BattleInfo BattleInfo;

        /// <summary>
        /// Slot i of each list is child i of its group object; InitWarData replaces both lists, and
        /// every fighter's TeamList and EnemyList point at these same list objects.
        /// </summary>
        public List<FighterCommander> PlayerFighters;
        public List<FighterCommander> EnemyFighters;

        public BattleCamera MyBattleCam;
        [SerializeField, Range(0, 2)]
        public float TimeScale = 1;
        public Transform BossUITrans;
        /// <summary>
        /// Replaced in Start by the record for the cached battle ID; its Waves and SceneryID are
        /// read throughout.
        /// </summary>
        private baseBattle MyBattleData = new baseBattle();
        /// <summary>
        /// True only between StartFighting and EndFighting; each of those methods checks it so a
        /// second call does nothing.
        /// </summary>
        private bool bStartFight = false;
        /// <summary>
        /// Set once by GameEnd; cleared again only by ProcessRivive after a paid continue.
        /// </summary>
        private bool bGameOver = false;
        private bool bVictory = false;
        private bool bPause = false;
        private bool Initialized = false;
        private BattleStandaloneSetting MyStandalone;
        private BattleViewSystem MyViewSystem;
        private CTBSystem MyCTB;
        private ScoreKeeper MyScore;
        private Transform PlayerGroupTrans;
        private Transform EnemyGroupTrans;
        private Transform ForegroundTrans;
        [HideInInspector]
        public bool IsSkillKOLast;
        /// <summary>
        /// TotalGiftCount comes from the cache's RewardCount; CurDropGift counts the gifts shown so
        /// far and is also the index of the next entry in the cache's DropGift list.
        /// </summary>
        public int TotalGiftCount = 0;
        public int CurDropGift = 0;
        [Range(1, 100)]
        public int FakeDropRate = 50;
        /// <summary>
        /// WaitDropTime is handed to each gift's VFXDropGift and added to the HUD counter delay;
        /// WaitDropInterlude is added to the delay of each gift after the first in one drop.
        /// </summary>
        public float WaitDropTime = 0.5f;
        public float WaitDropInterlude = 0.25f;
        public GameObject GiftItemObject;
        public GameObject GiftMaterialObject;
        public GameObject GiftCoinObject;
        public Transform GiftMoveToTran;
        /// <summary>
        /// Each list keeps distinct IDs through the Add methods at the end of the class;
        /// LoadBattleCache replaces them from the cache's condition data.
        /// </summary>
        public List<int> UseSkillList = new List<int>();
        public List<int> UseSkillToBossList = new List<int>();
        public List<int> UseItemList = new List<int>();
        public List<int> UseItemToBossList = new List<int>();
        public LeaderSkillData LeaderSkill;
        /// <summary>
        /// Set after GameEnd(true) in CheatWin; ShowResult reads it after its delay and skips the
        /// victory panel to its End step.
        /// </summary>
        private bool bCheatWin;
        /// <summary>
        /// _sendEndInfo is the battle-end payload, reused on resend; _battleEndInfo is the server
        /// reply handed to the victory panel.
        /// </summary>
        private JSONObject _sendEndInfo, _battleEndInfo;
        private bool[] _battleEndStars;
        /// <summary>
        /// Becomes true on the first battle-end reply or at once in standalone mode;
        /// CheckIfContinue refuses to act until then.
        /// </summary>
        private bool _battleEndDone;
        /// <summary>
        /// The retry coroutine counts one-second waits in _checkTime; once it reaches _totalTimes
        /// (10) without a reply, the request is sent again.
        /// </summary>
        private int _checkTime;
        private int _totalTimes = 10;
        [HideInInspector]
        private bool _waiting = false;

        public bool IsStartFight { get { return bStartFight; } }
        public bool IsGameOver { get { return bGameOver; } }
        public bool IsVictory { get { return bVictory; } }
        public bool IsPause { get { return bPause; } set { bPause = value; } }
        [HideInInspector]
        public bool IsInitialized { get { return Initialized; } }
        public ScoreKeeper GetScoreKeeper { get { return MyScore; } }
        public BattleViewSystem GetViewSysmte { get { return MyViewSystem; } }
        public baseBattle GetBattleData() { return MyBattleData; }

        public eLeaderSkill LeaderSkillType
        {
            get
            {
                // LeaderSkill is set in InitWarData only when the leader slot holds a character;
                // Start reads this property only after InitWarData has run.
                return this.LeaderSkill.eType;
            }
        }
        void OnDestroy()
        {
            // Unregisters the same events InitWarData registers for every player and enemy slot;
            // the whole unhook is skipped when the view system was never found.
            if (MyViewSystem != null)
            {
                for (int i = 0; i < PlayerFighters.Count; ++i)
                {
                    MyViewSystem.UnRegisterHitPointHudEvent(PlayerFighters[i]);
                    MyViewSystem.UnRegisterAngryPointEvent(PlayerFighters[i]);
                    MyViewSystem.UnRegisterOnSkillEvent(PlayerFighters[i]);
                    MyViewSystem.UnRegisterSkillEndEvent(PlayerFighters[i]);
                    MyViewSystem.UnRegisterAddBuffEvent(PlayerFighters[i]);
                    MyViewSystem.UnRegisterRemoveBuffEvent(PlayerFighters[i]);
                    MyViewSystem.UnRegisterPropertyEvent(PlayerFighters[i]);
                    MyViewSystem.UnRegisterTalentSkillEvent(PlayerFighters[i]);
                    MyViewSystem.UnRegisterBuffNotifyEvent(PlayerFighters[i]);
                    MyViewSystem.UnRegisterIdiotEvent(PlayerFighters[i]);

                    MyCTB.UnRegisterOnAttackEvent(PlayerFighters[i]);
                    MyCTB.UnRegisterOnDeadEvent(PlayerFighters[i]);
                    MyCTB.UnRegisterOnLaunchSkillEvent(PlayerFighters[i]);
                }

                for (int i = 0; i < EnemyFighters.Count; ++i)
                {
                    MyViewSystem.UnRegisterHitPointHudEvent(EnemyFighters[i]);
                    MyViewSystem.UnRegisterAngryPointEvent(EnemyFighters[i]);
                    MyViewSystem.UnRegisterOnSkillEvent(EnemyFighters[i]);
                    MyViewSystem.UnRegisterSkillEndEvent(EnemyFighters[i]);
                    MyViewSystem.UnRegisterAddBuffEvent(EnemyFighters[i]);
                    MyViewSystem.UnRegisterRemoveBuffEvent(EnemyFighters[i]);
                    MyViewSystem.UnRegisterPropertyEvent(EnemyFighters[i]);
                    MyViewSystem.UnRegisterTalentSkillEvent(EnemyFighters[i]);
                    MyViewSystem.UnRegisterBuffNotifyEvent(EnemyFighters[i]);
                    MyViewSystem.UnRegisterIdiotEvent(EnemyFighters[i]);

                    MyCTB.UnRegisterOnAttackEvent(EnemyFighters[i]);
                    MyCTB.UnRegisterOnDeadEvent(EnemyFighters[i]);
                    MyCTB.UnRegisterOnLaunchSkillEvent(EnemyFighters[i]);
                }
            }
            // References are cleared after the unhook so nothing here outlives the scene.
            MyStandalone = null;
            MyViewSystem = null;
            MyCTB = null;
            MyScore = null;
            PlayerGroupTrans = null;
            EnemyGroupTrans = null;
            ForegroundTrans = null;
        }

        void Awake()
        {
            // Resets every state flag before Start runs, so IsInitialized stays false until
            // loading finishes.
            Initialized = false;
            bStartFight = false;
            bGameOver = false;
            bVictory = false;
            bPause = false;

            SetTimeScale(TimeScale);

            // The camera and standalone setting are found by type anywhere in the scene; when no
            // BattleStandaloneSetting exists, MyStandalone stays null and every standalone check
            // takes the online path.
            MyBattleCam = FindObjectOfType(typeof(BattleCamera)) as BattleCamera;
            MyStandalone = FindObjectOfType(typeof(BattleStandaloneSetting)) as BattleStandaloneSetting;
            MyViewSystem = GetComponent<BattleViewSystem>();
            MyCTB = GetComponent<CTBSystem>();
            MyScore = GetComponent<ScoreKeeper>();
        }

        System.Collections.IEnumerator Start()
        {
            // Audio init state is set on here and set off again only at the very end of Start,
            // bracketing the whole load.
            Singleton<Obrivel.GoogleAnalyticsSingleton>.Instance.LogScreen();
            Singleton<Obrivel.AudioSingleton>.Instance.SetInitState(true);

            // Polls every 0.2 s until both managers report ready, because the battle ID, the data
            // tables and the bundles all come from them.
            while (!ManagerData.IsReady || !ManagerMain.IsReady)
                yield return new WaitForSeconds(0.2f);

            int Id = ManagerTempInfo.Temp.NewBattleCache.BattleID;
            // A missing or non-positive ID stops loading here, so Initialized stays false and no
            // wave starts.
            if (Id <= 0)
            {
                Debug.LogError("GameBattleMode start failed by given ID: " + Id.ToString());
                yield break;
            }

            // 根據ID尋找場景資料
            MyBattleData = ManagerData.GameData.GetBattle(Id);
            // The map bundle for the scenery is requested before the scenery prefab is
            // instantiated in InitScenery.
            ManagerBundle.GameBundle.LoadMap(MyBattleData.SceneryID);

            // Waits again for ManagerMain, then the fixed set of six player positions is built
            // before fighters are placed.
            while (!ManagerMain.IsReady)
                yield return new WaitForEndOfFrame();

            // 設定隊伍位置資訊
            SpawnPositionInfo.InitPlayerGroupPosition(6);
            // Order matters: the scenery is awaited first, InitWarData fills the slots and waves,
            // InitItem fills the item bar, and InitDropItem sets drop totals; LoadBattleCache runs
            // last because it overwrites item counts, drop counts, positions and fighter state set
            // by the earlier steps.
            yield return StartCoroutine(InitScenery());
            InitWarData();
            InitItem();
            InitDropItem();
            LoadBattleCache();

            // Runs after InitWarData so LeaderSkillType reads the leader chosen from the current
            // team.
            LeaderSkillSystem.Instance.UpdateViewData(this.LeaderSkillType, E_Skill_Amount.Percent);
            Initialized = true;

            Singleton<Obrivel.AudioSingleton>.Instance.PlayBGM(InfoSP.MusicNormalBattle, true, true, 2f);

            // The transition plays out before the UI is shown, and StartWave follows after a
            // half-second pause.
            MyViewSystem.PlayTransition(false);
            ManagerMain.GameMain.GameStart = true;

            MyViewSystem.ShowBattleUI(true);
            MyViewSystem.ShowCharacterInfo(false);

            yield return new WaitForSeconds(0.5f);
            StartWave();

            yield return new WaitForEndOfFrame();
            Singleton<Obrivel.AudioSingleton>.Instance.SetInitState(false);
        }

        /// <summary>
        /// Builds the whole battlefield: collects slots, fills players from the saved team or
        /// friend helper, places and registers every slot, then builds per-wave enemy data while
        /// collecting effect IDs to preload.
        /// </summary>
        private void InitWarData()
        {

            // 儲存戰場角色引用
            PlayerFighters = new List<FighterCommander>();
            // Fresh lists are created here; fighters later hold references to these exact lists as
            // their TeamList and EnemyList.
            EnemyFighters = new List<FighterCommander>();

            // 友軍角色控制物件
            GameObject PlayGroup = GameObject.Find("FighterPlayGroup");
            if (PlayGroup != null)
            {
                PlayerGroupTrans = PlayGroup.transform;
                // Child order defines slot index, which must match team member order, spawn
                // position order and cache entry order.
                int CCount = PlayerGroupTrans.childCount;
                for (int i = 0; i < CCount; ++i)
                {
                    Transform ChildTrans = PlayerGroupTrans.GetChild(i);
                    PlayerFighters.Add(ChildTrans.GetComponent<FighterCommander>());
                }
            }

            // 敵軍角色控制物件
            GameObject EnemyGroup = GameObject.Find("FighterEnemyGroup");
            if (EnemyGroup != null)
            {
                EnemyGroupTrans = EnemyGroup.transform;
                int CCount = EnemyGroupTrans.childCount;
                for (int i = 0; i < CCount; ++i)
                {
                    Transform ChildTrans = EnemyGroupTrans.GetChild(i);
                    EnemyFighters.Add(ChildTrans.GetComponent<FighterCommander>());
                }
            }

            #region 友軍角色資訊設定
            List<string> LoadList = new List<string>();
            // members is read by slot index and leader is a slot index, not a character ID.
            List<int> team = ManagerSave.Player.PlayerTeams.CurrentTeam.members;
            int iLeader = ManagerSave.Player.PlayerTeams.CurrentTeam.leader;

            for (int i = 0; i < PlayerFighters.Count; ++i)
            {
                unitCharacter playCharacter = null;
                unitEquip playEquip = null;

                // A friend slot takes the helper character and equip from the cache only when the
                // helper's ID is non-zero, and the helper's MoodValue is overwritten with the
                // friendship value; otherwise the slot stays empty.
                if (PlayerFighters[i].IsFriend)
                {
                    if (ManagerTempInfo.Temp.NewBattleCache.FriendCache.ItsID != 0)
                    {
                        playCharacter = ManagerTempInfo.Temp.NewBattleCache.FriendCache.HelperCharacter;
                        playEquip = ManagerTempInfo.Temp.NewBattleCache.FriendCache.HelperEquip;
                        playCharacter.MoodValue = ManagerTempInfo.Temp.NewBattleCache.FriendCache.FriendShip;
                    }
                }
                else
                {
                    // Slots past the end of the team, or holding ID 0, become empty.
                    if (i >= team.Count)
                        playCharacter = null;
                    else
                    {
                        int codeIDcheck = team[i];
                        playCharacter = (codeIDcheck.Equals(0)) ? null : ManagerSave.Player.FindCharacter(team[i]);
                    }
                }

                // Empty slots are marked invalid and skip CTB and effect collection, but the
                // positioning loop below still places and registers them.
                if (playCharacter == null)
                {
                    PlayerFighters[i].SetVaild(false);
                    continue;
                }
                else
                {
                    // LeaderSkill is taken from the character in the leader slot and pushed to
                    // LeaderSkillSystem; when that slot is empty, LeaderSkill keeps its prior
                    // value.
                    if (i == iLeader)
                    {
                        LeaderSkill = playCharacter.LeaderData;
                        LeaderSkillSystem.Instance.Init(this.LeaderSkill);
                    }

                    PlayerFighters[i].IsTeamLeader = i == iLeader;
                    PlayerFighters[i].SetInfo(playCharacter, playEquip, E_GrowClass.Normal);
                    PlayerFighters[i].TeamList = PlayerFighters;
                    PlayerFighters[i].EnemyList = EnemyFighters;
                    PlayerFighters[i].SetScale(1.5f);

                    // Only valid players enter the turn system.
                    MyCTB.AddPlayer(PlayerFighters[i]);

                    // for efx
                    LoadList.Add(playCharacter.NewNormalAttack.EffectID);
                    LoadList.Add(playCharacter.NewNormalAttack.SubEffectID);
                    foreach (baseSkill talent in playCharacter.Talents)
                    {
                        LoadList.Add(talent.EffectID);
                        LoadList.Add(talent.SubEffectID);
                    }
                }
            }
            #endregion

            #region 設定戰鬥站位
            // Only slot 0 receives the position data object.
            PlayerFighters[0].SetBattlePositionData(SpawnPositionInfo);
            for (int i = 0; i < PlayerFighters.Count; ++i)
            {
                // Every slot, empty or not, is placed at its spawn position, gets the same
                // LeaderSkill value and is registered with the view and CTB events; OnDestroy
                // unregisters this same full set.
                PlayerFighters[i].transform.position = SpawnPositionInfo.PlayerSpawnPosition[i].position;
                PlayerFighters[i].LeaderData = this.LeaderSkill;

                MyViewSystem.AddFighterInfoHUD(PlayerFighters[i]);
                MyViewSystem.RegisterHitPointHudEvent(PlayerFighters[i]);
                MyViewSystem.RegisterAngryPointEvent(PlayerFighters[i]);
                MyViewSystem.RegisterOnSkillEvent(PlayerFighters[i]);
                MyViewSystem.RegisterSkillEndEvent(PlayerFighters[i]);
                MyViewSystem.RegisterAddBuffEvent(PlayerFighters[i]);
                MyViewSystem.RegisterRemoveBuffEvent(PlayerFighters[i]);
                MyViewSystem.RegisterPropertyEvent(PlayerFighters[i]);
                MyViewSystem.RegisterTalentSkillEvent(PlayerFighters[i]);
                MyViewSystem.RegisterBuffNotifyEvent(PlayerFighters[i]);
                MyViewSystem.RegisterIdiotEvent(PlayerFighters[i]);

                MyCTB.RegisterOnAttackEvent(PlayerFighters[i]);
                MyCTB.RegisterOnDeadEvent(PlayerFighters[i]);
                MyCTB.RegisterOnLaunchSkillEvent(PlayerFighters[i]);
            }

            // Enemy slots are registered once here for all waves; the data for each wave is
            // applied later by InitEnemyData.
            for (int i = 0; i < EnemyFighters.Count; ++i)
            {
                MyViewSystem.AddFighterInfoHUD(EnemyFighters[i]);
                MyViewSystem.RegisterHitPointHudEvent(EnemyFighters[i]);
                MyViewSystem.RegisterAngryPointEvent(EnemyFighters[i]);
                MyViewSystem.RegisterOnSkillEvent(EnemyFighters[i]);
                MyViewSystem.RegisterSkillEndEvent(EnemyFighters[i]);
                MyViewSystem.RegisterAddBuffEvent(EnemyFighters[i]);
                MyViewSystem.RegisterRemoveBuffEvent(EnemyFighters[i]);
                MyViewSystem.RegisterPropertyEvent(EnemyFighters[i]);
                MyViewSystem.RegisterTalentSkillEvent(EnemyFighters[i]);
                MyViewSystem.RegisterBuffNotifyEvent(EnemyFighters[i]);
                MyViewSystem.RegisterIdiotEvent(EnemyFighters[i]);

                MyCTB.RegisterOnAttackEvent(EnemyFighters[i]);
                MyCTB.RegisterOnDeadEvent(EnemyFighters[i]);
                MyCTB.RegisterOnLaunchSkillEvent(EnemyFighters[i]);
            }
            #endregion

            #region 儲存敵軍隊伍資訊
            for (int i = 0; i < EnemyFighters.Count; ++i)
            {
                EnemyFighters[i].TeamList = EnemyFighters;
                EnemyFighters[i].EnemyList = PlayerFighters;
            }

            /* initialize wave of battle information */
            BattleInfo.TotalWave = MyBattleData.Waves.Count;
            // For each wave, five parallel lists are built indexed by enemy entry j (character,
            // equip, grow class, AI, scale); entry j is later applied to EnemyFighters[j].
            for (int i = 0; i < MyBattleData.Waves.Count; ++i)
            {
                BattleInfo.WaveData tempWave = new BattleInfo.WaveData();
                List<unitCharacter> tempCharacter = new List<unitCharacter>();
                List<unitEquip> tempEquip = new List<unitEquip>();
                List<E_GrowClass> tempGrowClass = new List<E_GrowClass>();
                List<unitAI> tempAI = new List<unitAI>();
                List<float> tempScale = new List<float>();

                baseWave tempWaveData = MyBattleData.Waves[i];
                tempWave.Init();
                tempWave.BossIdx = tempWaveData.BossIdx;

                tempWave.IsRun = tempWaveData.IsRun;
                tempWave.IsTalk = tempWaveData.IsTalk;
                tempWave.Text = tempWaveData.Text;
                tempWave.PreChatID = tempWaveData.PreChatID;
                tempWave.AftChatID = tempWaveData.AftChatID;

                for (int j = 0; j < tempWaveData.Enemys.Length; ++j)
                {
                    // The wave's level is written onto the character object itself; a null
                    // character is kept in the list so the slot stays empty.
                    unitCharacter _enemy = tempWaveData.Enemys[j].Character;
                    if (_enemy != null)
                    {
                        _enemy.Level = tempWaveData.Enemys[j].Level;
                    }

                    tempCharacter.Add(_enemy);

                    // Every entry, even an empty one, gets an equip at its max level so the lists
                    // stay aligned.
                    unitEquip _eq = new unitEquip();
                    _eq.Equip_SetInfo(tempWaveData.Enemys[j].Equip);
                    _eq.Level = _eq.MaxLevel;
                    tempEquip.Add(_eq);

                    tempGrowClass.Add(tempWaveData.Enemys[j].GrowClass);

                    var _ai = new unitAI();
                    // An AIMold of 0 stores a null AI, so SetAI receives null and none of its
                    // skills are preloaded.
                    if (!tempWaveData.Enemys[j].AIMold.Equals(0))
                        _ai.AI_SetInfo(tempWaveData.Enemys[j].AIMold);
                    else
                    {
                        _ai = null;
                    }
                    tempAI.Add(_ai);

                    tempScale.Add(tempWaveData.Enemys[j].CharScale);

                    if (_enemy != null)
                    {
                        if (!LoadList.Exists(x => x == _enemy.NewNormalAttack.EffectID))
                            LoadList.Add(_enemy.NewNormalAttack.EffectID);

                        if (!LoadList.Exists(x => x == _enemy.NewNormalAttack.SubEffectID))
                            LoadList.Add(_enemy.NewNormalAttack.SubEffectID);

                        if (_ai != null)
                        {
                            foreach (AI _aiEntry in _ai.AIList)
                            {
                                foreach (int _skId in _aiEntry.Skills)
                                {
                                    // Each skill referenced by the enemy's AI entries is looked up
                                    // so its effects are preloaded too.
                                    baseSkill _sk = ManagerData.GameData.GetSkill(_skId);
                                    if (!LoadList.Exists(x => x == _sk.EffectID))
                                        LoadList.Add(_sk.EffectID);
                                    if (!LoadList.Exists(x => x == _sk.SubEffectID))
                                        LoadList.Add(_sk.SubEffectID);
                                }
                            }
                        }

                        foreach (baseSkill _talent in _enemy.TalentsForEnemy)
                        {
                            if (!LoadList.Exists(x => x == _talent.EffectID))
                                LoadList.Add(_talent.EffectID);

                            if (!LoadList.Exists(x => x == _talent.SubEffectID))
                                LoadList.Add(_talent.SubEffectID);
                        }
                    }
                }

                tempWave.Enemies = tempCharacter;
                tempWave._EnemyEquips = tempEquip;
                tempWave._EnemyGrowClasses = tempGrowClass;
                tempWave._EnemyAIs = tempAI;
                tempWave._EnemyCharScales = tempScale;

                BattleInfo.Waves.Add(tempWave);
            }

            // BOSS提示資訊 for 兩回合進場
            InitBossIsComingUI();

            // 判斷是否已從暫存中讀回戰鬥資料
            if (ManagerTempInfo.Temp.NewBattleCache.IsCacheExist())
            {
                // When a cache resumes at wave N, CurWave jumps to N and the spawn root is
                // advanced once for every wave 1..N whose IsRun is set, matching the moves
                // NextWaveSetup made live; e.g. N = 2 with only wave 2 running gives one move.
                // Wave 0 never moves the root.
                if (ManagerTempInfo.Temp.NewBattleCache.FinalWave > 0)
                {
                    BattleInfo.CurWave = ManagerTempInfo.Temp.NewBattleCache.FinalWave;
                    for (int i = 1; i <= ManagerTempInfo.Temp.NewBattleCache.FinalWave; ++i)
                    {
                        if (BattleInfo.Waves[i].IsRun)
                        {
                            SpawnPositionInfo.SpawnPointRootMoveNext();
                        }
                    }
                }
            }

            // 物件池增加使用特效的緩衝區
            Vector3 offset = new Vector3(0, -100, 0);
            // Each collected effect is played once 100 units below the scene, so the pool already
            // holds it when the fight needs it.
            for (int i = 0; i < LoadList.Count; ++i)
            {
                if (!string.IsNullOrEmpty(LoadList[i]))
                {
                    Singleton<Obrivel.VisualEffectSingleton>.Instance.Play(LoadList[i], offset,
                        Vector3.zero, true);
                }
            }

            // Fills enemy slots for wave 0, or for the restored wave when a cache was loaded.
            InitEnemyData(BattleInfo.CurWave);
            #endregion
        }

        /// <summary>
        /// Applies one wave's enemy data to the enemy slots and lines up the valid ones; the wave's
        /// entry count must not exceed the number of enemy slots.
        /// </summary>
        private void InitEnemyData(int inWave)
        {
            BattleInfo.WaveData tempWave = new BattleInfo.WaveData();
            List<unitCharacter> tempCharacter = new List<unitCharacter>();
            List<unitEquip> tempEquip = new List<unitEquip>();
            int character_count = 0;
            int Boss_idx = -1;

            tempWave = BattleInfo.Waves[inWave];
            tempCharacter = tempWave.Enemies;
            tempEquip = tempWave._EnemyEquips;
            Boss_idx = tempWave.BossIdx;

            // A null entry marks the slot invalid; every other slot gets its boss flag, stats, AI
            // and scale, and joins the turn system.
            for (int i = 0; i < tempCharacter.Count; ++i)
            {
                // 空位置設定
                if (tempCharacter[i] == null)
                {
                    EnemyFighters[i].SetVaild(false);
                    continue;
                }
                else
                {
                    // Boss設定
                    if (Boss_idx == i)
                        EnemyFighters[i].IsBoss = true;
                    else
                        EnemyFighters[i].IsBoss = false;

                    // Grow class, AI and scale come from the parallel lists built in InitWarData,
                    // at the same index.
                    EnemyFighters[i].SetInfo(tempCharacter[i], tempEquip[i], tempWave._EnemyGrowClasses[i]);
                    EnemyFighters[i].SetAI(tempWave._EnemyAIs[i]);
                    EnemyFighters[i].SetScale(tempWave._EnemyCharScales[i]);

                    MyCTB.AddEnemy(EnemyFighters[i]);

                    ++character_count;
                }
            }

            // 設定其他戰鬥站位
            SpawnPositionInfo.InitEnemyGroupPosition(character_count);
            // Positions are handed out in order, so fighters that are not dead stay packed: with
            // entries [A, null, B], A takes EnemySpawnPosition[0] and B takes [1], provided the
            // empty slot reports IsDead.
            int jj = 0;
            for (int i = 0; i < EnemyFighters.Count; ++i)
            {
                if (EnemyFighters[i].IsDead) continue;
                EnemyFighters[i].transform.position = SpawnPositionInfo.EnemySpawnPosition[jj++].position;
            }
        }


        /// <summary>
        /// Instantiates the scenery prefab asynchronously and waits frame by frame until the
        /// callback clears bWait.
        /// </summary>
        System.Collections.IEnumerator InitScenery()
        {
            string _sceneName = this.MyBattleData.SceneryID;
            if (string.IsNullOrEmpty(_sceneName))
            {
                yield return 0;
            }

            bool bWait = true;
            ManagerBundle.GameBundle.InstantiatePrefabAsync(E_BundleKind.ScenePhotograph, _sceneName,
                delegate (GameObject callback)
                {
                    // The shader reassignment is called before the null check on the loaded
                    // object.
                    ManagerBundle.ReAssignShader(callback);

                    if (callback != null)
                    {
                        Transform _object = callback.transform;
                        // The scenery is placed at a fixed position, and its "foreground" child is
                        // looked up and hidden through SetSceneObjectActive(false).
                        _object.position = new Vector3(0, 2.18f, 23);
                        _object.rotation = Quaternion.identity;
                        ForegroundTrans = callback.transform.FindChild("foreground");
                        SetSceneObjectActive(false);
                    }

                    bWait = false;
                });
            while (bWait)
                yield return new WaitForEndOfFrame();

            yield return 0;
        }

        /// <summary>
        /// Fills the item bar from the player's equipped item IDs; before the main tutorial is
        /// finished, a fixed five-entry list is used instead.
        /// </summary>
        private void InitItem()
        {
            List<unitItem> itemXLS = new List<unitItem>();
            List<int> itemCount = new List<int>();

            string[] _itemList;

            if (Util.FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Main))
                _itemList = ManagerSave.Player.UsingItems;
            else
                _itemList = new string[]{
                    "30001", "33008", "", "", ""
                };

            for (int i = 0; i < _itemList.Length; ++i)
            {
                int ret = 0;
                // An entry that fails to parse leaves ret at zero, and an item that is not found
                // becomes a blank unitItem, so the bar always keeps one entry per slot.
                int.TryParse(_itemList[i], out ret);

                unitItem _unit = ManagerSave.Player.FindItem(ret);

                if (_unit == null)
                    _unit = new unitItem();

                // Clamping between OwnerCount and MaxCounts gives the smaller of the two: 12 owned
                // with a cap of 9 shows 9, and 4 owned shows 4.
                int amount = Mathf.Clamp(_unit.OwnerCount, _unit.OwnerCount, _unit.MaxCounts);

                itemXLS.Add(_unit);
                itemCount.Add(amount);
            }

            // Slot order here is the order used by the five-slot loops in
            // ProcessSendBattleEndToServer and SendBattleEndToServer.
            MyViewSystem.SetItemInfo(itemXLS, itemCount);
        }

        private void StartWave()
        {
            // Starts one wave's entrance: players run for 3 s (unless the wave does not run), the
            // camera pans for 3 s, enemies run for 2.9 s, and the wave HUD shows, then
            // WaitFighterMoving takes over.
            RearrangeSortingOrder();

            PlayerRunToNextField(E_RunMode.Attack, 3f);
            MyBattleCam.PlayHorizontalMove(3f);
            EnemyRunToNextField(E_RunMode.Attack, 2.9f);
            ShowWaveHud();

            StartCoroutine(WaitFighterMoving());
        }

        System.Collections.IEnumerator WaitFighterMoving()
        {
            // The first wait matches the enemy run time, then polling continues until no enemy is
            // still running, so enemies settle before players.
            yield return new WaitForSeconds(2.9f);

            while (BattleHelper.CheckFighterIsRunning(EnemyFighters))
                yield return new WaitForFixedUpdate();
            RearrangeSortingOrder();

            EnemyToNormal();

            yield return new WaitForSeconds(0.1f);

            while (BattleHelper.CheckFighterIsRunning(PlayerFighters))
                yield return new WaitForFixedUpdate();

            PlayerToNormal();
            RearrangeSortingOrder();

            // After a one-second pause, a pre-wave chat plays only when the wave has a PreChatID
            // and this battle has no battle flag yet; that flag is added on a victory reply, so
            // the chat shows only until the first win.
            yield return new WaitForSeconds(1f);

            #region BOSS前講話＋BOSS進場演出
            int chatID = BattleInfo.Waves[BattleInfo.CurWave].PreChatID;
            if (chatID > 0 && !ManagerSave.Flags.HasBattleFlag(ManagerTempInfo.Temp.NewBattleCache.BattleID))
            {
                baseConversation talkData = ManagerData.GameData.GetConversation(chatID);
                var panel = UGui.CanvasControl.Instance.ShowPanel<UGui.TalkPanel>("UGuiPrefabs/TalkPanel");
                // The talk panel calls BossWavePerform when it finishes, joining the no-chat path.
                if (panel != null)
                    panel.Play(talkData, BossWavePerform);
            }
            else
            {
                BossWavePerform();
            }
            #endregion
        }

        private void BossWavePerform()
        {
            #region BOSS進場演出
            // Waves marked IsTalk go through the boss HUD, then ProcessBossAppear (boss music and
            // a one-second pause), before StartFighting; other waves start at once.
            bool bTalkable = BattleInfo.Waves[BattleInfo.CurWave].IsTalk;

            if (bTalkable)
            {
                ShowBossHud(OnBossAppear);
            }
            else
            {
                StartFighting();
            }
            #endregion
        }

        private void OnBossAppear()
        {
            StartCoroutine(ProcessBossAppear());
        }

        System.Collections.IEnumerator ProcessBossAppear()
        {
            Singleton<Obrivel.AudioSingleton>.Instance.PlayBGM(InfoSP.MusicBossBattle, false, true, 0.3f);

            yield return new WaitForSeconds(1f);
            StartFighting();
            yield return null;
        }

        private void StartFighting()
        {
            // The check on both flags stops a second start and stops a start after the battle has
            // ended.
            if (bStartFight || bGameOver) return;

            bStartFight = true;
            MyCTB.SetSystemStatus(eBattleStatus.STARTROUND);

            MyViewSystem.UpdateFighterInfoHUDPosition();
            MyViewSystem.ShowBattleUI(true);
            MyViewSystem.ShowBattleUITween(true);
            MyViewSystem.UpdateFighterUpUI();
            MyViewSystem.ShowFighterInfoUI(true, 0.5f);

            // Attack counts are reset for players, then enemy AI is woken with boss timing when
            // the wave has a boss index of 0 or more.
            BattleHelper.ResetAttackCountRound(PlayerFighters);
            NotifyFighterAI(BattleInfo.Waves[BattleInfo.CurWave].BossIdx < 0 ? E_LaunchTiming.EnemyNormal : E_LaunchTiming.EnemyBoss);

            Util.FrameworkManager.Instance.SendMessage("BattleStart");
            LeaderSkillSystem.Instance.ShowLeaderHint();
        }

        public void EndFighting()
        {
            // Ends the current wave's fight: it stops the turn system, hides the fight UI, plays
            // the after-wave chat if the battle has no flag yet, then runs the enemy retreat.
            if (!bStartFight) return;

            bStartFight = false;
            MyCTB.SetSystemStatus(eBattleStatus.WAITING);
            MyCTB.ClearAttacker();
            MyCTB.ActiveSignSymbol(false);
            MyCTB.ClearSignSymbol();

            MyViewSystem.ShowBattleUITween(false);
            MyViewSystem.ShowFighterInfoUI(false, 0f);

            int chatID = BattleInfo.Waves[BattleInfo.CurWave].AftChatID;
            if (chatID > 0 && !ManagerSave.Flags.HasBattleFlag(ManagerTempInfo.Temp.NewBattleCache.BattleID))
            {
                // 轉場劇情
                baseConversation talkData = ManagerData.GameData.GetConversation(chatID);

                var panel = UGui.CanvasControl.Instance.ShowPanel<UGui.TalkPanel>("UGuiPrefabs/TalkPanel");
                if (panel != null)
                    panel.Play(talkData, EnemyRetreat);
            }
            else
            {
                EnemyRetreat();
            }
        }

        private void EnemyRetreat()
        {
            StartCoroutine(ProcessEnemyRetrest());
        }

        private void EndWave()
        {
            // CurWave advances first, so reaching TotalWave means every wave is cleared: with 3
            // waves, finishing wave index 2 makes CurWave 3 and calls GameEnd(true).
            ++BattleInfo.CurWave;

            if (BattleInfo.CurWave >= BattleInfo.TotalWave)
            {
                // 勝利結算
                GameEnd(true);
            }
            else
            {
                // 換波演出
                NextWaveSetup();
            }
        }

        private void NextWaveSetup()
        {
            // Reads IsRun from MyBattleData, which holds the same value InitWarData copied into
            // BattleInfo.
            bool bRunable = MyBattleData.Waves[BattleInfo.CurWave].IsRun;
            if (bRunable)
            {
                SpawnPositionInfo.SpawnPointRootMoveNext();
            }

            // The cache is saved after CurWave has advanced, so a resume starts at the new wave;
            // it is saved locally before being sent to the server.
            SaveBattleCache();
            SendBattleCacheToServer();

            InitEnemyData(BattleInfo.CurWave);
            StartWave();
        }

        public void GameEnd(bool bWin)
        {
            // Only the first call has any effect; bVictory is recorded before the end packet is
            // built so the payload and result screens read it.
            if (bGameOver) return;
            bGameOver = true;
            bVictory = bWin;

            // Real time is restored before the result flow so its timed waits are not sped up or
            // slowed.
            SetTimeScale(1f);

            MyCTB.ExitSystem();
            ProcessSendBattleEndToServer();

            MyViewSystem.ShowBattleUI(false);

            if (bVictory)
                GameVictory();
            else
                GameOver();

            Singleton<Obrivel.GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Battle.ToString(), bVictory ? eBattleAction.GameVictory.ToString() : eBattleAction.GameOver.ToString(), ManagerTempInfo.Temp.NewBattleCache.BattleID.ToString(), 0);
        }

        private void GameVictory()
        {
            // In standalone mode the result screen starts here; otherwise ShowResult is started
            // from the server reply in SendBattleEndToServer.
            MyBattleCam.PlayMovement(eCameraMovementType.Original);
            ManagerTempInfo.Temp.NewBattleCache.ClearFailedTalk();

            MyViewSystem.ShowBattleUITween(false);

            if (MyStandalone != null && MyStandalone.IsStandaloneMode())
                StartCoroutine(ShowResult());
        }

        private void GameOver()
        {
            // Living enemies loop their win animation and are made unhittable, and the collider on
            // the CheckIfContinue object is enabled; CheckIfContinue disables it again once the
            // server reply has arrived.
            EnemyPlayAnimation(E_Anim.Win, true);
            BattleHelper.SetFighterSuperMan(EnemyFighters, true);
            MyBattleCam.PlayMovement(eCameraMovementType.Original);
            Singleton<Obrivel.AudioSingleton>.Instance.PlayBGM(InfoSP.MusicLoseBattle, false, false, 0.5f);
            MyViewSystem.ShowLoseHUD(true);

            GameObject.Find("CheckIfContinue").GetComponent<BoxCollider>().enabled = true;
        }

        public void CheatWin()
        {
            // GameEnd runs before bCheatWin is set, but ShowResult waits 0.2 s before reading the
            // flag, so the panel still skips to its End step.
            GameEnd(true);
            bCheatWin = true;

            for (int i = 0; i < EnemyFighters.Count; ++i)
                EnemyFighters[i].SetRendererVisable(false);
        }

        public void CheatNextWave()
        {
            // Clearing the CTB enemy list and calling EndFighting walks the normal retreat and
            // EndWave path without killing anyone.
            MyCTB.ClearEnemyList(EnemyFighters);
            EndFighting();
        }

        System.Collections.IEnumerator ShowResult()
        {
            // After a short wait, every player's skill, charge, AP and death effects are turned
            // off before the victory panel is shown.
            yield return new WaitForSeconds(0.2f);
            for (int i = 0; i < PlayerFighters.Count; ++i)
            {
                if (PlayerFighters[i] != null)
                {
                    PlayerFighters[i].SetSkillReady(false);
                    PlayerFighters[i].SetSkillBoost(false);
                    PlayerFighters[i].SetChargeEffect(false);
                    PlayerFighters[i].SetApMaxEffect(false);
                    PlayerFighters[i].SetDeadEffect(false);
                    PlayerFighters[i].SetHangUpVisable(false);
                }
            }
            var panel = UGui.CanvasControl.Instance.ShowPanel<UGui.BattleVictoryPanel>("UGuiPrefabs/BattleVictoryPanel");
            // _battleEndInfo is the server reply and stays null in standalone mode, where no
            // request is sent; _battleEndStars is computed in both modes.
            panel.Show(PlayerFighters, _battleEndInfo, _battleEndStars);

            if (bCheatWin)
                panel.SetStep(UGui.BattleVictoryPanel.eVictoryStep.End);
        }
        #region Click Callback Events

        public void CheckIfContinue()
        {
            // Does nothing until the battle-end reply has arrived, because continuing depends on
            // the server state left by BattleEnd.
            if (!_battleEndDone)
            {
                Debug.LogWarning("CheckIfContinue wait server respone.");
                return;
            }

            GameObject.Find("CheckIfContinue").GetComponent<BoxCollider>().enabled = false;

            // 還沒教新手補血
            if (!Util.FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.EquipReform)
                && MyStandalone != null && !MyStandalone.EnableStandalone)
            {
                UGui.MessageBox.Instance.Show(
                    ManagerData.GameData.GetMessage("MessageBox_Title_Infomation"),
                    ManagerData.GameData.GetMessage("Battle_TutorialLose"),
                    delegate
                    {
                        Confirm_Leave();
                    });
                return;
            }

            // The cost defaults to 0 when the parameter is missing; the comparison uses its floor,
            // so a cost of 50.7 lets a player with 50 crystals continue.
            float fNeedCrystal = ManagerData.GameData.GetParameterValue(InfoSP.CrystalToContinue, 0f);
            string strDetail = string.Format(
                ManagerData.GameData.GetMessage("Battle_CheckContinue"),
                fNeedCrystal,
                ManagerSave.Player.PlayerCrystal);

            if (ManagerSave.Player.PlayerCrystal < Mathf.FloorToInt(fNeedCrystal) && MyStandalone != null && !MyStandalone.EnableStandalone)
            {
                UGui.MessageBox.Instance.Show(
                    ManagerData.GameData.GetMessage("MessageBox_Title_Infomation"),
                    ManagerData.GameData.GetMessage("Battle_CantContinue"),
                    delegate
                    {
                        Confirm_Leave();
                    });
            }
            else
            {
                UGui.MessageBox.Instance.ShowConfirm(
                    ManagerData.GameData.GetMessage("MessageBox_Title_Question"),
                    strDetail,
                    delegate (bool ret)
                    {
                        if (ret)
                            Confirm_Continue();
                        else
                            Confirm_Leave();
                    });
            }
        }

        private void Confirm_Continue()
        {
            // Refills each non-empty player's HP to TempTotalHP before saving the cache with enemy
            // data, so the cache sent to BattleLazarus records full player HP and the current
            // enemy state.
            MyViewSystem.ShowLoseHUD(false);
            MyViewSystem.SetSpeedUpIcon(false);

            for (int i = 0; i < PlayerFighters.Count; ++i)
            {
                if (PlayerFighters[i].IsEmpty) continue;

                PlayerFighters[i].Hp = PlayerFighters[i].TempTotalHP;
            }

            SaveBattleCache(true);
            ManagerConnect.Battle.BattleLazarus(ManagerTempInfo.Temp.NewBattleCache.GetCache(), delegate (JSONObject _callback)
            {
                string _title = ManagerData.GameData.GetMessage("EventObj_Error");
                // Everything below runs only on a successful reply; crystals are then deducted
                // locally by the floored cost, and the music picks the boss or normal track from
                // the wave's IsTalk flag.
                if (!ManagerInfo.ServerCallbackCheck(_title, _callback))
                    return;

                int fNeedCrystal = Mathf.FloorToInt(ManagerData.GameData.GetParameterValue(InfoSP.CrystalToContinue, 0f));
                Singleton<Obrivel.GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Battle.ToString(), eBattleAction.CostToContinue.ToString(), ManagerTempInfo.Temp.NewBattleCache.BattleID.ToString(), fNeedCrystal);

                MyBattleCam.GrayScale(false);
                EnemyToNormal();
                Singleton<Obrivel.AudioSingleton>.Instance.PlayBGM(BattleInfo.Waves[BattleInfo.CurWave].IsTalk ? InfoSP.MusicBossBattle : InfoSP.MusicNormalBattle, false, true, 2f);

                ManagerSave.Player.PlayerCrystal -= fNeedCrystal;

                BattleHelper.SetFighterSuperMan(EnemyFighters, false);
                StartCoroutine(ProcessRivive());
            });
        }

        System.Collections.IEnumerator ProcessRivive()
        {
            // Revives the fallen players after a short pause, waits two seconds, restores 2x or 1x
            // speed from the speed-up setting, and clears both end flags so StartFighting's check
            // lets the round begin again.
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < PlayerFighters.Count; ++i)
            {
                FighterRevive(PlayerFighters[i]);
            }

            yield return new WaitForSeconds(2.0f);
            SetTimeScale(MyViewSystem.IsSpeedUp ? 2f : 1f);
            bStartFight = bGameOver = false;
            StartFighting();
        }

        public void FighterRevive(FighterCommander inFighter)
        {
            // Only a dead, non-empty fighter is revived; it is added back to the turn system and
            // its HUD is refreshed.
            if (inFighter == null || inFighter.IsEmpty || !inFighter.IsDead) return;
            inFighter.Revive();
            MyCTB.AddPlayer(inFighter);
            MyViewSystem.UpdateFighterInfoHUD(inFighter);
        }

        public void Confirm_Leave()
        {
            SetTimeScale(1f);

            // In enabled standalone mode the scene changes at once, with no transition and no
            // server call.
            if (MyStandalone != null && MyStandalone.EnableStandalone)
            {
                BattleEndChangeScene();
                return;
            }

            // 播放換場特效
            MyViewSystem.PlayTransition(true);
            ManagerTempInfo.Temp.NewBattleCache.ClearTalk();

            // After a finished battle the end result is already sent, so the scene changes
            // directly; leaving mid-battle first sends a BattleSetWave with type 0 and changes
            // scene only on a successful reply.
            if (bGameOver)
            {
                BattleEndChangeScene();
                return;
            }

            #region 中斷戰鬥發封包給server存狀態              
            JSONObject jsobj = new JSONObject();
            jsobj.AddField("type", 0);

            ManagerConnect.Battle.BattleSetWave(jsobj, delegate (JSONObject callback)
            {
                string _title = ManagerData.GameData.GetMessage("EventObj_Error");
                if (!ManagerInfo.ServerCallbackCheck(_title, callback))
                    return;

                BattleEndChangeScene();
            });
            #endregion
        }

        private System.Collections.IEnumerator ProcessEnemyRetrest()
        {
            // The 1.5 s wait is skipped when no wave follows, so the final wave goes straight to
            // EndWave and the victory.
            EnemyRunToNextField(E_RunMode.Retreat, 1.5f);

            if (BattleInfo.CurWave + 1 < BattleInfo.TotalWave)
                yield return new WaitForSeconds(1.5f);

            EndWave();
        }
        #endregion

        #region Utilitys
        private void PlayerRunToNextField(E_RunMode inMode, float duration)
        {
            // Wave 0 always runs in; later waves run only when IsRun is set, leaving players where
            // they stand otherwise.
            if (BattleInfo.CurWave != 0)
            {
                bool bRunable = BattleInfo.Waves[BattleInfo.CurWave].IsRun;
                if (!bRunable)
                {
                    return;
                }
            }

            Transform[] myPosTran;

            switch (inMode)
            {
                case E_RunMode.Attack:
                    myPosTran = SpawnPositionInfo.PlayerBattlePosition;
                    break;
                case E_RunMode.Retreat:
                default:
                    myPosTran = SpawnPositionInfo.PlayerSpawnPosition;
                    break;
            }

            // Every slot, empty or not, runs to the position of the same index.
            for (int i = 0; i < PlayerFighters.Count; ++i)
            {
                Vector3 end = myPosTran[i].position;
                PlayerFighters[i].PlayRunning(end, duration);
            }
        }

        private void PlayerJumpToCenter(E_RunMode inMode, float duration)
        {
            // Attack sends available players to the middle point; any other mode sends living,
            // non-empty players back to their battle positions.
            switch (inMode)
            {
                case E_RunMode.Attack:
                    Vector3 middlePosition = SpawnPositionInfo.MiddlePosition.position;
                    List<FighterCommander> aliveFighters = BattleHelper.PickAvailableFighter(PlayerFighters);

                    for (int i = 0; i < aliveFighters.Count; ++i)
                    {
                        aliveFighters[i].PlayJump(middlePosition, duration);
                    }
                    break;
                case E_RunMode.Retreat:
                default:
                    Transform[] myPosTran = SpawnPositionInfo.PlayerBattlePosition;
                    for (int i = 0; i < PlayerFighters.Count; ++i)
                    {
                        if (PlayerFighters[i].IsDead || PlayerFighters[i].IsEmpty) continue;
                        PlayerFighters[i].PlayJump(myPosTran[i].position, duration);
                    }
                    break;
            }
        }

        private void EnemyRunToNextField(E_RunMode inMode, float duration)
        {
            Transform[] myPosTran;

            switch (inMode)
            {
                case E_RunMode.Attack:
                    myPosTran = SpawnPositionInfo.EnemyBattlePosition;
                    int jj = 0;

                    // Attack hands out battle positions in packed order to fighters that are not
                    // dead, matching InitEnemyData; retreat sends every slot to its own spawn
                    // position and clears its death effect.
                    for (int i = 0; i < EnemyFighters.Count; ++i)
                    {
                        if (EnemyFighters[i].IsDead) continue;

                        Vector3 end = myPosTran[jj++].position;
                        EnemyFighters[i].PlayRunning(end, duration);
                    }
                    break;
                case E_RunMode.Retreat:
                default:
                    myPosTran = SpawnPositionInfo.EnemySpawnPosition;
                    for (int i = 0; i < EnemyFighters.Count; ++i)
                    {
                        Vector3 end = myPosTran[i].position;
                        EnemyFighters[i].PlayRunning(end, duration);
                        EnemyFighters[i].SetDeadEffect(false);
                    }
                    break;
            }
        }

        private void EnemyJumpToCenter(E_RunMode inMode, float duration)
        {
            // On retreat each available enemy jumps to its current position, so it jumps in place.
            List<FighterCommander> aliveFighters = BattleHelper.PickAvailableFighter(EnemyFighters);

            switch (inMode)
            {
                case E_RunMode.Attack:
                    Vector3 middlePosition = SpawnPositionInfo.MiddlePosition.position;

                    for (int i = 0; i < aliveFighters.Count; ++i)
                    {
                        aliveFighters[i].PlayJump(middlePosition, duration);
                    }
                    break;
                case E_RunMode.Retreat:
                default:
                    for (int i = 0; i < aliveFighters.Count; ++i)
                    {
                        aliveFighters[i].PlayJump(aliveFighters[i].GetTransform().position, duration);
                    }
                    break;
            }
        }

        public void PlayerToNormal()
        {
            Vector3 middlePosition = SpawnPositionInfo.MiddlePosition.position;
            for (int i = 0; i < PlayerFighters.Count; ++i)
            {
                // Both this and EnemyToNormal pass the middle position into each fighter's
                // recovery.
                PlayerFighters[i].RecoverNormalAnimation(middlePosition);
            }
        }

        /// <summary>
        /// With bCheck set, dead and empty slots are skipped; without it every slot plays the
        /// animation.
        /// </summary>
        public void PlayerPlayAnimation(E_Anim inAnim, bool bLoop, bool bCheck = false)
        {
            for (int i = 0; i < PlayerFighters.Count; ++i)
            {
                if (bCheck)
                    if (PlayerFighters[i].IsDead || PlayerFighters[i].IsEmpty) continue;
                PlayerFighters[i].PlaySpecifyAnimation(inAnim, bLoop);
            }
        }

        public void PlayerPlayDaze(bool bLoop, bool bCheckAlive)
        {
            for (int i = 0; i < PlayerFighters.Count; ++i)
            {
                if (bCheckAlive)
                    if (PlayerFighters[i].IsDead || PlayerFighters[i].IsEmpty) continue;

                // Cats play Daze2 and dogs play Daze1, each only when its skeleton has that
                // animation; other creature types are left alone.
                if (PlayerFighters[i].MyCreatureType == eCreatureType.Cat)
                {
                    if (PlayerFighters[i].SkeletonAnim.IsAnimationExist(ManagerInfo.Animation(E_Anim.Daze2)))
                        PlayerFighters[i].PlaySpecifyAnimationRecovery(E_Anim.Daze2);
                }
                else if (PlayerFighters[i].MyCreatureType == eCreatureType.Dog)
                {
                    if (PlayerFighters[i].SkeletonAnim.IsAnimationExist(ManagerInfo.Animation(E_Anim.Daze1)))
                        PlayerFighters[i].PlaySpecifyAnimationRecovery(E_Anim.Daze1);
                }
            }
        }

        public void EnemyToNormal()
        {
            Vector3 middlePosition = SpawnPositionInfo.MiddlePosition.position;
            for (int i = 0; i < EnemyFighters.Count; ++i)
            {
                EnemyFighters[i].RecoverNormalAnimation(middlePosition);
            }
        }

        public void EnemyPlayAnimation(E_Anim inAnim, bool bLoop)
        {
            for (int i = 0; i < EnemyFighters.Count; ++i)
            {
                // The loop runs over every enemy slot.
                if (EnemyFighters[i].IsDead || EnemyFighters[i].IsEmpty) continue;
                EnemyFighters[i].PlaySpecifyAnimation(inAnim, bLoop);
            }
        }

        public void EnemyPlayAnimationRecovery(E_Anim inAnim)
        {
            for (int i = 0; i < EnemyFighters.Count; ++i)
            {
                if (EnemyFighters[i].IsDead || EnemyFighters[i].IsEmpty) continue;
                EnemyFighters[i].PlaySpecifyAnimationRecovery(inAnim);
            }
        }

        private void BossPlayAnimation(E_Anim inAnim, bool bLoop)
        {
            for (int i = 0; i < EnemyFighters.Count; ++i)
            {
                // Only living, non-empty boss slots play the animation.
                if (!EnemyFighters[i].IsBoss || EnemyFighters[i].IsDead || EnemyFighters[i].IsEmpty) continue;
                EnemyFighters[i].PlaySpecifyAnimation(inAnim, bLoop);
            }
        }

        private float GetBossAnimationDuration(E_Anim inAnim)
        {
            for (int i = 0; i < EnemyFighters.Count; ++i)
            {
                if (!EnemyFighters[i].IsBoss || EnemyFighters[i].IsDead || EnemyFighters[i].IsEmpty) continue;
                // Returns the duration from the first living boss, or 1 second when none is found.
                return EnemyFighters[i].GetAnimationDuration(inAnim);
            }
            return 1f;
        }

        /// <summary>
        /// 單前回合開始時，如果為自動戰鬥中的回合就喚醒佇列中有自動戰鬥的角色來進行操作
        /// </summary>
        private void NotifyFighterAI(E_LaunchTiming eType)
        {
            // Only enemies that are not dead and use enemy AI are told; the timing is the only
            // real input, passed with null and 0 for the other arguments.
            for (int i = 0; i < EnemyFighters.Count; ++i)
            {
                if (EnemyFighters[i].IsDead) continue;
                if (EnemyFighters[i].UseEnemyAI)
                {
                    EnemyFighters[i].ApplyEnemyAI(eType, null, 0);
                }
            }
        }

        public void SetTimeScale(float _timeScale, bool _fixedTimeScale = true, bool _setTimeScale = true)
        {
            // _setTimeScale controls whether the value is stored in TimeScale; _fixedTimeScale
            // picks Sys_TimeUtility.TimeScale over setting Time.timeScale directly.
            if (_setTimeScale)
                TimeScale = _timeScale;

            if (_fixedTimeScale)
                Sys_TimeUtility.TimeScale = _timeScale;
            else
                Time.timeScale = _timeScale;
        }

        public void BattleEndChangeScene()
        {
            // In standalone mode the managers are torn down (ManagerMain marked not ready and
            // destroyed, the asset bundle manager destroyed and its Instance cleared) and the
            // active scene reloads, so loading starts over from Awake.
            if (MyStandalone != null && MyStandalone.IsStandaloneMode())
            {
                ManagerMain.IsReady = false;
                Destroy(ManagerMain.GameMain.gameObject);

                var obj = AssetBundles.AssetBundleManager.Instance;
                if (obj != null)
                {
                    Destroy(obj.gameObject);
                    AssetBundles.AssetBundleManager.Instance = null;
                }

                UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            }
            else
            {
                ManagerBundle.GameBundle.UnLoadMap(MyBattleData.SceneryID);
                int preSceneIdx = ManagerTempInfo.Temp.NewBattleCache.PreSceneIdx; // 因為要清除Cache，狀先把順序存起來           
                // The target scene is the enum value after the stored index, e.g. a PreSceneIdx of
                // 2 loads E_Scene value 3.
                E_Scene _newScene = (E_Scene)(preSceneIdx + 1);
                ManagerMain.GameMain.ChangeScene(_newScene);
            }
        }

        private void ShowWaveHud()
        {
            // Boss waves also switch to the alert music before the wave banner appears.
            bool bTalkable = BattleInfo.Waves[BattleInfo.CurWave].IsTalk;
            if (bTalkable)
                Singleton<Obrivel.AudioSingleton>.Instance.PlayBGM(InfoSP.MusicAlertBattle, false, true, 2f);

            MyViewSystem.ShowWave(bTalkable, BattleInfo.CurWave, BattleInfo.TotalWave);
        }

        private void ShowBossHud(System.Action inCallback)
        {
            bool bTalkable = BattleInfo.Waves[BattleInfo.CurWave].IsTalk;
            // The boss panel is used only for an IsTalk wave with a valid boss index, a boss
            // character and a panel; in every other case the callback runs at once so the wave
            // flow goes on.
            if (bTalkable)
            {
                int BossIdx = BattleInfo.Waves[BattleInfo.CurWave].BossIdx;
                if (BossIdx >= 0)
                {
                    unitCharacter character = BattleInfo.Waves[BattleInfo.CurWave].Enemies[BossIdx];
                    if (character != null)
                    {
                        BossIsComing panel = UGui.CanvasControl.Instance.ShowPanel<BossIsComing>("UGuiPrefabs/BossIsComing");
                        if (panel != null)
                        {
                            // The panel is re-initialized only when it holds a different boss than
                            // the one InitBossIsComingUI prepared.
                            if (!panel.CheckIsSameBoss(character.DataID))
                                panel.Init(character, BattleInfo.Waves[BattleInfo.CurWave].Text);
                            panel.ShowBossHud(inCallback);
                            return;
                        }
                    }
                }
            }

            if (inCallback != null) inCallback();
        }

        private void InitBossIsComingUI()
        {
            // Scans from the last wave backwards and stops at the first IsTalk wave with a boss,
            // so the panel is prepared with the last boss of the battle.
            for (int iWave = BattleInfo.TotalWave - 1; iWave >= 0; --iWave)
            {
                bool bTalkable = BattleInfo.Waves[iWave].IsTalk;
                if (bTalkable)
                {
                    int BossIdx = BattleInfo.Waves[iWave].BossIdx;
                    if (BossIdx >= 0)
                    {
                        unitCharacter character = BattleInfo.Waves[iWave].Enemies[BossIdx];
                        if (character != null)
                        {
                            BossIsComing panel = UGui.CanvasControl.Instance.ShowPanel<BossIsComing>("UGuiPrefabs/BossIsComing");
                            if (panel != null)
                            {
                                panel.Init(character, BattleInfo.Waves[iWave].Text);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives each fighter a sorting order from its height: order = |y*100 - maxY*100|, so the
        /// highest fighter gets 0 and lower ones get more; e.g. y values 1.2 and 0.5 give 120 and
        /// 50, so the orders are 0 and 70, truncated to ints.
        /// </summary>
        private void RearrangeSortingOrder()
        {
            List<FighterCommander> tempAll = new List<FighterCommander>();
            List<float> tempOrder = new List<float>();
            float maxY = float.MinValue;

            tempAll.AddRange(EnemyFighters);
            tempAll.AddRange(PlayerFighters);

            for (int i = 0; i < tempAll.Count; ++i)
            {
                tempOrder.Add(tempAll[i].transform.position.y * 100f);
            }

            for (int i = 0; i < tempOrder.Count; ++i)
            {
                if (maxY < tempOrder[i]) maxY = tempOrder[i];
            }
            for (int i = 0; i < tempOrder.Count; ++i)
            {
                tempOrder[i] = Mathf.Abs(tempOrder[i] - maxY);
            }
            for (int i = 0; i < tempAll.Count; ++i)
            {
                tempAll[i].SetSortOrder((int)tempOrder[i]);
                // Effect scales are refreshed together with each order change.
                tempAll[i].RefreshVfxScale();
            }

            tempAll.Clear();
            tempOrder.Clear();
            tempAll = null;
            tempOrder = null;
        }

        private void ProcessSendBattleEndToServer()
        {
            #region 星條件判定
            // Stars are computed in both modes so the victory panel has them; standalone mode
            // marks the end as done and sends nothing.
            _battleEndStars = MyScore.GetBattleStar();
            // 決定是否轉播給SERVER
            if (MyStandalone != null && MyStandalone.IsStandaloneMode())
            {
                _battleEndDone = true;
                return;
            }
            #endregion

            #region 送BATTLEEND封包
            JSONObject SubJson = new JSONObject();
            JSONObject DropJson = new JSONObject();

            // The payload object is reused and cleared so a resend carries only this battle's
            // fields.
            if (_sendEndInfo != null)
                _sendEndInfo.Clear();
            else
                _sendEndInfo = new JSONObject();

            _sendEndInfo.AddField("eventid", ManagerTempInfo.Temp.NewBattleCache.EventID);
            _sendEndInfo.AddField("battleid", ManagerTempInfo.Temp.NewBattleCache.BattleID);
            _sendEndInfo.AddField("battlewin", bVictory);

            baseEvent bEvent = ManagerData.GameData.GetEvent(ManagerTempInfo.Temp.NewBattleCache.EventID);
            // Star flags are kept only for Battle or Activity events; for any other event kind
            // each entry is sent as false.
            for (int i = 0; i < _battleEndStars.Length; ++i)
            {
                SubJson.Add(bEvent.Kind == E_EventKind.Battle || bEvent.Kind == E_EventKind.Activity ? _battleEndStars[i] : false);
            }
            _sendEndInfo.AddField("battlestar", SubJson);
            _sendEndInfo.AddField("teamidx", ManagerSave.Player.TeamIndex);

            for (int i = 0; i < 5; i++)
            {
                // Usage per slot is the total at the last sync minus the count left, floored at 0:
                // a total of 5 with 3 left reports 2, and 7 left reports 0.
                int _itemCost = MyViewSystem.MyItemController.ItemTotalCount[i] - MyViewSystem.MyItemController.ItemCountList[i];
                _itemCost = _itemCost >= 0 ? _itemCost : 0;
                DropJson.Add(_itemCost);
            }

            _sendEndInfo.AddField("itemusage", DropJson);
            SendBattleEndToServer();
            #endregion
        }


        System.Collections.IEnumerator RetrySendBattleEndToServer()
        {
            // Resets the done flag and counts one-second waits; after the tenth without a reply it
            // resends, which starts a fresh copy of this coroutine, and it ends once a reply
            // arrives.
            _battleEndDone = false;
            _checkTime = 0;

            while (!_battleEndDone)
            {
                if (_checkTime < _totalTimes)
                {
                    _checkTime++;
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    SendBattleEndToServer();
                    yield break;
                }
            }

            yield break;
        }

        private void SendBattleEndToServer()
        {
            // The retry watcher starts before the request, so a lost reply leads to a resend about
            // every ten seconds.
            StartCoroutine(RetrySendBattleEndToServer());
            ManagerConnect.Battle.BattleEnd(_sendEndInfo, delegate (JSONObject _callback)
            {
                // Only the first reply is handled; later replies to a resent request are ignored.
                if (_battleEndDone) return;
                _battleEndDone = true;

                // Done is set before the reply is checked, so a failed reply ends the retries
                // without showing a result.
                if (!ManagerInfo.ServerCallbackCheck("BattleEnd", _callback))
                    return;

                StartCoroutine(_updateFlags(bVictory));

                ManagerSave.GameSave.UpdateItemJson(_callback);

                // Totals are synced to the current counts so a later usage report starts from this
                // point.
                for (int i = 0; i < 5; ++i)
                {
                    MyViewSystem.MyItemController.ItemTotalCount[i] = MyViewSystem.MyItemController.ItemCountList[i];
                }

                _battleEndInfo = _callback;

                if (bVictory)
                {
                    // The battle flag stored here is what later suppresses the pre- and after-wave
                    // chats for this battle.
                    ManagerSave.Flags.AddBattleFlag(ManagerTempInfo.Temp.NewBattleCache.BattleID, _battleEndStars);
                    StartCoroutine(ShowResult()); // 戰鬥結算顯示UI
                }
            });
        }

        System.Collections.IEnumerator _updateFlags(bool _isWin)
        {
            // Skipped before the main tutorial is finished; otherwise it refreshes event flags,
            // then on a win also mission flags, polling each in turn every 0.1 s until its
            // callback clears _waiting.
            if (!Util.FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Main))
                yield break;

            _waiting = true;
            ManagerSave.Flags.RefreshEventFlags(delegate ()
            {
                _waiting = false;
            });
            while (_waiting)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (!_isWin)
                yield break;

            _waiting = true;
            ManagerSave.Flags.RefreshMissionFlags(delegate ()
            {
                _waiting = false;
            });
            while (_waiting)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        void OnApplicationQuit()
        {
            ManagerInfo.BuhoLog("GameBattleMode", "OnApplicationQuit", ManagerInfo.LogType.Normal);
        }

        void OnApplicationPause(bool bPause)
        {
            // The parameter hides the bPause field; a pause request is raised only when the app
            // goes to background, the game is not over, the main tutorial is finished and the
            // battle is not already paused.
            ManagerInfo.BuhoLog("GameBattleMode", "OnApplicationPause " + bPause.ToString(), ManagerInfo.LogType.Normal);
            if (bGameOver) return;
            if(!Util.FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Main))
                return;
            if (bPause && !IsPause)
                MyViewSystem.OnSettingPauseClick();
        }

        #region SAVE LOAD
        /// <summary>
        /// Saves battle cache到local
        /// </summary>
        private void SaveBattleCache(bool useEnemyData = false)
        {
            // Standalone battles never touch the cache; UseFirstWave is set so LoadBattleCache
            // will accept this cache, and FinalWave records the wave to resume at.
            if (MyStandalone != null && MyStandalone.IsStandaloneMode())
                return;

            ManagerTempInfo.Temp.NewBattleCache.UseFirstWave = true;
            ManagerTempInfo.Temp.NewBattleCache.FinalWave = BattleInfo.CurWave;
            ManagerTempInfo.Temp.NewBattleCache.TotalRound = MyCTB.TotalRound;
            ManagerTempInfo.Temp.NewBattleCache.CurDropCount = CurDropGift;
            #region Save Item Cache
            ManagerTempInfo.Temp.NewBattleCache.SetItemCache(MyViewSystem.MyItemController.ItemCountList, MyViewSystem.MyItemController.ItemTotalCount, MyViewSystem.MyItemController.ItemCD);
            #endregion

            #region 存友軍狀態資料         
            ManagerTempInfo.Temp.NewBattleCache.SetPlayerCache(PlayerFighters);
            // Enemy state is always stored but is restored only when useEnemyData was true, which
            // only the continue path passes.
            ManagerTempInfo.Temp.NewBattleCache.UseEnemyData = useEnemyData;
            ManagerTempInfo.Temp.NewBattleCache.SetEnemyCache(EnemyFighters);
            #endregion

            #region 存霸王條款
            ManagerTempInfo.Temp.NewBattleCache.SetBattleConditionCache(this);
            #endregion
        }

        private void SendBattleCacheToServer()
        {
            // Sent only online and only after the main tutorial; a successful reply is only
            // logged.
            if (MyStandalone != null && MyStandalone.IsStandaloneMode())
                return;

            if(!Util.FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Main))
                return;
            ManagerConnect.Battle.BattleSetWave(
                ManagerTempInfo.Temp.NewBattleCache.GetCache(),
                delegate (JSONObject callback)
                {
                    string _title = "BattleSaveCache";
                    if (!ManagerInfo.ServerCallbackCheck(_title, callback))
                        return;

                    ManagerInfo.BuhoLog(_title, "success " + callback.ToString(), ManagerInfo.LogType.Normal);
                });
        }

        /// <summary>
        /// Loads battle cache 來refresh戰場狀態
        /// </summary>
        private void LoadBattleCache()
        {
            // Restores only when a cache exists and was marked usable by SaveBattleCache, and
            // never in standalone mode.
            if (MyStandalone != null && MyStandalone.IsStandaloneMode())
                return;

            if (!ManagerTempInfo.Temp.NewBattleCache.IsCacheExist() || !ManagerTempInfo.Temp.NewBattleCache.UseFirstWave)
            {
                return;
            }

            MyCTB.TotalRound = ManagerTempInfo.Temp.NewBattleCache.TotalRound;
            CurDropGift = ManagerTempInfo.Temp.NewBattleCache.CurDropCount;
            // The gift total is read again from the cache here, after InitDropItem set it from the
            // same field.
            TotalGiftCount = ManagerTempInfo.Temp.NewBattleCache.RewardCount;
            MyViewSystem.SetDripGiftCount(CurDropGift, 0f);

            #region 物品欄資訊
            int[] _UseItemCount = ManagerTempInfo.Temp.NewBattleCache.ItemCache.UseItemCount;
            int[] _TotalItemCount = ManagerTempInfo.Temp.NewBattleCache.ItemCache.TotalItemCount;
            float[] _itemCD = ManagerTempInfo.Temp.NewBattleCache.ItemCache.ItemCD;
            // Item counts, totals and cooldowns are restored slot by slot from the cached arrays.
            for (int i = 0; i < _UseItemCount.Length; i++)
            {
                MyViewSystem.MyItemController.SetItemDataCount(i, _UseItemCount[i]);
                MyViewSystem.MyItemController.SetItemDataTotal(i, _TotalItemCount[i]);
                MyViewSystem.MyItemController.SetCDData(i, _itemCD[i]);
            }
            #endregion

            #region 刷新站位
            // On wave 0, or on a wave where players run in, they start at spawn positions;
            // otherwise they start at battle positions, because PlayerRunToNextField will not move
            // them.
            if (BattleInfo.Waves[BattleInfo.CurWave].IsRun || BattleInfo.CurWave == 0)
            {
                for (int i = 0; i < PlayerFighters.Count; ++i)
                {
                    PlayerFighters[i].transform.position = SpawnPositionInfo.PlayerSpawnPosition[i].position;
                }
            }
            else
            {
                for (int i = 0; i < PlayerFighters.Count; ++i)
                {
                    PlayerFighters[i].transform.position = SpawnPositionInfo.PlayerBattlePosition[i].position;
                }
            }
            // For later waves the camera pan is applied with zero duration so the view matches the
            // restored field.
            if (BattleInfo.CurWave != 0)
                MyBattleCam.PlayHorizontalMove(0f);
            #endregion

            #region 友軍狀態資訊
            // HP is restored by dealing the missing amount as damage: a total of 1000 with 640
            // cached applies 360. Anger, property, leader counter, buffs and debuffs are then
            // applied on top.
            for (int i = 0; i < PlayerFighters.Count; ++i)
            {
                if (ManagerTempInfo.Temp.NewBattleCache.PlayerCache.Count < i) break;
                if (PlayerFighters[i].IsEmpty) continue;
                NewBattleCache.FighterCacheData IndexPlayerData = ManagerTempInfo.Temp.NewBattleCache.PlayerCache[i];

                // 技能CD
                PlayerFighters[i].SetSkillAttack(IndexPlayerData.UseSkillAtk);

                // HP
                PlayerFighters[i].UpdateHitPoint(PlayerFighters[i].TempTotalHP - IndexPlayerData.Hp, false, false, false);

                // 怒氣值
                PlayerFighters[i].AddAngryValue(IndexPlayerData.Mp, false);

                // 屬性
                PlayerFighters[i].SwitchProperty(IndexPlayerData.eProperty);

                // 隊長技能累積數
                PlayerFighters[i].LeaderData.Counter = IndexPlayerData.LeaderSkillCounter;

                foreach (var item in IndexPlayerData.BuffMap)
                {
                    var _buff = item.Value;
                    PlayerFighters[i].AddBuff(item.Key, _buff.eAmount, _buff.BuffValue, _buff.AvaliableCount);
                }

                foreach (var item in IndexPlayerData.DebuffMap)
                {
                    var _debuff = item.Value;
                    PlayerFighters[i].AddDebuff(item.Key, _debuff.eAmount, _debuff.BuffValue, _debuff.AvaliableCount);
                }
            }
            #endregion

            #region 敵方狀態資訊
            // Enemy HP, property, buffs and debuffs are restored only when the cache was saved
            // from the continue path.
            if (ManagerTempInfo.Temp.NewBattleCache.UseEnemyData)
            {
                for (int i = 0; i < EnemyFighters.Count; ++i)
                {
                    if (ManagerTempInfo.Temp.NewBattleCache.EnemyCache.Count < i) break;
                    if (EnemyFighters[i].IsEmpty) continue;
                    NewBattleCache.FighterCacheData IndexEnemyData = ManagerTempInfo.Temp.NewBattleCache.EnemyCache[i];

                    // HP
                    EnemyFighters[i].UpdateHitPoint(EnemyFighters[i].TempTotalHP - IndexEnemyData.Hp, false, false, false);

                    // 屬性
                    EnemyFighters[i].SwitchProperty(IndexEnemyData.eProperty);

                    foreach (var item in IndexEnemyData.BuffMap)
                    {
                        var _buff = item.Value;
                        EnemyFighters[i].AddBuff(item.Key, _buff.eAmount, _buff.BuffValue, _buff.AvaliableCount);
                    }

                    foreach (var item in IndexEnemyData.DebuffMap)
                    {
                        var _debuff = item.Value;
                        EnemyFighters[i].AddDebuff(item.Key, _debuff.eAmount, _debuff.BuffValue, _debuff.AvaliableCount);
                    }
                }
            }
            #endregion

            #region 霸王條款
            // The condition lists are copied into new lists, so later additions do not change the
            // cache's data.
            UseItemList = new List<int>(ManagerTempInfo.Temp.NewBattleCache.ConditionData.UseItemList);
            UseItemToBossList = new List<int>(ManagerTempInfo.Temp.NewBattleCache.ConditionData.UseItemToBossList);
            UseSkillList = new List<int>(ManagerTempInfo.Temp.NewBattleCache.ConditionData.UseSkillList);
            UseSkillToBossList = new List<int>(ManagerTempInfo.Temp.NewBattleCache.ConditionData.UseSkillToBossList);
            #endregion
        }
        #endregion

        public bool IsEnemyAlive()
        {
            // Returns true at the first slot that is not dead, and false for an empty list.
            for (int i = 0; i < EnemyFighters.Count; ++i)
            {
                if (EnemyFighters[i].IsDead)
                    continue;
                else
                    return true;
            }
            return false;
        }

        public bool IsFinalWave()
        {
            // With 3 waves, IsFinalWave is true on wave 2 and IsBeforeFinalWave is true on waves 1
            // and 2, so callers check IsFinalWave first.
            return (BattleInfo.CurWave >= (BattleInfo.TotalWave - 1));
        }

        public bool IsBeforeFinalWave()
        {
            return (BattleInfo.CurWave >= (BattleInfo.TotalWave - 2));
        }
        #endregion

        #region Little minigame relative

        public void ProcessLittleGameReady(E_AddFuncType inType)
        {
            // Both sides are made unhittable while the minigame runs; only Tangle plays charge
            // animations, with dead and empty players skipped.
            BattleHelper.SetFighterSuperMan(EnemyFighters, true);
            BattleHelper.SetFighterSuperMan(PlayerFighters, true);

            switch (inType)
            {
                case E_AddFuncType.Tangle:
                    PlayerPlayAnimation(E_Anim.Charge, true, true);
                    EnemyPlayAnimation(E_Anim.Charge, true);
                    break;
                case E_AddFuncType.ScreamDuck:
                    break;
                case E_AddFuncType.PropertyRoller:
                    break;
                case E_AddFuncType.HealingChich:
                    break;
            }
        }

        public void ProcessLittleGameStart(E_AddFuncType inType)
        {
            switch (inType)
            {
                case E_AddFuncType.Tangle:
                    // Available fighters jump to the middle point, and the player effects are
                    // hidden until the Tangle result shows them again.
                    PlayerJumpToCenter(E_RunMode.Attack, 0.3f);
                    EnemyJumpToCenter(E_RunMode.Attack, 0.3f);

                    List<FighterCommander> aliveMember = BattleHelper.PickAvailableFighter(PlayerFighters);
                    for (int i = 0; i < aliveMember.Count; ++i)
                    {
                        aliveMember[i].SetVfxVisable(false);
                    }
                    break;
                case E_AddFuncType.ScreamDuck:
                    break;
                case E_AddFuncType.PropertyRoller:
                    break;
                case E_AddFuncType.HealingChich:
                    break;
            }
        }


        public void ProcessLittleGameEnd(E_AddFuncType inType, eLittleGameResult inScore, int inValue)
        {
            // Both sides are made hittable again before the result for the chosen minigame is
            // applied.
            BattleHelper.SetFighterSuperMan(EnemyFighters, false);
            BattleHelper.SetFighterSuperMan(PlayerFighters, false);

            switch (inType)
            {
                case E_AddFuncType.Tangle:
                    StartCoroutine(ProcessLittleGameTangle(inScore, inValue));
                    break;
                case E_AddFuncType.ScreamDuck:
                    ProcessLittleGameScreamDuck(inScore, inValue);
                    break;
                case E_AddFuncType.PropertyRoller:
                    StartCoroutine(ProcessLittleGameRoller(inScore, inValue));
                    break;
                case E_AddFuncType.HealingChich:
                    StartCoroutine(ProcessLittleGameChick(inScore, inValue));
                    break;
            }
        }

        private System.Collections.IEnumerator ProcessLittleGameTangle(eLittleGameResult inScore, int inValue)
        {
            float duration = 1.0f;
            float playerJump = 0.2f;

            // Timeline: players jump back over 0.2 s and daze, wait 1.0 - 0.2 - 0.2 = 0.6 s,
            // enemies jump in place over 1 s, then each available enemy takes damage worked out
            // from its current Hp with inValue as a percent.
            PlayerJumpToCenter(E_RunMode.Retreat, playerJump);

            yield return new WaitForSeconds(playerJump);

            PlayerPlayDaze(true, true);

            List<FighterCommander> targetList = BattleHelper.PickAvailableFighter(PlayerFighters);
            for (int i = 0; i < targetList.Count; ++i)
            {
                targetList[i].SetVfxVisable(true);
            }

            yield return new WaitForSeconds(duration - playerJump - 0.2f);

            EnemyJumpToCenter(E_RunMode.Retreat, duration);

            yield return new WaitForSeconds(duration);

            List<FighterCommander> aliveEnemy = BattleHelper.PickAvailableFighter(EnemyFighters);
            for (int i = 0; i < aliveEnemy.Count; ++i)
            {
                int damage = BattleHelper.TransferValueAmount(aliveEnemy[i].Hp, inValue, E_Skill_Amount.Percent);
                aliveEnemy[i].UpdateHitPoint(damage, false, false, true);
            }
        }

        private void ProcessLittleGameScreamDuck(eLittleGameResult inScore, int inValue)
        {
            // Builds a skill on the spot that confuses the whole enemy side for 2 rounds, with
            // inValue as its success value, then plays the enemies' hit recovery.
            baseSkill effectSkill = new baseSkill();
            effectSkill.SkillTarget = E_Skill_Target.OtherSide;
            effectSkill.SkillRange = E_Skill_Range.All;
            effectSkill.EffectID = ManagerData.GameData.GetSkillKindDataPrefab(E_SkillKind_Target.Confusion);
            effectSkill.EffectKindTraget = E_SkillKind_Target.Confusion;
            effectSkill.EffectSuccess = inValue;
            effectSkill.EffectRound = 2;
            effectSkill.EffectKind = E_SkillKind.Reduction;
            effectSkill.SpawnPositionType = eEffectSpawnPos.Body;

            List<FighterCommander> targetList = BattleHelper.PickAvailableFighter(EnemyFighters);
            BattleHelper.ProcessSkillEffect(ref effectSkill, targetList);

            EnemyPlayAnimationRecovery(E_Anim.Hit);
        }

        private System.Collections.IEnumerator ProcessLittleGameRoller(eLittleGameResult inScore, int inValue)
        {
            // After 3 s the minigame score is turned into a property, and a condition skill
            // applies it to every available player.
            yield return new WaitForSeconds(3.0f);

            E_Property newProperty = BattleHelper.TransferProperty(inScore);

            baseSkill propSkill = new baseSkill();
            propSkill.SkillTarget = E_Skill_Target.OurSide;
            propSkill.SkillRange = E_Skill_Range.All;
            propSkill.SkillKind = E_SkillKind.Condition;
            propSkill.SkillKindTraget = BattleHelper.TransferSkillProperty(newProperty);
            propSkill.EffectID = ManagerData.GameData.GetSkillKindDataPrefab(propSkill.SkillKindTraget);
            propSkill.SpawnPositionType = eEffectSpawnPos.Body;

            List<FighterCommander> targetList = BattleHelper.PickAvailableFighter(PlayerFighters);
            BattleHelper.ProcessSkillEffect(ref propSkill, targetList);
        }

        private System.Collections.IEnumerator ProcessLittleGameChick(eLittleGameResult inScore, int inValue)
        {
            // After 1.5 s every available player is healed by inValue percent of total HP through
            // a skill built on the spot.
            yield return new WaitForSeconds(1.5f);

            baseSkill healSkill = new baseSkill();
            healSkill.SkillTarget = E_Skill_Target.OurSide;
            healSkill.SkillRange = E_Skill_Range.All;
            healSkill.SkillKind = E_SkillKind.Promotion;
            healSkill.SkillKindTraget = E_SkillKind_Target.TotalHP;
            healSkill.EffectID = ManagerData.GameData.GetSkillKindDataPrefab(E_SkillKind_Target.HP);
            healSkill.SpawnPositionType = eEffectSpawnPos.Body;
            healSkill.SkillValue = inValue;
            healSkill.SkillValueAmount = E_Skill_Amount.Percent;

            List<FighterCommander> targetList = BattleHelper.PickAvailableFighter(PlayerFighters);
            BattleHelper.ProcessSkillEffect(ref healSkill, targetList);
        }

        #endregion

        #region usage records
        public void AddUseSkillList(int inID, bool bBoss)
        {
            AddSkillEverUse(inID);
            // Every use goes into the general list; boss uses also go into the boss list, and
            // duplicate IDs are ignored.
            if (bBoss) AddSkillToBossEverUse(inID);
        }

        public void AddSkillEverUse(int inID)
        {
            if (!IsSkillEverUse(inID))
                UseSkillList.Add(inID);
        }

        public bool IsSkillEverUse(int inID)
        {
            bool ret = false;
            if (UseSkillList.Exists(x => x == inID))
                ret = true;
            return ret;
        }

        public void AddSkillToBossEverUse(int inID)
        {
            if (!IsSkillToBossEverUse(inID))
                UseSkillToBossList.Add(inID);
        }

        public bool IsSkillToBossEverUse(int inID)
        {
            bool ret = false;
            if (UseSkillToBossList.Exists(x => x == inID))
                ret = true;
            return ret;
        }

        public void AddUseItemList(int inID, bool bBoss)
        {
            AddItemEverUse(inID);
            if (bBoss) AddItemToBossEverUse(inID);
        }

        public void AddItemEverUse(int inID)
        {
            if (!IsItemEverUse(inID))
                UseItemList.Add(inID);
        }

        public bool IsItemEverUse(int inID)
        {
            bool ret = false;
            if (UseItemList.Exists(x => x == inID))
                ret = true;
            return ret;
        }

        public void AddItemToBossEverUse(int inID)
        {
            if (!IsItemToBossEverUse(inID))
                UseItemToBossList.Add(inID);
        }

        public bool IsItemToBossEverUse(int inID)
        {
            bool ret = false;
            if (UseItemToBossList.Exists(x => x == inID))
                ret = true;
            return ret;
        }
        #endregion

        public void SetSceneObjectActive(bool bActive)
        {
            // Does nothing when the scenery had no "foreground" child.
            if (ForegroundTrans == null) return;
            ForegroundTrans.gameObject.SetActive(bActive);
        }

        private void InitDropItem()
        {
            // The drop total comes from the cache's reward count, and the shown count starts at 0
            // until LoadBattleCache restores it.
            TotalGiftCount = ManagerTempInfo.Temp.NewBattleCache.RewardCount;
            CurDropGift = 0;
        }

        public void PerformDropItem(FighterCommander inFighter)
        {
            // Kills on the Blue side never drop, and nothing drops once all gifts are shown.
            if (inFighter == null || inFighter.MySide == CTBSystem.E_BattleSide.Blue) return;
            if (CurDropGift >= TotalGiftCount) return;

            // On the final wave, the kill that clears it drops every remaining gift; earlier kills
            // drop one at FakeDropRate percent.
            if (IsFinalWave())
            {
                if (BattleHelper.CheckFighterAllDead(EnemyFighters))
                {
                    // All in
                    int all = TotalGiftCount - CurDropGift;
                    // With 5 gifts and 4 shown, the clearing kill drops the last one.
                    if (all > 0)
                    {
                        ProcessDropItem(inFighter, CurDropGift, all);
                        CurDropGift += all;
                    }
                    return;
                }
                else
                {
                    if (!BattleHelper.RandomRange100(FakeDropRate))
                        return;
                    ProcessDropItem(inFighter, CurDropGift, 1);
                    CurDropGift += 1;
                }
            }
            else if (IsBeforeFinalWave())
            {
                // On the wave before the final one, the clearing kill drops all but one gift,
                // keeping the last for the final wave: with 5 gifts and 2 shown it drops 2 and
                // reaches 4.
                if (BattleHelper.CheckFighterAllDead(EnemyFighters))
                {
                    int all = TotalGiftCount - 1 - CurDropGift;
                    if (all > 0)
                    {
                        ProcessDropItem(inFighter, CurDropGift, all);
                        CurDropGift += all;
                    }
                    return;
                }
                else
                {
                    if (!BattleHelper.RandomRange100(FakeDropRate))
                        return;
                    if (TotalGiftCount - 1 <= CurDropGift)
                        return;
                    ProcessDropItem(inFighter, CurDropGift, 1);
                    CurDropGift += 1;
                }
            }
            else
            {
                // On earlier waves only random single drops happen, and never the last gift.
                if (!BattleHelper.RandomRange100(FakeDropRate))
                    return;
                if (TotalGiftCount - 1 <= CurDropGift)
                    return;
                ProcessDropItem(inFighter, CurDropGift, 1);
                CurDropGift += 1;
            }
        }

        private void ProcessDropItem(FighterCommander inFighter, int inIdx, int inCount)
        {
            float dist = 0;
            float tempsingleoffset = -1.0f;
            float delay = 1.0f;

            // The HUD counter is updated after a delay covering all gifts in this drop.
            MyViewSystem.SetDripGiftCount(CurDropGift + inCount, WaitDropTime + (delay * inCount));

            List<baseGift> giftList = ManagerTempInfo.Temp.NewBattleCache.DropGift;
            // Drops read DropGift from inIdx onwards and stop at the end of that list; an unknown
            // gift kind spawns nothing and leaves the offset and delay unchanged.
            for (int i = inIdx; i < inIdx + inCount; ++i)
            {
                if (i >= giftList.Count)
                    break;
                GameObject ins = null;
                baseGift gift = giftList[i];
                switch (gift.GiftKind)
                {
                    case E_OwnerKind.Item:
                        ins = ObjectPoolManager.CreatePooled(GiftItemObject, Vector3.zero, Quaternion.identity);
                        break;
                    case E_OwnerKind.Material:
                        ins = ObjectPoolManager.CreatePooled(GiftMaterialObject, Vector3.zero, Quaternion.identity);
                        break;
                    case E_OwnerKind.Coin:
                        ins = ObjectPoolManager.CreatePooled(GiftCoinObject, Vector3.zero, Quaternion.identity);
                        break;
                }
                if (ins == null)
                    continue;

                Obrivel.VFXSortHelper sorthepler = ins.GetComponent<Obrivel.VFXSortHelper>();
                if (sorthepler != null)
                {
                    Renderer r = inFighter.SkeletonRenderer;
                    if (r != null)
                    {
                        // Each gift copies the sorting layer, order and layer of the fighter's
                        // skeleton renderer so it draws with that fighter.
                        sorthepler.UpdateSortingLayer(r.sortingLayerName, r.sortingOrder, r.gameObject.layer);
                    }
                }                

                Transform ins_Tran = ins.transform;
                Vector3 pos = inFighter.GetTransform().position;
                pos.x += dist;
                pos.z += 0.01f;
                // Subtracting -1 moves each next gift 1 unit further along x: three gifts sit at x
                // offsets 0, 1 and 2, with delays 1.0, 1.25 and 1.5 when WaitDropInterlude is
                // 0.25.
                dist -= tempsingleoffset;
                ins_Tran.position = pos;

                VFXDropGift vfx = ins.GetComponent<VFXDropGift>();
                if (vfx != null)
                {
                    vfx.Play(GiftMoveToTran, WaitDropTime, delay);
                }

                delay += WaitDropInterlude;
            }
        }

        public bool IsStandaloneMode()
        {
            // False whenever no BattleStandaloneSetting was found in the scene.
            if (this.MyStandalone != null && this.MyStandalone.IsStandaloneMode())
                return true;
            return false;
        }
    }
}
