/*
 * Holds game-wide static settings and helpers: resource folder paths, language and text tables,
 * animation-name lookup, fixed achievement ids, and the checks that turn a server callback into an
 * error result. CallbackCheck builds a small JSON result with a hasError flag and a message.
 * ServerCallbackCheck adds user-facing message boxes on top of it, using localized text looked up
 * by error code. When the callback is null, both read ManagerMain's static ServerStatus and
 * ServerMessage. A server 404 switches scenes through ManagerMain.GameMain, so that instance must
 * exist before such a response arrives.
 */
using UnityEngine;

/// <summary>
/// Every member shown is static; GameInfo holds one instance, but no instance members are declared.
/// </summary>
public class ManagerInfo
{
    /// <summary>
    ///     遊戲系統訊息
    /// </summary>
    public static ManagerInfo GameInfo=new ManagerInfo();

    /// <summary>
    ///     設定檔請求路徑
    /// </summary>
    public static string DataPath="data/";
    /// <summary>
    ///     設定檔請求路徑
    /// </summary>
    public static string SkillPrefabPath="skill/";

    /// <summary>
    ///     語系檔路徑
    /// </summary>
    public static string LanguagePath="lang/";
    /// <summary>
    ///     config路徑
    /// </summary>
    public static string ConfigPath="config/";
    /// <summary>
    ///     character路徑
    /// </summary>
    public static string SDataPath="character/";
    /// <summary>
    ///     scenery路徑
    /// </summary>
    public static string SceneryPath="scenery/";
    /// <summary>
    ///     角色頭像路徑
    /// </summary>
    public static string CharacterIcon="icons/characters/";
    /// <summary>
    ///     裝備頭像路徑
    /// </summary>
    public static string EquipIcon = "icons/equips/";
    /// <summary>
    ///     消耗品頭像路徑
    /// </summary>
    public static string ItemIcon = "icons/items/";
    /// <summary>
    ///     素材頭像路徑
    /// </summary>
    public static string MaterialIcon = "icons/materials";
    /// <summary>
    ///     角色全圖路徑
    /// </summary>
    public static string CharacterPicture = "pictures/characters/";
    /// <summary>
    ///     裝備全圖路徑
    /// </summary>
    public static string EquipPicture = "pictures/equips/";
    /// <summary>
    ///     道具全圖路徑
    /// </summary>
    public static string ItemPicture = "pictures/items/";
    /// <summary>
    ///     素材全圖路徑
    /// </summary>
    public static string MaterialPicture = "pictures/materials/";
    /// <summary>
    ///     稱號路徑
    /// </summary>
    public static string NickNamePicture="pictures/ArtNickName/";

    /// <summary>
    ///     遊戲場景特效路徑
    /// </summary>
    public static string NewEffectPath="EffectPrefab/";
    /// <summary>
    ///     遊戲UI場景特效路徑
    /// </summary>
    public static string NewUiFxPath="EffectPrefab/UI/";

    /// <summary>
    ///     劇情語系列表
    /// </summary>
    public static string[] _dataLang=new string[]{
        "Zhtw", //中文(繁)
        "Ja" //日本語
    };

    /// <summary>
    ///     現行語系
    /// </summary>
    public static E_Language NowLanguage=E_Language.Zhtw;

    /// <summary>
    ///     漢字數列轉換表
    /// </summary>
    public static string[] _tempZhNum=new string[]{
        "一",
        "二",
        "三",
        "四",
        "五",
        "六",
        "七",
        "八",
        "九",
        "十"
    };

    /// <summary>
    ///     過關條件語系
    /// </summary>
    public static string[] _battleEndCondition=new string[]{
        string.Empty,
        "全員生存",
        "不使用道具過關",
        "戰役勝利",
        "使用技能達成最後一擊",
        "「{0}」上場",
        "「{0}」上場並生存取得勝利",
        "使用技能「{0}」攻擊",
        "使用技能「{0}」攻擊Boss",
        "使用道具「{0}」攻擊",
        "使用道具「{0}」攻擊Boss",
        "隊伍人數大於[b]{0}[/b]隻",
        "隊伍人數小於[b]{0}[/b]隻"
        };

        /// <summary>
        ///     裝備套装屬性色碼
        /// </summary>
        public static string BColor_CharacterInfo_EquipBonus=string.Empty;

        /// <summary>
        ///     提示訊息一次性色碼
        /// </summary>
        public static string BColor_Done=string.Empty;

        /// <summary>
        ///     動作紀錄
        /// </summary>
        public static string[] AnimName = new string[]{"Atk","Atk2","Buff","Charge","Daze1","Daze2","Debuff","Die",
            "Dig","Hit","Hit2","Idle","Jump","Raise","Run","Sit","Sitting","Skill_01","Skill_02",
            "Skill_03","Skill_04","Skill_05","Walk","Weak","Win","Daze3","Jump_Strong"};

        /// <summary>
        ///     抓出animation名稱
        /// </summary>
        public static string Animation(E_Anim _anim)
        {
            // The enum value is used directly as an index, so E_Anim must list names in the same
            // order as AnimName.
            return AnimName[(int)_anim];
        }

        /// <summary>
        /// achievement 完成 "只打地皮村 成功！"
        /// </summary>
        public static int Achi_Battle_Event101015
        {
            get
            {
                // A fixed id with no stored state; the three achievement getters return the
                // consecutive values 90001, 90002 and 90003.
                return 90001;
            }
        }

        /// <summary>
        /// achievement 完成 "1次合成"
        /// </summary>
        public static int Achi_Mix_Times
        {
            get
            {
                return 90002;
            }
        }

        /// <summary>
        /// achievement 完成 "Buhotw 戰鬥勝利"
        /// </summary>
        public static int Achi_Battle_Win
        {
            get
            {
                return 90003;
            }
        }

        /// <summary>
        ///     遊戲訊息提示
        /// </summary>
        /// <param name="_title">標題</param>
        /// <param name="_msg">訊息</param>
        /// <param name="_type">訊息類型</param>
        public static void ValvatecLog(object _title, object _msg, LogType _type=LogType.Normal)
        {
        }
        public static void BuhoLog(object _title, object _msg, LogType _type=LogType.Normal) { ValvatecLog(_title, _msg, _type); } // the name most callers use
        /// <summary>
        /// Severity passed to the log helpers; Normal is the default argument of both ValvatecLog
        /// and BuhoLog.
        /// </summary>
        public enum LogType{
            Normal = 0,
            Warning = 1,
            Error = 2
        }

        /// <summary>
        ///     Callback Error數值檢定
        /// </summary>
        public static JSONObject CallbackCheck(string _title, JSONObject _callback)
        {
            // The result object callers read: it always gets a hasError field and, on every error
            // path, also a message field.
            JSONObject _data = new JSONObject();
            string _msg=string.Empty;
            
            // A null callback is treated as a 404, and the message comes from
            // ManagerMain.ServerStatus and ServerMessage. For example, status 500 with message
            // "timeout" gives "500:timeout", which is logged as an error and returned.
            if(_callback.IsNull)
            {
                JSONObject _callbackError = new JSONObject();
                _callbackError.AddField("code","404");
                _data.AddField("hasError",true);
                _data["hasError"].AddField("error",_callbackError);
                _msg = string.Format("{0}:{1}",ManagerMain.ServerStatus,ManagerMain.ServerMessage);
                ValvatecLog(_title,_msg,LogType.Error);
                _data.AddField("message",_msg);
                return _data;
            }
            // Any non-null callback must carry error.code as a string; "0" means success and any
            // other code is an error.
            if(!_callback["error"]["code"].str.Equals("0"))
            {
                _data.AddField("hasError",true);
                // A server-side 404 sends the player back to the SignIn scene, or shows a
                // connection message box if the player is already there. This path returns with a
                // fixed message and does not log.
                if(_callback["error"]["code"].str.Equals("404")){

                    if(!Util.SceneHelper.CheckScene(E_Scene.SignIn)){
                        ManagerMain.GameMain.ChangeScene(E_Scene.SignIn);
                    }else{
                        UGui.MessageBox.ShowMessage("連線錯誤","秘密基地通訊中斷，請稍後重新連線。",null);
                    }
                    _data.AddField("message","秘密基地通訊中斷，請稍後重新連線。");
                    return _data;
                }
                // Other codes are reported as code:description, e.g. code "12" with description
                // "bad token" gives "12:bad token".
                _msg = string.Format("{0}:{1}",_callback["error"]["code"].str,_callback["error"]["description"].str);
                ValvatecLog(_title,_msg,LogType.Error);
                _data.AddField("message",_msg);
                
            }else{
                _data.AddField("hasError",false);
            }
            return _data;
        }

        public static bool CheckBackpackFull
        {
            get
            {
                // True once the number of owned equips reaches the equip capacity, e.g. 100 equips
                // with CountEquip 100 reports full.
                bool _checkEquip = ManagerSave.Player.Equips.Count >= ManagerSave.Player.CountEquip;
                bool _checkItem = false;
                bool _checkMaterial = false;
                return _checkEquip || _checkItem || _checkMaterial;
            }
        } 

        /// <summary>
        ///     Callback Error數值檢定(含Server)
        /// </summary>
        public static bool ServerCallbackCheck(string _title, JSONObject _callback)
        {
            // Every error case shows a message box; the return value tells the caller whether to
            // go on with the response (true) or stop (false).
            JSONObject _check = CallbackCheck(_title, _callback);
            
            // For a server 404, CallbackCheck has already changed scene or shown its own box, and
            // this box is shown as well.
            if(_check["hasError"].b){
                // The localized tip key is built from the error code: code "301" looks up
                // "Server_301", and a null callback looks up "Server_404". If no text exists for
                // that key, the message CallbackCheck built is shown instead.
                string _tipIdx = "Server_"+(_callback.IsNull ? "404" : _callback["error"]["code"].str);
                string _tipMessage = ManagerData.GameData.GetMessage(_tipIdx);
                if(string.IsNullOrEmpty(_tipMessage))
                    UGui.MessageBox.ShowMessage(_title, _check["message"].str,null);
                else{
                    UGui.MessageBox.ShowMessage(_title, _tipMessage,null);
                }
                    
                return false;
            }
            return true;
        }
}
