/*
 * Declares a random-number source offering bounded integers and a double.
 */
namespace Imagine.Interface.Factory
{
    public interface IRandomFactory
    {
        int Next(int max);
        int Next(int min, int max);
        double NextDouble();
    }
}
