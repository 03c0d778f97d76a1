/*
 * A list tile that shows one character; its data comes from the base Data field, read as
 * unitCharacter. Focus, Selected and ShowMood keep no bool of their own: each one is the active
 * state of an image, so hiding that image changes the value. OnRefresh shows or hides every widget
 * according to whether there is data, and loads the sprites asynchronously. SetFocus and
 * SetSelected also notify listeners, while setting the properties directly does not.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace UGui
{
    /// <summary>
    /// 頭像框架
    /// </summary>
    public class CharacterIcon : BaseChildComponent
    {
        #region IN EDITOR
        /// <summary>
        /// 人物頭像聖盃上面的Icon
        /// </summary>
        public Image ImageIcon;

        /// <summary>
        /// 人物的圖片
        /// </summary>
        public Image ImagePicture;

        /// <summary>
        /// 看到此頭像被選取
        /// </summary>
        public Image ImageSelected;

        /// <summary>
        /// 被焦點中
        /// </summary>
        public Image ImageFocus;

        /// <summary>
        /// 人物頭像按鈕
        /// </summary>
        public Button ButtonIcon;

        /// <summary>
        /// 屬性
        /// </summary>
        public EnumIcon PropertyIcon;

        /// <summary>
        /// 型態
        /// </summary>
        public EnumIcon FeatureIcon;

        public EnumIcon MoodIcon;

        /// <summary>
        /// 人物名子
        /// </summary>
        public Text TextName;

        /// <summary>
        /// 人物等級
        /// </summary>
        public Text TextLevel;
        public Text LabelAwardTime;
        public Text TextAwardTime;

        /// <summary>
        /// 魔物心情
        /// </summary>
        public Text LabelMood;
        public Text TextMood;
        public Text TextBreed;
        public Text TextDesc;
        #endregion

        public unitCharacter Character
        {
            get
            {
                // A cast, so Data holding anything other than a unitCharacter throws
                // InvalidCastException.
                return (unitCharacter)this.Data;
            }
        }

        public bool ShowMood
        {
            get
            {
                // ShowMood reflects whether MoodIcon is active.
                return UIHelper.GetActive(this.MoodIcon);
            }
            set
            {
                UIHelper.SetActive(this.MoodIcon, value);
            }
        }

        /// <summary>
        /// 表示前景顯示
        /// </summary>
        /// <value><c>true</c> if focus; otherwise, <c>false</c>.</value>
        public bool Focus
        {
            get
            {
                // Reading Focus returns whether ImageFocus is active.
                return UIHelper.GetActive(this.ImageFocus);
            }
            set
            {
                UIHelper.SetActive(this.ImageFocus, value);
            }
        }

        /// <summary>
        /// 已被選取
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        public bool Selected
        {
            get
            {
                return UIHelper.GetActive(this.ImageSelected);
            }
            set
            {
                UIHelper.SetActive(this.ImageSelected, value);
            }
        }

        #region 交付

        /// <summary>
        /// 更換Toggle觸發的事件
        /// </summary>
        public Action<CharacterIcon, bool> OnToggleValueChanged;

        /// <summary>
        /// 焦點通知
        /// </summary>
        public Action<CharacterIcon, bool> FocusChangeNotify;

        /// <summary>
        /// 選取通知
        /// </summary>
        public Action<CharacterIcon, bool> SelectedChangeNotify;
        #endregion

        #region 更新畫面
        public override void OnRefresh()
        {
            bool active = this.Data != null;

            UIHelper.SetActive(this.PropertyIcon, active);
            UIHelper.SetActive(this.FeatureIcon, active);

            UIHelper.SetActive(this.ImageIcon, active);
            UIHelper.SetActive(this.ImagePicture, active);

            // The selected and focus images are switched off here, so callers must set Selected
            // and Focus after each refresh, not before.
            UIHelper.SetActive(this.ImageSelected, false);
            UIHelper.SetActive(this.MoodIcon, active);
            UIHelper.SetActive(this.ImageFocus, false);

            // With no data the button is hidden, so an empty tile cannot be clicked.
            UIHelper.SetActive(this.ButtonIcon, active);

            UIHelper.SetActive(this.TextLevel, active);

            UIHelper.SetActive(LabelAwardTime, active);
            UIHelper.SetActive(TextAwardTime, active);

            UIHelper.SetActive(LabelMood, active);
            UIHelper.SetActive(TextMood, active);

            UIHelper.SetActive(TextBreed, active);
            UIHelper.SetActive(TextDesc, active);

            UIHelper.SetActive(this.TextName, active);

            if (active == false)
            {
                return;
            }

            // 魔物頭像
            ManagerBundle.GameBundle.GetSpriteAsync(
                this.Character.Icon,
                E_BundleKind.Icon_Characters,
                this.ImageIcon,
                true);

                        

            // 魔物照片
            ManagerBundle.GameBundle.GetSpriteAsync(
                this.Character.Picture,
                E_BundleKind.Characters,
                this.ImagePicture,
                true);

            // 屬性
            UIHelper.SetEnum(this.PropertyIcon, (int)this.Character.Property);

            // 型態
            UIHelper.SetEnum(this.FeatureIcon, (int)this.Character.Feature);




            UIHelper.SetEnum(this.MoodIcon, (int)this.Character.Mood);

            int current = 0;
            int max = 0;
            // The mood is drawn as a rank over its maximum, for example "3/5".
            this.Character.GetMoodRank(out current, out max);
            UIHelper.SetText(this.TextMood, current + "/" + max);
            UIHelper.SetText(this.TextBreed, this.Character.Breed);


            UIHelper.SetText(this.TextDesc, this.Character.Description);

            // 名子
            UIHelper.SetText(this.TextName, this.Character.Name);

            // 等級
            this.RefreshLevel();

            this.StopAllCoroutines();
        }
        #endregion

        #region Public

        /// <summary>
        /// Replaces Data and redraws, which also clears Selected and Focus.
        /// </summary>
        public void Refresh(unitCharacter inData)
        {
            this.Data = inData;
            this.OnRefresh();
        }

        /// <summary>
        /// 設置焦點
        /// </summary>
        /// <param name="inValue">If set to <c>true</c> in value.</param>
        public void SetFocus(bool inValue)
        {
            // Unlike setting Focus directly, this also raises FocusChangeNotify, passing the value
            // read back from the image.
            this.Focus = inValue;

            if (this.FocusChangeNotify != null)
            {
                this.FocusChangeNotify(this, this.Focus);
            }
        }

        /// <summary>
        /// 設置已被選取
        /// </summary>
        /// <param name="inValue">If set to <c>true</c> in value.</param>
        public void SetSelected(bool inValue)
        {
            // Unlike setting Selected directly, this also raises SelectedChangeNotify with the
            // requested value.
            this.Selected = inValue;

            if (this.SelectedChangeNotify != null)
            {
                this.SelectedChangeNotify(this, inValue);
            }
        }
        #endregion

        #region Private
        private void RefreshLevel()
        {
            if (this.TextLevel != null)
            {
                // Just the number, with no "Lv." prefix.
                this.TextLevel.text = this.Character.Level.ToString();
            }
        }
        #endregion
    }
}
