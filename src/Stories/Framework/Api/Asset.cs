namespace Stories.Framework.Api
{
    /// <summary>
    /// A media file of an episode (api/v2/episode/{e}/assets/{type}).
    /// </summary>
    public class Asset
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public AssetType Type { get; set; }
    }

    /// <summary>
    /// Name is "image", "gif", "audio" or "video"; a gif is an image too.
    /// </summary>
    public class AssetType
    {
        public string Name { get; set; }

        public bool IsImage { get { return Name == "image" || Name == "gif"; } }
        public bool IsGif { get { return Name == "gif"; } }
        public bool IsSound { get { return Name == "audio"; } }
        public bool IsVideo { get { return Name == "video"; } }
    }
}
