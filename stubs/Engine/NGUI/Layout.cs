// Stand-in for NGUI's layout helpers (UIGrid, UIScrollView, UIDragScrollView, UICenterOnChild, UISpriteAnimation, NGUITools): hold their state, draw nothing.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lists its children in sibling order (inactive ones too, as NGUI does by default) and lays them out in one row.</summary>
public class UIGrid : MonoBehaviour
{
    float cellWidth = 200f;

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i));
        return list;
    }

    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++) list[i].localPosition = new Vector3(cellWidth * i, 0f, list[i].localPosition.z);
    }
}

public class UIScrollView : MonoBehaviour
{
    public UIProgressBar verticalScrollBar;
    /// <summary>Nothing is drawn, so there is no content to move.</summary>
    public void Scroll(float delta) { }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
    /// <summary>Nothing is drawn, so there is no view to center.</summary>
    public void CenterOn(Transform target) { }
}

public class UISpriteAnimation : MonoBehaviour
{
    bool playing;
    public string namePrefix { get; set; }
    public void Play() { playing = true; }
    public void Pause() { playing = false; }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject();
        if (parent != null) Attach(go, parent);
        return go;
    }

    /// <summary>A copy of the prefab under the parent, at its origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = parent != null ? Object.Instantiate(prefab, parent.transform) : Object.Instantiate(prefab);
        if (parent != null) Attach(go, parent);
        return go;
    }

    static void Attach(GameObject go, GameObject parent)
    {
        Transform t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    /// <summary>A game object leaves its parent at once (so a grid no longer lists it) and is destroyed at the end of the frame.</summary>
    public static void Destroy(Object obj)
    {
        if (!obj) return;
        GameObject go = obj as GameObject ?? (obj as Transform)?.gameObject;
        if (go == null) { Object.Destroy(obj); return; }
        go.SetActive(false);
        go.transform.SetParent(null, true);
        Object.Destroy(go);
    }
}
