/*
 * Shows the player's mail as pages of ten rows and claims rewards for one mail or for the page on
 * view. The rows are clones of a template child of the grid. mailPage holds the current page, and
 * MailInit, AddPage, DecPage and both claim replies draw through SetPage. Each claim reply adds
 * the returned rewards to the save, overwrites the currency totals, removes the claimed mail and
 * redraws the list.
 */
using UnityEngine;
using System;

public class Containt_Mails : MonoBehaviour {

    private UIGrid myGrid;
    private Transform myClone;
    private UILabel labelPage;
    private UIScrollView myScrollView;
    private UIDragScrollView myDragScroll;
    private int mailCount;
    private int mailPage = 1;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        myGrid = GeneralUtility.GetTypeInChildren<UIGrid>(transform, "Grid");
        // The template row is itself a child of the grid, so it counts as one of the rows and is
        // filled like the clones.
        myClone = myGrid.transform.FindChild("Gift");
        labelPage = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Label_Page");
        myScrollView = GeneralUtility.GetTypeInChildren<UIScrollView>(transform, "Scroll View");
        myDragScroll = GeneralUtility.GetTypeInChildren<UIDragScrollView>(transform, "Container_Collider");
    }

    public void MailInit(int _page = 1)
    {
        mailCount = ManagerSave.Player.Mails.Count;
        // With no mail the label reads 0/0 and the grid is hidden. Otherwise the stored mailPage
        // is redrawn.
        if (mailCount <= 0)
        {
            labelPage.text = string.Format("{0}/{1}", 0, 0);
            myGrid.gameObject.SetActive(false);
            return;
        }
        myGrid.gameObject.SetActive(true);
        SetPage(mailPage);
    }

    public void AddPage()
    {
        mailPage ++;
        // The page count is ceil(mailCount / 10), so 23 mails give 3 pages. Going past the last
        // page clamps mailPage back and returns without redrawing.
        if (mailPage > Mathf.CeilToInt(mailCount / 10f))
        {
            mailPage = Mathf.Max(1, Mathf.CeilToInt(mailCount / 10f));
            return;
        }
        SetPage(mailPage);
    }

    public void DecPage()
    {
        // Going below page 1 clamps to 1 and returns without redrawing.
        mailPage --;
        if (mailPage < 1)
        {
            mailPage = 1;
            return;
        }
        SetPage(mailPage);
    }

    public void SetPage(int _page)
    {
        mailPage = _page;
        // The page is clamped to the last page, which matters after claims shrink the mail list.
        int _pageMax = Mathf.CeilToInt(mailCount / 10f);
        if (mailPage > _pageMax)
            mailPage = _pageMax;

        labelPage.text = string.Format("{0}/{1}", mailPage, _pageMax);

        UIPanel _panel = myScrollView.GetComponent<UIPanel>();
        // The scroll panel is returned to its start position before the rows change.
        _panel.transform.localPosition = Vector2.zero;
        _panel.clipOffset = new Vector2(0, 8f);
        int _cloneLength = 0;
        // Rows left from the start of this page, capped at 10. For example, 23 mails on page 3
        // give 23 − 20 = 3.
        _cloneLength = ManagerSave.Player.Mails.Count - (mailPage - 1) * 10;
        if (_cloneLength > 10)
            _cloneLength = 10;

        // reset scroll bar value
        ManagerUI.GameUI.UI_ScrollBar.value = 0;
        // More than three rows attach the shared scroll bar and enable dragging. The drag flag is
        // also passed to each row.
        if (_cloneLength > 3)
        {
            myScrollView.verticalScrollBar = ManagerUI.GameUI.UI_ScrollBar;
            myDragScroll.enabled = true;
        }
        else
            myDragScroll.enabled = false;

        // create clone
        _cloneLength -= myGrid.GetChildList().Count;
        // The template's mailInit runs before any copies are made from it.
        myClone.SendMessage("mailInit");
        // The difference from the current row count is added as clones or removed from the end.
        // Going from 10 rows to 3 destroys 7.
        if (_cloneLength >= 0)
        {
            for (int i = 0; i < _cloneLength; i++)
                NGUITools.AddChild(myGrid.gameObject, myClone.gameObject);
            myGrid.Reposition();
        }
        else
        {
            for (int i = 0; i < Mathf.Abs(_cloneLength); i++)
                NGUITools.Destroy(myGrid.GetChildList()[myGrid.GetChildList().Count - 1].gameObject);
            myGrid.Reposition();
        }

        Button_Mail _mail;
        for (int i = 0; i < myGrid.GetChildList().Count; i++)
        {
            _mail = myGrid.GetChildList()[i].GetComponent<Button_Mail>();
            // Row i shows mail (mailPage − 1) × 10 + i.
            _mail.SetMailInfo(ManagerSave.Player.Mails[(mailPage - 1) * 10 + i],myDragScroll.enabled);
        }
    }

    public void GetAll()
    {
        if (ManagerSave.Player.Mails.Count <= 0)
        {
            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            ManagerUI.GameUI.UI_Message.BoardOpen("已無信件", true);
            return;
        }

        // Only the page on view is claimed. Page 2 of 15 mails sends indices 10 to 14.
        int _start = (mailPage - 1) * 10;
        int _end = _start + 10;
        if (_end > ManagerSave.Player.Mails.Count)
            _end = ManagerSave.Player.Mails.Count;
        var _json = new JSONObject(new JSONObject(JSONObject.Type.ARRAY));
        _json.AddField("mail_uuid", new JSONObject(JSONObject.Type.ARRAY));
        for (int i = _start; i < _end; i ++)
            _json["mail_uuid"].Add(ManagerSave.Player.Mails[i].UUID);

        ManagerConnect.Mail.DoGetGift(_json, (_callback) =>
        {
            if (_callback["characters"].Count > 0)
                ManagerSave.GameSave.AddCharacters(_callback);
            if (_callback["equips"].Count > 0)
                ManagerSave.GameSave.AddEquips(_callback);
            if (_callback["items"].Count > 0)
                ManagerSave.GameSave.AddItems(_callback);
            if (_callback["materials"].Count > 0)
                ManagerSave.GameSave.AddMaterials(_callback);
            // The server's totals replace the local coin, crystal and points values instead of
            // being added to them.
            ManagerSave.Player.PlayerCoin = _callback["coin"].IntNum;
            ManagerSave.Player.PlayerCrystal = _callback["crystal"].IntNum;
            ManagerSave.Player.PlayerCreative = _callback["points"].IntNum;
            // Mail is removed by the UUIDs the server returns, not by the ones sent.
            for (int i = 0; i < _callback["mail_uuid"].Count; i++)
                ManagerSave.GameSave.DecMail(_callback["mail_uuid"][i].str);

            // tag mail red point clear
            UGui.InspectPanel _p = UGui.CanvasControl.Instance.FindPanel<UGui.InspectPanel>();
            if (_p != null)
                _p.Refresh(true);

            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            // The count shown is the number of UUIDs requested.
            ManagerUI.GameUI.UI_Message.BoardOpen(string.Format("領取{0}封信件",_json["mail_uuid"].Count), true);
            // Redraws at the stored page, which SetPage clamps if that page no longer exists.
            MailInit();
        });
    }

    /// <summary>
    /// Claims a single mail by UUID. The reply is handled the same way as in GetAll.
    /// </summary>
    public void GetOne(string _mailUUID)
    {
        var _json = new JSONObject(new JSONObject(JSONObject.Type.ARRAY));
        _json.AddField("mail_uuid", new JSONObject(JSONObject.Type.ARRAY));
        _json["mail_uuid"].Add(_mailUUID);

        ManagerConnect.Mail.DoGetGift(_json, (_callback) =>
        {
            if (_callback["characters"].Count > 0)
                ManagerSave.GameSave.AddCharacters(_callback);
            if (_callback["equips"].Count > 0)
                ManagerSave.GameSave.AddEquips(_callback);
            if (_callback["items"].Count > 0)
                ManagerSave.GameSave.AddItems(_callback);
            if (_callback["materials"].Count > 0)
                ManagerSave.GameSave.AddMaterials(_callback);
            ManagerSave.Player.PlayerCoin = _callback["coin"].IntNum;
            ManagerSave.Player.PlayerCrystal = _callback["crystal"].IntNum;
            ManagerSave.Player.PlayerCreative = _callback["points"].IntNum;
            for (int i = 0; i < _callback["mail_uuid"].Count; i++)
                ManagerSave.GameSave.DecMail(_callback["mail_uuid"][i].str);

            // tag mail red point clear
            UGui.InspectPanel _p = UGui.CanvasControl.Instance.FindPanel<UGui.InspectPanel>();
            if (_p != null)
                _p.Refresh(true);

            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            ManagerUI.GameUI.UI_Message.BoardOpen(string.Format("領取{0}封信件", _json["mail_uuid"].Count), true);
            MailInit(1);
        });
    }

}
