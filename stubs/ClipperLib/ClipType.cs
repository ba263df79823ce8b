// Stand-in for ClipperLib.ClipType (old ClipperLib API): only the intersection is used.
namespace ClipperLib
{
    public enum ClipType
    {
        ctIntersection
    }
}
