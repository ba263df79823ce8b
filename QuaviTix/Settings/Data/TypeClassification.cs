namespace QuaviTix.Settings.Data
{
    /// <summary>
    /// Defines categories for properties in the settings data view.
    /// </summary>
    public enum TypeClassification
    {
        /// <summary>
        /// Primitive types, <c>int</c> <see cref="System.String"/>.
        /// </summary>
        Simple,
        /// <summary>
        /// Custom classes
        /// </summary>
        Object,
        /// <summary>
        /// <see cref="System.Collections.Generic.List{T}"/> and <see cref="System.Array"/> types.
        /// </summary>
        List
    }
}
