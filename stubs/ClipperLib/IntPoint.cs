// Stand-in for ClipperLib.IntPoint (old ClipperLib API), used with Clipper below.
namespace ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y)
        {
            X = x;
            Y = y;
        }
    }
}
