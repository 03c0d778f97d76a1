// Stand-in for Unity's Canvas, GUI and RectTransformUtility: sorting state is kept, nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public bool overrideSorting;
        public int sortingLayerID;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public static void ForceUpdateCanvases() { }
    }

    /// <summary>Immediate-mode GUI of the test scripts: nothing is shown and no button is ever pressed.</summary>
    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
