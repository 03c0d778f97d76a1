/*
 * Lets the player choose up to five of their items for the five use slots, then sends that choice
 * to the server. SetItems rebuilds the item grid through the GridManager on this object, shows the
 * first item's details, and runs SetInit. InitSort and ChangeSort also reach SetItems after the
 * save re-sorts the player's items. SetInit reloads the saved slots, checks the matching grid
 * toggles and warns when a saved item is used up. SetUseItem applies a grid toggle change and
 * RemoveUseItem a tapped slot; both end in UpdateItemPicture, which redraws the five slots from
 * tempItems. DoUseItem posts the slots and moves on to friend selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class Containt_UseItem : MonoBehaviour
{
    private GridManager myGrid;
    private int mySort;
    /// <summary>
    /// Copy of the player's item list that the grid is built from, in the order the grid shows it.
    /// </summary>
    private List<unitItem>                                           temp_Items = new List<unitItem>();
    /// <summary>
    /// Dark gray used to shade a grid icon that is selected, or a slot icon for an item the player
    /// no longer owns.
    /// </summary>
    private Color32                                                  shdowColor = new Color32(80, 80, 80, 255);
    /// <summary>
    /// Item ids in the use slots, in slot order. Entry i is drawn in tempIcon[i] and tempBG[i], and
    /// DoUseItem sends this list padded to five entries.
    /// </summary>
    private List<string>                                             tempItems  = new List<string>();
    /// <summary>
    /// Number of toggles switched on through SetUseItem, kept apart from tempItems.Count. Either
    /// one reaching 5 blocks further selections.
    /// </summary>
    private int                                                      tempItemsCount = 0;
    /// <summary>
    /// Slot i's icon is the "Sprite" child of "Sprite_i" under the scene object "IemBox"; tempBG[i]
    /// is that slot's "SpriteBG". Both are set in Awake.
    /// </summary>
    private UI2DSprite[]                                             tempIcon = new UI2DSprite[5];
    private UISprite[]                                               tempBG   = new UISprite[5];
    //-------------------------------------------------------------------------------------------------------
    private UI2DSprite                                               itemPic;
    private UILabel                                                  ItemInfo;
    private UILabel                                                  mixName;
    private UIGrid                                                   StarGrid;

    /// <summary>
    /// ChildBoards of the rebuilt grid. SetItems empties this list, SetInit refills it, and
    /// RemoveUseItem searches it by data id.
    /// </summary>
    private List<ChildBoard>                                         childboardlist = new List<ChildBoard>();
    private static Action<JSONObject> ajr;
    /// <summary>
    /// Element 0 shows the item's skill kind and element 1 its property.
    /// </summary>
    private UISprite[] itemTypeIcon = new UISprite[2];

    void Awake()
    {
        myGrid = GetComponent<GridManager>();
        itemPic = GeneralUtility.GetTypeInChildren<UI2DSprite>(transform, "mixPic");
        mixName = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Label_Name");
        ItemInfo = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Label_Skill");
        itemTypeIcon[0] = GeneralUtility.GetTypeInChildren<UISprite>(transform, "Sprite_Startup");
        itemTypeIcon[1] = GeneralUtility.GetTypeInChildren<UISprite>(transform, "Sprite_Property");
        StarGrid = GeneralUtility.GetTypeInChildren<UIGrid>(transform, "Grid_ItemStar");
        // Each slot lookup searches the scene for "IemBox" by name, so that object must exist when
        // this component wakes.
        tempIcon[0] = GameObject.Find("IemBox").transform.FindChild("Sprite_0").FindChild("Sprite").GetComponent<UI2DSprite>();
        tempIcon[1] = GameObject.Find("IemBox").transform.FindChild("Sprite_1").FindChild("Sprite").GetComponent<UI2DSprite>();
        tempIcon[2] = GameObject.Find("IemBox").transform.FindChild("Sprite_2").FindChild("Sprite").GetComponent<UI2DSprite>();
        tempIcon[3] = GameObject.Find("IemBox").transform.FindChild("Sprite_3").FindChild("Sprite").GetComponent<UI2DSprite>();
        tempIcon[4] = GameObject.Find("IemBox").transform.FindChild("Sprite_4").FindChild("Sprite").GetComponent<UI2DSprite>();
        tempBG[0] = GeneralUtility.GetTypeInChildren<UISprite>(GameObject.Find("IemBox").transform.FindChild("Sprite_0"), "SpriteBG");
        tempBG[1] = GeneralUtility.GetTypeInChildren<UISprite>(GameObject.Find("IemBox").transform.FindChild("Sprite_1"), "SpriteBG");
        tempBG[2] = GeneralUtility.GetTypeInChildren<UISprite>(GameObject.Find("IemBox").transform.FindChild("Sprite_2"), "SpriteBG");
        tempBG[3] = GeneralUtility.GetTypeInChildren<UISprite>(GameObject.Find("IemBox").transform.FindChild("Sprite_3"), "SpriteBG");
        tempBG[4] = GeneralUtility.GetTypeInChildren<UISprite>(GameObject.Find("IemBox").transform.FindChild("Sprite_4"), "SpriteBG");
    }

    void Start()
    {

    }

    /// <summary>
    /// Create_Child sizes the grid to the item count before Set_Child fills it. childboardlist is
    /// emptied so that SetInit can collect the rebuilt children.
    /// </summary>
    public void SetItems()
    {
        temp_Items.Clear();
        foreach (unitItem item in ManagerSave.Player.Items)
        {
            temp_Items.Add(item);
        }
        myGrid.Create_Child(temp_Items.Count);
        myGrid.Set_Child(temp_Items);
        childboardlist.Clear();
        // With no items, the detail panel keeps whatever it last showed.
        if (temp_Items.Count > 0)
        {
            string itemid = temp_Items[0].DataID.ToString();
            SetInfo(itemid);
        }
        //初始相關設定
        SetInit();
    }

    /// <summary>
    /// Handles a tap on a use slot. The slot number is the last character of the tapped object's
    /// name: a name ending in "2" maps to slot 2, and a name not ending in a digit is ignored.
    /// Empty slots and taps past the filled slots do nothing.
    /// </summary>
    public void RemoveUseItem(Transform _caseTrans)
    {
        if (_caseTrans == null)
        {
            return;
        }

        string obN = _caseTrans.name;
        obN = obN.Substring(obN.Length - 1);
        int icount = 0;
        if (!int.TryParse(obN, out icount))
        {
            return;
        }
        if (tempIcon[icount].sprite2D == null)
        {
            return;
        }

        //每一次移除icon資料
        int count = tempItems.Count;
        if (count <= 0 || icount >= count)
        {
            return;
        }
        int itemuuid = 0;
        string str = tempItems[icount];
        int.TryParse(str, out itemuuid);

        // An item the player still owns is only unselected in the grid: its board loses the shade
        // and count text, and its toggle is switched off.
        bool temp_UsItem = ManagerSave.Player.CheckItem(itemuuid);
        if (temp_UsItem) //若使用道具
        {
            ChildBoard temp_child;
            GetChildByDataID(tempItems[icount], out temp_child);
            if (temp_child != null)
            {
                temp_child.cIcon.color = Color.white;
                temp_child.numLabel.text = string.Empty;
                UIToggle temp_toggle = temp_child.GetComponent<UIToggle>();
                if (temp_toggle)
                {
                    temp_toggle.Set(false);
                }
            }
        }
        else
        {
            // Otherwise the slot itself is cleared and the id is dropped from tempItems. Because
            // the redraw works by index, later items move up one slot.
            tempIcon[icount].sprite2D = null;
            tempItems.Remove(str);
            UpdateItemPicture();
        }

    }

    /// <summary>
    /// Linear search of childboardlist for the first board whose DataID equals the parsed id; the
    /// result stays null when none matches. int.Parse throws if dataid is not numeric.
    /// </summary>
    private void GetChildByDataID(string dataid, out ChildBoard _childboard)
    {
        int temp_Item_uuid = int.Parse(dataid);
        _childboard = null;
        int count = childboardlist.Count;
        for (int i = 0; i < count; i++)
        {
            if (childboardlist[i].DataID.Equals(temp_Item_uuid))
            {
                _childboard = childboardlist[i];
                break;
            }
        }
    }

    /// <summary>
    /// Reloads the five saved slots, skipping null or empty entries, so saved slots "12", "", "7"
    /// close up to tempItems "12", "7".
    /// </summary>
    private void SetInit()
    {
        tempItemsCount = 0;

        bool noitem = false;

        tempItems.Clear();
        for (int i = 0; i < 5; i++)
        {
            if (!string.IsNullOrEmpty(ManagerSave.Player.UsingItems[i]))
            {
                int item_uuid = 0;
                int.TryParse(ManagerSave.Player.UsingItems[i], out item_uuid);
                if (item_uuid != 0)
                {
                    // noitem becomes true if any non-zero saved id fails CheckItem. Such ids are
                    // still added to tempItems, and UpdateItemPicture then draws them shaded.
                    noitem = noitem || !ManagerSave.Player.CheckItem(item_uuid);
                }
                tempItems.Add(ManagerSave.Player.UsingItems[i]);
            }
        }

        UIToggle temp_toggle;
        ChildBoard temp_child;
        // Collects every rebuilt ChildBoard and checks the toggle of each board whose DataID is in
        // a saved slot, unchecking the rest.
        for (int i = 0; i < myGrid.Grid_List.GetChildList().Count; i++)
        {
            temp_child = myGrid.Grid_List.GetChildList()[i].GetComponent<ChildBoard>();
            if (temp_child)
            {
                childboardlist.Add(temp_child);
            }
            temp_toggle = temp_child.GetComponent<UIToggle>();
            if (tempItems.Contains(temp_child.DataID.ToString()))
            {
                temp_toggle.Set(true);
            }
            else
            {
                temp_toggle.Set(false);
            }
        }
        // When a saved item is used up, asks with OK and Cancel buttons. The first action switches
        // to the mix list and the second closes the message board.
        if (noitem)
        {
            ManagerUI.GameUI.UI_Message.BoardOpen("道具列有道具消耗完畢,\n是否前往補充道具?", 2, false, Tips.eTipButton.OKnCancel,
                                                    new Action[]{ChangeToMixListForm,
                                                                 ManagerUI.GameUI.UI_Message.BoardClose});
        }
    }

    /// <summary>
    /// Closes the current board as a return home and registers FinishChangeBoard as the board's
    /// CloseCallback, so the form switch is left to that callback.
    /// </summary>
    void ChangeToMixListForm()
    {
        ManagerUI.GameUI.UI_Boad.IsHome = true;
        ManagerUI.GameUI.UI_Boad.BoardClose(null);
        ManagerUI.GameUI.UI_Boad.CloseCallback = FinishChangeBoard;
    }

    /// <summary>
    /// Clears the callback first so later closes don't repeat the switch. It then opens the mix
    /// list form by calling OnClick on a Button_FormManager on this object, adding one if it is
    /// missing.
    /// </summary>
    void FinishChangeBoard()
    {
        ManagerUI.GameUI.UI_Boad.CloseCallback = null;
        Button_FormManager form = GetComponent<Button_FormManager>();
        if (form == null)
        {
            form = gameObject.AddComponent<Button_FormManager>();
        }
        form.Form = E_UIForm.MixList;
        form.OnClick();
    }

    /// <summary>
    /// Starts from the sort kind stored for items.
    /// </summary>
    public void InitSort()
    {
        mySort = SortHelper.GetSortKind(ESortType.SortItem);
        DoSort(mySort);

    }

    public void ChangeSort()
    {
        // Cycles through kinds 0 to 3: from 3, 3 + 1 = 4 is above 3, so it wraps to 0.
        mySort = mySort + 1;
        if (mySort > 3)
        {
            mySort = 0;
        }
        DoSort(mySort);
    }

    /// <summary>
    /// Sets the sort button label for kinds 0 to 3; other values leave the label as it is. The save
    /// then re-sorts the player's items, and SetItems rebuilds the grid and slots in the new order.
    /// </summary>
    private void DoSort(int _sort)
    {
        UILabel _label = ManagerUI.GameUI.UI_Button_Sort.GetComponentInChildren<UILabel>();
        switch (_sort)
        {
            case 0:
                _label.text = "星等";
                break;
            case 1:
                _label.text = "最愛";
                break;
            case 2:
                _label.text = "攻擊優先";
                break;
            case 3:
                _label.text = "輔助優先";
                break;
        }
        ManagerSave.Player.SortItem(_sort);
        SetItems();
    }

    public void SetUseItem(UIToggle _toggle)
    {
        ChildBoard _childBoard = _toggle.GetComponent<ChildBoard>();
        if (_toggle.value)
        {
            // A selection is refused, and the toggle turned back off, when five toggles are
            // already on, or when all five slots are full and this id is not among them. An id
            // already in a slot is accepted without being added twice.
            if (tempItemsCount >= 5 || (tempItems.Count >= 5 && !tempItems.Contains(_childBoard.DataID.ToString())))
            {
                _toggle.Set(false);
                return;
            }
            string itemid = _childBoard.DataID.ToString();
            SetInfo(itemid);
            if (!tempItems.Contains(itemid))
            {
                tempItems.Add(itemid);
            }
            // The grid icon is shaded to mark it as chosen.
            _childBoard.cIcon.color = shdowColor;
            tempItemsCount++;
        }
        else
        {
            string itemid = _childBoard.DataID.ToString();
            if (tempItems.Contains(itemid))
            {
                tempItems.Remove(itemid);
            }
            _childBoard.cIcon.color = Color.white;
            _childBoard.numLabel.text = string.Empty;
            // Counts down but never below zero, so 0 stays 0.
            tempItemsCount = tempItemsCount - 1 > 0 ? tempItemsCount - 1 : 0;
        }
        UpdateItemPicture();
    }

    /// <summary>
    /// Redraws all five slots from tempItems. Slots past its end are emptied and given the default
    /// background.
    /// </summary>
    void UpdateItemPicture()
    {
        unitItem item = new unitItem();
        for (int i = 0; i < 5; i++)
        {
            if (i >= tempItems.Count)
            {
                tempIcon[i].sprite2D = null;
                tempBG[i].spriteName = "Btn_ItemBox_01";
                continue;
            }
            int itemuuid = 0;
            int.TryParse(tempItems[i], out itemuuid);
            // Owned items are drawn from the player's copy in white. Ids no longer owned are drawn
            // from base game data, shaded, using the skill of their first SkillID. In both cases
            // an attack skill gets the Btn_ItemBox_02 background and anything else gets
            // Btn_ItemBox_01.
            bool temp_UsItem = ManagerSave.Player.CheckItem(itemuuid);
            if (temp_UsItem)
            {
                item = ManagerSave.Player.FindItem(itemuuid);
            }
            // A slot whose id parses to 0 keeps its previous icon and background.
            if (itemuuid != 0)
            {
                if (!temp_UsItem)
                {
                    baseItem titem = ManagerData.GameData.GetItem(itemuuid);
                    ManagerBundle.GameBundle.GetSpriteAsync(titem.PictureID, E_BundleKind.Items, tempIcon[i], true);
                    var skill = ManagerData.GameData.GetSkill(titem.SkillID[0]);
                    var temp_kind = skill.SkillBaseKind;
                    switch (temp_kind)
                    {
                        case E_SkillBaseKind.Attack: tempBG[i].spriteName = "Btn_ItemBox_02"; break;
                        default: tempBG[i].spriteName = "Btn_ItemBox_01"; break;
                    }
                    tempIcon[i].color = shdowColor;
                }
                else
                {
                    ManagerBundle.GameBundle.GetSpriteAsync(item.Picture, E_BundleKind.Items, tempIcon[i], true);
                    var temp_kind = item.SkillInfo[0].SkillBaseKind;
                    switch (temp_kind)
                    {
                        case E_SkillBaseKind.Attack: tempBG[i].spriteName = "Btn_ItemBox_02"; break;
                        default: tempBG[i].spriteName = "Btn_ItemBox_01"; break;
                    }
                    tempIcon[i].color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// Fills the detail panel for an item the player owns; the id must parse as an int.
    /// </summary>
    public void SetInfo(string _uuid)
    {
        int itemuuid = int.Parse(_uuid);
        unitItem item = ManagerSave.Player.FindItem(itemuuid);
        mixName.text = item.Name;
        ItemInfo.text = item.Description;
        ManagerBundle.GameBundle.GetSpriteAsync(item.Picture, E_BundleKind.Items, itemPic, true);
        int _starvalue = item.Star;
        // Stars are switched on from the last grid child backwards. With five star children and
        // Star 3, children 4, 3 and 2 are shown and 1 and 0 are hidden.
        for (int i = StarGrid.GetChildList().Count - 1; i >= 0; i--)
        {
            if (_starvalue > 0)
            {
                StarGrid.GetChildList()[i].gameObject.SetActive(true);
            }
            else
            {
                StarGrid.GetChildList()[i].gameObject.SetActive(false);
            }
            _starvalue--;
        }
        // Skill kinds other than attack and assist leave the previous type icon.
        switch (item.SkillInfo[0].SkillBaseKind)
        {
            case E_SkillBaseKind.Attack: itemTypeIcon[0].spriteName = "UI_SIcon_Attack"; break;
            case E_SkillBaseKind.Assist: itemTypeIcon[0].spriteName = "UI_SIcon_Assist"; break;
        }
        // The property number is padded to two digits, so property 3 gives "UI_SIcon_03".
        itemTypeIcon[1].spriteName = "UI_SIcon_" + string.Format("{0:00}", (int)item.Property);
    }

    /// <summary>
    /// Sends the chosen slots as {"useitems": [...]} with exactly five entries, padding empty slots
    /// with empty strings: two chosen ids give [id1, id2, "", "", ""]. The Done button is disabled
    /// before sending.
    /// </summary>
    public void DoUseItem()
    {
        ManagerUI.GameUI.UI_Button_Done.enabled = false;
        JSONObject uitems = new JSONObject();
        uitems.AddField("useitems", new JSONObject(JSONObject.Type.ARRAY));
        for (int i = 0; i < 5; i++)
        {
            if (i >= tempItems.Count)
            {
                uitems["useitems"].Add(string.Empty);
                continue;
            }
            uitems["useitems"].Add(tempItems[i]);
        }
        ManagerConnect.Revision.DoUseItem(uitems, delegate (JSONObject _value)
        {
            // On reply, the button's Pressed handler is cleared, the reply is logged and stored in
            // the save, and the board moves to friend selection.
            ManagerUI.GameUI.UI_Button_Done.Pressed = null;
            ManagerInfo.ValvatecLog("UseItem", _value.ToString(), ManagerInfo.LogType.Normal);
            ManagerSave.GameSave.SetUseItem(_value);
            ManagerUI.GameUI.UI_Boad.BoxContent(E_UIForm.ChooseFriend, null);
        });
    }

    /// <summary>
    /// Shows the lock mark on the first grid child whose UUID matches; with no match nothing
    /// changes.
    /// </summary>
    public void ShowFavorite(string _uuid)
    {
        for (int i = 0; i < myGrid.Grid_List.GetChildList().Count; i++)
        {
            ChildBoard temp_child = myGrid.Grid_List.GetChildList()[i].GetComponent<ChildBoard>();
            if (temp_child.UUID == _uuid)
            {
                temp_child.ShowLock();
                break;
            }
        }
    }

    /// <summary>
    /// Counterpart of ShowFavorite that hides the lock mark on the first matching child.
    /// </summary>
    public void HideFavorite(string _uuid)
    {
        for (int i = 0; i < myGrid.Grid_List.GetChildList().Count; i++)
        {
            ChildBoard temp_child = myGrid.Grid_List.GetChildList()[i].GetComponent<ChildBoard>();
            if (temp_child.UUID == _uuid)
            {
                temp_child.HideLock();
                break;
            }
        }
    }
}
