/*
 * Exposes a read-only default WrittenLanguage for localization settings.
 */
using Imagine.Data.Runtime;

namespace QuaviTix.Configuration
{
    public interface ILocalizeConfig
    {
        WrittenLanguage DefaultLanguage { get; }
    }
}
