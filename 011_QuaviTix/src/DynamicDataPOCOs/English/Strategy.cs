namespace QuaviTix.DynamicDataPOCOs.English
{
    /// <summary>
    /// Implicit values follow declaration order, so reordering changes each strategy's stored
    /// number.
    /// </summary>
    public enum Strategy
    {
        NearbyWords,
        Restatement,
        Example,
        Comparison,
        CauseEffect
    }
}
