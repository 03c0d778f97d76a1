using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Helpers shared by the NGUI-era screens: finding named children, NGUI grids filled from one
/// template child, and world-to-UI positions.
/// </summary>
public static class GeneralUtility
{
    /// <summary>
    /// The T on the first object named inName under inRoot (at any depth, hidden ones included);
    /// default when there is none.
    /// </summary>
    public static T GetTypeInChildren<T>(this Transform inRoot, string inName)
    {
        Transform found = inRoot.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == inName) ?? inRoot.Find(inName);
        return found == null ? default(T) : found.GetComponent<T>();
    }

    /// <summary>
    /// Leaves inGrid with inCount active children: missing ones are cloned from inTemplate, extra
    /// ones removed. With 0 the first child stays, hidden, as the template for later use.
    /// </summary>
    public static void PrepareGridChildren(int inCount, UIGrid inGrid, GameObject inTemplate)
    {
        Transform root = inGrid.transform;
        while (root.childCount < inCount)
        {
            AddChild(root, inTemplate);
        }
        for (int i = root.childCount - 1; i >= Mathf.Max(inCount, 1); i--)
        {
            RemoveChild(root.GetChild(i));
        }
        for (int i = 0; i < root.childCount; i++)
        {
            root.GetChild(i).gameObject.SetActive(i < inCount);
        }
        inGrid.Reposition();
    }

    public static GameObject AddGridChild(UIGrid inGrid, GameObject inTemplate)
    {
        GameObject child = AddChild(inGrid.transform, inTemplate);
        inGrid.Reposition();
        return child;
    }

    /// <summary>
    /// Removes the child at inIndex; the last child is only hidden, so the grid keeps its template.
    /// An index out of range does nothing.
    /// </summary>
    public static void DelGridChild(UIGrid inGrid, int inIndex)
    {
        Transform root = inGrid.transform;
        if (inIndex < 0 || inIndex >= root.childCount)
        {
            return;
        }
        if (root.childCount == 1)
        {
            root.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            RemoveChild(root.GetChild(inIndex));
        }
        inGrid.Reposition();
    }

    static GameObject AddChild(Transform inParent, GameObject inTemplate)
    {
        GameObject child = UnityEngine.Object.Instantiate(inTemplate, inParent, false);
        child.SetActive(true);
        return child;
    }

    /// <summary>
    /// Detached first, so the grid no longer lists it while the destroy waits for the frame end.
    /// </summary>
    static void RemoveChild(Transform inChild)
    {
        inChild.SetParent(null);
        UnityEngine.Object.Destroy(inChild.gameObject);
    }

    /// <summary>
    /// inValue rounded to inDigits decimals.
    /// </summary>
    public static float LimitFloat(float inValue, int inDigits)
    {
        return (float)Math.Round(inValue, inDigits);
    }

    /// <summary>
    /// A sprite over the whole texture; null when the texture did not load.
    /// </summary>
    public static Sprite CreateSprite(Texture2D inTexture, Vector2 inPivot)
    {
        if (inTexture == null)
        {
            return null;
        }
        return Sprite.Create(inTexture, new Rect(0, 0, inTexture.width, inTexture.height), inPivot);
    }

    /// <summary>
    /// The point of the NGUI camera's world that is drawn over inTarget as the main camera sees it.
    /// </summary>
    public static Vector3 WorldToNGUIPoint(this Transform inTarget)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(inTarget.position);
        Camera uiCamera = UICamera.currentCamera ? UICamera.currentCamera : Camera.main;
        return uiCamera.ScreenToWorldPoint(screenPos);
    }
}
