/*
 * Drives the row of toy slots. It lazily builds the ToyPlaceHolder list and routes clicks from
 * slots and from ToyOptionPanel to place, replace, remove, recharge, collect or finish-now
 * actions. Each action reads the slot's toy buff from saved player data by slot index and checks
 * the toy status, often asking for confirmation in a MessageBox. It then sends a request through
 * ManagerConnect.Info and refreshes the slot in the callback. Coin and crystal costs are checked
 * against the player's balance before any request is sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UGui;
using Util;
using ZalviMex.NetworkData;
using Obrivel;

public class ToyPlaceManager : MonoBehaviour
{
	public ToyPlaceHolder PrefabPlaceHolder;

	public GridLayoutGroup ToyPlaceRoot;

	private List<ToyPlaceHolder> _toyPlaceHolders;

	private string _prefabName;

	public static int BuildingTime
	{
		get
		{
			return ManagerData.GameData.GetParameterInt("BuildingTime", 0);
		}
	}

	public static int BuildingCost
	{
		get
		{
			return ManagerData.GameData.GetParameterInt("BuildingCost", 0);
		}
	}

	public static int CrystalCost(int inBuffIndex)
	{
		var buff = ManagerSave.Player.Buffs.GetToyBuff(inBuffIndex);
		if(buff == null)
		{
			return 0;
		}
		// Finish-now price: each started BuildingTime block of remaining seconds costs
		// BuildingCost. For example, 250 seconds left with a time of 60 and a cost of 10 gives
		// ceil(4.17)=5 blocks, so 50 crystals; a slot with no buff costs 0.
		int count = Mathf.CeilToInt((float)buff.buff_effect.LeftSeconds / BuildingTime);
		return count * BuildingCost;
	}

	public List<ToyPlaceHolder> ToyPlaceHolders
	{
		get
		{
			// Built once and cached; later calls reuse the same list.
			if(_toyPlaceHolders != null)
			{
				return _toyPlaceHolders;
			}
			// Fills the list from the root using the prefab and PetToySlotCount. Each holder is
			// then named after the prefab plus its position, and that position becomes its Index,
			// the slot number for buffs and saved shop items.
			_toyPlaceHolders = ToyPlaceRoot.gameObject.GetComponentsInChildren<ToyPlaceHolder>(PrefabPlaceHolder, unitInteractiveData.PetToySlotCount);
			_prefabName = PrefabPlaceHolder.name;
			for(int i = 0 ; i < _toyPlaceHolders.Count ; ++i)
			{
				_toyPlaceHolders[i].name = _prefabName + "_" + i;
				_toyPlaceHolders[i].Index = i;
			}
			return _toyPlaceHolders;
		}
	}

	public ToyPlaceHolder CollectToy
	{
		get; protected set;
	}

	public void Resort(Canvas inPanelCanvas)
	{
		// Points every slot's toy and status views at the given panel canvas.
		foreach(var place in ToyPlaceHolders)
		{
			place.Toy.PanelCanvas = inPanelCanvas;
			place.ToyStatus.PanelCanvas = inPanelCanvas;
		}
	}

	public void OnToyOptionPanelClose(ToyPlaceHolder inPlaceHolder, ToyOptionPanel.ECloseType inCloseType)
	{
		switch(inCloseType)
		{
		case ToyOptionPanel.ECloseType.Recharge:
			DoRechargeToy(inPlaceHolder);
			break;
		case ToyOptionPanel.ECloseType.Remove:
			DoPlaceToy(inPlaceHolder, null);
			break;
		case ToyOptionPanel.ECloseType.Replace:
			DoReplaceToy(inPlaceHolder);
			break;
		case ToyOptionPanel.ECloseType.FinishNow:
			// Finish-now is only acted on for collectable toys; the other close types go straight
			// to their action.
			if(inPlaceHolder.ShopItem.Info.IsCollectable)
			{
				DoFinishNow(inPlaceHolder);
			}
			break;
		}
	}

	public void OnToyStatusClicked(ToyPlaceHolder inPlaceHolder)
	{
		if(inPlaceHolder == null || inPlaceHolder.ShopItem == null)
		{
			return;
		}
		var buff = ManagerSave.Player.Buffs.GetToyBuff(inPlaceHolder.Index);
		// An empty or IdleToTime buff opens the options. A toy ready to collect is collected at
		// once if it is collectable. Any other state opens the options only for collectable toys.
		if( buff == null || buff.ToyStatus == E_ToyStatus.IdleToTime )
		{
			ShowOptionPanel(inPlaceHolder);
		}
		else if(buff.ToyStatus == E_ToyStatus.Collect)
		{
			if(inPlaceHolder.ShopItem.Info.IsCollectable)
			{
				DoCollectToy(inPlaceHolder);
			}
		}
		else
		{
			if(inPlaceHolder.ShopItem.Info.IsCollectable)
			{
				ShowOptionPanel(inPlaceHolder);
			}
		}
	}

	private void ShowOptionPanel(ToyPlaceHolder inPlaceHolder)
	{
		var panel = CanvasControl.Instance.ShowPanel<ToyOptionPanel>("UGuiPrefabs/ToyOptionPanel");
		if(panel != null)
		{
			panel.Refresh(inPlaceHolder);
		}
	}

	public void OnToyInBaseClicked(ToyPlaceHolder inPlaceHolder)
	{
		UIAudioHelper.Play(eAudioType.Enter);
		OnToyStatusClicked(inPlaceHolder);
	}

	public void OnPlaceHolderClicked(ToyPlaceHolder inPlaceHolder)
	{
		// Only empty slots react here; a slot holding a toy is handled through the toy and status
		// clicks.
		if (inPlaceHolder == null || inPlaceHolder.ShopItem != null)
		{
			return;
		}

		UIAudioHelper.Play(eAudioType.Enter);
		Debug.Log("ToyPlaceHolder " + inPlaceHolder.Index + " clicked");
		DoReplaceToy(inPlaceHolder);
	}

	private void DoRechargeToy(ToyPlaceHolder inPlaceHolder)
	{
		if(inPlaceHolder == null || inPlaceHolder.ShopItem == null)
		{
			return;
		}
		UIAudioHelper.Play(eAudioType.Enter);

		BuffData inBuff = ManagerSave.Player.Buffs.GetToyBuff(inPlaceHolder.Index);
		if(inBuff != null)
		{
			// Recharge is only allowed for a slot with no buff or one waiting in IdleToTime.
			if(inBuff.ToyStatus != E_ToyStatus.IdleToTime)
			 { return; }
		}

		var shopItem = inPlaceHolder.ShopItem.Info;
		string message = string.Format(ManagerData.GameData.GetMessage("Toy_Recharge_Question"), shopItem.RechargeCoin);

		MessageBox.ShowConfirmMessage(MessageBox.E_MessageBoxTitle.Question, message, (bool inYes) =>
		{
			if(!inYes)
			{
				return;
			}

			// Coins are checked when the player confirms, not when the dialog opened.
			if(ManagerSave.Player.PlayerCoin < shopItem.RechargeCoin)
			{
				MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Notice, ManagerData.GameData.GetMessage("Message_Coin_Not_Enough"));
				return;
			}

			ManagerConnect.Info.RequestToyActive (inPlaceHolder, (bool inResult, ResponseToyActive inResponse) =>
			{
				// Redraws whatever the result, so a failed request still shows the current saved
				// state.
				inPlaceHolder.Refresh();
			});
		});
	}

	private void DoCollectToy(ToyPlaceHolder inPlaceHolder)
	{
		if(inPlaceHolder == null || inPlaceHolder.ShopItem == null)
		{
			return;
		}
		UIAudioHelper.Play(eAudioType.Enter);
		BuffData buff = ManagerSave.Player.Buffs.GetToyBuff(inPlaceHolder.Index);
		// Collecting needs a timed-out, collectable buff with an effect. The false flag passed
		// here is what separates it from DoFinishNow, which sends true.
		if(buff == null || !buff.IsTimeOut || buff.buff_effect == null || !buff.IsCollectable)
		{
			return;
		}
		
		ManagerConnect.Info.RequestToyCollect (inPlaceHolder, false, (bool inResult, ResponseToyCollect inResponse) =>
		{
		    if (inResult)
		    {
		        inPlaceHolder.Refresh();
		    }
		});
	}

	public void DoFinishNow(ToyPlaceHolder inPlaceHolder)
	{
		if(inPlaceHolder == null || inPlaceHolder.ShopItem == null)
		{
			return;
		}
		
		BuffData buff = ManagerSave.Player.Buffs.GetToyBuff(inPlaceHolder.Index);
		// The opposite of collecting: only a buff that is still running can be finished now.
		if(buff == null || buff.IsTimeOut || buff.buff_effect == null || !buff.IsCollectable)
		{
			return;
		}

		// The price is fixed when the dialog opens, but the crystal check runs after confirmation
		// against the balance at that moment.
		int crystal = ToyPlaceManager.CrystalCost(inPlaceHolder.Index);
		string message = string.Format(ManagerData.GameData.GetMessage("Question_FinishNow"), crystal);
		
		MessageBox.ShowConfirmMessage (MessageBox.E_MessageBoxTitle.Question, message, (bool inAnswar) =>
		{
			if (!inAnswar)
			{
				return;
			}

			if (crystal > ManagerSave.Player.PlayerCrystal)
			{
				MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Notice, ManagerData.GameData.GetMessage("Message_Crystal_Not_Enough"));
				return;
			}

			ManagerConnect.Info.RequestToyCollect (inPlaceHolder, true, (bool inResult, ResponseToyCollect inResponse) =>
			{
				if (inResult)
				{
					inPlaceHolder.Refresh();
				}
			});
		});
	}

	private void DoReplaceToy(ToyPlaceHolder inPlaceHolder)
	{
		var backpack = CanvasControl.Instance.ShowPanel<BackpackPanel>("UGuiPrefabs/BackpackPanel");
		backpack.ShowToyChoose((unitShopItem inChosen) =>
		{
			if(inChosen == null)
			{
				return;
			}
			string message = string.Format(ManagerData.GameData.GetMessage("Toy_Place_Question"), inChosen.Name);
            // 如果是第一次放置玩具，不需要詢問確認
            if (FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Interactive))
            {
                MessageBox.ShowConfirmMessage(MessageBox.E_MessageBoxTitle.Question, message, (bool inResult) =>
                {
                    if (inResult){
                        DoPlaceToy(inPlaceHolder, inChosen);
                    }
                });
            }
            else
            {
                // Before the Interactive tutorial is done, the message only informs, and the toy
                // is placed when the message is closed.
                MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Question, message, () =>
                {
                    DoPlaceToy(inPlaceHolder, inChosen);
                });
            }
		});
	}

	private void OnReceiveBuffReward(bool inResult, ResponseBuffReward inResponse)
	{
		if(!inResult || inResponse == null || inResponse.reward == null)
		{
			return;
		}
		// Builds one message from the reward lines joined by line breaks and hands it to
		// PlayCollect as a callback, then clears CollectToy so a later reply does not target the
		// same slot.
		var descriptions = inResponse.reward.ToRewardStrings();
		if(CollectToy != null)
		{
			CollectToy.PlayCollect(()=>
			{
				string message = string.Empty;
				if(descriptions.Count > 0)
				{
					for(int i = 0 ; i < descriptions.Count ; ++i)
					{
						string item = descriptions[i];
						if(i > 0)
						{
							message += "\n";
						}
						message += item;
					}
				}
				MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Infomation, message);
			});
			CollectToy = null;
		}
	}

	public void RefrershAll()
	{
		if(ToyPlaceHolders == null)
		{
			return;
		}
		for(int i = 0; i < ToyPlaceHolders.Count; i++)
		{
			Refresh(i);
		}
	}

	public void Refresh(int inId)
	{
		// Indexes past the slot count are ignored; the slot's shop item comes from the saved
		// interactive data.
		if(inId >= ToyPlaceHolders.Count)
		{
			return;
		}
		var player = ManagerSave.Player;
		unitShopItem inShopItem = player.InteractiveData.GetSlotShopItem(inId);
		var placeHolder = ToyPlaceHolders[inId];
		placeHolder.Refresh(inShopItem);
	}

	private void DoPlaceToy(ToyPlaceHolder inPlaceHolder, unitShopItem inShopItem)
	{
		// Captured before the request because a successful Refresh replaces ShopItem, and the
		// removal log needs the old toy's name.
		string shopItemName = inPlaceHolder.ShopItem != null ? inPlaceHolder.ShopItem.Name : string.Empty;
		ManagerConnect.Info.RequestToyPlace (inPlaceHolder.Index, inShopItem, (bool inResult, ResponseToyPlace inResponse) =>
		{
			if(inResult)
			{
				inPlaceHolder.Refresh(inShopItem);
				// A null item means removal; each outcome is logged as a Pet event with the slot
				// index from the response.
				if(inShopItem == null)
				{ 
					Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(
						eTrackerEvent.Pet.ToString(), 
						ePetAction.ToyRemove.ToString(),
						shopItemName,
						(long)inResponse.index);
				}
				else
				{
					Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(
						eTrackerEvent.Pet.ToString(), 
						ePetAction.ToyPlace.ToString(),
						inShopItem.Name,
						(long)inResponse.index);
				}
			}
			else
			{
				// On failure the slot is redrawn with its previous item.
				inPlaceHolder.Refresh();
			}
		});
	}
}
