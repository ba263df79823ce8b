/*
 * A playable video sprite with a duration, start and finish events, and a Play that returns a
 * VideoWaitEvent.
 */
using System;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;

namespace Imagine.Interface.Sprites
{
    public interface IVideo : ISprite, IDownloadable, IPausable, IHighlightable
    {
        event EventHandler Finished;
        event EventHandler Started;
        TimeSpan Duration { get; }
        VideoWaitEvent Play();
        void Resize(int newWidth, int newHeight, bool maintainAspectRatio);
    }
}
