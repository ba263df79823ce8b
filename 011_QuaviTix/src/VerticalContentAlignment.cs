namespace QuaviTix
{
    /// <summary>
    /// Top is zero, so an unset value means top alignment.
    /// </summary>
    public enum VerticalContentAlignment
    {
        Top,
        Center
    }
}
