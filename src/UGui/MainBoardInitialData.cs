/*
 * Serializable setup data for a main board: a color index, outline color, title key and the
 * page-button list that MainBoardUI builds from.
 */
using ZalviMex;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UGui
{
    [Serializable]
    public class MainBoardInitialData
    {
        /// <summary>
        /// Looked up from ColorSetting by index on every read rather than stored.
        /// </summary>
        public Color BaseColor { get { return ColorSetting.Instance.GetSpColor(BaseColorIndex); } }

        [SpColorMenu]
        public int BaseColorIndex;

        public Color OutlineColor;

        public List<PageButtonData> PageButtonData;

        /// <summary>
        /// 用來顯示的標題字串Key，請將所有可能出現的字串都輸入到語言列表
        /// </summary>
        public string TitleKey;

        /// <summary>
        /// Called by MainBoardUI before it reads the list. It turns a missing list into an empty
        /// one and drops null entries.
        /// </summary>
        public void CheckData()
        {
            if (null == PageButtonData)
            {
                PageButtonData = new List<PageButtonData>();
            }

            // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
            for (int i = PageButtonData.Count - 1; i >= 0; --i)
            {
                PageButtonData buttonData = PageButtonData[i];
                if (null == buttonData)
                {
                    PageButtonData.RemoveAt(i);
                    continue;
                }
            }
        }
    }
}
