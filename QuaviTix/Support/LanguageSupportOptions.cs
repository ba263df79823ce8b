/*
 * Four support modes, valued zero to three.
 */
namespace QuaviTix.Support
{
    public enum LanguageSupportOptions
    {
        Immersion,
        AutotranslateFade,
        L1Fade,
        Escuchar,
        /// <summary>
        /// Shares Immersion's value zero, so the two compare equal.
        /// </summary>
        None = Immersion
    }
}
