/*
 * Fills one mail entry in a list. SetMailInfo takes a mail record and shows its first gift as an
 * icon. It picks a title from the mail's event code, builds a text listing the gifts, and shows
 * how long is left before the mail's 30-day claim window ends. Awake caches the child labels, icon
 * and drag component by name, so SetMailInfo only works after Awake has run. mailInit resets the
 * icon on its own.
 */
using System;
using UnityEngine;

public class Button_Mail : MonoBehaviour
{
	UILabel MailTitle;
	UILabel MailInfo;
	UILabel MailTime;
	ChildBoard MailIcon;
	UIDragScrollView myDragScroll;

	/// <summary>
	/// Copied from the mail record so a caller can tell which mail this entry shows.
	/// </summary>
	public string MailUUID; 
	
	void Awake(){
		Init();
	}
	
	void Init()
	{
		MailTitle = GeneralUtility.GetTypeInChildren<UILabel>(transform,"GiftTitle");
		MailInfo = GeneralUtility.GetTypeInChildren<UILabel>(transform,"GiftInfo");
		MailIcon = GeneralUtility.GetTypeInChildren<ChildBoard>(transform, "ChildBoard");
		MailTime = GeneralUtility.GetTypeInChildren<UILabel>(transform, "MailTime");
		myDragScroll = transform.GetComponent<UIDragScrollView>();
	}
	
	public void mailInit()
	{
		MailIcon.ChildBoardInit();
	}
	
	public void SetMailInfo(baseMail _mail, bool _isDrag)
	{
		MailUUID = _mail.UUID;
		// Passing false stops this entry from scrolling its list when dragged.
		myDragScroll.enabled = _isDrag;
		string _msg = string.Empty ;
		// The icon shows gift 0 only. For coins, crystals and creative points it also shows the
		// amount with group separators and no decimals, e.g. 12345 becomes 12,345 where commas are
		// the group separator.
		MailIcon.SetData(_mail.mailGift[0].GiftID, _mail.mailGift[0].GiftKind, true);
		switch(_mail.mailGift[0].GiftKind)
		{
			case E_OwnerKind.Coin:
			case E_OwnerKind.Crystal:
			case E_OwnerKind.CreativePoint:
				MailIcon.SetMsg(string.Format("{0:N0}", _mail.mailGift[0].GiftCount));
				break;
		}
		// Event codes not listed here leave the title as it was.
		switch( _mail.maillEvent)
		{
		case 1:  
			MailTitle.text = "新手禮";
			break;
			
		case 2:  
			MailTitle.text = "登入獎勵";
			break;
			
		case 3:
			MailTitle.text = "戰鬥獎勵";
			break;
		case 4:
			MailTitle.text = "活動獎勵";
			break;
		case 5:	
			MailTitle.text = "營運派送";
			break;
		case 6:
			MailTitle.text = "探索獎勵";
			break;
		case 98:
			MailTitle.text = "物品已滿";
			break;
		}
		
		// Reads indices 0 to 4, so mailGift must hold at least five entries. Empty kinds, zero
		// counts and zero IDs add nothing to the text.
		for (int i = 0; i < 5; i++)
		{
			if(_mail.mailGift[i].GiftKind == E_OwnerKind.NULL)
			{
				continue;
			}
			
			if(_mail.mailGift[i].GiftCount == 0)
			{
				continue;
			}
			
			switch(_mail.mailGift[i].GiftKind)
			{
				case E_OwnerKind.Character:
					if(_mail.mailGift[i].GiftID == 0)
					{
						break;
					}
					break;
				case E_OwnerKind.Equip:
					if(_mail.mailGift[i].GiftID == 0)
					{
						break;
					}
					baseEquip _equip = ManagerData.GameData.GetEquip(_mail.mailGift[i].GiftID);
					// The first gift starts the text and each later one is appended after a 、
					// separator. For example, 1000 coins followed by 2 of an item named A gives
					// 金幣x1000、Ax2.
					if(string.IsNullOrEmpty(_msg))
					{
						_msg = string.Format("{0}x{1}", _equip.Name, _mail.mailGift[i].GiftCount);
					}
					else
					{
						_msg = string.Format("{0}、{1}x{2}", _msg, _equip.Name, _mail.mailGift[i].GiftCount);
					}
					break;
				case E_OwnerKind.Item:
					if(_mail.mailGift[i].GiftID == 0)
					{
						break;
					}
					baseItem _item = ManagerData.GameData.GetItem((_mail.mailGift[i].GiftID));
					if(string.IsNullOrEmpty(_msg))
					{
						_msg = string.Format("{0}x{1}", _item.Name, _mail.mailGift[i].GiftCount);
					}
					else
					{
						_msg = string.Format("{0}、{1}x{2}", _msg, _item.Name, _mail.mailGift[i].GiftCount);
					}
					break;
				case E_OwnerKind.Material:
					if(_mail.mailGift[i].GiftID == 0)
					{
						break;
					}
					baseMaterial _material = ManagerData.GameData.GetMaterial((_mail.mailGift[i].GiftID));
					if(string.IsNullOrEmpty(_msg))
					{
						_msg = string.Format("{0}x{1}", _material.Name, _mail.mailGift[i].GiftCount);
					}
					else
					{
						_msg = string.Format("{0}、{1}x{2}", _msg, _material.Name, _mail.mailGift[i].GiftCount);
					}
					break;
				case E_OwnerKind.Coin:
					if(string.IsNullOrEmpty(_msg))
					{
						_msg = string.Format("{0}x{1}", "金幣", _mail.mailGift[i].GiftCount);
					}
					else
					{
						_msg = string.Format("{0}、{1}x{2}", _msg, "金幣", _mail.mailGift[i].GiftCount);
					}
					break;
				case E_OwnerKind.Crystal:
					if(string.IsNullOrEmpty(_msg))
					{
						_msg = string.Format("{0}x{1}", "水晶", _mail.mailGift[i].GiftCount);
					}
					else
					{
						_msg = string.Format("{0}、{1}x{2}", _msg, "水晶", _mail.mailGift[i].GiftCount);
					}
					break;
				case E_OwnerKind.CreativePoint:
					if(string.IsNullOrEmpty(_msg))
					{
						_msg = string.Format("{0}x{1}", "創意點數", _mail.mailGift[i].GiftCount);
					}
					else
					{
						_msg = string.Format("{0}、{1}x{2}", _msg, "創意點數", _mail.mailGift[i].GiftCount);
					}
					break;
			}
		}
		
		// The deadline is 30 days after mailTime. Whole days are shown while at least one full day
		// remains, then hours, then minutes, each rounded up: 2 days 5 hours left shows 3 days,
		// and 3 hours 20 minutes shows 4 hours.
		DateTime _mailDeadTime = _mail.mailTime.AddDays(30);
		TimeSpan _remainTime = _mailDeadTime - Util.DateTimeHelper.DateTimeNow;
		if(_remainTime.Days > 0)
		{
			MailTime.text = string.Format("領取期限 還剩{0}天",  Mathf.CeilToInt((float)_remainTime.TotalDays));
		}
		else if(_remainTime.Hours > 0)
		{
			MailTime.text = string.Format("領取期限 還剩{0}小時",  Mathf.CeilToInt((float)_remainTime.TotalHours));
		}
		else
		{
			MailTime.text = string.Format("領取期限 還剩{0}分鐘",  Mathf.CeilToInt((float)_remainTime.TotalMinutes));
		}
		MailInfo.text = _msg;
	}
}
