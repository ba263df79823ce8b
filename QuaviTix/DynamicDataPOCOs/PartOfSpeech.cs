namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// None comes last so the numbers in the data keep Adjective 0 and Verb 1; an unset field
    /// still reads as Adjective.
    /// </summary>
    public enum PartOfSpeech
    {
        Adjective,
        Verb,
        None
    }
}
