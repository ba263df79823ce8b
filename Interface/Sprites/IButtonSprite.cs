/*
 * A button sprite holding normal, highlight and depressed graphics, each shown by its matching
 * Show method, plus a gray sprite.
 */
namespace Imagine.Interface.Sprites
{
    public interface IButtonSprite : IRectangleSprite, IGrayable, IDownloadable
    {
        IGraphic ButtonDepressed { get; set; }
        IGraphic ButtonHighlight { get; set; }
        IGraphic ButtonNormal { get; set; }
        ISprite GraySprite { get; set; }
        void ShowDepressed();
        void ShowHighlight();
        void ShowNormal();
    }
}
