
/*
 * Declares a media stub holding one record of each kind (audio, graphic, video, animation) with a
 * loader for each, and a Download that returns a wait event.
 */
namespace Imagine.Interface.Media
{
    public interface IStub
    {
        AudioRecord Audio { get; }
        GraphicRecord Graphic { get; }
        VideoRecord Video { get; }
        AnimationRecord Animation { get; }
        IMediaElementLoader AudioElementLoader { get; }
        IMediaElementLoader GraphicElementLoader { get; }
        IMediaElementLoader VideoElementLoader { get; }
        IMediaElementLoader AnimationElementLoader { get; }
        DownloadStubWaitEvent Download();
    }
}
