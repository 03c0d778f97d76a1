// Stand-in for namespaces of other code (another lineage of the game, its tools and libraries) that the scripts import
// without using anything from them; a namespace exists only through a type, so each holds an internal marker.
namespace Assets.Scripts.VersionEditor { internal static class NamespaceMarker { } }
namespace ClientServerCommunication { internal static class NamespaceMarker { } }
namespace com.tinymanager { internal static class NamespaceMarker { } }
namespace Ext { internal static class NamespaceMarker { } }
namespace Ext.CommonModule { internal static class NamespaceMarker { } }
namespace GameDatabase.DataModel { internal static class NamespaceMarker { } }
namespace GameDatabase.Enums { internal static class NamespaceMarker { } }
namespace GameDataEditor { internal static class NamespaceMarker { } }
namespace GameEnum { internal static class NamespaceMarker { } }
namespace GameStruct { internal static class NamespaceMarker { } }
namespace GameUtil { internal static class NamespaceMarker { } }
namespace ManagerFactory { internal static class NamespaceMarker { } }
namespace Model { internal static class NamespaceMarker { } }
namespace Obrivel.Common { internal static class NamespaceMarker { } }
namespace Obrivel.Excel { internal static class NamespaceMarker { } }
namespace Obrivel.Singleton { internal static class NamespaceMarker { } }
namespace ObrivelCommon { internal static class NamespaceMarker { } }
namespace ObrivelGUI { internal static class NamespaceMarker { } }
namespace SuperMap.DataModel { internal static class NamespaceMarker { } }
namespace SuperMap.DataModel.Event { internal static class NamespaceMarker { } }
namespace unitUtility { internal static class NamespaceMarker { } }
namespace Valvatec.Communication { internal static class NamespaceMarker { } }
namespace WizardAholic { internal static class NamespaceMarker { } }
namespace ZalviMex.WebService { internal static class NamespaceMarker { } }
