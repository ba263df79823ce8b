using System;
using System.Linq;
using Imagine.Framework;
using Imagine.Interface.Framework;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Primitives;
using QuaviTix;
using QuaviTix.Extensions;
using QuaviTix.Tasks;
using Imagine.Interface.Media;

namespace Imagine.Activities
{
    /// <summary>
    /// Responsible for setting localized and product-specific attributes.
    /// E.g. the welcome message, the path to the welcome audio file and the activity order
    /// differ between products and languages.
    /// </summary>
    public class ProductConfigurator : IProductFeatureInfo
    {
        /// <summary>
        /// Product implementation containing all info specific to the current
        /// product dependent upon which the ProductConfigurator should be using.
        /// </summary>
        readonly ProductConfiguration _configuration;
        /// <summary>
        /// Kept only so AlternateProduct can be read from preferences on every access.
        /// </summary>
        readonly IPreferences _preferences;

        public ProductConfigurator(IDynamicDataProvider dynamicDataProvider, IPreferences preferences)
        {
            _preferences = preferences;

            Product productFeature = default(Product);
            // A cached product in preferences wins. The JSON is consulted only when that entry is
            // absent or doesn't parse to a Product.
            if (!preferences.GetString("ProductFeature").ToEnum(out productFeature))
            {
                productFeature = LoadProductFeature(dynamicDataProvider);
                // Whatever was loaded, including Product.None, is written back, so later runs read
                // it from preferences.
                preferences.SetString("ProductFeature", productFeature.ToString());
            }

            // Only Spanish selects the Spanish configuration; None and every other product fall
            // through to English.
            switch (productFeature)
            {
                case Product.Spanish:
                    _configuration = new SpanishConfiguration();
                    break;
                default:
                    _configuration = new EnglishConfiguration();
                    break;
            }

            ProductFeature = productFeature;
        }

        #region IProductFeatureInfo implementation
        /// <summary>
        /// Explicit interface member that forwards to the static lookup, so it throws for unknown
        /// names as well.
        /// </summary>
        Product[] IProductFeatureInfo.ProductsForActivityName(string name)
        {
            return ProductsForActivityName(name);
        }
        #endregion

        public Product ProductFeature { get; private set; }

        /// <summary>
        /// Returns Product.None unless "ProductMode" holds a non-empty string. Loading is skipped
        /// when the provider already has parsed data.
        /// </summary>
        Product LoadProductFeature(IDynamicDataProvider dynamicDataProvider)
        {
            Product productFeature = Product.None;

            if (dynamicDataProvider.ParsedObjects == null)
            {
                dynamicDataProvider.LoadJsonFile("ProductFeature.json");
            }

            // ParsedObjects can still be null after LoadJsonFile, so it is checked again before
            // use.
            if (dynamicDataProvider.ParsedObjects != null && dynamicDataProvider.ParsedObjects.ContainsKey("ProductMode"))
            {
                object productModeObject;
                // The "as String" test means a non-string value (a number, an object) is ignored
                // and None is kept.
                if (dynamicDataProvider.ParsedObjects.TryGetValue("ProductMode", out productModeObject) &&
                    !String.IsNullOrEmpty(productModeObject as String))
                {
                    Product parsedProductFeature;
                    if (productModeObject.ToString().ToEnum(out parsedProductFeature))
                        productFeature = parsedProductFeature;
                }
            }
            return productFeature;
        }

        /// <summary>
        /// Given an activity name, return the corresponding language based on the current mode.
        /// </summary>
        /// <param name="name">With or without "Activity" appended to the end</param>
        /// <returns>The language to use for the given activity</returns>
        public static Language DefaultLanguageForActivityName(string name)
        {
            // An activity listed under several products still gets L2 as long as EspSpa is among
            // them.
            return ProductsForActivityName(name).Contains(Product.EspSpa) ? Language.L2 : Language.L1;
        }

        /// <summary>
        /// Returns the product that should contain the given activity name
        /// </summary>
        /// <param name="activityName">With or without the ending word "Activity"
        /// E.g. CalendarActivity or CalendarSong</param>
        /// <returns>The product that the given activity name suggested it should be in</returns>
        public static Product[] ProductsForActivityName(string activityName)
        {
            // Unknown names throw here, whereas ProductsForActivity quietly returns an empty array
            // for unknown types.
            var activityType = ActivityNameMap.GetActivityTypeFromName(activityName);
            if (activityType == null)
            {
                throw new ArgumentException("Could not find activity '" + activityName + "' in activity list. It must be invalid");
            }
            return ProductsForActivity(activityType);
        }

        /// <summary>
        /// Given an activity type, returns the product(s) that it should be in
        /// </summary>
        /// <param name="activityType">E.g. <see cref="CalendarActivity"/></param>
        /// <returns>The product that said activity should be in</returns>
        public static Product[] ProductsForActivity(Type activityType)
        {
            Product[] productFeatureIds;
            bool didGetFeatureId = ActivityNameMap.TryGetFeatureIdFromType(activityType, out productFeatureIds);
            // An empty array rather than null, so callers can always iterate the result.
            return didGetFeatureId ? productFeatureIds : new Product[0];
        }

        public string AlternateProduct
        {
            get { return _preferences.GetString("AlternateProduct"); }
        }

        /// <summary>
        /// Product.All matches any current product. An activity with no mapped products is never in
        /// the current one.
        /// </summary>
        public bool IsActivityInCurrentProduct(Type activityType)
        {
            var activityProducts = ProductsForActivity(activityType);
            foreach (var activityProduct in activityProducts)
            {
                if (activityProduct == ProductFeature || activityProduct == Product.All)
                {
                    return true;
                }
            }
            return false;
        }

        public string Translate(LanguageString key, params object[] formatArgs)
        {
            return _configuration.Translate(key, formatArgs);
        }

        public Language L2
        {
            get { return _configuration.L2; }
        }

        public LoadingScreenType LoadingScreenType
        {
            get { return _configuration.LoadingScreenType; }
        }

        public string EndOfSessionMaterialPath
        {
            get { return _configuration.EndOfSessionMaterialPath; }
        }

        public string PauseScreenExitTextName
        {
            get { return _configuration.PauseScreenExitTextName; }
        }

        public string PauseScreenAreYouSureTextName
        {
            get { return _configuration.PauseScreenAreYouSureTextName; }
        }

        public string PauseScreenYesButtonName
        {
            get { return _configuration.PauseScreenYesButtonName; }
        }

        public string PauseScreenNoButtonName
        {
            get { return _configuration.PauseScreenNoButtonName; }
        }

        public string PauseScreenExpandButtonName
        {
            get { return _configuration.PauseScreenExpandButtonName; }
        }

        public string PauseScreenHideButtonName
        {
            get { return _configuration.PauseScreenHideButtonName; }
        }

        public string PauseScreenContinueButtonName
        {
            get { return _configuration.PauseScreenContinueButtonName; }
        }

        public string PauseScreenExitButtonName
        {
            get { return _configuration.PauseScreenExitButtonName; }
        }

        public string PauseScreenRetryButtonName
        {
            get { return _configuration.PauseScreenRetryButtonName; }
        }

        public string PauseScreenSendButtonName
        {
            get { return _configuration.PauseScreenSendButtonName; }
        }

        public string PauseScreenTroubleshootName
        {
            get { return _configuration.PauseScreenTroubleshootName; }
        }

        public Task<IMediaSet> GetGlobalMediaSetForProduct(MediaSetFactory mediaSetFactory)
        {
            return _configuration.GetGlobalMediaSetForProduct(mediaSetFactory);
        }
	}

    /// <summary>
    /// Provide product information when systems should be stubbed out.
    /// </summary>
    public class NoopProductFeatureInfo : IProductFeatureInfo
    {
        #region IProductFeatureInfo implementation
        /// <summary>
        /// Neither property is ever set, so ProductFeature stays default(Product) and
        /// AlternateProduct stays null.
        /// </summary>
        public Product ProductFeature { get; private set; }

        public Product[] ProductsForActivityName(string name)
        {
            return new Product[0];
        }

        public string AlternateProduct { get; private set; }
        #endregion
    }
}
