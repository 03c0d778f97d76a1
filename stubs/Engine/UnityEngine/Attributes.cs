// Stand-in for Unity's inspector and component attributes (and FontStyle, used in inspector titles): markers only.
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The height is dropped, while Unity's SpaceAttribute keeps it in its public height field.
    /// </summary>
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute { internal readonly Type m_Type0; public RequireComponent(Type type) { m_Type0 = type; } }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
