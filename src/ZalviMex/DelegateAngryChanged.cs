namespace ZalviMex
{
    /// <summary>
    /// A fighter's angry (skill) points changed to inCurrent out of inTotal.
    /// </summary>
    public delegate void DelegateAngryChanged(FighterCommander inFighter, int inCurrent, int inTotal);
}
