// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): ManagerMain.cs and BattleManager.SkillEffects.cs import it and use nothing from it.
namespace Facebook.Unity
{
    internal static class NamespaceMarker { }
}
