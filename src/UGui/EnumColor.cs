/*
 * Applies one of a list of inspector-set colors, chosen by index, to a Graphic through UIHelper.
 * An index past the end, or an empty list, leaves the color unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class EnumColor : MonoBehaviour
    {
        /// <summary>Indexes into Colors as the prefabs set them up.</summary>
        public enum ColorType { Cream_White, Cream_Red }

        public Graphic Target;

        public List<Color> Colors;

        public void SetColor(int inIndex)
        {
            if (Colors == null || Colors.Count == 0 || inIndex >= Colors.Count) return;
            UIHelper.SetColor(Target, Colors[inIndex]);
        }
    }
}
