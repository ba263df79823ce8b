namespace QuaviTix
{
    /// <summary>
    /// Top is zero, so an unset value means top alignment. Middle and MIDDLE are the code's other
    /// spellings of Center, the one vertical setting the text layout centres on.
    /// </summary>
    public enum VerticalContentAlignment
    {
        Top,
        Center,
        Bottom,
        Middle = Center,
        MIDDLE = Center
    }
}
