/*
 * Shared base for backpack pages. It turns a list of source objects into icons in IconContainer
 * and tracks which icon has focus, mirroring it in DetailIcon. Subclasses react to focus changes
 * through OnIconFocused. Subclasses override Refresh to pick their sources and call Refresh<T>,
 * and Panel must be set first because Refresh<T> reads its PanelColor.
 */
using Obrivel.Excel;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UGui
{
    public abstract class BaseBackpackPage : MonoBehaviour
    {
        public GeneralIcon IconPrefab;
        public GridLayoutGroup IconContainer;
        public GeneralIcon DetailIcon;
        public List<GeneralIcon> Icons;
        public SortUI SortUi;
        public GeneralIcon FocusIcon { get; protected set; }
        public Button ButtonFunc;
        public Text TextButtonFun;

        public BackpackPanel Panel
        {
            get;
            set;
        }

        virtual public void Refresh()
        {

        }

        protected virtual void OnIconFocused(GeneralIcon inIcon)
        {

        }

        protected void Refresh<T>(List<T> inSources)
        {
            // A null list is handled like an empty one: no icons are requested, and FocusIcon
            // becomes null below.
            if (inSources == null)
            {
                Icons = IconContainer.gameObject.GetComponentsInChildren<GeneralIcon>(IconPrefab, 0);
            }
            else
            {
                Icons = IconContainer.gameObject.GetComponentsInChildren<GeneralIcon>(IconPrefab, inSources.Count);
                for (int i = 0; i < inSources.Count; i++)
                {
                    GeneralIcon icon = Icons[i];
                    T source = inSources[i];
                    icon.Refresh(source);
                    icon.ButtonIcon.onClick.RemoveAllListeners();
                    // icon is declared inside the loop body, so each listener captures its own
                    // icon rather than the last one.
                    icon.ButtonIcon.onClick.AddListener(() =>
                    {
                        SetFocusIcon(icon);
                    });
                    icon.Selected = false;
                    icon.Focus = false;
                    // For example, the third unitItem icon is named "Icon_unitItem_2".
                    icon.name = "Icon_" + (typeof(T)).Name + "_" + i;
                }
            }

            // After each rebuild the first icon takes focus, so the detail view and OnIconFocused
            // start from it.
            if (Icons.Count > 0)
            {
                FocusIcon = Icons[0];
                Icons[0].Focus = true;

            }
            else
            {
                FocusIcon = null;
            }
            DetailIcon.Refresh(FocusIcon);
            OnIconFocused(FocusIcon);
            ButtonFunc.GetComponent<Image>().color = Panel.PanelColor;
        }

		public void Sort<T>(List<GeneralIcon> inIcons, List<T> inSources)
        {
            int siblingIndex = 0;
            foreach (T source in inSources)
            {
                // Example: sources [A,B,C] with icons [C,A,B] move A to slot 0, giving [A,C,B],
                // then B to slot 1, giving [A,B,C]; sources with no matching icon are skipped
                // without taking a slot, and inIcons is reordered in place.
                int iconIndex = inIcons.FindIndex(x => { return x.GetData<T>().Equals(source); });
                if (iconIndex >= 0)
                {
                    GeneralIcon icon = inIcons[iconIndex];
                    icon.transform.SetSiblingIndex(siblingIndex);
                    inIcons.RemoveAt(iconIndex);
                    inIcons.Insert(siblingIndex, icon);
                    siblingIndex = siblingIndex + 1;
                }
            }
            // Deactivating and reactivating the container re-enables its GridLayoutGroup, which
            // marks the layout for rebuild after the sibling changes.
            IconContainer.gameObject.SetActive(false);
            IconContainer.gameObject.SetActive(true);
        }

        protected void SetFocusIcon(GeneralIcon inIcon)
        {
            foreach (var icon in Icons)
            {
                // Only the chosen icon keeps Focus set; every other icon is cleared.
                icon.Focus = icon == inIcon;
            }
            FocusIcon = inIcon;
            DetailIcon.Refresh(FocusIcon);
            OnIconFocused(FocusIcon);
        }
    }
}
