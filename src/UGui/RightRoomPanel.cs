/*
 * Right-hand room panel that exposes itself through a static Instance while it is alive. It shows
 * or hides all its buttons together, opens the battle, quest hint and mix panels, and refreshes
 * every toy slot on start. Update runs a cooldown that sets bCanSyncServer back to true
 * SyncTimeGap seconds after it has been cleared.
 */
using ZalviMex.NetworkData;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
	public class RightRoomPanel : MonoBehaviour
	{
		public ToyPlaceManager ToyPlaceManager;

		private float ftimestamp = 0f;

		private bool _interactable = false;

		public bool bCanSyncServer = true;

		public float SyncTimeGap = 60f;

		public static RightRoomPanel Instance
		{
			get; protected set;
		}

		void OnDestroy()
		{
			Instance = null;
		}

		void Awake()
		{
			Instance = this;
		}

		// Use this for initialization
		void Start()
		{
			Interactable = true;
			ToyPlaceManager.RefrershAll();
		}

		public bool Active
		{
			get
			{
				return gameObject.activeSelf;
			}
			set
			{
				gameObject.SetActive(value);
			}
		}

		public bool Interactable
		{
			get
			{
				return _interactable;
			}
			set
			{
				_interactable = value;
				// Includes inactive buttons so that hidden ones can be shown again.
				var buttons = GetComponentsInChildren<Button>(true);
				foreach(var b in buttons)
				{
					b.gameObject.SetActive(_interactable);
				}
			}
		}
		
		public void OnClickBattleMenu()
		{
			var panel = CanvasControl.Instance.ShowPanel<BattleMenuPanel>("UGuiPrefabs/BattleMenuPanel");
			panel.SetDefaultPage((int)BattleMenuPanel.eBattleMenuPage.MainBattle);
		}

		public void OnClickGameQuestHint()
		{
			var panel = CanvasControl.Instance.ShowPanel<GameQuestHintPanel>("UGuiPrefabs/GameQuestHintPanel");
			panel.SetDefaultPage((int)GameQuestHintPanel.eQuestHitPage.NPCQuest);
		}

		public void OnClickMixItem()
		{
			var panel = CanvasControl.Instance.ShowPanel<MixItemPanel>("UGuiPrefabs/MixItemPanel");
			panel.Refresh();
		}

		void Update()
		{
			// While the flag is false, time accumulates until SyncTimeGap is reached (60 seconds
			// by default), and then the flag is set again. While it is true, the timer is held at
			// zero.
			if(!bCanSyncServer && ftimestamp < SyncTimeGap)
			{
				ftimestamp += Time.deltaTime;
			}
			else
			{
				bCanSyncServer = true;
				ftimestamp = 0f;
			}
		}
	}
}
