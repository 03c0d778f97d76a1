/*
 * Keeps a grid of star icons in step with a requested count. Awake finds the grid and a star
 * template among the children. Create_Star then clones the template, or removes the last stars,
 * until the grid holds the requested number. The show and hide methods toggle either the grid's
 * parent or the grid itself. Dec_Star never destroys a lone remaining child; it deactivates it,
 * and Create_Star turns it back on at the start of the next call.
 */
using UnityEngine;

using Spine;

/// <summary>
/// 控制角色大廳和膽大包天的星星呈現
/// </summary>
public class StarBoard : MonoBehaviour {
    #region 私有變數
    private UIGrid      Grid_Star;

    private GameObject  Obj_Star;
	#endregion

	void Start () {
	}

    void Awake()
    {
        Grid_Star   = GeneralUtility.GetTypeInChildren<UIGrid>(this.transform, "StarGrid");

        Transform Temp_obj = GeneralUtility.GetTypeInChildren<Transform>(this.transform, "Star");

        // If Temp_obj is null, reading gameObject throws; the catch leaves Obj_Star null and logs
        // the name of this object's grandparent.
        try
        {
            Obj_Star    = Temp_obj.gameObject;
        }
        catch (System.Exception)
        {
            Obj_Star    = null;

            ManagerInfo.BuhoLog("StarBoard", this.transform.parent.parent.name, ManagerInfo.LogType.Normal);
        }
    }

    /// <summary>
    /// 建立星星
    /// </summary>
    public void Create_Star(int _starCount)
    {
        // Child 0 may have been deactivated by Dec_Star when only one star was left, so it is
        // turned back on before counting. The grid must already hold at least one child or this
        // index throws.
        if (!Grid_Star.GetChildList()[0].gameObject.activeSelf)
            Grid_Star.GetChildList()[0].gameObject.SetActive(true);

        // Example: 2 children and _starCount 5 give diff 3, so three stars are added; _starCount 0
        // gives diff -2 and Dec_Star runs twice; a diff of 0 runs neither loop.
        int diff = _starCount - Grid_Star.GetChildList().Count;

        if (diff > 0)//數量增加
        {
            for (int i = 0; i < diff; i++)
            {
                Add_Star();
            }
        }
        else//數量減少
        {
            diff = Mathf.Abs(diff);
            for (int i = 0; i < diff; i++)
            {
                Dec_Star();
            }
        }
    } // end Create_Star

    /// <summary>
    /// 新增一個星星
    /// </summary>
    private void Add_Star()
    {
        GameObject temp_go = NGUITools.AddChild(Grid_Star.gameObject, Obj_Star);

        // The name is the list count less one, e.g. Star_2 when the list holds three children
        // after the add.
        temp_go.name        = "Star_" + (Grid_Star.GetChildList().Count - 1);

        Grid_Star.Reposition();
    }

    /// <summary>
    /// 移除一個星星
    /// </summary>
    private void Dec_Star()
    {
        Transform lastChild = Grid_Star.GetChildList()[Grid_Star.GetChildList().Count - 1];

        // With one child left it is hidden rather than destroyed, so index 0 still exists for the
        // next Create_Star.
        if (Grid_Star.GetChildList().Count == 1)
            lastChild.gameObject.SetActive(false);
        else
            NGUITools.Destroy(lastChild.gameObject);

        Grid_Star.Reposition();
    }

    /// <summary>
    /// 關閉顯示
    /// </summary>
    public void HideSelf()
    {
        // Deactivating the grid's parent hides everything under that parent; HideStar hides only
        // the grid.
        Grid_Star.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// 打開顯示
    /// </summary>
    public void ShowSelf()
    {
        Grid_Star.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// 隱藏所有星星
    /// </summary>
    public void HideStar()
    {
        Grid_Star.gameObject.SetActive(false);
    }

    /// <summary>
    /// 顯示所有星星
    /// </summary>
    public void ShowStar()
    {
        Grid_Star.gameObject.SetActive(true);
    }
}
