/*
 * The sleeve styles a shirt can take.
 */
namespace Imagine.Mercury
{
    public enum ShirtType
    {
        ShortSleeve,
        TankTop,
        LongSleeve
    }
}
