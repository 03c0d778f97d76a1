/*
 * One toy slot in the room. It shows either the empty-slot place button or the placed toy with its
 * status, using the slot's buff looked up by Index in the saved player data. ToyPlaceManager
 * creates these slots, assigns Index and calls Refresh after each change.
 */
using ZalviMex.NetworkData;
using ZalviMex.WebService;
using System;
using System.Collections;
using System.Collections.Generic;
using UGui;
using UnityEngine;
using UnityEngine.UI;

public class ToyPlaceHolder : MonoBehaviour
{
	public ToyInBase Toy; // UI Object
	public ToyStatusUI ToyStatus;

	public Button ButtonPlace;

	public SpriteRenderer ToyRenderer{get;set;}

	public ParticleSystem PlaceFx;

	public FloatTextCache FloatText;

	/// <summary>
	/// Slot number used to look up the toy buff; ToyPlaceManager sets it.
	/// </summary>
	public int Index;

	public BuffData Buff
	{
		get;
		protected set;
	}

	public BuffEffect Effect
	{
		get;
		protected set;
	}

	public unitShopItem ShopItem
	{
		get;
		protected set;
	}

	public void RefreshCanvas(Canvas inPanelCanvas)
	{
	}
	
	public void Refresh()
	{
		// Redraws with the last shop item but a freshly read buff.
		Refresh(ShopItem);
	}

	public void Refresh(unitShopItem inShopItem)
	{
		ShopItem = inShopItem;
		Buff = ManagerSave.Player.Buffs.GetToyBuff(Index);
		// Empty slot: only the place button is shown.
		UIHelper.SetActive(ButtonPlace, ShopItem == null);
		if(ShopItem == null)
		{
			UIHelper.SetActive(Toy, false);
			UIHelper.SetActive(ToyStatus, false);
		}
		else
		{
			// Effect is only updated while a toy is present, so it keeps its last value after the
			// slot empties.
			Effect = Buff == null ? null : Buff.buff_effect;
			Toy.Refresh(ShopItem, Buff);
			ToyStatus.Refresh(ShopItem, Buff);
		}
	}

	public void PlayCollect(Action inCallback)
	{
		if(Buff == null || Toy == null)
		{
			return;
		}
		// Marks the buff as collected; does nothing when there is no buff or no toy view.
		Buff.IsCollected = true;
	}

	public bool Interactable
	{
		get
		{
			return ButtonPlace.gameObject.activeSelf;
		}
		set
		{
			ButtonPlace.gameObject.SetActive(value);
		}
	}

	private bool RefreshTime()
	{
		return false;
	}

	private IEnumerator ProcessTimer()
	{
		while (RefreshTime())
		{
			yield return new WaitForSeconds(1f);
		}
		RefreshTime();
	}

	public Image ImageIcon
	{
		get
		{
			return ToyStatus.ImageIcon;
		}
	}

	public Image ImageToy
	{
		get
		{
			return Toy.ImageToy;
		}
	}
}
