using ProductFeature = Imagine.Business.Model.SessionState.ProductFeature;
using Imagine.Interface.Enum;

namespace Imagine.Framework
{
    public static class EngineFunctionsExtensions
    {
        /// <summary>
        /// The engine's product feature is either English or Spanish; Spanish maps to the Spanish
        /// product and English to the English one.
        /// </summary>
        public static Product ToProduct(this ProductFeature productFeature)
        {
            return productFeature == ProductFeature.Spanish ? Product.Spanish : Product.English;
        }

        /// <summary>
        /// The reverse of ToProduct: the Spanish product is the Spanish feature and every other
        /// product is English.
        /// </summary>
        public static ProductFeature ToProductFeature(this Product product)
        {
            return product == Product.Spanish ? ProductFeature.Spanish : ProductFeature.English;
        }
    }
}
