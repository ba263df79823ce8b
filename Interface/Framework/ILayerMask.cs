/*
 * Converts a layer name to its numeric layer index.
 */
namespace Imagine.Interface.Framework
{
    public interface ILayerMask
    {
        int NameToLayer(string name);
    }
}
