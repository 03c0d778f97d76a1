/*
 * Describes one line of a scripted conversation: the speaker, seat, expression, mood and text,
 * plus optional presentation settings such as audio, music, text speed, transitions, effects and a
 * gift. Init() sets defaults, while Init(JSONObject) reads the speaker and text keys directly and
 * copies optional keys only when present. ShowText builds the displayed text by replacing
 * character and skill tags with names from game data, and the player-name token with the saved
 * player name.
 */
using System;
/// <summary>
/// 對話訊息
/// </summary>
public struct baseTalk
{
    /// <summary>
    /// 角色ID
    /// </summary>
    public int CharacterID { get; set; }
    /// <summary>
    /// 角色名稱
    /// </summary>
    public string CharacterName { get; set; }
    /// <summary>
    /// 顯示位置
    /// </summary>
    public E_Seat Seat { get; set; }
    /// <summary>
    /// 角色表情
    /// </summary>
    public string Facial { get; set; }
    /// <summary>
    /// 角色心情
    /// </summary>
    public E_Mood Mood { get; set; }
    /// <summary>
    /// 顯示訊息
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Walks Text, and on each pass handles whichever of "[c]" and "[t]" comes first; when no "[t]"
    /// remains, the "[c]" branch takes the rest. For example, in "[t]7[/t] and [c]3[/c]" the first
    /// pass takes the skill branch because tPos 0 comes before cPos. The text between a tag and its
    /// closing tag goes through int.Parse, which throws on non-numeric content. The player-name
    /// token is replaced only after the loop ends.
    /// </summary>
    public string ShowText
    {
        get
        {
            string result = string.Empty;
            string tmpCut = string.Empty;
            string tmpID;
            tmpCut = Text;
            do
            {
                int cPos = (tmpCut ?? string.Empty).IndexOf("[c]", StringComparison.Ordinal);
                int tPos = (tmpCut ?? string.Empty).IndexOf("[t]", StringComparison.Ordinal);
                if (tPos < 0 || (cPos >= 0 && cPos < tPos))
                {
                    result += valvatecCryptography.CutStrBeforeKey(ref tmpCut, "[c]");
                    // Stops once nothing is left after the cut, before any ID is parsed.
                    if (string.IsNullOrEmpty(tmpCut)) { break; }
                    tmpID = valvatecCryptography.CutStrBeforeKey(ref tmpCut, "[/c]");
                    result += ManagerData.GameData.GetCharacter(int.Parse(tmpID)).Name;
                }
                else
                {
                    result += valvatecCryptography.CutStrBeforeKey(ref tmpCut, "[t]");
                    if (string.IsNullOrEmpty(tmpCut)) { break; }
                    tmpID = valvatecCryptography.CutStrBeforeKey(ref tmpCut, "[/t]");
                    result += ManagerData.GameData.GetSkill(int.Parse(tmpID)).Name;
                }

            } while (!string.IsNullOrEmpty(tmpCut));
            result = result.Replace("[s]playname[/s]", ManagerSave.Player.PlayerName);

            return result;
        }
    }

    /// <summary>
    /// 說話音效
    /// </summary>
    public string AudioPrefab { get; set; }
    /// <summary>
    /// 音效延遲
    /// </summary>
    public float AudioDelay { get; set; }
    /// <summary>
    /// 背景音樂
    /// </summary>
    public string BGM;
    /// <summary>
    /// 文字速度
    /// </summary>
    public ePlayTextSpeed eSpeed;
    /// <summary>
    /// 背景圖程
    /// </summary>
    public string BackGround;
    /// <summary>
    /// 轉場類型
    /// </summary>
    public eInterludeType eInterlude;
    /// <summary>
    /// 動畫類型
    /// </summary>
    public eTalkEffect eEffectType;
    /// <summary>
    /// 動畫位置
    /// </summary>
    public E_Seat eEffectPos;
    /// <summary>
    /// 失敗圖
    /// </summary>
    public string FaceOff;
    /// <summary>
    /// 角色退場位置
    /// </summary>
    public E_Seat ExitSeat;
    /// <summary>
    /// 模式修正
    /// </summary>
    public bool SwitchDisplayMode;

    public E_OwnerKind GiftType;
    public int GiftID;
    public int GiftCount;

    public bool CanSkip;
    public bool ShowClickHint;

    public void Init()
    {
        CharacterID = 0;
        CharacterName = string.Empty;
        Seat = E_Seat.None;
        Facial = string.Empty;
        Mood = E_Mood.None;
        Text = string.Empty;
        AudioPrefab = string.Empty;
        AudioDelay = 0;
        BGM = string.Empty;
        eSpeed = ePlayTextSpeed.Normal;
        BackGround = string.Empty;
        eInterlude = eInterludeType.None;
        eEffectType = eTalkEffect.None;
        eEffectPos = E_Seat.None;
        FaceOff = string.Empty;
        ExitSeat = E_Seat.None;
        SwitchDisplayMode = false;
        GiftType = E_OwnerKind.None;
        GiftID = 0;
        GiftCount = 1;
        CanSkip = true;
        ShowClickHint = false;
    }
    /// <summary>
    /// Unlike Init(), this does not reset fields first, so a guarded key that is missing keeps the
    /// struct's current value. On a fresh default struct that means null, zero or false, such as
    /// GiftCount 0 rather than 1. CanSkip and ShowClickHint are always assigned, and CanSkip passes
    /// true as an extra argument to GetBoolValue.
    /// </summary>
    public void Init(JSONObject _json)
    {
        CharacterID = _json["CharacterID"].IntNum;
        CharacterName = _json["CharacterName"].str;
        Seat = (E_Seat)_json["Seat"].IntNum;
        Facial = _json["Facial"].str;
        Mood = (E_Mood)_json["Mood"].IntNum;
        Text = _json["Text"].str;
        if (_json.HasField("AudioPrefab"))
        {
            AudioPrefab = _json["AudioPrefab"].str;
        }
        if (_json.HasField("AudioDelay"))
        {
            AudioDelay = _json["AudioDelay"].f;
        }
        if (_json.HasField("BGM"))
        {
            BGM = _json["BGM"].str;
        }
        if (_json.HasField("eSpeed"))
        {
            eSpeed = (ePlayTextSpeed)_json["eSpeed"].IntNum;
        }
        if (_json.HasField("BackGround"))
        {
            BackGround = _json["BackGround"].str;
        }
        if (_json.HasField("eInterlude"))
        {
            eInterlude = (eInterludeType)_json["eInterlude"].IntNum;
        }
        if (_json.HasField("eEffectType"))
        {
            eEffectType = (eTalkEffect)_json["eEffectType"].IntNum;
        }
        if (_json.HasField("eEffectPos"))
        {
            eEffectPos = (E_Seat)_json["eEffectPos"].IntNum;
        }
        if (_json.HasField("FaceOff"))
        {
            FaceOff = _json["FaceOff"].str;
        }
        if (_json.HasField("ExitSeat"))
        {
            ExitSeat = (E_Seat)_json["ExitSeat"].IntNum;
        }
        if (_json.HasField("SwitchDisplayMode"))
        {
            SwitchDisplayMode = _json["SwitchDisplayMode"].b;
        }
        if (_json.HasField("GiftType"))
        {
            GiftType = (E_OwnerKind)_json["GiftType"].IntNum;
        }
        if (_json.HasField("GiftID"))
        {
            GiftID = _json["GiftID"].IntNum;
        }
        if (_json.HasField("GiftCount"))
        {
            GiftCount = _json["GiftCount"].IntNum;
        }
        CanSkip = _json.GetBoolValue(true, "CanSkip");
        ShowClickHint = _json.GetBoolValue("ShowClickHint");
    }
}
