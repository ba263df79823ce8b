namespace Imagine.Interface.Media
{
    /// <summary>
    /// The kind of a media record. The upper-case spellings some activities use are the same
    /// values.
    /// </summary>
    public enum MediaType
    {
        Audio,
        Graphic,
        Video,
        Animation,
        AssetBundle,
        SpriteSheet,
        AUDIO = Audio,
        ANIMATION = Animation,
    }
}
