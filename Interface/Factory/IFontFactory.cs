/*
 * Creates a font from a path string.
 */
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Factory
{
    public interface IFontFactory
    {
        IFont Create(string path);
    }
}
