namespace Imagine.Unity3D.SimplyAStar
{
    /// <summary>
    /// How a pathfinder learns which places are walkable.
    /// </summary>
    public enum PathfinderType
    {
        /// <summary>
        /// A full grid whose cells are tested with ray casts.
        /// </summary>
        FullGridRayCast
    }
}
