/*
 * A pooled dialog panel with four modes: a plain message with a close button, an Ok/Cancel
 * confirmation, a text input, and a count picker driven by a scrollbar and plus/minus buttons. The
 * static helpers take a box from the RecycleableCache and call its Show methods. These move the
 * box to the top of the CanvasControl canvas, Reset its widgets and callbacks, fill in the texts,
 * store the caller's callback and open the panel. OnOk and OnClose run and clear the stored
 * callbacks, then close the panel and hand the box back to the cache. The count fields are shared
 * by ShowCount, the two step buttons and the scrollbar handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UGui
{
    /// <summary>
    /// 提示視窗，確認視窗跳出介面
    /// </summary>
    public class MessageBox : BaseUiPanel
    {
        /// <summary>
        /// Passed to GetCache to pick this box's cache from the RecycleableFramework.
        /// </summary>
        public const string Name = "UGuiPrefabs/MessageBox";
        private static RecycleableCache<MessageBox> _cache;

        public static RecycleableCache<MessageBox> Cache
        {
            // The cache is fetched on first access and stored; if GetCache returns null, the next
            // access asks again.
            get { return _cache ?? (_cache = FrameworkManager.GetFramework<RecycleableFramework>().GetCache<MessageBox>(Name)); }
        }

        /// <summary>
        /// 常用的標題種類，使用static輔助函式將列舉轉換成語系字串
        /// </summary>
        public enum E_MessageBoxTitle
        {
            /// <summary>預設</summary>
            None,
            /// <summary>提示</summary>
            Notice,
            /// <summary>警告</summary>
            Warning,
            /// <summary>資訊</summary>
            Infomation,
            /// <summary>確認</summary>
            Question,
            /// <summary>提示</summary>
            Tips
        }
        public static string TitleString(E_MessageBoxTitle inTitle)
        {
            // The key is built from the enum name, so Warning reads the message
            // MessageBox_Title_Warning.
            return ManagerData.GameData.GetMessage("MessageBox_Title_" + inTitle);
        }

        /// <summary>
        /// Widget references set on the prefab; Reset hides the buttons, input and count row, and
        /// each Show method turns on only what its mode uses.
        /// </summary>
        public Text TextTitle;
        public Text TextMessage;
        public InputField Input;
        public Text TextInput;
        public Button ButtonClose;
        public Text TextClose;
        public Button ButtonOk;
        public Text TextOk;
        public Button ButtonCancel;
        public Text TextCancel;
        public GameObject CountRoot;
        public Scrollbar SbCount = null;
        public Text TextCount;
        public Button ButtonDecrease;
        public Button ButtonIncrease;

        /// <summary>
        /// Set just before the code moves the scrollbar itself, so the change event that follows is
        /// skipped instead of recomputing Count.
        /// </summary>
        private bool _scrollbarSkipChange;

        public static MessageBox Instance {
            // Each read calls Cache.Generator() again; the result is not stored.
            get { return Cache.Generator(); }
        }

        #region 靜態輔助方法，快速產生訊息視窗

        /// <summary>
        /// 快速產生關於可推出的訊息視窗
        /// </summary>
        /// <param name="inTitle">使用列舉自動取得標題訊息</param>
        /// <param name="inMessage">輸入方法內容</param>
        /// <param name="inCallback">按下OK按鈕時的回呼函式</param>
        public static MessageBox ShowMessage(E_MessageBoxTitle inTitle, string inMessage, Action inCallback = null)
        {
            // Each enum overload turns the title into localized text through TitleString and
            // forwards to the string overload.
            return ShowMessage(TitleString(inTitle), inMessage, inCallback);
        }

        /// <summary>
        /// 快速產生關於可推出的訊息視窗
        /// </summary>
        /// <param name="inTitle">輸入方法標題</param>
        /// <param name="inMessage">輸入方法內容</param>
        /// <param name="inCallback">按下OK按鈕時的回呼函式</param>
        public static MessageBox ShowMessage(string inTitle, string inMessage, Action inCallback = null)
        {
            var ib = Cache.Generator();
            // Only this helper logs when the cache gives no box; the others return null silently.
            if (ib == null)
            {
                Debug.LogError("MessageBox is null.");
                return null;
            }
            ib.Show(inTitle, inMessage, inCallback);
            return ib;
        }

        /// <summary>
        /// 快速產生關於可推出的訊息視窗
        /// </summary>
        /// <param name="inTitle">使用列舉自動取得標題訊息</param>
        /// <param name="inMessage">輸入方法訊息</param>
        /// <param name="inCallback">按下Ok按鈕時的回呼函式</param>
        /// <returns></returns>
        public static MessageBox ShowConfirmMessage(E_MessageBoxTitle inTitle, string inMessage, Action<bool> inCallback)
        {
            return ShowConfirmMessage(TitleString(inTitle), inMessage, inCallback);
        }

        /// <summary>
        /// 快速產生關於可推出的訊息視窗
        /// </summary>
        /// <param name="inTitle">使用列舉自動取得標題訊息</param>
        /// <param name="inMessage">輸入方法訊息</param>
        /// <param name="inConfirmText">自訂確認按鈕文字</param>
        /// <param name="inCancelText">自訂取消按鈕文字</param>
        /// <param name="inCallback">按下Ok按鈕時的回呼函式</param>
        /// <returns></returns>
        public static MessageBox ShowConfirmMessage(E_MessageBoxTitle inTitle, string inMessage, string inConfirmText, string inCancelText, Action<bool> inCallback)
        {
            return ShowConfirmMessage(TitleString(inTitle), inMessage, inConfirmText, inCancelText, inCallback);
        }
        /// <summary>
        /// 快速產生關於可推出的訊息視窗
        /// </summary>
        /// <param name="inTitle">輸入方法標題</param>
        /// <param name="inMessage">輸入方法訊息</param>
        /// <param name="inCallback">按下Ok按鈕時的回呼函式</param>
        public static MessageBox ShowConfirmMessage(string inTitle, string inMessage, Action<bool> inCallback)
        {
            var ib = Cache.Generator();
            if (ib == null)
            {
                return null;
            }
            ib.ShowConfirm(inTitle, inMessage, inCallback);
            return ib;
        }

        /// <summary>
        /// 快速產生關於可推出的訊息視窗
        /// </summary>
        /// <param name="inTitle">輸入方法標題</param>
        /// <param name="inMessage">輸入方法訊息</param>
        /// <param name="inConfirmText">自訂確認按鈕文字</param>
        /// <param name="inCancelText">自訂取消按鈕文字</param>
        /// <param name="inCallback">按下Ok按鈕時的回呼函式</param>
        public static MessageBox ShowConfirmMessage(string inTitle, string inMessage, string inConfirmText, string inCancelText, Action<bool> inCallback)
        {
            var ib = Cache.Generator();
            if (ib == null)
            {
                return null;
            }
            ib.ShowConfirm(inTitle, inMessage, inConfirmText, inCancelText, inCallback);
            return ib;
        }

        /// <summary>
        /// 設定MessageBox為最上層
        /// </summary>
        /// <param name="inPanel"></param>
        protected static void SortPanel(BaseUiPanel inPanel)
        {
            // The panel is set up for the canvas, moved under the CanvasControl root with its
            // local layout kept and placed last, all before ResortingPanel runs.
            CanvasControl.Instance.InitPanelCanvas(inPanel);
            inPanel.transform.SetParent(CanvasControl.Instance.transform, false);
            inPanel.transform.SetAsLastSibling();
            CanvasControl.Instance.ResortingPanel();
        }

        /// <summary>
        /// 快速產生關於可推出的輸入文字訊息視窗
        /// </summary>
        /// <param name="inTitle">使用列舉自動取得標題訊息</param>
        /// <param name="inMessage">輸入方法訊息</param>
        /// <param name="inCallback">按下OK按鈕時的回呼函式</param>
        public MessageBox ShowInputMessage(E_MessageBoxTitle inTitle, string inMessage, Action<string> inCallback)
        {
            // This instance overload forwards to the static one, which takes a box from the cache
            // rather than using this one.
            return ShowInputMessage(TitleString(inTitle), inMessage, inCallback);
        }

        /// <summary>
        /// 快速產生關於可推出的訊息視窗
        /// </summary>
        /// <param name="inTitle">輸入方法標題</param>
        /// <param name="inMessage">輸入方法訊息</param>
        /// <param name="inCallback">按下Ok按鈕時的回呼函式</param>
        public static MessageBox ShowInputMessage(string inTitle, string inMessage, Action<string> inCallback)
        {
            var ib = Cache.Generator();
            if (ib == null)
            {
                return null;
            }
            // Input mode shows the input field and the close button only; OnClose is where
            // _inputCallback receives the field's text, and OnOk never calls it.
            SortPanel(ib);
            ib.Reset();
            if (ib.TextTitle != null) ib.TextTitle.text = inTitle;
            if (ib.TextMessage != null) UIHelper.SetText(ib.TextMessage, inMessage);
            ib._inputCallback = inCallback;
            ib.Input.gameObject.SetActive(true);
            ib.ButtonClose.gameObject.SetActive(true);
            ib.ButtonClose.interactable = true;
            ib.transform.SetAsLastSibling();
            ib.OpenPanel();
            return ib;
        }

        /// <summary>
        /// 快速產生關於可推出的訊息視窗
        /// </summary>
        /// <param name="inTitle">使用列舉自動取得標題訊息</param>
        /// <param name="inMessage">訊息</param>
        /// <param name="inMin">可調整數值最小</param>
        /// <param name="inMax">可調整數值最大</param>
        /// <param name="inDefault">預設數值</param>
        /// <param name="inCallback">回呼</param>
        public static MessageBox ShowCountMessage(E_MessageBoxTitle inTitle, string inMessage, int inMin, int inMax, int inDefault, Action<bool, int> inCallback)
        {
            return ShowCountMessage(TitleString(inTitle), inMessage, inMin, inMax, inDefault, inCallback);
        }

        /// <summary>
        /// 快速產生關於可推出的訊息視窗
        /// </summary>
        /// <param name="inTitle">訊息標題</param>
        /// <param name="inMessage">訊息內容</param>
        /// <param name="inMin">可調整數值最小</param>
        /// <param name="inMax">可調整數值最大</param>
        /// <param name="inDefault">預設數值</param>
        /// <param name="inCallback">回呼</param>
        public static MessageBox ShowCountMessage(string inTitle, string inMessage, int inMin, int inMax, int inDefault, Action<bool, int> inCallback)
        {
            var ib = Cache.Generator();
            if (ib == null)
            {
                return null;
            }
            ib.ShowCount(inTitle, inMessage, inMin, inMax, inDefault, inCallback);
            return ib;
        }

        #endregion

        private Action _messageCallback;
        private Action<bool> _confirmCallback;
        private Action<string> _inputCallback;
        private Action<bool, int> _countCallback;
        /// <summary>
        /// Count stays within CountMin and CountMax; CountRange is their distance, raised to at
        /// least 1 so the scrollbar math never divides by zero.
        /// </summary>
        public int Count { get; set; }
        public int CountMin { get; set; }
        public int CountMax { get; set; }
        public int CountRange { get; set; }

        /// <summary>
        /// 隱藏並重設所有按鈕文字及狀態
        /// </summary>
        private void Reset()
        {
            _messageCallback = null;
            _confirmCallback = null;
            _inputCallback = null;
            // When ManagerData is not ready, fixed labels written in the code stand in for the
            // localized messages.
            UIHelper.SetText(TextOk, ManagerData.IsReady ? ManagerData.GameData.GetMessage("MessageBox_Ok") : "確定");
            UIHelper.SetText(TextClose, ManagerData.IsReady ? ManagerData.GameData.GetMessage("MessageBox_Close") : "確定");
            UIHelper.SetText(TextCancel, ManagerData.IsReady ? ManagerData.GameData.GetMessage("MessageBox_Cancel") : "取消");
            UIHelper.SetActive(ButtonOk, false);
            UIHelper.SetActive(ButtonClose, false);
            UIHelper.SetActive(ButtonCancel, false);
            // The input field and its text are emptied so a recycled box does not show the
            // previous entry.
            UIHelper.SetText(TextInput, string.Empty);
            if (Input != null) Input.text = string.Empty;
            UIHelper.SetActive(Input, false);
            UIHelper.SetActive(CountRoot, false);
        }

        /// <summary>
        /// 當按下可推出的訊息視窗的OK按鈕時的動作
        /// </summary>
        public void OnOk()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            // Each stored callback runs and is then nulled so a second press does not run it
            // again; the confirm callback gets true and the count callback gets true with Count.
            if (_messageCallback != null) _messageCallback.Invoke();
            _messageCallback = null;

            if (_confirmCallback != null) _confirmCallback.Invoke(true);
            _confirmCallback = null;

            if (_countCallback != null) _countCallback.Invoke(true, Count);
            _countCallback = null;

            // Recycle is passed to ClosePanel as its callback, so the box returns to the cache
            // from there rather than before the close starts.
            ClosePanel(() =>
            {
                Cache.Recycle(this);
            });
        }

        /// <summary>
        /// 當按下可推出的訊息視窗的關閉或取消按鈕時的動作
        /// </summary>
        public void OnClose()
        {
            UIAudioHelper.Play(eAudioType.Cancel);
            if (_messageCallback != null) _messageCallback.Invoke();
            _messageCallback = null;

            // Closing reports false to a confirm callback, the current field text to an input
            // callback, and false with 0 to a count callback.
            if (_confirmCallback != null) _confirmCallback.Invoke(false);
            _confirmCallback = null;

            if (_inputCallback != null) _inputCallback.Invoke(Input.text);
            _inputCallback = null;

            if (_countCallback != null) _countCallback.Invoke(false, 0);
            _countCallback = null;

            ClosePanel(() =>
            {
                Cache.Recycle(this);
            });
        }

        /// <summary>
        /// 實際進行內容設定及打開視窗的動作
        /// </summary>
        /// <param name="inTitle">輸入方法標題</param>
        /// <param name="inMessage">輸入方法訊息</param>
        /// <param name="inCallback">按下OK按鈕時的回呼函式</param>
        public MessageBox Show(string inTitle, string inMessage, Action inCallback = null)
        {
            // Plain message mode: only the close button shows, and _messageCallback runs from OnOk
            // or OnClose, whichever is called.
            SortPanel(this);
            Reset();
            TextTitle.text = inTitle;
            UIHelper.SetText(TextMessage, inMessage);
            _messageCallback = inCallback;
            ButtonOk.gameObject.SetActive(false);
            ButtonCancel.gameObject.SetActive(false);
            ButtonClose.gameObject.SetActive(true);
            ButtonClose.interactable = true;
            OpenPanel();
            return this;
        }

        /// <summary>
        /// 實際進行內容設定及打開視窗的動作
        /// </summary>
        /// <param name="inTitle">輸入方法標題</param>
        /// <param name="inMessage">輸入方法訊息</param>
        /// <param name="inCallback">按下OK按鈕時的回呼函式</param>
        public MessageBox ShowConfirm(string inTitle, string inMessage, Action<bool> inCallback)
        {
            // Confirm mode shows Ok and Cancel and hides the close button; the callback gets true
            // from OnOk and false from OnClose.
            SortPanel(this);
            Reset();
            TextTitle.text = inTitle;
            UIHelper.SetText(TextMessage, inMessage);
            _confirmCallback = inCallback;
            ButtonOk.gameObject.SetActive(true);
            ButtonOk.interactable = true;
            ButtonCancel.gameObject.SetActive(true);
            ButtonCancel.interactable = true;
            ButtonClose.gameObject.SetActive(false);
            transform.SetAsLastSibling();
            OpenPanel();
            return this;
        }

        /// <summary>
        /// 實際進行內容設定及打開視窗的動作
        /// </summary>
        /// <param name="inTitle">輸入方法標題</param>
        /// <param name="inMessage">輸入方法訊息</param>
        /// <param name="inCallback">按下OK按鈕時的回呼函式</param>
        public MessageBox ShowConfirm(string inTitle, string inMessage, string inConfirmText, string inCancelText, Action<bool> inCallback)
        {
            // Fills the box as usual, then replaces the button labels; a null or empty text keeps
            // the label that Reset set.
            ShowConfirm(inTitle, inMessage, inCallback);
            if (!string.IsNullOrEmpty(inConfirmText))
            {
                UIHelper.SetText(TextOk, inConfirmText);
            }
            if (!string.IsNullOrEmpty(inCancelText))
            {
                UIHelper.SetText(TextCancel, inCancelText);
            }
            return this;
        }

        /// <summary>
        /// 實際進行內容設定及打開視窗的動作
        /// </summary>
        /// <param name="inTitle">輸入方法標題</param>
        /// <param name="inMessage">輸入方法訊息</param>
        /// <param name="inMin">數量最小值</param>
        /// <param name="inMax">數量最大值</param>
        /// <param name="inDefault">數量預設值</param>
        /// <param name="inCallback">按下OK按鈕時的回呼函式</param>
        public MessageBox ShowCount(string inTitle, string inMessage, int inMin, int inMax, int inDefault, Action<bool, int> inCallback)
        {
            // The close button stays hidden from Reset, leaving only Ok and Cancel.
            SortPanel(this);
            Reset();
            if (TextTitle != null) TextTitle.text = inTitle;
            if (TextMessage != null) UIHelper.SetText(TextMessage, inMessage);
            _countCallback = inCallback;
            CountRoot.gameObject.SetActive(true);
            ButtonOk.gameObject.SetActive(true);
            ButtonOk.interactable = true;
            ButtonCancel.gameObject.SetActive(true);
            ButtonCancel.interactable = true;
            transform.SetAsLastSibling();
            this.CountMin = inMin;
            this.CountMax = inMax;
            this.Count = inDefault;
            // The default is clamped into range: min 1, max 10 and default 20 give Count 10.
            this.Count = Mathf.Clamp(Count, CountMin, CountMax);
            // With min 1 and max 10 the range is 9, so Count 10 puts the scrollbar at (10 - 1) / 9
            // = 1; with min equal to max the range becomes 1 and the scrollbar sits at 0.
            this.CountRange = Mathf.Abs(this.CountMax - this.CountMin);
            if (this.CountRange <= 0)
                this.CountRange = 1;
            SbCount.value = (float) (this.Count - this.CountMin) / (float) this.CountRange;
            TextCount.text = Count + "";
            OpenPanel();
            return this;
        }

        /// <summary>
        /// 當視窗生命週期結束時，會呼叫此方法，統一呼叫OnCloseCallback
        /// </summary>
        private Action _onCloseCallback;

        /// <summary>
        /// 設定當視窗生命週期結束時，會呼叫此方法
        /// </summary>
        /// <param name="inCallback"></param>
        public void SetOnCloseCallback(Action inCallback)
        {
            // Only one close callback is kept; a new call replaces the previous one.
            _onCloseCallback = inCallback;
        }

        public void OnButtonIncreaseClicked()
        {
            // Steps by one and clamps, so pressing at the maximum leaves Count unchanged.
            this.Count = Count + 1;
            this.Count = Mathf.Clamp(Count, CountMin, CountMax);
            TextCount.text = Count + "";
            // The flag makes the next scrollbar change event return early, so setting the value
            // here does not recompute Count from the float.
            _scrollbarSkipChange = true;
            SbCount.value = (float) (this.Count - this.CountMin) / CountRange;
        }

        public void OnButtonDecreaseClicked()
        {
            // Mirror of the increase handler: at the minimum, Count stays put.
            this.Count = Count - 1;
            this.Count = Mathf.Clamp(Count, CountMin, CountMax);
            TextCount.text = Count + "";
            _scrollbarSkipChange = true;
            SbCount.value = (float) (this.Count - this.CountMin) / CountRange;
        }

        public void OnScrollBarCountChanged(float inValue)
        {
            if (_scrollbarSkipChange)
            {
                _scrollbarSkipChange = false;
                return;
            }
            // Maps the 0 to 1 scrollbar value back to a count: min 1, range 9 and value 0.5 give
            // floor(4.5) + 1 = 5, and value 1 gives 10.
            this.Count = Mathf.FloorToInt(inValue*CountRange) + CountMin;
            this.Count = Mathf.Clamp(Count, CountMin, CountMax);
            TextCount.text = Count + "";
        }

        public override void AfterClose()
        {
            // The callback is cleared before it runs, so it does not stay attached to the
            // pooled box.
            var callback = _onCloseCallback;
            _onCloseCallback = null;
            if (callback != null) callback();
        }
    }
}
