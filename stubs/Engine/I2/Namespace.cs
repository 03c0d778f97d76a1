// Stand-in for the I2 Localization plugin (namespace I2.Loc): BattleManager.cs imports it and uses nothing from it.
namespace I2.Loc
{
    internal static class NamespaceMarker { }
}
