namespace Imagine.Interface.Sprites
{
    public interface IGrayable
    {
        bool IsGrayed { get; set; }
        void _Gray();
        void _Ungray();
    }
}
