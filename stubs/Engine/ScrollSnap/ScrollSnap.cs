// Stand-in for the ScrollSnap UI extension component (paged scroll view that snaps to a page): moves nothing.
using UnityEngine;

public class ScrollSnap : MonoBehaviour
{
    public void SnapToIndex(int index) { }
}
