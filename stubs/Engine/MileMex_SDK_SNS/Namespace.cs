// Stand-in for the MileMex SNS SDK (namespace MileMex_SDK_SNS): Button_FormManager.cs imports it and uses nothing from it.
namespace MileMex_SDK_SNS
{
    internal static class NamespaceMarker { }
}
