// Stand-in for TextMesh Pro (namespace TMPro): BattleManager.2.cs imports it and uses nothing from it.
namespace TMPro
{
    internal static class NamespaceMarker { }
}
