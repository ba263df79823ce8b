namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Fills in the custom analytics dimensions. No dimension is defined in this client (see
    /// AnalyticsDimension), so there is nothing to fill in.
    /// </summary>
    public class CustomDimensionsProvider
    {
        public void PopulateDimensions()
        {
        }
    }
}
