#region Bundle

/// <summary>
/// Bundle 類型
/// </summary>
public enum E_BundleKind
{
    /// <summary>資料檔</summary>
    Data,
    /// <summary>關卡圖Icon</summary>
    Icon_Chapters,
    /// <summary>人物圖Icon</summary>
    Icon_Characters,
    /// <summary>裝備圖Icon</summary>
    Icon_Equips,
    /// <summary>道具圖Icon</summary>
    Icon_Items,
    /// <summary>材料圖Icon</summary>
    Icon_Materials,
    /// <summary>商店物品圖Icon</summary>
    Icon_ShopItem,
    /// <summary>其他圖Icon</summary>
    Icon_Others,
    /// <summary>關卡圖</summary>
    Chapters,
    /// <summary>人物圖</summary>
    Characters,
    /// <summary>裝備圖</summary>
    Equips,
    /// <summary>道具圖</summary>
    Items,
    /// <summary>材料圖</summary>
    Materials,
    /// <summary>商店物品圖</summary>
    ShopItems,
    /// <summary>商店圖</summary>
    Shops,
    /// <summary>風景明信片</summary>
    ScenePhotograph,
    /// <summary>風景明信片名稱</summary>
    ArtNickName,
    /// <summary>表格檔案</summary>
    Tables,
    /// <summary>語言檔</summary>
    Lang_zhtw,
    /// <summary>Motion/人物動作檔</summary>
    Motions,
    /// <summary>Motion/武器動作檔</summary>
    EquipMotions,
    /// <summary>Motion/物品動作檔</summary>
    ItemMotions,
    /// <summary>動畫檔</summary>
    Animators,
    /// <summary>技能範圍/技能範圍檔</summary>
    Targets,
    /// <summary>技能範圍/Icon</summary>
    Target_icons,
    /// <summary>技能範圍/Textures</summary>
    Target_textures,
    /// <summary>特效/人物特效檔</summary>
    Effect_characters,
    /// <summary>特效/地圖TileEffects特效檔</summary>
    Effect_tileffects,
    /// <summary>特效/地圖默認地圖物件Prefab檔</summary>
    Prefab_defaults,
    /// <summary>特效/關卡事件Prefab檔</summary>
    Prefab_events,
    /// <summary>特效/骰子檔案</summary>
    Prefab_dices,       
    /// <summary>模型/人物 Axis headSwitch ModelPrefabs</summary>
    Models,
    // 模型/武器 ModelPrefabs
    Weapons,
    /// <summary>模型/道具 ModelPrefabs</summary>
    ItemModels,
    /// <summary>戰鬥地圖場景</summary>
    Maps,
    /// <summary>地圖地塊 Textures</summary>
    Tiles,
    /// <summary>地圖地塊 底部</summary>
    Tile_bottoms,
    /// <summary>地圖地塊 頂部</summary>
    Tile_tops,
    //地圖地塊 環境 textures
    Tile_environments,
    /// <summary>地圖地塊 屬性</summary>
    Tile_properties,
    /// <summary>地圖地塊  Terrain</summary>
    Tile_terrains,
    /// <summary>地圖地塊 渲染</summary>
    Tile_renders,
    /// <summary>地圖 水波動畫使用的水波圖</summary>
    Tx_refracts,
    /// <summary> 活動介面圖片</summary>
    Event_Texture,
    /// <summary> 活動介面圖片 无边框</summary>
    Event_Logo,
    /// <summary>音效BGM(音樂)</summary>
    BGM,
    /// <summary>應用於背景音樂</summary>
    BackGroundMusic,
    /// <summary>Unity物理材質球</summary>
    Physics,
    /// <summary>音效SFX</summary>
    SFX,
    /// <summary>Boss對話時音效</summary>
    SFX_Boss,
    /// <summary>fx</summary>
    FX,
    /// <summary>Lua</summary>
    LuaScripts,
    /// <summary>Lua/履歷/人物 履歷Lua</summary>
    Resumes,
    /// <summary>整體的 履歷Lua和圖檔</summary>
    FileCabinet,
    /// <summary>Lua/編制 編制Lua</summary>
    Preparations,
    /// <summary>Lua/道具 道具Lua</summary>
    ItemLuas,
    /// <summary>Lua/BOSS Lua</summary>
    BOSSLuas,
    /// <summary>Lua/教學 教學Lua</summary>
    Tutorials,
    /// <summary>Lua/教學Asset教學Asset</summary>
    TutorialAssets,
    /// <summary>Lua/教學Lua 教學狀態記錄Lua</summary>
    TutorialLuas,
    /// <summary>Lua/教學Image 教學圖片</summary>
    TutorialImages,
    /// <summary>Lua/關卡事件 關卡事件檔</summary>
    MapEventLuas,
    /// <summary>UI/教學UI 教學訊息介面</summary>
    TutorialUI,
    /// <summary>UI/介面 介面</summary>
    UI,
    /// <summary>字型</summary>
    Fonts,
    /// <summary> Lua/用語 文章</summary>
    TipLuas,
    /// <summary>
    /// No doc comment on this or the next two values.
    /// </summary>
    HeadSwitch,
    FakeWeapon,
    Skins,
}
#endregion

namespace ZalviMex
{
    #region Data

    /// <summary>
    /// 資料型態
    /// </summary>
    public enum E_DataType
    {
        /// <summary>
        /// Values start at 0 and follow declaration order, so inserting a member changes the values
        /// after it.
        /// </summary>
        Blackberry,

        /// <summary>藍莓</summary>
        Blueberry,

        /// <summary>
        /// Implicit value that follows the member above.
        /// </summary>
        Cranberry,

        /// <summary>
        /// Same as above.
        /// </summary>
        Elderberry,

        /// <summary>
        /// Same as above.
        /// </summary>
        Fruit,

        /// <summary>
        /// Same as above.
        /// </summary>
        Gooseberry,

        /// <summary>
        /// Same as above.
        /// </summary>
        Huckleberry,

        /// <summary>
        /// Same as above.
        /// </summary>
        Jostaberry,

        /// <summary>
        /// Same as above.
        /// </summary>
        Kiwiberry,

        /// <summary>
        /// Spelled as it stands; the name is the enum text.
        /// </summary>
        Lchi,

        /// <summary>
        /// Value after Lchi.
        /// </summary>
        Lingonberry,

        /// <summary>
        /// Value after the member above.
        /// </summary>
        Mangosteen,

        /// <summary>
        /// Same as above.
        /// </summary>
        Ngaio,

        /// <summary>
        /// Same as above.
        /// </summary>
        Olive,

        /// <summary>
        /// Same as above.
        /// </summary>
        Peach,

        /// <summary>
        /// Same as above.
        /// </summary>
        Quince,

        /// <summary>
        /// Same as above.
        /// </summary>
        Raisin,

        /// <summary>
        /// Same as above.
        /// </summary>
        Salal,

        /// <summary>
        /// Same as above.
        /// </summary>
        Tayberry,

        /// <summary>
        /// Same as above.
        /// </summary>
        Ugli,

        /// <summary>
        /// Same as above.
        /// </summary>
        Voavanga,

        /// <summary>
        /// Same as above.
        /// </summary>
        Wolfberry,

        /// <summary>
        /// Same as above.
        /// </summary>
        Xylocarp,

        /// <summary>
        /// Same as above.
        /// </summary>
        Yangonberry,

        /// <summary>
        /// Last value; adding at the end keeps earlier values unchanged.
        /// </summary>
        Zereshk,
    }
    #endregion

    #region Mail

    /// <summary>
    /// 郵件種類
    /// </summary>
    public enum E_MailKind
    {
        /// <summary>一般郵件</summary>
        Normal = 1,

        /// <summary>稅品</summary>
        Tobacco,
    }
    #endregion

    #region Equip 裝備

    /// <summary>
    /// 裝備上限格數
    /// </summary>
    public enum E_MaxEquipments
    {
        /// <summary>武器</summary>
        Weapon = 0,

        /// <summary>盾牌</summary>
        Shield,

        /// <summary>帽子</summary>
        Hat,

        /// <summary>身體</summary>
        Body,

        /// <summary>鞋子</summary>
        Shoes,

        /// <summary>飾品</summary>
        Accessories,

        /// <summary>格數數量</summary>
        Max
    }

    /// <summary>
    /// 武器種類
    /// </summary>
    public enum E_WeaponType
    {
        /// <summary>劍</summary>
        Sword = 1,

        /// <summary>槍</summary>
        Spear,

        /// <summary>矛</summary>
        Stick,

        /// <summary>斧</summary>
        Axe,

        /// <summary>弓箭</summary>
        Bow,

        /// <summary>鋼琴</summary>
        Piano,

        /// <summary>鞭</summary>
        Whip,

        /// <summary>藥水瓶</summary>
        Bottle,

        /// <summary>蘑菇</summary>
        Mushroom,

        /// <summary>彈弓</summary>
        Slingshot,

        /// <summary>桃子</summary>
        Peach,

        /// <summary>禦</summary>
        Gyo,

        /// <summary>箱子</summary>
        Box,

        /// <summary>書</summary>
        Book,

        /// <summary>畫板</summary>
        Artist,

        /// <summary>武器原型數量</summary>
        Max,
    }

    /// <summary>
    /// 盾種類
    /// </summary>
    public enum E_ShieldType
    {
        /// <summary>法力護盾</summary>
        MagicShield = 1,

        /// <summary>石壁盾</summary>
        StoneShield,

        /// <summary>圓盾</summary>
        RoundShield,
    }

    /// <summary>
    /// 帽子種類
    /// </summary>
    public enum E_HatType
    {
        /// <summary>虎斑紋</summary>
        TigerPattern = 1,

        /// <summary>手環</summary>
        Bracelet,

        /// <summary>面紗</summary>
        Veil,

        /// <summary>王冠</summary>
        Crown,

        /// <summary>頭飾</summary>
        Headgear,

        /// <summary>圓帽</summary>
        RoundHat,

        /// <summary>頭盔</summary>
        Helmet,

        /// <summary>愛心髮飾</summary>
        HeartOrnaments,

        /// <summary>狐狸面具</summary>
        FoxMask,

        /// <summary>斥候戰盔</summary>
        ScoutsHelmet,
    }

    /// <summary>
    /// 身體種類
    /// </summary>
    public enum E_BodyType
    {
        /// <summary>藍色大衣</summary>
        BlueCoat = 1,

        /// <summary>情人裝</summary>
        LoversCostume,

        /// <summary>鮮豔禮服</summary>
        BrightDress,

        /// <summary>僧服</summary>
        MonkSuit,

        /// <summary>翠邊儲君裏</summary>
        EmeraldBorderedNextLayer,

        /// <summary>輕鋼盔甲</summary>
        LightSteelArmor,

        /// <summary>可愛禮服</summary>
        CuteDress,

        /// <summary>黑氣息</summary>
        BlackBreath,

        /// <summary>西洋盔甲</summary>
        WesternArmor,

        /// <summary>和服</summary>
        Kimono,

        /// <summary>鐵盔甲</summary>
        IronArmor,
    }

    /// <summary>
    /// 鞋子種類
    /// </summary>
    public enum E_ShoesType
    {
        /// <summary>運動鞋</summary>
        Sneakers = 1,

        /// <summary>拖鞋</summary>
        Slippers,

        /// <summary>皮鞋</summary>
        LeatherShoes,

        /// <summary>短靴</summary>
        ShortBoots,

        /// <summary>皇家拖鞋</summary>
        RoyalSlippers,
    }

    /// <summary>
    /// 飾品種類
    /// </summary>
    public enum E_AccessoriesType
    {
        /// <summary>花環</summary>
        Wreath = 1,

        /// <summary>披風</summary>
        Cape,

        /// <summary>戒指</summary>
        Ring,

        /// <summary>胸章</summary>
        Badge,

        /// <summary>寶珠</summary>
        Pearl,
    }

    #endregion 裝備

    #region GameData

    /// <summary>
    /// 關卡水域相對地面高度
    /// </summary>
    public enum E_WaterHeight
    {
        /// <summary>深層</summary>
        Dopth = -2,
        /// <summary>地表</summary>
        Plane = 0,
    }

    /// <summary>
    /// 戰鬥模式
    /// </summary>
    public enum E_BattleMode
    {
        /// <summary>水平類型遊戲</summary>
        Horizontal,
        /// <summary>垂直類型遊戲</summary>
        Vertical,
    }

    /// <summary>
    /// 職業緊急度
    /// </summary>
    public enum E_ClassUrgent
    {

        /// <summary>順序</summary>
        Order = 1,

        /// <summary>總力</summary>
        Total,

        /// <summary>徹底殲滅</summary>
        ComplateDestroy,

        /// <summary>被害殺至</summary>
        DamageRageMax,
    }

    /// <summary>
    /// 職業加成屬性類型
    /// </summary>
    public enum E_ClassBonusType
    {
        /// <summary>
        /// Values start at 0 in this order; HP is 0 and Structure is 10.
        /// </summary>
        HP,                 //血量
        /// <summary>
        /// Value 1.
        /// </summary>
        MP,                 //法力
        /// <summary>
        /// Value 2.
        /// </summary>
        ATK,                //體攻
        /// <summary>
        /// Value 3.
        /// </summary>
        DEF,                //體防
        /// <summary>
        /// Value 4.
        /// </summary>
        MATK,               //法攻
        /// <summary>
        /// Value 5.
        /// </summary>
        MDEF,               //法防
        /// <summary>
        /// Value 6.
        /// </summary>
        VIT,                //速度值
        /// <summary>
        /// Value 7.
        /// </summary>
        AmountSkill,        //技能使用次數
        /// <summary>
        /// Value 8.
        /// </summary>
        Leadership,         //隊員上限
        /// <summary>
        /// Value 9.
        /// </summary>
        WeaponSkillUse,     //武器技能使用次數
        /// <summary>
        /// Value 10, the last one.
        /// </summary>
        Structure,          //改造擁有數量
    }

    /// <summary>
    /// 編制上陣對象
    /// </summary>
    public enum E_GroupMember
    {
        /// <summary>上陣一號隊員</summary>
        Member1,
        /// <summary>上陣二號隊員</summary>
        Member2,
        /// <summary>上陣三號隊員</summary>
        Member3,
        /// <summary>上陣四號隊員</summary>
        Member4,
        /// <summary>上陣五號隊員</summary>
        Member5,
        /// <summary>上陣六號隊員</summary>
        Member6,
        /// <summary>編制隊員最大數量</summary>
        MemberMax,
    }
    #endregion
}
