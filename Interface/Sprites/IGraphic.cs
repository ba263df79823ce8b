/*
 * The main image sprite, combining download, highlight, gray and blink support with effects,
 * clipping, pixel reads, a tweened rotation and a fading trail. The using aliases fix Color, Point
 * and Rect to one namespace, so a type of the same name from another import cannot be picked
 * instead.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using QuaviTix.Effects;
using Color = QuaviTix.Color;
using Point = QuaviTix.Point;
using Rect = QuaviTix.Rect;

namespace Imagine.Interface.Sprites
{
    public interface IGraphic : ISprite, IDownloadable, IHighlightable, IGrayable, IBlinkable
    {
        IEffect Effect { get; set; }
        bool ForcePixelPerfect { get; set; }
        IEffect GrayEffect { get; set; }
        ISprite GraySprite { get; set; }
        ISprite HighlightSprite { get; set; }
        IMediaElementLoader MediaElementLoader { get; }
        void AttachTrail(Color color, int startWidth, int endWidth, float secondsBeforeTrailFades);
        void Clip(Rect clipRect);
        Point GetMidPoint();
        Color GetPixel(Point point);
        WaitEvent RotateTo(int rotation, float milliseconds, EaseType easeType = EaseType.Linear, int delayMs = 0, Axis axis = Axis.Z);
        void SetDefaultBlinkAction();
        void StartTrailing();
        void StopTrailing();
    }
}
