/// <summary>
/// Keys of the Message table that the code names.
/// </summary>
public static class Message
{
    public const string BattleLeader_None = "BattleLeader_None";
}
