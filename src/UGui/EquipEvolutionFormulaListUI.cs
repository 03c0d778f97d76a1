/*
 * Lists an equipment's evolution ids as EquipEvolutionFormulaUI icons in a grid and tracks which
 * single icon is focused. Refresh fills one icon per id, renames each after the prefab plus its
 * index, and focuses the first. SetFocus then moves the highlight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class EquipEvolutionFormulaListUI : MonoBehaviour
    {
        public EquipEvolutionFormulaUI PrefabIcon;

        public GridLayoutGroup Container;

        public List<EquipEvolutionFormulaUI> Icons { get; protected set; }

        public EquipEvolutionFormulaUI FocusIcon { get; protected set; }

        private string _prefabName = string.Empty;

        /// <summary>
        /// Cached so the children are named like &lt;prefab name&gt;_0, &lt;prefab name&gt;_1.
        /// </summary>
        void Awake()
        {
            _prefabName = PrefabIcon.name;
        }

        public void Refresh(unitEquip inEquip)
        {
            // Without an equipment or its evolution list, the icons are hidden and Icons keeps its
            // previous value.
            if (inEquip == null || inEquip.Evolutions == null)
            {
                Container.gameObject.HideComponentsInChildren(PrefabIcon);
                return;
            }

            var foumulaHistory = inEquip.Evolutions;
            Icons = Container.gameObject.GetComponentsInChildren(PrefabIcon, foumulaHistory.Length);

            for (int i = 0; i < foumulaHistory.Length; i++)
            {
                var icon = Icons[i];
                var data = foumulaHistory[i];
                icon.Refresh(data);
                icon.Focus = false;
                icon.name = _prefabName + "_" + i;
            }

            if (Icons.Count > 0)
            {
                SetFocus(Icons[0]);
            }
        }

        /// <summary>
        /// Highlights only the icon equal to inIcon. FocusIcon is stored even when inIcon is not in
        /// Icons, and then nothing is highlighted.
        /// </summary>
        public void SetFocus(EquipEvolutionFormulaUI inIcon)
        {
            foreach (var icon in Icons)
            {
                icon.Focus = (icon == inIcon);
            }

            FocusIcon = inIcon;
        }
    }
}
