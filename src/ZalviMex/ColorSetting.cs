using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalviMex
{
    /// <summary>
    /// The shared colour tables: named text colours, the board (Sp) colours and one colour per
    /// element property. Fields hold an index into a table (see TextColorMenu and SpColorMenu),
    /// so a colour is changed in one place.
    /// </summary>
    public class ColorSetting
    {
        [Serializable]
        public class NamedColor
        {
            public string Name;
            public Color Color;

            public NamedColor(string inName, Color inColor)
            {
                Name = inName;
                Color = inColor;
            }
        }

        private static ColorSetting _instance;

        public static ColorSetting Instance
        {
            get { return _instance ?? (_instance = new ColorSetting()); }
        }

        public List<NamedColor> TextColors = new List<NamedColor>
        {
            new NamedColor("TextWhite", Color.white),
            new NamedColor("TextRed", new Color(0.91f, 0.25f, 0.22f)),
            new NamedColor("TextGreen", new Color(0.30f, 0.75f, 0.25f)),
            new NamedColor("TextYellow", new Color(1f, 0.84f, 0.20f)),
        };

        public List<NamedColor> SpColors = new List<NamedColor>
        {
            new NamedColor("SpOrange", new Color(0.98f, 0.65f, 0.30f)),
            new NamedColor("SpBlue", new Color(0.40f, 0.70f, 0.95f)),
            new NamedColor("SpGreen", new Color(0.55f, 0.80f, 0.40f)),
            new NamedColor("SpPink", new Color(0.95f, 0.55f, 0.70f)),
        };

        /// <summary>
        /// Indexed by E_Property: None, Physical, Thunder, Ice, Fire, Earth.
        /// </summary>
        public List<Color> PropertyColors = new List<Color>
        {
            new Color(0.60f, 0.60f, 0.60f),
            new Color(0.85f, 0.65f, 0.45f),
            new Color(0.95f, 0.85f, 0.25f),
            new Color(0.45f, 0.80f, 0.95f),
            new Color(0.95f, 0.40f, 0.30f),
            new Color(0.55f, 0.75f, 0.35f),
        };

        /// <summary>
        /// An unknown name gives white.
        /// </summary>
        public Color GetTextColor(string inName)
        {
            NamedColor found = TextColors.Find(c => c.Name == inName);
            return found != null ? found.Color : Color.white;
        }

        public Color GetTextColor(int inIndex)
        {
            return Pick(TextColors, inIndex);
        }

        public Color GetSpColor(int inIndex)
        {
            return Pick(SpColors, inIndex);
        }

        public Color GetPropertyColor(E_Property inProperty)
        {
            int index = (int)inProperty;
            return index >= 0 && index < PropertyColors.Count ? PropertyColors[index] : Color.white;
        }

        /// <summary>
        /// "RRGGBB", as rich text's &lt;color=#RRGGBB&gt; takes it.
        /// </summary>
        public static string ColorToHex(Color inColor)
        {
            Color32 c = inColor;
            return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
        }

        private static Color Pick(List<NamedColor> inColors, int inIndex)
        {
            return inIndex >= 0 && inIndex < inColors.Count ? inColors[inIndex].Color : Color.white;
        }
    }
}
