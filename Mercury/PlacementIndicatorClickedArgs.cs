/*
 * Event data holding one JungleHabitatPlacementIndicator, set by the constructor and read through
 * a public field.
 */
using System;

namespace Imagine.Mercury
{

    public class PlacementIndicatorClickedArgs : EventArgs
    {
        public JungleHabitatPlacementIndicator PlacementIndicator;

        public PlacementIndicatorClickedArgs(JungleHabitatPlacementIndicator placementIndicator)
        {
            PlacementIndicator = placementIndicator;
        }
    }
}
