
namespace Imagine.Interface.Media
{
    public interface IStub
    {
        AudioRecord Audio { get; }
        GraphicRecord Graphic { get; }
        VideoRecord Video { get; }
        AnimationRecord Animation { get; }
        DownloadStubWaitEvent Download();
    }
}
