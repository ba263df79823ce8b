namespace Imagine.Mercury
{
    /// <summary>
    /// Which piece of clothing a pattern is for.
    /// </summary>
    public enum PatternType
    {
        Shirt,
        Pants
    }
}
