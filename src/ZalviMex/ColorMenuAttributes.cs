using System;

namespace ZalviMex
{
    /// <summary>
    /// Marks an int field as an index into ColorSetting's text colours (the editor shows it as a
    /// colour menu). A marker only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TextColorMenuAttribute : Attribute
    {
        public readonly string Label;

        public TextColorMenuAttribute(string label)
        {
            Label = label;
        }
    }

    /// <summary>
    /// Marks an int field as an index into ColorSetting's sprite colours. A marker only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SpColorMenuAttribute : Attribute
    {
    }
}
