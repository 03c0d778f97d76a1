/*
 * Works like EnumColor, but writes the chosen color straight to an Outline's effectColor. Indexes
 * past the list's end are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class EnumOutlineColor : MonoBehaviour
    {
        public Outline Target;
        public List<Color> Colors;

        public void SetColor(int inIndex)
        {
            if (Colors == null || Colors.Count == 0 || inIndex >= Colors.Count) return;
            Target.effectColor = Colors[inIndex];
        }
    }
}
