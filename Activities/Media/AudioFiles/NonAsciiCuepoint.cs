/*
 * Turns two-character ASCII codes in cue point names back into the accented Spanish letters they
 * encode, using a fixed table keyed by the accented letter.
 */
using System.Collections.Generic;

namespace Imagine.Activities.Media.AudioFiles
{
    public static class NonAsciiCuepoint
    {
        private static readonly Dictionary<string, string> AccentedCharacterToNonAccentedEquivalentDictionary =
            new Dictionary<string, string>
            {
                {"ñ", "n~"},
                {"á", "a`"},
                {"é", "e`"},
                {"í", "i`"},
                {"ó", "o`"},
                {"ú", "u`"},
                {"ü", "u~"}
            };

        public static string ReplaceAccentedEquivalent(string input)
        {
            foreach (var kv in AccentedCharacterToNonAccentedEquivalentDictionary)
            {
                // Replaces each value with its key, the reverse of how the table reads; for
                // example, "pin~a" becomes "piña".
                input = input.Replace(kv.Value, kv.Key);
            }
            return input;
        }
    }
}
