namespace QuaviTix.Data.Persistence.LocalStore.POCO.DTO
{
    /// <summary>
    /// A phrase offered in SayWhat: its text and the name of its audio.
    /// </summary>
    public class SayWhatPhrase
    {
        public string PhraseName { get; set; }
        public string PhraseAudioName { get; set; }
    }
}
