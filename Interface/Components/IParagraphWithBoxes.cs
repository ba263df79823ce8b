/*
 * Paragraph component with word boxes that extends IVisibleComponent. It reports presses through
 * BoxPressed and counts its boxes as empty, filled and correctly filled. Words are placed by
 * string into the selected box, and boxes are addressed by int index. Its HotSpots list has the
 * same element type as the one in IParagraphWithHotspots.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Interface.Components
{
    public interface IParagraphWithBoxes : IVisibleComponent
    {
        event EventHandler<BoxPressedEventArgs> BoxPressed;
        Color BoxColor { get; set; }
        double BoxHeightAdjust { get; set; }
        IText CurrentParagraph { get; set; }
        List<ParagraphHotSpot> HotSpots { get; }
        Point Location { get; set; }
        int NumBoxes { get; }
        int NumCorrectlyFilledBoxes { get; }
        int NumEmptyBoxes { get; }
        int NumFilledBoxes { get; }
        string ParagraphBlank { get; }
        int ZIndex { get; set; }
        /// <summary>
        /// Scroll-wheel handlers go through a pair of attach and remove methods rather than a
        /// public event; IVerticalScrollPane.ScrollWheelMoved has the matching handler shape.
        /// </summary>
        void AttachScrollWheelEvent(EventHandler<ScrollWheelEventArgs> handler);
        /// <summary>
        /// forceImmediateSpriteReorder is false unless the caller passes true.
        /// </summary>
        void ChangeParentTo(ISprite parentSprite, bool forceImmediateSpriteReorder = false);
        void DisableBoxes();
        void DisableCorrect();
        bool DropWordOnSelectedBox(string word);
        void EnableBoxes();
        void EnableIncorrect();
        double GetScreenYOfFirstUnanswered();
        /// <summary>
        /// Boxes come back as IRectangleSprite, indexed by int.
        /// </summary>
        IRectangleSprite GetWordBoxAtIndex(int i);
        void HighlightSelectedBox();
        void HighlightWrongWords();
        void RemoveScrollWheelEvent(EventHandler<ScrollWheelEventArgs> handler);
        void RemoveWord(int hotSpot);
        void StartFlashingUnanswered();
        void StopFlashingUnanswered();
        void UnhighlightBoxes();
    }
}
