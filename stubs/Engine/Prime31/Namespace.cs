// Stand-in for the Prime31 plugins (namespace Prime31): BattleManager.Flow.cs imports it and uses nothing from it.
namespace Prime31
{
    internal static class NamespaceMarker { }
}
