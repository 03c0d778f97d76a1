// Stand-in for the Fabric Answers SDK (namespace Fabric.Answers): BattleManager.cs imports it and uses nothing from it.
namespace Fabric.Answers
{
    internal static class NamespaceMarker { }
}
