using System;
using Imagine.Mercury.JungleHabitat;

namespace Imagine.Mercury
{
    /// <summary>
    /// EventArguments passed to subscribers: the placeable type that has room again, or has
    /// reached its maximum.
    /// </summary>
    public class PlaceableTypeVacancyArgs : EventArgs
    {
        public PlaceableType PlaceableType;

        public PlaceableTypeVacancyArgs(PlaceableType placeableType)
        {
            this.PlaceableType = placeableType;
        }
    }
}
