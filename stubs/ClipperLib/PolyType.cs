// Stand-in for ClipperLib.PolyType (old ClipperLib API): whether a polygon is a subject or a clip.
namespace ClipperLib
{
    public enum PolyType
    {
        ptSubject,
        ptClip
    }
}
