/*
 * A graphic with a curl amount setter and a three-state nullable front flag.
 */
namespace Imagine.Interface.Sprites
{
    public interface IPageSprite : IGraphic
    {
        bool? IsInFront { get; set; }
        void SetCurlAmount(float t);
    }
}
