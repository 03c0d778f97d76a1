/// <summary>
/// The art of a character: icon and portrait names, and the Spine module it fights with.
/// </summary>
public class ArtSources
{
    public string Icon;
    public string ProfilePic;
    public ArtModule Module = new ArtModule();

    public class ArtModule
    {
        public SkeletonDataAsset SData;
        public string SkinName;
    }
}
