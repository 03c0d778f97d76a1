// Small enums of the game whose declarations the first commit lacks. Where a number is read from
// data or used as an index, the order below is the one the code implies.

/// <summary>
/// Little game of a skill's AddFunc; AddFunc.Type in the tables is this value + 1.
/// </summary>
public enum E_AddFuncType
{
    Tangle,
    ScreamDuck,
    PropertyRoller,
    HealingChich,
}

/// <summary>
/// Comparison of a skill's launch condition; the tables give its number.
/// </summary>
public enum E_CompareOperator
{
    None,
    Greater,
    Less,
    Equal,
    GreaterAndEqual,
    LessAndEqual,
}

/// <summary>
/// A pet's mood, from its mood value; the number picks the chat block (3 moods) and the mood
/// icon. Normal, a fighter's mood before its data is set, is the middle one.
/// </summary>
public enum ECharMood
{
    Worse,
    Ordinary,
    Great,
    Normal = Ordinary,
}

/// <summary>
/// The mood icon index, numbered as ECharMood.
/// </summary>
public enum eMood
{
    Normal = ECharMood.Normal,
}

/// <summary>
/// A pet's appetite; the number picks the chat block (2 appetites).
/// </summary>
public enum ECharAppetite
{
    Full,
    Hungry,
}

/// <summary>
/// A TimerUI setting from the inspector; nothing reads it.
/// </summary>
public enum ETimerKeep
{
    Hour,
}

/// <summary>
/// Hint of a little game, shown from the message "LittleGame_" + name.
/// </summary>
public enum eLittleHintType
{
    None,
}
