/*
 * Describes a frame-based animated sprite that can also download, pause, highlight and gray. It
 * adds frame counters, FPS and a speed ratio, looping, an effect slot, and Started and Completed
 * events.
 */
using System;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using QuaviTix.Effects;

namespace Imagine.Interface.Sprites
{
    public interface IAnimation : ISprite, IDownloadable, IPausable, IHighlightable, IGrayable
    {
        event EventHandler Completed;
        event EventHandler Started;
        int CurrentFrame { get; }
        ILogger Logger { get; }
        IEffect Effect { get; set; }
        double FPS { get; set; }
        ISprite HighlightSprite { get; set; }
        int LastFrame { get; set; }
        bool Loop { get; set; }
        bool PlayHasBeenCalled { get; set; }
        double SpeedRatio { get; set; }
        int TotalFrames { get; set; }
        void Draw(int deltaTimeMs);
        /// <summary>
        /// Play() with no arguments passes true, -1 and -1, and the returned AnimationWaitEvent is
        /// what callers wait on.
        /// </summary>
        AnimationWaitEvent Play( bool playForward = true, int startFrame = -1, int endFrame = -1);
        void Rewind();
        void Seek(TimeSpan offset);
        void Seek(int frameNumber, bool awaitPlayOnFrame = true);
    }
}
