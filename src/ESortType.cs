/// <summary>
/// The lists whose sort choice SortHelper keeps.
/// </summary>
public enum ESortType
{
    SortCharacter,
    SortEquip,
    SortItem,
    SortMaterial,
    SortMix,
    SortFriend
}

/// <summary>
/// Sort direction; 0 (the stored default) is ascending.
/// </summary>
public enum ESortDirection
{
    Asc,
    Desc,
    Ascending = Asc
}
