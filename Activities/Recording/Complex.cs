/*
 * Mutable value type that holds two floats, X and Y.
 */
namespace Imagine.Activities.Recording
{
    public struct Complex
    {
        public float X;
        public float Y;
    }
}
