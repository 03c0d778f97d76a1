/*
 * Keeps the single persistent game controller: session identity, server time, the scene name table
 * and scene changes, loading tips, and server calls that refresh biscuits, map event lottery and
 * notification counters. Awake stores the first instance in the static GameMain and keeps it
 * across scene loads. Each server refresh hands ManagerConnect.Info a callback that writes the
 * response into ManagerSave.Player and the shared server time, then runs the optional follow-up
 * action. ChangeScene runs a coroutine that plays the leave transition, unloads and optionally
 * loads map assets with a progress bar, then loads the target scene asynchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.VersionEditor;
using DG.Tweening;
using Facebook.Unity;
using Obrivel;
using UGui;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;
public class ManagerMain : MonoBehaviour
{
    public bool GameStart;

    /// <summary>
    ///     目前遊戲實例
    /// </summary>
    public static ManagerMain GameMain;
    
    /// <summary>
    ///     遊戲是否已完成資料讀取
    /// </summary>
    public static bool IsReady;

    /// <summary>
    ///     回傳訊息代碼
    /// </summary>
    public static int ServerStatus;

    /// <summary>
    ///     回傳訊息內容
    /// </summary>
    public static string ServerMessage = string.Empty;

    /// <summary>
    ///     目前遊戲版本
    /// </summary>
    public string GameVersion;

    [SerializeField] 
    private E_ServerIdx serverIndex = E_ServerIdx.Laota;
    public int ServerIndex { get { return (int)serverIndex;} }

    /// <summary>
    ///     觸發切換伺服器
    /// </summary>
    public void SetServerIndex(Dropdown _drop)
    {
        // The dropdown's selected index is cast straight to E_ServerIdx, so its option order must
        // match the enum; ServerIndex exposes the result as an int.
        serverIndex = (E_ServerIdx)_drop.value;
    }
    
    /// <summary>
    ///     目前遊戲版本 無會員用
    /// </summary>
    public static Text textGameVersion;

    /// <summary>
    ///     Tips背景
    /// </summary>
    private Sprite mSprite;

    /// <summary>
    ///     Tips背景
    /// </summary>
    private Texture mTexture;

    /// <summary>
    ///     使用者ID
    /// </summary>
    public string PlayerID = string.Empty;

    /// <summary>
    ///     遊戲中使用的token
    /// </summary>
    public string Token = string.Empty;

    /// <summary>
    ///     使用者ID string
    /// </summary>
    public string AccountID = string.Empty;

    /// <summary>
    ///     目前伺服器時間
    /// </summary>
    public DateTime ServerTime { get; set; }
    #region Biscuit
    

    /// <summary>
    ///     伺服器最後發餅干時間
    /// </summary>
    public DateTime BiscuitTime
    {
        // Stored on ManagerSave.Player, not here, so reading or writing it needs that player
        // object to exist.
        get { return ManagerSave.Player.PlayerBiscuitTime; }
        set { ManagerSave.Player.PlayerBiscuitTime=value; }
    }
    #endregion

    #region SceneChange

    /// <summary>
    ///     場景名稱(在此修改畫面場景)
    /// </summary>
    private string[] sceneName = new string[]{
        string.Empty,
        "tsSignIn", //登入
        "tsMainGame", //新主選單
        "tsMainEvent", //關卡
        "tsMainBattle", //戰鬥
        "EmptyScene"    //空場
    };

    /// <summary>
    ///     遊戲場景名稱
    /// </summary>
    public string[] SceneName
    {
        get
        {
            // Returns the array itself, so changes made through it also change what GetSceneName
            // and LateChangeScene use.
            return sceneName;
        }
    }

    /// <summary>
    ///     切換遊戲場景
    ///     [用Enum判斷要切換到的場景]
    /// </summary>
    public string GetSceneName(E_Scene _scene)
    {
        // The enum's int value indexes sceneName directly, so E_Scene's numbering must follow the
        // order of this table.
        return sceneName[(int)_scene];
    }
    #endregion

    #region Tips
    private unitTips _defaultTips;
    public unitTips DefaultTips
    {
        get
        {
            // Built once on first access and cached. Building it also loads mTexture, so TipBack
            // stays null until DefaultTips has been read at least once.
            if (_defaultTips != null)
            {
                return _defaultTips;
            }
            _defaultTips = new unitTips();
            _defaultTips.Info.TipIcon = "C11001";
            _defaultTips.Info.TipInfo= "巧可是個十足的軍事迷。";
            _defaultTips.IconSprite = Resources.Load<Sprite>("signin/C11001");
            mTexture = Resources.Load<Sprite>("signin/101011").texture;
            return _defaultTips;
        }
    }
    #endregion

    #region AwakeAndStart

    /// <summary>
    ///     遊戲一開始遊戲程式的初始化
    /// </summary>
    private void Awake()
    {
        //Check Game Instance  Return if Exist
        if (GameMain != null)
        {return;}

        //Set GameInfo value
        GameMain = this;
        // From here on only the first instance runs: it claims GameMain and resets both times to
        // default(DateTime); BiscuitTime writes through to ManagerSave.Player.
        ServerTime = default(DateTime);
        BiscuitTime = default(DateTime);

        //iOS遊戲版本編輯
        textGameVersion = transform.GetTypeInChildren<Text>("GameVersion");
        if (textGameVersion != null)
            textGameVersion.text = "v " + VersionInformation.ToString();
        // Keeps this object across scene loads so GameMain stays valid after LateChangeScene loads
        // a new scene.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    ///     遊戲秀出後的初始化
    /// </summary>
    /// <returns></returns>
    private void Start()
    {
        AccountID = PlayerPrefs.GetString("accountName", string.Empty);
    }
    #endregion

    #region ServerConnect
    /// <summary>
    ///     緩存遊戲連線的資料
    /// </summary>
    public void SaveLInfo()
    {
        // A fresh object each time, so the cache holds only PlayerID, Token and TeamIndex;
        // LoadLInfo reads the same three fields back.
        ManagerSave.GameSave.PlayerJosn = new JSONObject();
        ManagerSave.GameSave.PlayerJosn.AddField("PlayerID",GameMain.PlayerID);
        ManagerSave.GameSave.PlayerJosn.AddField("Token",GameMain.Token);
        ManagerSave.GameSave.PlayerJosn.AddField("TeamIndex", ManagerSave.Player.TeamIndex);
        // The JSON text is converted by valvatecCryptography.ObjectToBinary before being stored
        // under LInfo, and LoadLInfo reverses it with BinaryToObject.
        string _data = valvatecCryptography.ObjectToBinary(ManagerSave.GameSave.PlayerJosn.ToString());
        PlayerPrefs.SetString("LInfo",_data);
    }

    /// <summary>
    ///     讀取緩存遊戲連線的資料
    /// </summary>
    public void LoadLInfo()
    {
        string _enLInfo = PlayerPrefs.GetString("LInfo",string.Empty);
        string _jsonText = valvatecCryptography.BinaryToObject(_enLInfo).ToString();
        ManagerSave.GameSave.PlayerJosn = new JSONObject(_jsonText,-2,false,false);
        // Cached PlayerID and Token only fill values that are still empty, so values already set
        // in memory win. TeamIndex, by contrast, is always overwritten from the cache.
        if(string.IsNullOrEmpty(PlayerID))
            PlayerID = ManagerSave.GameSave.PlayerJosn.HasField("PlayerID")? ManagerSave.GameSave.PlayerJosn["PlayerID"].str:string.Empty;
        if(string.IsNullOrEmpty(Token))
            Token = ManagerSave.GameSave.PlayerJosn.HasField("Token")? ManagerSave.GameSave.PlayerJosn["Token"].str:string.Empty;
        ManagerSave.Player.TeamIndex = ManagerSave.GameSave.PlayerJosn["TeamIndex"].IntNum;
        if (textGameVersion != null)
            textGameVersion.text += "  ID: " + PlayerID;
    }
    #endregion

    #region BiscuitTime
    
    /// <summary>
    ///     檢測伺服器時間
    /// </summary>
    public DayOfWeek ServerDay
    {
        get { return DateTimeHelper.DateTimeNow.DayOfWeek; }
    }

    /// <summary>
    ///     詢問伺服器發餅乾
    /// </summary>
    /// <param name="_function">檢測後需執行Event</param>
    public void CheckBicket(Action _function = null)
    {
        JSONObject _data = new JSONObject();
        ManagerConnect.Info.DoCheckBiscuit(_data, delegate(JSONObject _callback)
        {

            // DateTime.Parse throws on a string it cannot parse, so the response must carry valid
            // server_time and biscuit_time strings.
            DateTime _tempServerTime = DateTime.Parse(_callback["server_time"].str);
            ServerTime = _tempServerTime;
            // The same server time is stored both here and on DateTimeHelper, which ServerDay
            // reads through DateTimeHelper.DateTimeNow.
            DateTimeHelper.ServerTime = _tempServerTime;
            BiscuitTime = DateTime.Parse(_callback["biscuit_time"].str);

            ManagerSave.Player.PlayerBiscuit = _callback["biscuit"].IntNum;

            //更新烙印計數器
            InspectPanel _panel = CanvasControl.Instance.FindPanel<InspectPanel>();
            // The inspect panel is refreshed only if CanvasControl currently finds it; the
            // follow-up action runs after all saved values are updated.
            if(_panel != null)
                _panel.RefreshBiscuit();

            if (_function != null)
            {
                _function();
            }
        });
    }

    /// <summary>
    ///     計時器資料回報
    /// </summary>
    public void ResetTimer(JSONObject _json)
    {
        ManagerInfo.ValvatecLog("ManagerMain","Timer data got!",ManagerInfo.LogType.Normal);
    }

    #endregion

    #region Change Scene

    public void ChangeScene(E_Scene _scene)
    {
        // Starts the music fade and transition sound before the coroutine, so they play over the
        // leave transition.
        Singleton<AudioSingleton>.Instance.BGMKill(2f);
        UIAudioHelper.Play(eAudioType.ChangeScene);
        StartCoroutine(LateChangeScene(_scene));
    }
    
    /// <summary>
    ///     小兔轉換場景
    /// </summary>
    private IEnumerator LateChangeScene(E_Scene _scene)
    {
        Debug.Log("LateChanageScene:" + _scene);

        Debug.Log("LoadingPanel LeaveSceneParam");
        // Shows the loading panel with the leave parameters. The coroutine waits one frame, then
        // until the transition animation ends, before any asset is unloaded.
        LoadingPanel panel = UGui.CanvasControl.Instance.ShowPanel<LoadingPanel>("UGuiPrefabs/LoadingPanel");
        panel.Refresh(LoadingParam.LeaveSceneParam);
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(AnimatorHelper.WaitAnimationEnd(panel.TransitionAnimator));
        Debug.Log("Loading Transition done");

        Debug.Log("Unload Map done");
        ManagerBundle.GameBundle.UnLoadMap(string.Empty);

        // Map assets are only reloaded when the cached event names a scenery; otherwise the scene
        // loads right after the current map is unloaded.
        if (!string.IsNullOrEmpty(ManagerTempInfo.Temp.EventCache.SceneryName))
        {
            panel.SetDescription(ManagerData.GameData.GetMessage("Loading_UnloadAsset"));
            panel.HideBar();
            yield return new WaitForEndOfFrame();
            Resources.UnloadUnusedAssets();
            yield return new WaitForEndOfFrame();
            ManagerBundle.GameBundle.LoadMap(ManagerTempInfo.Temp.EventCache.SceneryName);
            List<string> mapList = ManagerBundle.GameBundle.GetAllDownloadMap();
            if (mapList.Count > 0)
            {
                panel.SetDescription(ManagerData.GameData.GetMessage("Loading_DownloadMap"));
                panel.ShowBar();
                panel.ReSetBar(mapList.Count, eLoadingPercent.Percent);
                // The do-while updates the bar at least once per frame until every download is
                // done. The final UpdateBar(mapList.Count) sets the bar to the total, e.g. 3 maps
                // reset to 3 and end at 3 of 3.
                do
                {
                    panel.UpdateBar(ManagerBundle.GameBundle.GetDownloadProgress(mapList));
                    yield return new WaitForEndOfFrame();
                } while (!ManagerBundle.GameBundle.IsAllDownloadDone());
                panel.UpdateBar(mapList.Count);
            }
            panel.SetDescription(ManagerData.GameData.GetMessage("Loading_LoadScene"));

            yield return new WaitForEndOfFrame();
        }
        
        
        Debug.Log("Loading Scene Aysnc");
        // The load is started but not awaited; the scene swaps when Unity finishes it, and this
        // object survives through DontDestroyOnLoad.
        SceneManager.LoadSceneAsync(sceneName[(int) _scene]);
    }
    #endregion

    #region Tips

    public unitTips GetRandomTip()
    {
        // Falls back to the built-in default tip when the data has no tips, which also loads the
        // tip background texture.
        if (ManagerData.GameData.GetTipCount <= 0)
            return DefaultTips;
        return ManagerData.GameData.GetLoadingTips;
    }

    /// <summary>
    ///     遊戲貼士背景set
    /// </summary>
    public Sprite TipSprite
    {
        set { mSprite = value; }
        get { return mSprite; }
    }

    /// <summary>
    ///     遊戲貼士背景get
    /// </summary>
    public Texture TipBack
    {
        get { return mTexture; }
    }
    #endregion
    #region MapEvent

    /// <summary>
    ///     重新更新抽獎次數
    /// </summary>
    public void CheckMapEventLottery(Action _function = null)
    {
        ManagerConnect.Info.GetEventLotteryAmount(delegate(JSONObject _callback)
        {
            DateTime _tempServerTime = DateTime.Parse(_callback["server_time"].str);
            ServerTime = _tempServerTime;
            DateTimeHelper.ServerTime = _tempServerTime;

            // Clears the force-update flag once fresh data arrives; re_time is converted by
            // MsToDateTime, and map_info is applied only when present.
            ManagerSave.Player.EventLotteryForceUpdate=false;
            ManagerSave.Player.EventLotteryTime= _callback.GetStrValue("re_time").MsToDateTime();
            if (_callback.HasField("map_info"))
            {
                ManagerSave.Player.UpdateMapInfo(_callback["map_info"]);
            }

            if (_function != null)
            {
                _function();
            }
        });
    }
    #endregion

    public void CheckNotifyTips(Action _function = null)
    {
        ManagerConnect.Info.DoCheckNotifyTips(delegate(JSONObject _callback)
        {
            if(_callback.HasField("counter")){
                // Each key in the counter object becomes one notify-tip entry with its integer
                // count; a response without counter changes nothing before the follow-up runs.
                for (int i = 0; i < _callback["counter"].Count; i++)
                {
                    string key = _callback["counter"].keys[i];
                    ManagerSave.Player.SetNotifyTipInfo(key, _callback["counter"][key].IntNum);
                }
            }

            if (_function != null)
            {
                _function();
            }
        });
    }
}
