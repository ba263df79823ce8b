namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// There is no None value: an unset field reads as Adjective.
    /// </summary>
    public enum PartOfSpeech
    {
        Adjective,
        Verb
    }
}
