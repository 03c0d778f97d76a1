/*
 * Keeps an NGUI UIGrid's children in step with a data list and fills each child from it.
 * Create_Child grows the grid by cloning a template child or shrinks it from the end. One of the
 * Set_Child overloads then walks the children in order: it activates, renames, resets and fills
 * child i from list entry i. Drag scrolling is turned on only when the grid holds more than
 * EnableDragCount children. ChildBoardOnly selects the layout: either each child is itself a
 * ChildBoard, or the board, toggle and drag components are found through GetComponentInChildren.
 * Shop goods and friend buttons are filled the same way through their own components.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GridManager : MonoBehaviour
{
    //表格管理器，將依照傳進來的人數決定表格長度
    public UIGrid               Grid_List;                      //指定放置物件的表格

    [SerializeField]
    private GameObject          obj_Child;                      //列出的子項目
    [SerializeField]
    private bool                ChildBoardOnly  = true;         //只有ChildBoard

    [SerializeField]
    private int                 EnableDragCount = 10;           //大於這個數值會開啟拖曳功能

    /// <summary>
    /// 關於拖曳功能開放的數量
    /// </summary>
    public int DragCount
    {
        get { return EnableDragCount; }
    }

    void Awake()
    {
        // Searched only when not assigned. In ChildBoardOnly mode it is a child named "Grid" below
        // this object; otherwise it is the fixed path Containt_FriendList/Grid.
        if (Grid_List == null)
        {
            Grid_List = !ChildBoardOnly ? transform.FindChild("Containt_FriendList").
                                                    FindChild("Grid").GetComponent<UIGrid>() :
                                                    GeneralUtility.GetTypeInChildren<UIGrid>(transform, "Grid");
        }
        // The template is the grid child named "ChildBoard", or the grid's first child in the
        // other layout.
        obj_Child = !ChildBoardOnly ? Grid_List.transform.GetChild(0).gameObject : Grid_List.transform.FindChild("ChildBoard").gameObject;
    }

    void Start()
    {

    }

    //依照輸入的值來確認子物件之數量
    //用於道具、裝備、素材欄位
    public void Create_Child(int _childCount)
    {
        // In ChildBoardOnly mode the template is activated and sent ChildBoardInit before any
        // cloning, so clones copy an active, initialized board. When no children are wanted, this
        // step is skipped.
        if (ChildBoardOnly)
        {
            if (_childCount > 0)
            {
                obj_Child.SetActive(true);
                obj_Child.BroadcastMessage("ChildBoardInit");
            }
        }
        // The difference from the wanted count decides the work: 7 wanted with 3 present adds 4, 2
        // wanted with 5 present removes 3 from the end, and equal counts change nothing.
        int count = _childCount - Grid_List.GetChildList().Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Add_Child();
            }
        }
        else
        {
            count = Mathf.Abs(count);
            for (int i = 0; i < count; i++)
            {
                Dec_Child(Grid_List.GetChildList().Count);
            }
        }
        // Lays the children out again after the count changed.
        Grid_List.Reposition();
    }

    //設置子物件訊息
    public void Set_Child(List<unitCharacter> _list, List<unitEquip> _equipList = null)
    {
        // Fills children from character data. The list is indexed by child position, so it needs
        // at least as many entries as the grid has children; calling Create_Child with the list's
        // count arranges that.
        ChildBoard temp_child;
        UIDragScrollView temp_drag;
        UIToggle temp_toggle;
        int listcount = 0;
        foreach (Transform child in Grid_List.GetChildList())
        {
            // An empty list leaves every child as it was.
            if (_list.Count <= 0)
            {
                break;
            }
            if (!child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);
            }
            // Children are renamed with a one-based two-digit index, so the third becomes
            // "Character_03".
            child.name = string.Format("Character_{0:00}", listcount + 1);
            temp_child = !ChildBoardOnly ? child.GetComponentInChildren<ChildBoard>() : child.GetComponent<ChildBoard>();
            temp_toggle = !ChildBoardOnly ? child.GetComponentInChildren<UIToggle>() : child.GetComponent<UIToggle>();
            // Toggles are reset to off before filling, so no child stays checked from an earlier
            // fill.
            temp_toggle.Set(false);
            // In the container layout, _equipList runs parallel to _list; in ChildBoardOnly mode
            // only each character's DataID is passed.
            if (!ChildBoardOnly)
            {
                temp_child.SetData(_list[listcount], _equipList[listcount]);
            }
            else
            {
                temp_child.SetData(_list[listcount].DataID);
            }
            temp_drag = !ChildBoardOnly ? child.GetComponentInChildren<UIDragScrollView>() : temp_child.GetComponent<UIDragScrollView>();
            // With the default 10, a grid of 10 children cannot be dragged and one of 11 can.
            if (Grid_List.GetChildList().Count <= EnableDragCount)
            {
                temp_drag.enabled = false;
            }
            else
            {
                temp_drag.enabled = true;
            }
            listcount++;
        }
    }

    //設置子物件訊息
    public void Set_Child(List<unitItem> _list)
    {
        // Same walk for items: each board gets the item's UUID with owner kind Item, and children
        // are named "Item_01", "Item_02" and so on.
        ChildBoard temp_child;
        UIDragScrollView temp_drag;
        UIToggle temp_toggle;
        int listcount = 0;
        foreach (Transform child in Grid_List.GetChildList())
        {
            if (_list.Count <= 0)
            {
                break;
            }
            if (!child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);
            }
            child.name = string.Format("Item_{0:00}", listcount + 1);
            temp_child = !ChildBoardOnly ? child.GetComponentInChildren<ChildBoard>() : child.GetComponent<ChildBoard>();
            temp_toggle = !ChildBoardOnly ? child.GetComponentInChildren<UIToggle>() : child.GetComponent<UIToggle>();
            temp_toggle.Set(false);
            temp_child.SetData(_list[listcount].UUID, E_OwnerKind.Item, false);
            temp_drag = !ChildBoardOnly ? child.GetComponentInChildren<UIDragScrollView>() : temp_child.GetComponent<UIDragScrollView>();
            if (Grid_List.GetChildList().Count <= EnableDragCount)
            {
                temp_drag.enabled = false;
            }
            else
            {
                temp_drag.enabled = true;
            }
            listcount++;
        }
    }

    //設置子物件訊息
    public void Set_Child(List<unitEquip> _list)
    {
        // Same walk for equips. Afterwards each board shows the owning character when the equip's
        // CharacterID is non-zero, and hides the owner mark otherwise.
        ChildBoard temp_child;
        UIDragScrollView temp_drag;
        UIToggle temp_toggle;
        unitEquip temp_equip;
        int listcount = 0;
        foreach (Transform child in Grid_List.GetChildList())
        {
            if (_list.Count <= 0)
            {
                break;
            }
            if (!child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);
            }
            child.name = string.Format("Equip_{0:00}", listcount + 1);
            temp_child = !ChildBoardOnly ? child.GetComponentInChildren<ChildBoard>() : child.GetComponent<ChildBoard>();
            temp_toggle = !ChildBoardOnly ? child.GetComponentInChildren<UIToggle>() : child.GetComponent<UIToggle>();
            temp_toggle.Set(false);
            temp_child.SetData(_list[listcount].UUID, E_OwnerKind.Equip, false);
            temp_drag = !ChildBoardOnly ? child.GetComponentInChildren<UIDragScrollView>() : temp_child.GetComponent<UIDragScrollView>();
            if (Grid_List.GetChildList().Count <= EnableDragCount)
            {
                temp_drag.enabled = false;
            }
            else
            {
                temp_drag.enabled = true;
            }
            temp_equip = ManagerSave.Player.FindEquip(_list[listcount].UUID);
            if (temp_equip.CharacterID != 0)
            {
                temp_child.SetOwner(temp_equip.CharacterID);
                temp_child.ShowOwner();
            }
            else
            {
                temp_child.HideOwner();
            }
            listcount++;
        }
    }

    //設置子物件訊息
    public void Set_Child(List<unitMaterial> _list)
    {
        // Same walk for materials, passing each UUID with owner kind Material.
        ChildBoard temp_child;
        UIDragScrollView temp_drag;
        UIToggle temp_toggle;
        int listcount = 0;
        foreach (Transform child in Grid_List.GetChildList())
        {
            if (_list.Count <= 0)
            {
                break;
            }
            if (!child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);
            }
            child.name = string.Format("Material_{0:00}", listcount + 1);
            temp_child = !ChildBoardOnly ? child.GetComponentInChildren<ChildBoard>() : child.GetComponent<ChildBoard>();
            temp_toggle = !ChildBoardOnly ? child.GetComponentInChildren<UIToggle>() : child.GetComponent<UIToggle>();
            temp_toggle.Set(false);
            temp_child.SetData(_list[listcount].UUID, E_OwnerKind.Material, false);
            temp_drag = !ChildBoardOnly ? child.GetComponentInChildren<UIDragScrollView>() : temp_child.GetComponent<UIDragScrollView>();
            if (Grid_List.GetChildList().Count <= EnableDragCount)
            {
                temp_drag.enabled = false;
            }
            else
            {
                temp_drag.enabled = true;
            }
            listcount++;
        }
    }

    //擷取基本角色之ID
    public void Set_Child(List<baseCharacter> _list)
    {
        // Album of base characters. A board is reloaded through SetAlbum only when its DataID
        // differs from the entry's ID or it is marked IsUnKnow, so unchanged boards skip the
        // reload. Toggles may be missing here and are checked for null.
        ChildBoard temp_child;
        UIDragScrollView temp_drag;
        UIToggle temp_toggle;
        int listcount = 0;
        foreach (Transform child in Grid_List.GetChildList())
        {
            if (_list.Count <= 0)
            {
                break;
            }
            if (!child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);
            }
            child.name = string.Format("Character_{0:00}", listcount + 1);
            temp_child = !ChildBoardOnly ? child.GetComponentInChildren<ChildBoard>() : child.GetComponent<ChildBoard>();
            temp_toggle = !ChildBoardOnly ? child.GetComponentInChildren<UIToggle>() : child.GetComponent<UIToggle>();
            if (temp_toggle != null)
            {
                temp_toggle.Set(false);
            }
            if (_list[listcount].ID != temp_child.DataID || temp_child.IsUnKnow)
            {
                temp_child.SetAlbum(_list[listcount].ID, E_OwnerKind.Character, true);
            }
            temp_drag = !ChildBoardOnly ? child.GetComponentInChildren<UIDragScrollView>() : temp_child.GetComponent<UIDragScrollView>();
            if (Grid_List.GetChildList().Count <= EnableDragCount)
            {
                temp_drag.enabled = false;
            }
            else
            {
                temp_drag.enabled = true;
            }
            listcount++;
        }
    }

    //擷取基本元素之ID
    public void Set_Child(List<baseElement> _list)
    {
        // An element with a UUID is an owned instance and goes through SetData. One without a UUID
        // is an album entry, reloaded only when its DataID or Kind differs or the board is
        // IsUnKnow.
        ChildBoard temp_child;
        UIDragScrollView temp_drag;
        UIToggle temp_toggle;
        int listcount = 0;
        foreach (Transform child in Grid_List.GetChildList())
        {
            if (_list.Count <= 0)
            {
                break;
            }
            if (!child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);
            }
            child.name = string.Format("Element_{0:00}", listcount + 1);
            temp_child = !ChildBoardOnly ? child.GetComponentInChildren<ChildBoard>() : child.GetComponent<ChildBoard>();
            temp_toggle = !ChildBoardOnly ? child.GetComponentInChildren<UIToggle>() : child.GetComponent<UIToggle>();
            if (temp_toggle != null)
            {
                temp_toggle.Set(false);
            }
            if (!string.IsNullOrEmpty(_list[listcount].UUID))
            {
                temp_child.SetData(_list[listcount].UUID, _list[listcount].Kind, false);
            }
            else if (_list[listcount].DataID != temp_child.DataID ||
                     _list[listcount].Kind != temp_child.Kind || 
                     temp_child.IsUnKnow)
            {
                temp_child.SetAlbum(_list[listcount].DataID, _list[listcount].Kind, true);
            }
            temp_drag = !ChildBoardOnly ? child.GetComponentInChildren<UIDragScrollView>() : temp_child.GetComponent<UIDragScrollView>();
            if (Grid_List.GetChildList().Count <= EnableDragCount)
            {
                temp_drag.enabled = false;
            }
            else
            {
                temp_drag.enabled = true;
            }
            listcount++;
        }
    }
    /// <summary>
    /// 擷取贈禮所得之資訊
    /// </summary>
    /// <param name="_list"></param>
    public void Set_Child(baseGift[] _list)
    {
        // Uses at most the grid's first two children. The first child shows the first of entries 0
        // to 2 with a non-zero GiftID and stops there. Before that, entries with GiftID 0 of kind
        // Coin, Crystal or CreativePoint are also written, each replacing the previous one.
        ChildBoard temp_child;
        List<Transform> temp_trans = Grid_List.GetChildList();
        temp_child = temp_trans[0].GetComponent<ChildBoard>();
        for (int i = 0; i < 3; i++)
        {
            if (_list[i].GiftID != 0)
            {
                temp_child.SetData(_list[i].GiftID, _list[i].GiftKind, false);
                temp_child.SetMsg(_list[i].GiftCount.ToString());
                break;
            }
            // For [Coin 0, Item 12, Crystal 0], the coin is written at i = 0, then item 12
            // replaces it at i = 1 and the loop stops.
            if (_list[i].GiftKind == E_OwnerKind.Coin ||
                _list[i].GiftKind == E_OwnerKind.Crystal ||
                _list[i].GiftKind == E_OwnerKind.CreativePoint)
            {
                temp_child.SetData(_list[i].GiftID, _list[i].GiftKind, false);
                temp_child.SetMsg(_list[i].GiftCount.ToString());
            }
        }

        // A second child, if present, shows entry 3, so the array then needs at least four
        // entries.
        if (temp_trans.Count < 2)
        {
            return;
        }
        temp_child = temp_trans[1].GetComponent<ChildBoard>();
        temp_child.SetData(_list[3].GiftID, _list[3].GiftKind, false);
        temp_child.SetMsg(_list[3].GiftCount.ToString());
    }

    public void Set_Child(List<baseMix> _list)
    {
        // Same walk for mixes; each board gets the whole mix and then its ID.
        ChildBoard temp_child;
        UIDragScrollView temp_drag;
        UIToggle temp_toggle;
        int listcount = 0;
        foreach (Transform child in Grid_List.GetChildList())
        {
            if (_list.Count <= 0)
            {
                break;
            }
            if (!child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);
            }
            child.name = string.Format("Mix_{0:00}", listcount + 1);
            temp_child = !ChildBoardOnly ? child.GetComponentInChildren<ChildBoard>() : child.GetComponent<ChildBoard>();
            temp_toggle = !ChildBoardOnly ? child.GetComponentInChildren<UIToggle>() : child.GetComponent<UIToggle>();
            temp_toggle.Set(false);
            temp_child.SetMix(_list[listcount]);
            temp_child.SetMixID(_list[listcount].ID);
            temp_drag = !ChildBoardOnly ? child.GetComponentInChildren<UIDragScrollView>() : temp_child.GetComponent<UIDragScrollView>();
            if (Grid_List.GetChildList().Count <= EnableDragCount)
            {
                temp_drag.enabled = false;
            }
            else
            {
                temp_drag.enabled = true;
            }
            listcount++;
        }
    }


    /// <summary>
    /// 設置商城上的物件
    /// </summary>
    /// <param name="_list"></param>
    public void Set_ShopItem(List<baseGoods> _list)
    {
        // Biscuit and coin goods are counted separately from 1 to pick their sprite, so [Biscuit,
        // Coin, Biscuit] gets UI_Cookie_01, UI_Money_01, UI_Cookie_02 from the Shops bundle. Their
        // labels combine GoodsValue with fixed text, and the price is shown as text.
        ChildBoard_Shop temp_child;
        baseShopItem temp_item;
        int listcount = 0;
        int type_biscuit = 1;
        int type_goldcoin = 1;
        foreach (Transform child in Grid_List.GetChildList())
        {
            if (_list.Count <= 0)
            {
                break;
            }
            if (!child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);
            }
            child.name = string.Format("Shop_{0:00}", listcount + 1);
            temp_child = child.GetComponent<ChildBoard_Shop>();
            switch (_list[listcount].GoodKind)
            {
                case E_ShopGoods.Biscuit:
                    temp_child.SetChildBoard(string.Format("{0}點體力值", _list[listcount].GoodsValue),
                                             _list[listcount].Price.ToString(),
                                             string.Format("UI_Cookie_{0:00}", type_biscuit),E_BundleKind.Shops);
                    type_biscuit++;
                    break;
                case E_ShopGoods.Coin:
                    temp_child.SetChildBoard(string.Format("{0}金幣", _list[listcount].GoodsValue),
                                             _list[listcount].Price.ToString(),
                                             string.Format("UI_Money_{0:00}", type_goldcoin),E_BundleKind.Shops);
                    type_goldcoin++;
                    break;
                // Shop items take their name and picture from game data and load from the
                // ShopItems bundle; other goods kinds leave the child as it was.
                case E_ShopGoods.ShopItem:
                    temp_item = ManagerData.GameData.GetShopItem(_list[listcount].ID);
                    temp_child.SetChildBoard(temp_item.Name, _list[listcount].Price.ToString(), temp_item.PictureID,E_BundleKind.ShopItems);
                    break;
            }
            listcount++;
        }
    }
    //要求表格增加一個新的子項目
    private void Add_Child()
    {
        // Clones the template under the grid and copies its scale. The name given here is
        // provisional, since the Set_Child overloads rename children by list position.
        GameObject _childObj = NGUITools.AddChild(Grid_List.gameObject, obj_Child);
        _childObj.name = "Item_" + (Grid_List.GetChildList().Count - 1);
        _childObj.transform.localScale = obj_Child.transform.localScale;
    }

    //要求表格刪除一個項目
    private void Dec_Child(int _idx)
    {
        // Called with the current count, so it takes the last child. A sole remaining child is
        // deactivated rather than destroyed, which keeps at least one child object in the grid.
        Transform _tchild = Grid_List.GetChildList()[_idx - 1];
        if (Grid_List.GetChildList().Count == 1)
        {
            _tchild.gameObject.SetActive(false);
        }
        else
        {
            NGUITools.Destroy(_tchild.gameObject);
        }
    }

    //設定好友資訊
    public void Set_FriendObj(System.Collections.Hashtable[] _friends)
    {
        // Does nothing for an empty array. Otherwise child i gets _friends[i], so the array must
        // be at least as long as the child list.
        if (_friends.Length == 0)
        {
            return;
        }
        List<Transform> temp_child = Grid_List.GetChildList();
        for (int i = 0; i < temp_child.Count; i++)
        {
            Button_ReinforcementFri temp_fri = temp_child[i].GetComponent<Button_ReinforcementFri>();
            temp_fri.SetData(_friends[i]);
        }
    }

    /// <summary>
    /// Builds a new list on every read, with one entry per grid child and null where a child lacks
    /// the component.
    /// </summary>
    public List<Button_ReinforcementFri> RFriList
    {
        get
        {
            List<Button_ReinforcementFri> temp_list = new List<Button_ReinforcementFri>();
            List<Transform> temp_child = Grid_List.GetChildList();
            foreach (Transform child in temp_child)
            {
                Button_ReinforcementFri temp_fri = child.GetComponent<Button_ReinforcementFri>();
                temp_list.Add(temp_fri);
            }
            return temp_list;
        }
    }
}
