namespace QuaviTix
{
    /// <summary>
    /// Lists path shapes; SlopedLine is zero and so is the default.
    /// </summary>
    public enum PathType
    {
        SlopedLine,
        VerticalLine,
        HorizontalLine,
        Circle,
        Bezier,
    }
}
