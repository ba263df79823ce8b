/*
 * Adds a set conversion for sequences and two string forms of the Language enum, a display name
 * and a short code. Both switches fall back to the enum member's name for any value they don't
 * list.
 */
using System.Collections.Generic;

namespace QuaviTix.Extensions
{
    public static class EnumerableExtensions
    {
        public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source)
        {
            // Duplicates collapse under the default equality comparer, and a null source throws
            // ArgumentNullException from the HashSet constructor.
            return new HashSet<T>(source);
        }

        /// <summary>
        /// Only two members get a custom name; every other one returns its enum name unchanged.
        /// </summary>
        public static string ToShortFriendlyName(this Language Language)
        {
            switch (Language)
            {
                case Language.HaitianCreole: return "Haitian Creole";
                case Language.PortugueseBrazil: return "Portuguese";
                default: return Language.ToString();
            }
        }

        /// <summary>
        /// Listed members map to three-letter codes. Any member not listed returns its enum name,
        /// so the result is not always three letters.
        /// </summary>
        public static string ToIsoAbbreviation(this Language Language)
        {
            switch (Language)
            {
                case Language.Arabic:               return "msa";
                case Language.Cantonese:            return "yue";
                case Language.English:              return "eng";
                case Language.French:               return "fra";
                case Language.HaitianCreole:        return "hat";
                case Language.Hmong:                return "hmn";
                case Language.Japanese:             return "jpn";
                case Language.Korean:               return "kor";
                case Language.Mandarin:             return "chs";
                case Language.Marshallese:          return "mah";
                case Language.PortugueseBrazil:     return "ptb";
                case Language.Russian:              return "rus";
                case Language.Somali:               return "som";
                case Language.Spanish:              return "esm";
                case Language.Tagalog:              return "tgl";
                case Language.Vietnamese:           return "vit";
                default:                            return Language.ToString();
            }
        }
    }
}
