/*
 * Vertical scroll pane that holds IVisibleComponent items at offsets and exposes up, down and
 * slider button sprites. Scrolling is set by position, by percentage, or through SmoothScrollTo,
 * which returns a WaitEvent. ScrollWheelMoved has the EventHandler<ScrollWheelEventArgs> shape, so
 * it can be passed to IParagraphWithBoxes.AttachScrollWheelEvent.
 */
using System;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Interface.Components
{
    public interface IVerticalScrollPane : IDisposable
    {
        ISprite DownButton { get; }
        double Height { get; set; }
        bool IsScrollbarVisible { get; }
        Point Location { get; set; }
        Color MaskColor { get; set; }
        Color PaneBackgroundColor { get; set; }
        Color ScrollBarColor { get; set; }
        int ScrollIncrement { get; set; }
        double ScrollLocation { get; }
        double ScrollPercentage { get; }
        ISprite SliderButton { get; }
        bool TouchScrollEnabled { get; set; }
        ISprite UpButton { get; }
        bool Visible { get; set; }
        double VisibleWidth { get; }
        double Width { get; set; }
        double X { get; set; }
        double Y { get; set; }
        int ZIndex { get; set; }
        /// <summary>
        /// One AddItem overload takes a Point offset; the other takes two doubles that both default
        /// to 0.
        /// </summary>
        void AddItem(IVisibleComponent c, Point offsetLoc);
        void AddItem(IVisibleComponent c, double xOffset = 0, double yOffset = 0);
        void ChangeParentTo(ISprite parentSprite, bool forceImmediateSpriteReorder=false);
        void ScrollWheelMoved(object sender, ScrollWheelEventArgs args);
        void SetScrollByPosition(double posY);
        void SetScrollPercentage(double percentage);
        void SetSliderColor(Color slider);
        void SetSliderPressedColor(Color sliderPressed);
        void SetSliderWidthOffset(double offset);
        /// <summary>
        /// scrollTimeInMs is a float, unlike the int millisecond parameters used elsewhere in these
        /// interfaces.
        /// </summary>
        WaitEvent SmoothScrollTo(double scrollLoc, float scrollTimeInMs, double offsetFromTop = 0);
        void UpdateMaxScrollLoc();
    }
}
