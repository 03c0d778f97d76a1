using UnityEngine;

namespace Util
{
    /// <summary>
    /// A game-wide service (TutorialManager, EventWatcher, RecipesDataManager...). FrameworkManager
    /// creates each one on first use, on its own child object, and destroys them all on reset.
    /// </summary>
    public class Framework : MonoBehaviour
    {
    }
}
