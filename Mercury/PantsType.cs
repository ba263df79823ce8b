namespace Imagine.Mercury
{
    public enum PantsType
    {
        /// <summary>
        /// Pants comes first, so it is the default value.
        /// </summary>
        Pants,
        Shorts,
        Leggings
    }
}
