/// <summary>
/// Holds a PushForm flag, false by default, and a Caller value defaulting to MAINBOADVIEW_SHOW.
/// </summary>
public class MainBoadExtraInfo
{
    public bool PushForm = false;

    public E_UGuiCall Caller = E_UGuiCall.MAINBOADVIEW_SHOW;
}
