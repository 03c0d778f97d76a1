namespace ZalviMex
{
    /// <summary>
    /// 遊戲資訊
    /// </summary>
    public class InfoSP
    {
        /// <summary>
        /// 最大信賴等級
        /// </summary>
        public readonly static int MaxIntimacyRank = 2;

        /// <summary>
        /// 物品最多顯示數量
        /// </summary>
        public readonly static int MaxDisplayItemCount = 999;

        /// <summary>
        /// <註記> 重抽卡 , 30顆水晶
        /// </summary>
        public readonly static string CrystalToBiscuit = "CrystalToBiscuit";

        /// <summary>
        /// <註記> 關卡重挑戰 , 30顆水晶
        /// </summary>
        public readonly static string CrystalToContinue = "CrystalToContinue";

        /// <summary>
        /// <註記> 關卡顯示圖片
        /// </summary>
        public readonly static string StageSpritePath = "pictures/chapters/";

        /// <summary>
        /// Emoji圖示路徑
        /// </summary>
        public readonly static string EmojiSpritePath = "emoji/";

        /// <summary>
        /// Emoji檔名
        /// </summary>
        public readonly static string[] EmojiSpriteName = new string[10]{"驚訝",
       "驚嘆號",
       "問號",
       "汗滴",
       "怒筋",
       "冒汗",
       "三條線",
       "愛心",
       "小花",
       "惱" };

        /// <summary>
        /// 舊存檔遷移資料關卡名稱
        /// </summary>
        public readonly static string DefaultStage = "DefaultStage";

        /// <summary>
        /// 對話用字大小
        /// </summary>
        public readonly static int TalkTextSize = 32;

        /// <summary>
        /// 活動音樂
        /// </summary>
        public readonly static string MusicEvent = "02Event";

        /// <summary>
        /// 地圖音樂
        /// </summary>
        public readonly static string MusicOpenMap = "02OpenMap";

        /// <summary>
        /// 戰鬥結算音樂
        /// </summary>
        public readonly static string MusicBattleResult = "05BattleResult";

        /// <summary>
        /// 登入音樂
        /// </summary>
        public readonly static string MusicLogin = "08TeamTunTown";

        /// <summary>
        /// 遊戲基礎功能音樂
        /// </summary>
        public readonly static string MusicGameBase = "16MainMenu";

        /// <summary>
        /// 主線警戒戰鬥音樂
        /// </summary>
        public readonly static string MusicAlertBattle = "17Conspiracy";

        /// <summary>
        /// 一般戰鬥音樂
        /// </summary>
        public readonly static string MusicNormalBattle = "61NormalBattle";

        /// <summary>
        /// Boss戰鬥音樂
        /// </summary>
        public readonly static string MusicBossBattle = "62BossBattle";

        /// <summary>
        /// 戰鬥勝利音樂(懶得分類型)
        /// </summary>
        public readonly static string MusicWinBattle = "63WinBattle";

        /// <summary>
        /// 戰鬥失敗音樂
        /// </summary>
        public readonly static string MusicLoseBattle = "64LoseBattle";

        /// <summary>
        /// 戰鬥音效 普攻
        /// </summary>
        public readonly static string SfxStartAttack = "SFX_Battle_Start";

        /// <summary>
        /// 戰鬥音效 技能
        /// </summary>
        public readonly static string SfxStartSkill = "SFX_Battle_Skill";

        /// <summary>
        /// 戰鬥音效 BUFF
        /// </summary>
        public readonly static string SfxBuff = "SFX_Battle_Buff";

        /// <summary>
        /// 戰鬥音效 DeBUFF
        /// </summary>
        public readonly static string SfxDebuff = "SFX_Battle_Debuff";

        /// <summary>
        /// 戰鬥音效 解開BUFF
        /// </summary>
        public readonly static string SfxRemoveDebuff = "SFX_battle_Removedebuff";

        /// <summary>
        /// 戰鬥音效 Entrance for bosses
        /// </summary>
        public readonly static string SfxBossName = "SFX_UI_Bossname";

        /// <summary>
        /// 戰鬥音效 All enemies dead , boss explosion
        /// </summary>
        public readonly static string SfxBossBoom = "SFX_UI_Bossboom";


        /// <summary>
        /// The class holds only static values; an instance adds no state.
        /// </summary>
        public InfoSP()
        {
        }
    }
}
