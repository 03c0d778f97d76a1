/// <summary>
/// System switches. UseDebugGUIMenu opens every map location for testing; off by default.
/// </summary>
public class ManagerSystem
{
    public static readonly ManagerSystem manager = new ManagerSystem();

    public bool UseDebugGUIMenu;
}
