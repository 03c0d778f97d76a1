/*
 * Shows the materials an equipment's evolution formula needs: one EquipEvolutionMaterialUI per
 * entry of Equip.Info.Formula, laid out in a grid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class EquipEvolutionMaterialListUI : MonoBehaviour
    {
        public EquipEvolutionMaterialUI PrefabIcon;

        public GridLayoutGroup Container;

        public unitEquip Equip { get; protected set; }

        public List<EquipEvolutionMaterialUI> MaterialUis { get; protected set; }

        public void Refresh(unitEquip inEquip)
        {
            // Stored before the check, so Equip holds the argument even when it is empty and the
            // icons are hidden.
            Equip = inEquip;

            if (unitEquip.IsNullOrEmpty(Equip))
            {
                Container.gameObject.HideComponentsInChildren(PrefabIcon); 
                return;
            }

            var materials = Equip.Info.Formula;
            MaterialUis = Container.gameObject.GetComponentsInChildren(PrefabIcon, materials.Length);

            for (int i = 0; i < materials.Length; i++)
            {
                var data = materials[i];
                var materialUi = MaterialUis[i];
                materialUi.Refresh(data);
            }
        }
    }
}
