/*
 * Declares a downloadable slider made of two replaceable graphics. It offers visibility, enable
 * and disable, layout, a read-only StDev value and a setter for the draggable percentage.
 */
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    public interface IBlurSlider : IDownloadable
    {
        IGraphic Slider { get; set; }
        IGraphic SliderBackground { get; set; }
        int StDev { get; }
        bool Visible { get; set; }
        void Disable();
        WaitEvent[] Download();
        void Enable();
        void Layout();
        void SetPercentageOfSliderDraggable(double percentageDraggable);
    }
}
