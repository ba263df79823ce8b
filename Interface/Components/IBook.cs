/*
 * Declares a paged book sprite: creation through a wait event, page navigation with a PageTurned
 * event, and phrase highlighting per page and box. It also reads lines, returning an audio wait
 * event, and looks up glossary entries by word, with a GlossaryComponent attached.
 */
using System;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Interface.Components
{
    public interface IBook
    {
        event EventHandler<PageTurnedEventArgs> PageTurned;
        ISprite BookSprite { get; }
        int CurrentPage { get; }
        IGlossaryComponent GlossaryComponent { get; }
        bool IsDownloaded { get; }
        Point Location { get; set; }
        int PageCount { get; }
        void ClearHighlights(int page, int box);
        WaitEvent CreateBook();
        void Disable();
        void Dispose();
        void Enable();
        GlossaryEntryData GetGlossaryEntryDataByWord(string word);
        void HighlightPhrase(int page, int box, string phrase);
        /// <summary>
        /// params lets callers list pages as separate arguments, as in LimitToPages(1, 2), or pass
        /// an int array.
        /// </summary>
        void LimitToPages(params int[] pages);
        AudioWaitEvent ReadLineOnCurrentPage(int box, int line, AudioHighlightOption audioHighlightOption);
        void Scale(double scalar);
        void TurnToPage(int pageNumber);
    }
}
