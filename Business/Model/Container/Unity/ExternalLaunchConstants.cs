namespace Imagine.Business.Model.Container.Unity
{
    /// <summary>
    /// Names shared with whatever launches the client from outside.
    /// </summary>
    public static class ExternalLaunchConstants
    {
        /// <summary>
        /// The preference that holds the product feature the client was launched for.
        /// </summary>
        public const string ProductFeatureKey = "ProductFeature";
    }
}
