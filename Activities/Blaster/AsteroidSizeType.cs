/*
 * Asteroid sizes for Blaster, with underlying values 0, 1 and 2.
 */
namespace Imagine.Activities.Blaster {
    internal enum AsteroidSizeType {
        Small,
        Medium,
        Large
    }
}
