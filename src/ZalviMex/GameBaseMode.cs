/*
 * On Start, logs the active scene as a Google Analytics screen view and starts the game-base menu
 * music.
 */
using UnityEngine;
using ZalviMex;
using UGui;

namespace ZalviMex
{
    /// <summary>
    /// 遊戲基礎模式。(查看各種頁面用)(分數榜)(商店)(部隊管理)(歷史冒險記錄)(個人資訊)
    /// </summary>
    public class GameBaseMode : MonoBehaviour
    {
        void Start()
        {
            Singleton<Obrivel.GoogleAnalyticsSingleton>.Instance.LogScreen();

            Singleton<Obrivel.AudioSingleton>.Instance.PlayBGM(InfoSP.MusicGameBase, true, true, 2f);
        }

        /// <summary>
        /// 刷新每日活動
        /// </summary>
        private void RefreshDailyEvent()
        {
            // Negative seconds mean the player's MissionClearTime is already earlier than the
            // current time.
            if((ManagerSave.Player.MissionClearTime - Util.DateTimeHelper.DateTimeNow).TotalSeconds < 0)
            {
            }
        }
    }
}
