namespace ZalviMex.NetworkData
{
    /// <summary>character/interactive: request action and response type (0, 1, 2).</summary>
    public enum EInteractiveAction
    {
        Award, Feed, Walk,
    }

    /// <summary>Computed by the client from a toy's buff (BuffData.ToyStatus), never sent. The callers name the same
    /// states twice: a used-up toy is one to collect, and an idle one is one that can be set going again.</summary>
    public enum E_ToyStatus
    {
        Idle, Working, Used, Collect = Used, IdleToTime = Idle,
    }

    /// <summary>buff_kind: 3 is a daily mission buff, 4 an item buff.</summary>
    public enum E_BuffKind
    {
    }

    /// <summary>buff/receiveBuffReward "action"; the server expects 16.</summary>
    public enum E_BuffReceive
    {
    }
}
