/*
 * Shows the world map as a UI panel and lets the player travel between locations. Awake records
 * the map's starting position and gathers every MapObject, including inactive ones. Refresh then
 * enables locations from map data and battle flags, places the character at the current scene's
 * location and starts a once-a-second coroutine that updates the lottery timer and counts.
 * Clicking a location either closes the panel, when it is the current scene, or changes scene, via
 * a server sync for non-base maps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Obrivel;

using System.Collections;
using Util;

namespace UGui
{
	public class MapPanel : BaseUiPanel
	{
		public const string Name				= "UGuiPrefabs/MapPanel";
		public const string BaseName			= "Base";
		public const string AndyModuleData		= "10001 SData(R)";
		public const string AndyModuleName		= "10001";

		public Image						ImageBigMap;
		public GameObject					MapObjectRoot;
		public ScrollRect					ScrollView;
		public GameObject					AndyRoot;
		public SourceLoader					AndyLoader;
		public MeshRenderer					AndyRenderer;
		public SkeletonAnimation			AndyAnim;
		public GameObject					UpdateTimerRoot;
		public Text							TextNextUpdateTimer;
		public Canvas						ArrowsCanvas;

		protected Vector3					DefaultMapPos	{ get; set; }
		public List<MapObject>				MapObjects		{ get; protected set; }
		public EventManager					EventManager	{ get; protected set; }

		Coroutine							_processUpdate;

		#region UnityEngine

		void Awake()
		{
			DefaultMapPos = ImageBigMap.transform.localPosition;
			MapObjects = MapObjectRoot.GetComponentsInChildren<MapObject>(true).ToList();
		}

		public override void AfterOpen ()
		{
		}

		/// <summary>
		/// Reserves three consecutive orders: canvas, then character renderer, then arrows canvas.
		/// For example, 10 in gives 11, 12, 13 and returns 13, so the next panel stacks above the
		/// arrows.
		/// </summary>
		public override int AddSortOrder (int inLastOrder)
		{
			inLastOrder++;
			PanelCanvas.sortingOrder = inLastOrder;
			inLastOrder++;
			AndyRenderer.gameObject.layer = this.gameObject.layer;
			AndyRenderer.sortingLayerID = PanelCanvas.sortingLayerID;
			AndyRenderer.sortingOrder = inLastOrder;
			inLastOrder++;
			ArrowsCanvas.sortingLayerID = PanelCanvas.sortingLayerID;
			ArrowsCanvas.sortingOrder = inLastOrder;

			return inLastOrder;
		}

		#endregion

		#region Public Functions
		public void Refresh()
		{
			RefreshMap();
			RefreshTextTime();
			RefreshLottery();
			Singleton<AudioSingleton>.Instance.PlayBGM(ZalviMex.InfoSP.MusicOpenMap, false, true, 2f);
			StartCountdown();
			FrameworkManager.GetFramework<TutorialManager>().StartTutorial(E_TutorialFlag.Explore);
		}
		#endregion

		#region Logic Functions
		protected void StopCountdown()
		{
			if (_processUpdate != null)
			{
				StopCoroutine(_processUpdate);
				_processUpdate = null;
			}
		}

		protected void StartCountdown()
		{
			// Stopping first keeps a repeated Refresh from running two countdown loops at once.
			StopCountdown();
			_processUpdate = StartCoroutine(ProcessCountdownUpdate());
		}

		protected void OnLotterUpdated()
		{
			RefreshLottery();
			RefreshTextTime();
		}

		protected void RefreshLottery()
		{
			foreach(MapObject item in MapObjects)
			{
				item.Refresh();
			}
		}

		protected void RefreshTextTime()
		{
			UIHelper.SetText(TextNextUpdateTimer, DateTimeHelper.SecondsToTimeString(ManagerSave.Player.LotteryUpdateSeconds));
		}

		protected void RefreshMap()
		{
			// May be null outside an event scene. ResetAndy and OnMapObjectClicked then fall back
			// to the base location or an empty id.
			this.EventManager = FindObjectOfType<EventManager>();

			//回復至預設狀態
			ImageBigMap.transform.localPosition = DefaultMapPos;

			#region 原本
			foreach (MapObject item in MapObjects)
			{
				if (item.Id == BaseName)
				{
					item.Active = true;
				}
				else
				{
					// In debug mode any ParaMap entry naming the location unlocks it, ignoring
					// battle flags.
					if (ManagerSystem.manager.UseDebugGUIMenu)
					{
						item.Active = ManagerData.GameData.ParaMap.Exists(x=>x.MapName == item.Id);
					}
					else
					{
						foreach (baseParaMap map in ManagerData.GameData.ParaMap)
						{
							if (map.MapName.Equals(item.Id))
							{
								// A location with no matching ParaMap entry keeps its previous
								// Active value. With several matching entries, the last one
								// decides.
								item.Active = map.BattleID == 0 ? true : ManagerSave.Flags.HasBattleFlag(map.BattleID);
							}
						}
					}
				}
			}
			#endregion

			ResetAndy();
		}
			
		protected void ResetAndy()
		{	
			// The loader's local transform is captured and reapplied after reloading the spine
			// data, so the reload leaves the character's placement, scale and facing as they were.
			Vector3 curPos = AndyLoader.transform.localPosition;
			Vector3 curScale = AndyLoader.transform.localScale;
			Vector3 curEulerAngles = AndyLoader.transform.localEulerAngles;
			AndyLoader.SetLoader(SourceLoader.E_SourceType.SpineData, AndyModuleData, AndyModuleName);
			AndyLoader.SetLoaderAnim( E_Anim.Walk );
			AndyLoader.transform.localScale = curScale;
			AndyLoader.transform.localEulerAngles = curEulerAngles;
			AndyLoader.transform.localPosition = curPos;

			// The character moves to the current scenery's location, or to "Base" with no
			// EventManager. If no MapObject has that id, it stays where it was.
			MapObject target = FindMapObject (this.EventManager == null ? BaseName : this.EventManager._SceneryName);
			if (target != null)
			{
				AndyRoot.transform.localPosition = target.transform.localPosition;
			}
		}

		public void OnMapObjectClicked(MapObject inObject)
		{
			if (inObject == null)			return;
			UIAudioHelper.Play(eAudioType.Enter);
			if (inObject.Id == BaseName)
			{
				if (Util.SceneHelper.CheckScene(E_Scene.MainGame))
				{
					OnClosePanel();
					Singleton<AudioSingleton>.Instance.PlayBGM(AudioSingleton.DefaultSymbol, false, true, 2f);
				}
				else
				{
					// Leaving for the main game from elsewhere resets the event cache before the
					// scene change.
					ManagerTempInfo.Temp.EventCache.Init();
					ManagerMain.GameMain.ChangeScene(E_Scene.MainGame);
				}
			}
			else
			{
				string nowID = this.EventManager == null ? string.Empty : this.EventManager._SceneryName;
				if (nowID == inObject.Id)
				{
					OnClosePanel();
					Singleton<AudioSingleton>.Instance.PlayBGM(AudioSingleton.DefaultSymbol, false, true, 2f);
				}
				else
				{
					string nextSceneName = inObject.Id;
					// The scene only changes once the server sync reports success. On failure
					// nothing happens and the panel stays open.
					ManagerConnect.SyncEnterMap.SyncMapInfo(nextSceneName, (inResult) =>
					{
						if (inResult)
						{
							ManagerTempInfo.Temp.EventCache.Set(nextSceneName);
							ManagerTempInfo.Temp.EventCache.FlagGot = true;
							ManagerMain.GameMain.ChangeScene(E_Scene.MainEvent);
							BGController.CanDrag = true;
						}
					}); // SyncMapInfo
				}
			}
		}

		public MapObject FindMapObject(string inId)
		{
			return MapObjects.Find(x=> x.Id == inId);
		}

		#region  Update Process
		/// <summary>
		/// Runs once at start, then every second refreshes the timer text. When the save reports a
		/// lottery update is due, it asks for new lottery data and waits frame by frame until that
		/// callback fires, pausing the countdown meanwhile.
		/// </summary>
		protected IEnumerator ProcessCountdownUpdate()
		{
			OnLotterUpdated();
			bool wait;
			while (true)
			{
				RefreshTextTime();	
				yield return new WaitForSeconds(1f);
				if (ManagerSave.Player.LotteryNeedUpdate)
				{
					wait = true;
					ManagerMain.GameMain.CheckMapEventLottery( () =>
					{
						OnLotterUpdated();					
						wait = false;
					});

					while (wait)	{ yield return new WaitForEndOfFrame(); }
				}
			}
		}
		#endregion
		private void OnClosePanel()
		{
			// Restores the event scene's NGUI panel depths and re-enables its controller collider
			// before closing. This relies on objects with these exact names existing in that
			// scene.
			if(Util.SceneHelper.CheckScene(E_Scene.MainEvent))
			{
				GameObject.Find("Panel_EventUI").GetComponent<UIPanel>().depth = 5;
				GameObject.Find("_controller").GetComponent<BoxCollider>().enabled = true;
				GameObject.Find("EventInput").GetComponent<UIPanel>().depth = 3;
			}
			ClosePanel(null);
		}
		#endregion
	}
}
