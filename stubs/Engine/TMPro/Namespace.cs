// Stand-in for TextMesh Pro (namespace TMPro): BattleManager.Flow.cs imports it and uses nothing from it.
namespace TMPro
{
    internal static class NamespaceMarker { }
}
