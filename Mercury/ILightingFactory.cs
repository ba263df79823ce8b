/*
 * Sets up scene lighting through a single Create call that returns nothing.
 */
namespace Imagine.Mercury
{
    public interface ILightingFactory
    {
        void Create();
    }
}
