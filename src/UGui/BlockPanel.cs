/*
 * Declares a UI panel type whose only added member is its prefab path.
 */
using UnityEngine;

using UnityEngine.EventSystems;

namespace UGui
{
    public class BlockPanel : BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/BlockPanel";
    }
}
