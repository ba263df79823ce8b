/*
 * Sets up the sand sculpture through a single Create call that returns nothing.
 */
namespace Imagine.Mercury
{
    public interface ISandSculptureFactory
    {
        void Create();
    }
}
