namespace UGui
{
    /// <summary>
    /// How LoadingPanel covers a scene change: fade out of the scene, fade into the new one, or
    /// cut to black.
    /// </summary>
    public enum ETransition
    {
        None,
        LeaveScene,
        EnterScene,
        Black
    }

    /// <summary>
    /// What the loading bar counts: finished steps one by one, or a percentage.
    /// </summary>
    public enum eLoadingPercent
    {
        OneByOne,
        Percent
    }
}
