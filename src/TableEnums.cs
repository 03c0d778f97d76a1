/// <summary>
/// 成就類型 (the Achievement table's AchievementKind column).
/// </summary>
public enum E_AchievementKind
{
    None,
    Battle,
    Event,
    Collect,
    Growth,
    Social
}

/// <summary>
/// Choco小提醒事件 (the ChocoRemind table's "event" column). MainGameRemind loops over the values by
/// position, so they run 0..17 without gaps.
/// </summary>
public enum E_ChocoRemindKind
{
    NewMail,
    BatteryLow,
    NotExplored,
    NotFeeding,
    NotWalking,
    ToyPlaceIdle,
    ToyPlaceHarvest,
    PetMood,
    CrystalCount,
    CoinCount,
    ExploreOver,
    EquipMore,
    MaterialMore,
    MaterialLow,
    CompanionMisson,
    RecruitOpen,
    RecipesPoint,
    EventOpen
}
