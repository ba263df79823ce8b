/*
 * Lists book segment values; Pre is zero, so an unset value reads as Pre.
 */
namespace QuaviTix
{
    public enum BookSegment
    {
        Pre,
        Mid,
        End,
        Full,
        Invalid,
        ReadThinkRead,
        FullySupported
    }
}
