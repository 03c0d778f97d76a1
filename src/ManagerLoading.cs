/*
 * Drives the loading overlay: showing and hiding its panel, an optional background image, a tip
 * widget and a progress bar. A repeating ComputeTime call advances nowTimer in 0.1 steps, and
 * IsLoadDone turns true once it reaches MixTime, so the overlay stays up for a minimum time.
 * HideLoad, NormalDone, NormalDoneToEvent and ErrorDone start coroutines that poll IsLoadDone
 * every 0.1 seconds before hiding the panel. NotWaitHideLoad and NetworkLoadFinished hide it at
 * once. Whether the background image was shown is stored in PlayerPrefs under LoadingImg and
 * restored on Awake.
 */
using System.Collections;
using DG.Tweening;
using Obrivel;
using UGui;
using UnityEngine;
using Util;

public class ManagerLoading : MonoBehaviour
{
    /// <summary>
    ///     Loading整塊物件
    /// </summary>
    private UIPanel loadPanel;

    /// <summary>
    ///     背景圖Tween
    /// </summary>
    private TweenAlpha loadingImgTween;

    /// <summary>
    ///     背景圖
    /// </summary>
    private UITexture loadingImgPic;

    private bool imgShowed;

    /// <summary>
    ///     時間控制條
    ///     [載入時間不到設定過場不關閉]
    /// </summary>
    [SerializeField] private float MixTime = 3f;

    private float nowTimer;

    /// <summary>
    ///     Tips
    /// </summary>
    private UIWidget UITip;

    /// <summary>
    ///     載入完成之回報
    /// </summary>
    public bool IsLoadDone
    {
        get
        {
            // With the default MixTime of 3, this turns true after about 30 ComputeTime ticks of
            // 0.1.
            if (nowTimer >= MixTime)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    ///     Loading顯示狀態
    /// </summary>
    public bool IsShow
    {
        get
        {
            // Only an alpha of exactly 0 counts as hidden; a partial fade still reports shown.
            if (loadPanel.alpha == 0)
            {
                return false;
            }
            return true;
        }
    }

    #region AwakeAndDestroy

    private void Awake()
    {
        // Init must run first because PrepareImg and every other method use the components it
        // looks up.
        Init();
        PrepareImg();
        if (ManagerMain.GameMain == null)
        {
            return;
        }
        if(Util.SceneHelper.CheckScene(E_Scene.SignIn))
            return;
        
        SetTips();
    }

    private void Start()
    {
        // Starts the timer right away, so a loader shown at scene start counts toward MixTime
        // without calling LoadStart. The first tick comes after 0.1 seconds and then every 0.1
        // seconds.
        InvokeRepeating("ComputeTime", 0.1F, 1F * 0.1F);
    }

    /// <summary>
    ///     遊戲開始時初始化
    /// </summary>
    private void Init()
    {
        // Child objects are found by name, so renaming Tips, LoadingBG, BGImage, Sprite_LoadBar,
        // Label_Count or Label_P in the prefab breaks these lookups. The bar fields are assigned
        // here, replacing any values set in the inspector.
        loadPanel = GetComponent<UIPanel>();
        UITip = transform.GetTypeInChildren<UIWidget>("Tips");
        loadingImgTween = transform.GetTypeInChildren<TweenAlpha>("LoadingBG");
        loadingImgPic = transform.GetTypeInChildren<UITexture>("BGImage");
        
        LoadBar = transform.GetTypeInChildren<UISlider>("Sprite_LoadBar");
        LoadBarTween = LoadBar.GetComponent<UITweener>();
        LoadCount = transform.GetTypeInChildren<UILabel>("Label_Count");
        LoadPercent = transform.GetTypeInChildren<UILabel>("Label_P");
    }

    private void PrepareImg()
    {
        // With no saved flag the image starts hidden; a saved 1 puts the image widget at full
        // alpha directly, without playing the tween.
        if(!PlayerPrefs.HasKey("LoadingImg"))
        {
            imgShowed=false;
            return;
        }
        int _check=PlayerPrefs.GetInt("LoadingImg");
        imgShowed = _check==1;
        if(imgShowed)
            loadingImgTween.GetComponent<UIWidget>().alpha=1f;
    }

    #endregion

    #region Tip

    /// <summary>
    ///     藏Tip
    /// </summary>
    public void HideTip()
    {
        UITip.alpha = 0f;
    }

    /// <summary>
    ///     Tip
    /// </summary>
    public void ShowTip()
    {
        UITip.alpha = 1f;
    }

    #endregion

    /// <summary>
    ///     網路讀取完成(顯示Tip，藏過場)
    /// </summary>
    public void NetworkLoadFinished()
    {
        ShowTip();
        loadPanel.alpha = 0f;
    }

    /// <summary>
    ///     網路讀取開始(藏Tip，顯示過場)
    /// </summary>
    public void NetworkLoadStart()
    {
        nowTimer = 0;
        InvokeRepeating("ComputeTime", 0.1F, 1F * 0.1F);
        HideTip();
        ShowLoad();
    }

    /// <summary>
    ///     Loading時鎖定畫面
    /// </summary>
    public void LoadStart(bool _showImg=false)
    {
        nowTimer = 0;
        if(_showImg)
            ShowImg(true);
        InvokeRepeating("ComputeTime", 0.1F, 1F * 0.1F);
        SetTips();
        ShowLoad();
        if (UGui.RightRoomPanel.Instance!=null)
        {
            UGui.RightRoomPanel.Instance.Interactable = false;
        }
    }

    /// <summary>
    ///     顯示背景
    /// </summary>
    public void ShowBG()
    {
        loadingImgTween.PlayForward();
    }

    /// <summary>
    ///     取得圖片
    /// </summary>
    public void SetImage(Texture _img)
    {
        loadingImgPic.mainTexture = _img;
    }

    /// <summary>
    ///     張開大圖mask
    /// </summary>
    public void ShowImg(bool _isShow)
    {
        if (_isShow)
        {
            // Turning the image on is delayed by half a second, while turning it off happens at
            // once.
            Invoke("ImgOn",0.5f);
            
        }
        else
        {
            ImgOff();
        }
    }

    #region ImgOutIn

    /// <summary>
    ///     ImgIn
    /// </summary>
    private void ImgOn()
    {
        imgShowed = true;
        loadingImgTween.PlayForward();
        // ImgOn and ImgOff persist the state so PrepareImg can restore it the next time this
        // component wakes.
        PlayerPrefs.SetInt("LoadingImg",1);
    }

    /// <summary>
    ///     ImgOut
    /// </summary>
    private void ImgOff()
    {
        imgShowed = false;
        loadingImgTween.PlayReverse();
        PlayerPrefs.SetInt("LoadingImg",0);
    }

    #endregion

    #region SetTips&Done

    /// <summary>
    ///     Loading時設置提示訊息
    /// </summary>
    public void SetTips()
    {
    }

    private void LoadDone()
    {
        HideLoad();
    }

    /// <summary>
    ///     顯示讀取畫面
    /// </summary>
    private void ShowLoad()
    {
        loadPanel.alpha = 1f;
    }

    /// <summary>
    ///     隱藏讀取畫面
    /// </summary>
    public void NotWaitHideLoad()
    {
        if(imgShowed)
            ShowImg(false);
        loadPanel.alpha = 0f;
        CancelInvoke("ComputeTime");
        ShowTip();
    }

    /// <summary>
    ///     隱藏讀取畫面
    /// </summary>
    public void HideLoad()
    {
        if(imgShowed)
            ShowImg(false);
        // The close is deferred to LateClose, so the panel stays visible until IsLoadDone; the
        // image fade-out starts first.
        StartCoroutine("LateClose");
    }

    /// <summary>
    ///     延遲關閉
    /// </summary>
    private IEnumerator LateClose()
    {
        while (!IsLoadDone)
        {
            yield return new WaitForSeconds(0.1f);
        }
        loadPanel.alpha = 0f;
        CancelInvoke("ComputeTime");
        ShowTip();
    }

    /// <summary>
    ///     計算讀取時間(計數器)
    /// </summary>
    private void ComputeTime()
    {
        // Adds a fixed 0.1 per call instead of measured time, matching the 0.1-second repeat rate
        // given to InvokeRepeating.
        nowTimer += 0.1F;
    }

    /// <summary>
    ///    Loading完畢＋特定動作 
    /// </summary>
    public void NormalDoneToEvent(System.Action _event)
    {

        StartCoroutine("doDoneToEvent",_event);
    }
    
    private IEnumerator doDoneToEvent(System.Action _event)
    {
        if(imgShowed)
            ShowImg(false);
        while (!IsLoadDone)
        {
            yield return new WaitForSeconds(0.1f);
        }
        LoadDone();   
        // Runs after LoadDone, so the board closes (with _event) only once the loading panel has
        // been told to hide. By then IsLoadDone is already true, so LateClose hides the panel
        // without further waiting.
        ManagerUI.GameUI.UI_Boad.BoardClose(_event);
    }
    
    /// <summary>
    ///     Loading完畢
    ///     false : 切關卡顯示頭像時的方法
    /// </summary>
    public void NormalDone(bool _doClose = true)
    {
        StartCoroutine("doNormalDone",_doClose);
    }

    private IEnumerator doNormalDone(bool _doClose)
    {
        if(imgShowed)
            ShowImg(false);
        while (!IsLoadDone)
        {
            yield return new WaitForSeconds(0.1f);
        }
        LoadDone();
        
        if(_doClose)
            ManagerUI.GameUI.UI_Boad.BoardClose(null);
    }

    /// <summary>
    ///     Loading完畢
    /// </summary>
    public void ErrorDone()
    {
        StartCoroutine("doErrorDone");
    }

    /// <summary>
    /// Unlike the other done paths, this one closes no board; the image is still faded out through
    /// HideLoad.
    /// </summary>
    private IEnumerator doErrorDone()
    {
        while (!IsLoadDone)
        {
            yield return new WaitForSeconds(0.1f);
        }
        LoadDone();
    }

    #endregion

    #region LoadBar

    public UISlider LoadBar;
    public UILabel LoadCount;
    public UILabel LoadPercent;
    private int BarMax;
    private int BarNow;
    public UITweener LoadBarTween;

    /// <summary>
    ///     顯示讀取條
    /// </summary>
    public void ShowBar()
    {
    }

    /// <summary>
    ///     隱藏讀取條
    /// </summary>
    public void HideBar()
    {
    }

    /// <summary>
    ///     重置讀取條[總量]
    /// </summary>
    public void ReSetBar(int _max)
    {
        BarMax = _max;
        BarNow = 0;
        // Expects _max above 0, since the bar value is BarNow divided by BarMax; after a reset the
        // label reads 0%.
        LoadBar.value = (float)(BarNow)/(float)BarMax;
        LoadPercent.text = string.Format("{0}%",Mathf.CeilToInt(LoadBar.value*100f));
    }

    /// <summary>
    ///     更新讀取條
    ///     【讀取條在碰到特定event或是特定數值時進度會暫停等待】
    /// </summary>
    public void UpdateBar()
    {
        // Each call counts one finished step. With BarMax 8, the third call gives 3/8 = 0.375, and
        // CeilToInt(37.5) shows 38%.
        BarNow++;
        LoadBar.value = (float)(BarNow)/(float)BarMax;
        LoadPercent.text = string.Format("{0}%",Mathf.CeilToInt(LoadBar.value*100f));
    }
    #endregion
}
