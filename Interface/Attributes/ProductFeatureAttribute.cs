using System;
using Imagine.Interface.Enum;

namespace Imagine.Interface.Attributes
{
    /// <summary>
    /// Names the product(s) an activity belongs to. It is read with inheritance, so a test
    /// subclass carries the products of the activity it drives.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class ProductFeatureAttribute : Attribute
    {
        public ProductFeatureAttribute()
        {
            ProductFeature = new Product[0];
        }

        public ProductFeatureAttribute(params Product[] productFeature)
        {
            ProductFeature = productFeature ?? new Product[0];
        }

        /// <summary>
        /// The products the activity belongs to.
        /// </summary>
        public Product[] ProductFeature { get; private set; }

        /// <summary>
        /// A single product, settable as a named attribute argument; reads the first product.
        /// </summary>
        public Product Product
        {
            get { return ProductFeature.Length > 0 ? ProductFeature[0] : default(Product); }
            set { ProductFeature = new[] { value }; }
        }
    }
}
