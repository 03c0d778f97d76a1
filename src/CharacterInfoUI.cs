/*
 * Shows one character's name, type, level, stats, mood and experience, and shows each of HP,
 * attack and defence next to its change from a baseline. Refresh with inReset true stores the
 * current stats as that baseline; later calls without reset then show gains or losses in green or
 * red. When the data is null, RefreshData clears every text and hides the icons.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext;
using UGui;


public class CharacterInfoUI : MonoBehaviour
{
    #region IN EDITOR
    /// <summary>
    /// 魔物名子.
    /// </summary>
    public Text TextName;
    /// <summary>
    /// 魔物型態
    /// </summary>
    public Text TextFeature;

    public Text TextMold;

    public Text TextLevel;

    public Text TextHp;

    public Text TextAtk;

    public Text TextDef;

    public Text TextSpeed;

    /// <summary>
    /// 心情圖示
    /// </summary>
    public EnumIcon MoodIcon;
    public Image ImageExpBar;
    #endregion


    public Text TextHpDiff;
    public Text TextAtkDiff;
    public Text TextDefDiff;
    public Text TextSpeedAdd;
    public Text TextMood;

    /// <summary>
    /// 資料
    /// </summary>
    public unitCharacter Data
    {
        get;
        protected set;
    }

    /// <summary>
    /// Baseline stats; each starts at 0 until the first reset. For example, after a reset at HP
    /// 100, a refresh showing HP 120 gives "(+20)".
    /// </summary>
    private int _oldHp;
    private int _oldAtk;
    private int _oldDef;

    public Image ImagePropertyColorUpper;
    public Image ImagePropertyColorLower;

    public EnumIcon FeatureIcon;

    public Text TextExp;

    public void Refresh(unitCharacter inData, bool inReset = false)
    {
        // The experience text is hidden on every refresh.
        UIHelper.SetActive(this.TextExp, false);

        this.Data = inData;

        // A null character leaves the baseline as it was.
        if (inReset && Data != null)
        {
            _oldHp = Data.HP;
            _oldAtk = Data.Atk;
            _oldDef = Data.Def;
        }

        this.RefreshData(Data);
        this.RefreshExp(Data);
    }

    #region Private
    /// <summary>
    /// 取得基礎數值
    /// </summary>
    /// <returns>The add string.</returns>
    /// <param name="inBaseValue">In base.</param>
    /// <param name="inCurrentValue">In curr.</param>
    protected string GetAddString(int inBaseValue, int inCurrentValue)
    {
        // The text appears only when the current value is higher. Base 10 with current 13 gives
        // "(3)", while base 13 with current 10 gives empty text.
        if (inBaseValue >= inCurrentValue)
        {
            // 0 表示完全一致或者比較的比較小
            return string.Empty;
        }
        else
        {
            return "(" + (inCurrentValue - inBaseValue) + ")";
        }
    }

    protected void RefreshExp(unitCharacter inData)
    {
        if (this.ImageExpBar == null)
        {
            return;
        }

        if (inData == null)
        {
            // With no character the bar is drawn empty.
            this.ImageExpBar.fillAmount = 0;
            return;
        }

        // The fraction filled is Exp divided by ExpMax, done in floats; for example 30 out of 120
        // fills 0.25 of the bar.
        this.ImageExpBar.fillAmount = (float)inData.Exp / (float)inData.ExpMax;
    }

    /// <summary>
    /// 刷新資料
    /// </summary>
    protected void RefreshData(unitCharacter inData)
    {
        // 沒資料要淨空
        if (inData == null)
        {
            UIHelper.SetText(this.TextName, string.Empty);

            UIHelper.SetText(this.TextFeature, string.Empty);
            UIHelper.SetText(this.TextMold, string.Empty);
            UIHelper.SetText(this.TextLevel, string.Empty);

            UIHelper.SetText(this.TextHp, string.Empty);
            UIHelper.SetText(this.TextAtk, string.Empty);
            UIHelper.SetText(this.TextDef, string.Empty);
            UIHelper.SetText(this.TextSpeed, string.Empty);

            UIHelper.SetText(this.TextHpDiff, string.Empty);
            UIHelper.SetText(this.TextAtkDiff, string.Empty);
            UIHelper.SetText(this.TextDefDiff, string.Empty);

            UIHelper.SetText(this.TextMood, string.Empty);


            UIHelper.SetActive(this.MoodIcon, false);
            UIHelper.SetActive(this.FeatureIcon, false);

            UIHelper.SetActive(ImagePropertyColorUpper, false);
            UIHelper.SetActive(ImagePropertyColorLower, false);

            return;
        }

        // This reads Data rather than inData; both are the same object when the call comes from
        // Refresh.
        var color = ZalviMex.ColorSetting.Instance.GetPropertyColor(Data.Property);

        UIHelper.SetText(this.TextName, inData.Name);

        // 型態
        UIHelper.SetText(this.TextFeature, ManagerData.GameData.GetMessage("Feature_" + (int)inData.Feature));

        // 系別
        UIHelper.SetText(this.TextMold, ManagerData.GameData.GetMessage("Mold_" + (int)inData.Mold));

        // 等級
        UIHelper.SetText(this.TextLevel, "Lv." + inData.Level);

        // 血量
        UIHelper.SetText(this.TextHp, inData.HP.ToString());

        // 傷害
        UIHelper.SetText(this.TextAtk, inData.Atk.ToString());

        // 防禦
        UIHelper.SetText(this.TextDef, inData.Def.ToString());

        // 移動速度
        UIHelper.SetText(this.TextSpeed, inData.ShowSpeed);

        // 血量差異
        this.RefreshDiff(this.Data.HP - this._oldHp, this.TextHpDiff);
        // 攻擊力差異
        this.RefreshDiff(this.Data.Atk - this._oldAtk, this.TextAtkDiff);
        // 防禦力差異
        this.RefreshDiff(this.Data.Def - this._oldDef, this.TextDefDiff);

        // 隸屬心情
        UIHelper.SetText(this.TextMood, inData.MoodValue.ToString());

        UIHelper.SetEnum(this.MoodIcon, (int)inData.Mood);
        UIHelper.SetEnum(this.FeatureIcon, (int)inData.Feature);

        UIHelper.SetActive(this.MoodIcon, true);
        UIHelper.SetActive(this.FeatureIcon, true);

        UIHelper.SetColor(ImagePropertyColorUpper, color);
        UIHelper.SetActive(ImagePropertyColorUpper, true);
        UIHelper.SetActive(ImagePropertyColorLower, true);
    }

    public void RefreshDiff(int inDiff, Text inText)
    {
        // For example +5 is drawn green as "(+5)", and -5 is drawn red as "(-5)" because the minus
        // sign comes from the number itself.
        if (inDiff > 0)
        {
            UIHelper.SetColor(inText, ZalviMex.ColorSetting.Instance.GetTextColor("TextGreen"));
            UIHelper.SetText(inText, "(+" + inDiff + ")");
        }
        else if (inDiff < 0)
        {
            UIHelper.SetColor(inText, ZalviMex.ColorSetting.Instance.GetTextColor("TextRed"));
            UIHelper.SetText(inText, "(" + inDiff + ")");
        }
        else
        {
            // At zero the text is cleared, and its colour is left as it was.
            UIHelper.SetText(inText, string.Empty);
        }
    }
    #endregion
}
