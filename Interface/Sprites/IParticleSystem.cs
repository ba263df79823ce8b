/*
 * A particle emitter that is placed like a sprite without being an ISprite: location, visibility,
 * layer order, play and stop, and a tweened MoveTo.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Point = QuaviTix.Point;

namespace Imagine.Interface.Sprites
{
    public interface IParticleSystem
    {
        Point Location { get; set; }
        bool Visible { get; set; }
        int ZIndex { get; set; }
        void Dispose();
        WaitEvent MoveTo(Point point, float milliseconds, EaseType easeType = EaseType.Linear, int delayMs = 0);
        void Play();
        void Stop();
    }
}
