namespace QuaviTix.DynamicDataPOCOs.English
{
    /// <summary>
    /// Implicit values follow declaration order, so reordering changes each strategy's stored
    /// number. The names are the ones media names are built from ("strat_SC1"): SC sentence
    /// (nearby words), RD restatement or definition, E example, C comparison, CE cause and effect.
    /// </summary>
    public enum Strategy
    {
        SC,
        RD,
        E,
        C,
        CE
    }
}
