/*
 * Displays one sprite as its background, set through Refresh, and closes when its close button
 * handler is called.
 */
using ZalviMex;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
	public class TutorialImagePanel : BaseUiPanel
	{
		public const string Name = "UGuiPrefabs/TutorialImagePanel";


		public Image BackgroundImage;

		private void Start()
		{

		}

		private void Update()
		{

		}

		public void Refresh(Sprite bgsprite)
		{
			BackgroundImage.sprite = bgsprite;
		}


		/// <summary>
		/// Goes through OnClosePanel, which only calls ClosePanel.
		/// </summary>
		public void OnButtonCloseClicked()
		{
			OnClosePanel();
		}

		private void OnClosePanel()
		{
			ClosePanel();
		}

	}
}
