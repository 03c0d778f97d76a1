/*
 * Popup announcing a newly opened map. Refresh loads the map's sprite from Resources under
 * image/map/ plus the map id and writes the location name in red. It then starts a coroutine that
 * replays the tween and closes the panel after the given number of seconds; the close button
 * closes it sooner.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace UGui
{
	public class MapOpenResultPanel : BaseUiPanel
	{
		public const string Name = "UGuiPrefabs/MapOpenResultPanel";
		
		public Text MapOpenInfoText;

		public Image MapIconImage;

		public DOTweenAnimation tweencontrol;

		private float delaytime = 1.0f;

		public void Refresh(string mapid, float fshowtimecount)
		{
			var locationname = ManagerData.GameData.GetLocationNameFromMapData(mapid);
			var imageurl = "image/map/" + mapid;
			MapIconImage.sprite = Resources.Load<Sprite>(imageurl);
			MapIconImage.SetNativeSize();
			UIHelper.SetText(MapOpenInfoText, "<color=#FF0000>" + locationname + "</color> 地圖開啟");
			delaytime = fshowtimecount;

			StartCoroutine(DelayClosePanel());
   		}

   		IEnumerator DelayClosePanel()
   		{
   			tweencontrol.DORestart(false);
   			yield return new WaitForSeconds(delaytime);

   			OnClosePanel();
   		}

		public void OnButtonCloseClicked()
		{
			OnClosePanel();
		}

		void OnClosePanel()
		{
			ClosePanel();
		}


	}
}
