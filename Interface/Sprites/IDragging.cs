/*
 * Drag state for a sprite: the start location and offset, bounds, an enabled flag, momentum events
 * carrying locations, and a threshold and flag tied to whether a drag went too far to fire the
 * pressed event.
 */
using System;
using Imagine.Interface.Event;
using QuaviTix;

namespace Imagine.Interface.Sprites
{
    public interface IDragging
    {
        event EventHandler<LocationArgs> MomentumEnded;
        event EventHandler<LocationArgs> MomentumMoving;
        Point DragOffset { get; set; }
        double DragThresholdForPressedEvent { get; set; }
        bool HasMomentum { get; set; }
        Point InitialDragLocation { get; set; }
        bool IsEnabled { get; set; }
        Rect Rect { get; set; }
        Boolean WasDraggedTooFarToFirePressedEvent { get; set; }
        void Dispose();
    }
}
