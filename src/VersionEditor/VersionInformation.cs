namespace Assets.Scripts.VersionEditor
{
    /// <summary>
    /// The build's version, shown on the start screen as "v " + VersionInformation.ToString().
    /// </summary>
    public static class VersionInformation
    {
        public static new string ToString()
        {
            return "1.0.0";
        }
    }
}
