namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A text file loaded from the application's resources.
    /// </summary>
    public interface ITextAsset
    {
        string Text { get; }
        byte[] Bytes { get; }
    }
}
