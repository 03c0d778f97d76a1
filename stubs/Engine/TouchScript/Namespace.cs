// Stand-in for the TouchScript plugin (namespaces TouchScript.Gestures, TouchScript.Hit): BattleManager.SkillEffects.cs imports them and uses nothing from them.
namespace TouchScript.Gestures
{
    internal static class NamespaceMarker { }
}

namespace TouchScript.Hit
{
    internal static class NamespaceMarker { }
}
