using ProductFeature = Imagine.Business.Model.SessionState.ProductFeature;
using Imagine.Interface.Enum;

namespace Imagine.Framework
{
    public static class EngineFunctionsExtensions
    {
        /// <summary>
        /// Relies on an implicit conversion from ProductFeature to Product; no mapping logic lives
        /// here.
        /// </summary>
        public static Product ToProduct(this ProductFeature productFeature)
        {
            return productFeature;
        }
    }
}
