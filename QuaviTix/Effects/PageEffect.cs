namespace QuaviTix.Effects
{
    /// <summary>
    /// Used to indicate that a certain sprite is going to appear on a physical page.
    /// Used to apply different matrices / textures to the shader programs.
    /// </summary>
    public class PageEffect : IEffect
    {
    }
}
