/*
 * Maps an activity name to its products and exposes the current product feature and an alternate
 * product.
 */
using Imagine.Interface.Enum;

namespace Imagine.Interface.Framework
{
    public interface IProductFeatureInfo
    {
        Product[] ProductsForActivityName(string name);
        Product ProductFeature { get; }
        string AlternateProduct { get; }
    }
}
