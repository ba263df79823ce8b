/*
 * Chooses which activity menu data provider to build from the product feature. The Spanish product
 * gets the Spanish subclass and every other product gets the base provider; both receive the same
 * injected dynamic data provider. Create is virtual, so a subclass can replace the choice.
 */
using Imagine.Activities.ActivityMenu;
using Imagine.Interface;
using Imagine.Interface.Framework;

namespace Imagine.Activities
{
    public class ActivityMenuDataProviderFactory
    {
        private readonly IProductFeatureInfo _productFeatureinfo;
        protected readonly IDynamicDataProvider _dynamicDataProvider;

        public ActivityMenuDataProviderFactory(IProductFeatureInfo productFeatureinfo, IDynamicDataProvider dynamicDataProvider)
        {
            _productFeatureinfo = productFeatureinfo;
            _dynamicDataProvider = dynamicDataProvider;
        }

        public virtual ActivityMenuDataProvider Create()
        {
            // The profiler sample is disposed when either return leaves the using block, so it
            // times only the construction.
            using (new ProfilerSample("ActivityMenuDataProvider.Create")) {
            switch (_productFeatureinfo.ProductFeature) {
                case Imagine.Interface.Enum.Product.Spanish:
                    return new Imagine.Activities.SpanishActivityMenu.SpanishActivityMenuDataProvider(_dynamicDataProvider);
                default:
                    return new ActivityMenuDataProvider(_dynamicDataProvider);
                }
            }
        }
    }
}
