/*
 * Word-splitting component that lays out a list of Character items together with a movable
 * separator. It reports a separator press as it begins, moves and ends through three events
 * carrying SeparatorMoveEventArgs. The separator's location and size are read-only, while the
 * word's location, size, font color and WordLocationAdjustment are settable, and Layout is a
 * separate call.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Manager;
using QuaviTix;

namespace Imagine.Interface.Components
{
    public interface IWordSplitter
    {
        event EventHandler<SeparatorMoveEventArgs> SeparatorPressBegan;
        event EventHandler<SeparatorMoveEventArgs> SeparatorPressEnded;
        event EventHandler<SeparatorMoveEventArgs> SeparatorPressMoved;
        List<Character> Characters { get; }
        Color FontColor { get; set; }
        double Height { get; set; }
        Point Location { get; set; }
        double SeparatorHeight { get; }
        Point SeparatorLocation { get; }
        double SeparatorWidth { get; }
        double Width { get; set; }
        Point WordLocationAdjustment { get; set; }
        double X { get; set; }
        double Y { get; set; }
        void Dispose();
        Imagine.Interface.Event.DownloadWaitEvent Download();
        void HideSeparator();
        void HighlightSeparator();
        void Layout();
        void ShowSeparator();
        void StartFlashingSeparator();
        void StopFlashingSeparator();
        void UnhighlightSeparator();
    }
}
