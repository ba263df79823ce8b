/*
 * Declares a list of text items the user drags into order. It can shuffle them or move them all
 * into the correct order, returning wait events for either, and can report the current order as
 * indices. It can also check the answers with optional feedback, lay itself out, change parent and
 * be disposed.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Event;
using QuaviTix;

namespace Imagine.Interface.Components
{
    public interface IDragToOrder : IDisposable
    {
        event EventHandler PressBegan;
        event EventHandler PressEnded;
        double Height { get; }
        int LineSpacing { get; set; }
        Point Location { get; set; }
        Color TextBackgroundColor { get; set; }
        Color HighlightColor { get; set; }
        bool HighlightOnDrag { get; set; }
        bool Visible { get; set; }
        void ChangeParentTo(Interface.Sprites.ISprite parent);
        /// <summary>
        /// By default this shows feedback and disables correct text; pass false for either to check
        /// without that effect.
        /// </summary>
        bool CheckAnswers(bool showFeedback  = true, bool disableCorrectText = true);
        DownloadWaitEvent Download();
        void Enable();
        string GetText(int index);
        void HideFeedback();
        void HideIncorrectFeedback();
        void Layout();
        List<WaitEvent> MoveAllToCorrectOrder();
        List<int> ReportCurrentOrder();
        void ShowOrderFeedback(bool showAll = false);
        List<WaitEvent> Shuffle();
    }
}
