// Stand-in for the AdvancedInspector editor extension's attributes: markers only, there is no inspector.
using System;
using UnityEngine;

namespace AdvancedInspector
{
    public sealed class ReadOnlyAttribute : Attribute { }

    public sealed class InspectAttribute : Attribute
    {
        public InspectAttribute() { }
        public InspectAttribute(string methodName) { }
    }

    public sealed class TitleAttribute : Attribute { public TitleAttribute(FontStyle style, string message) { } }

    public sealed class RangeValueAttribute : Attribute { public RangeValueAttribute(float min, float max) { } }
}
