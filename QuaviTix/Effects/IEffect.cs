namespace QuaviTix.Effects
{
    /// <summary>
    /// Marker for the effect settings objects (blur, tint, glow ...) that an image controller
    /// applies to a sprite.
    /// </summary>
    public interface IEffect
    {
    }
}
