/*
 * Serializable settings for one page button, read by PageButton.Initial and MainBoardUI.
 */
using ZalviMex;
using System;
using UnityEngine;

namespace UGui
{
    [Serializable]
    public class PageButtonData
    {
        /// <summary>
        /// Looked up from ColorSetting by index on every read.
        /// </summary>
        public Color BaseColor { get { return ColorSetting.Instance.GetSpColor(BaseColorIndex); } }

        [SpColorMenu]
        public int BaseColorIndex;

        public string Title;
        public Sprite SprtePage;

        public bool ShowTutorialButton;
        public Sprite TutorialImage;
        /// <summary>
        /// Defaults to white.
        /// </summary>
        public Color OutlineColor = Color.white;
    }
}
