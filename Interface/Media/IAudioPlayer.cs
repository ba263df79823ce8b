/*
 * Declares an audio player built from a play button, a slider on a backdrop and a container
 * sprite, with highlighters for play, pause and slider and settable layout positions. It raises
 * events for playback start and stop and for user slider moves. Play can begin at a time offset,
 * and Download returns wait events for the caller to wait on.
 */
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Point = QuaviTix.Point;
using System;
using UnityEngine;

namespace Imagine.Interface.Media
{
    public interface IAudioPlayer
    {
        event EventHandler<AudioPlayerEventArgs> AudioPlayerStarted;
        event EventHandler<AudioPlayerEventArgs> AudioPlayerStopped;
        event EventHandler<PressEventArgs> SliderMovedByUser;
        IGraphic ContainerSprite { get; }
        float TotalTime { get; }
        bool IsPlaying { get; }
        double SliderYOffset { get; set; }
        Point PlayButtonLocation { get; set; }
        Point SliderBackdropLocation { get; set; }
        ISpriteShell PlayButton { get; }
        ISpriteShell Slider { get; }
        ISpriteShell SliderBackdrop { get; }
        IHighlightable PlayHighlighter { get; }
        IHighlightable PauseHighlighter { get; }
        IHighlightable SliderHighlighter { get; }
        void SetAudio(IAudio newAudio);
        void Play();
        void Play(float startTime);
        void Stop();
        void Enable();
        void Disable();
        void EnablePlayButton();
        void DisablePlayButton();
        WaitEvent[] Download();
        void Layout();
    }
}
