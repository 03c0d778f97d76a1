/*
 * Builds one icon for each character the player owns, marks as selected those whose DataID is in
 * the given list, and orders them with SortUi. It tracks the focused icon and character.
 * OnIconClicked moves the focus and then hands the icon to OnIconSelectedCallback. Awake must run
 * before Refresh, because icon names use the prefab name cached there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext;
using System;

namespace UGui
{
    /// <summary>
    /// 角色資料
    /// </summary>
    public class CharacterListUI : MonoBehaviour
    {
        #region IN EDITOR
        /// <summary>
        /// 角色列表頭像原型
        /// </summary>
        public CharacterIcon IconPrefab;

        /// <summary>
        /// 執行移除用的container
        /// </summary>
        public Transform ObjectRemove;

        /// <summary>
        /// 容器
        /// </summary>
        public GameObject Container;

        /// <summary>
        /// 排序介面
        /// </summary>
        public SortUI SortUi;
        #endregion

        /// <summary>
        /// 當物件被選取點擊時的觸發事件
        /// </summary>
        public System.Action<CharacterIcon> OnIconSelectedCallback;

        /// <summary>
        /// 被焦點的角色
        /// </summary>
        public unitCharacter FocusCharacter
        {
            get;
            protected set;
        }

        /// <summary>
        /// 被焦點的Icon
        /// </summary>
        public CharacterIcon FocusIcon
        {
            get;
            private set;
        }

        /// <summary>
        /// 角色頭像列表
        /// </summary>
        public List<CharacterIcon> Icons
        {
            get;
            protected set;
        }

        /// <summary>
        /// 角色資料
        /// </summary>
        public List<unitCharacter> Datas
        {
            get;
            protected set;
        }

        private string _prefabName = string.Empty;


        void Awake()
        {
            // Cached once so that every refresh names its icons after the prefab.
            this._prefabName = this.IconPrefab.name;
        }

        public CharacterIcon SetFocus(unitCharacter inCharacter)
        {
            // When no icon holds this character, the focus is cleared, but the icons' Focus images
            // are left as they were.
            this.FocusIcon = this.GetIcon(inCharacter);
            if (this.FocusIcon == null)
            {
                this.FocusCharacter = null;

                return this.FocusIcon;
            }

            this.FocusCharacter = inCharacter;

            foreach (CharacterIcon item in this.Icons)
            {
                // Exactly one icon ends up focused, and each icon's SetFocus raises its own
                // notification.
                item.SetFocus(item == this.FocusIcon);
            }

            return this.FocusIcon;
        }

        public void SetSelect(unitCharacter inCharacter, bool inOnOff)
        {
            CharacterIcon icon = this.GetIcon(inCharacter);
            if (icon == null)
            {
                return;
            }

            // Sets the property directly, so no SelectedChangeNotify is raised.
            icon.Selected = inOnOff;
        }

        /// <summary>
        /// 尋找角色指定的頭像
        /// </summary>
        /// <returns>The icon.</returns>
        /// <param name="inCharacter">In character.</param>
        public CharacterIcon GetIcon(unitCharacter inCharacter)
        {
            // Before the first Refresh there are no icons, so every lookup returns null.
            if (this.Icons == null || this.Icons.Count == 0)
            {
                return null;
            }

            return this.Icons.Find(x => x.Data == inCharacter);
        }
        #region 更新畫面
        public void Refresh(List<int> inSelectedList)
        {
            // The caller's list is copied before zeros are removed, so it is not changed; for
            // example [12, 0, 7] is matched as [12, 7].
            List<int> selectedList = inSelectedList == null ? new List<int>() : new List<int>(inSelectedList);
            selectedList.RemoveAll(x => x == 0);

            this.Datas = ManagerSave.Player.Characters;

            this.SortUi.Initial(ESortType.SortCharacter, -1);
            this.SortUi.OnSortCallback = this.OnSortClicked;

            // Asks the container for Datas.Count icons built from IconPrefab, and the loop below
            // indexes them by that same count.
            this.Icons = this.Container.GetComponentsInChildren(this.IconPrefab, this.Datas.Count);

            for (int i = 0; i < this.Datas.Count; i++)
            {
                CharacterIcon icon = this.Icons[i];
                unitCharacter data = this.Datas[i];

                icon.Refresh(data);
                icon.Selected = selectedList.Contains(icon.Character.DataID);
                // The suffix is the character's position in Datas before sorting, so names do not
                // follow the order on screen.
                icon.name = this._prefabName + "_" + i;
            }

            // Sorted by the option and direction currently set in SortUi.
            this.Container.SortChilds<CharacterIcon, unitCharacter>(this.SortUi.CurrentOption, this.SortUi.SortDir, false);

            if (this.ObjectRemove != null)
            {
                // Sorting reorders the children, so ObjectRemove is moved back to the top each
                // time.
                this.ObjectRemove.SetAsFirstSibling();
            }
        }

        public void HideList()
        {
            // Asking for zero icons hides the list without changing Icons or Datas.
            this.Container.GetComponentsInChildren(this.IconPrefab, 0);
        }
        #endregion

        /// <summary>
        /// 角色排序點擊事件
        /// </summary>
        /// <param name="inSortOption">In sort option.</param>
        public void OnSortClicked(SortOption inSortOption, ESortDirection inSortDir)
        {
            this.Container.SortChilds<CharacterIcon, unitCharacter>
            (
                inSortOption,
                inSortDir,
                false
            );

            if (this.ObjectRemove != null)
            {
                // After a sort from the sort UI, ObjectRemove is again put back first.
                this.ObjectRemove.SetAsFirstSibling();
            }
        }

        public void OnIconClicked(CharacterIcon inIcon)
        {
            // The focus moves before the callback runs, so a handler already sees the new
            // FocusIcon and FocusCharacter.
            this.SetFocus(inIcon.Character);
            this.OnIconSelectedCallback(inIcon);
        }
    }
}
