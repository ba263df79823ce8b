/*
 * Lists five upgrade kinds as one enum.
 */
namespace Imagine.Mercury.MazelCannon
{
    public enum MazelCannonUpgrade
    {
        /// <summary>
        /// Implicit values run zero to four, so reordering renumbers them.
        /// </summary>
        CannonPower,
        BalloonClipCapacity,
        BalloonPopPower,
        BalloonsInAir,
        BoosterArrowsInAir
    }
}
