/*
 * Describes a book page: a background image and numbered text boxes whose phrases can be made
 * selectable, highlighted and read aloud with an audio highlight option. Events report text
 * presses and audio starting and stopping. Pages can also be downloaded, enabled or disabled,
 * shown or hidden, scaled, layered by z-index and disposed.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Framework
{
    public interface IPage
    {
        event EventHandler<Imagine.Interface.Components.ChoicePressEventArgs> TextPressed;
        event EventHandler<PageAudioEventArgs> AudioStarted;
        event EventHandler<PageAudioEventArgs> AudioStopped;
        int PageNumber { get; }
        void Enable();
        void Disable();
        void EnableText();
        void HideChildren();
        void ShowChildren();
        /// <summary>
        /// Occurrence picks which match of the phrase is meant when it appears more than once.
        /// </summary>
        bool AddSelectablePhrase(string phrase, int occurrence, bool wholeInstance = true, bool ignoreCase = false);
        bool HighlightPhrase(int box, string phrase, int occurrence, int lineNumber, bool ignoreCase = false);
        void ClearHighlights();
        void ClearHighlights(int box);
        /// <summary>
        /// Reading the whole page, a box or a single line each returns a wait event that callers
        /// can await.
        /// </summary>
        PageReadWaitEvent ReadPage(AudioHighlightOption audioHighlightOption);
        AudioWaitEvent ReadTextBox(int box, AudioHighlightOption audioHighlightOption);
        AudioWaitEvent ReadLine(int box, int line, AudioHighlightOption audioHighlightOption);
        DownloadWaitEvent Download();
        void Dispose();
        void Scale(double scalar);
        /// <summary>
        /// Returns a list of wait events to await for the timed scale.
        /// </summary>
        List<WaitEvent> ScaleTo(double scalar, int milliseconds, EaseType easeType);
        int ZIndex { get; set; }
        bool Visible { get; set; }
        IPageSprite BackgroundImage { get; }
        Dictionary<int, ITextBox> TextBoxes { get; }
    }
}
