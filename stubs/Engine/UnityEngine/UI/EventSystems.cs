// Stand-in for Unity's UnityEngine.EventSystems: only the UI components' base class; no pointer events are simulated.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }
}
