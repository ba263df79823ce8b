using System.Linq;

namespace QuaviTix.Extensions
{
    /// <summary>
    /// Extension methods on strings.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Parses the text as a member of the enum, ignoring case. Returns false, leaving the
        /// default value, when the text is empty or names no member.
        /// </summary>
        public static bool ToEnum<T>(this string value, out T result) where T : struct
        {
            result = default(T);
            if (string.IsNullOrEmpty(value))
                return false;
            return System.Enum.TryParse(value, true, out result);
        }

        /// <summary>
        /// Index of the first occurrence of word at or after startIndex that stands as a whole
        /// word, with no letter or digit right before or after it; -1 when there is none. The
        /// comparison is ordinal, so callers lower-case both sides when case should not matter.
        /// </summary>
        public static int WholeWordIndexOf(this string text, string word, int startIndex)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(word))
                return -1;
            var index = startIndex < 0 ? 0 : startIndex;
            while (index <= text.Length - word.Length)
            {
                index = text.IndexOf(word, index, System.StringComparison.Ordinal);
                if (index < 0)
                    return -1;
                var end = index + word.Length;
                // Only a letter or digit at the word's own edge must not run on into the text, so a
                // punctuation mark ("." after "town") is found too.
                var startsWord = index == 0 || !char.IsLetterOrDigit(word[0]) || !char.IsLetterOrDigit(text[index - 1]);
                var endsWord = end == text.Length || !char.IsLetterOrDigit(word[word.Length - 1]) || !char.IsLetterOrDigit(text[end]);
                if (startsWord && endsWord)
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// The words of the text, split at whitespace; empty entries are dropped.
        /// </summary>
        public static string[] SplitWords(this string text)
        {
            return System.Text.RegularExpressions.Regex.Split(text.Trim(), @"\s+").Where(x => x.Length > 0).ToArray();
        }

        /// <summary>
        /// Splits the text into words, runs of whitespace, html tags, dashes and punctuation marks,
        /// in order, keeping each as an entry of its own so the pieces join back to the text: the
        /// layout groups a word with the marks that touch it, breaks lines after a dash, and hit
        /// tests and highlights the word without its marks. Apostrophes and hyphens stay inside
        /// words.
        /// </summary>
        public static string[] SplitSentenceWithWhitespace(this string text)
        {
            return System.Text.RegularExpressions.Regex.Split(text, @"(<[^>]*>|\s+|--|[—.,!?;:""“”()])").Where(x => x.Length > 0).ToArray();
        }

        /// <summary>
        /// Index of the nth (1-based) occurrence of value in the text, or -1 when there are fewer
        /// than n occurrences. Occurrences may overlap: "aaa" has "aa" at 0 and 1.
        /// </summary>
        public static int NthIndexOf(this string text, string value, int n, bool ignoreCase = false)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value) || n < 1)
                return -1;
            var comparison = ignoreCase ? System.StringComparison.OrdinalIgnoreCase : System.StringComparison.Ordinal;
            var index = -1;
            for (int found = 0; found < n; found++)
            {
                index = text.IndexOf(value, index + 1, comparison);
                if (index < 0)
                    return -1;
            }
            return index;
        }

        /// <summary>
        /// The url with name=value added to its query: after "?" when it has no query yet,
        /// otherwise after "&amp;". Name and value are escaped; a url fragment ("#...") stays at the end.
        /// </summary>
        public static string AddQueryParameter(this string url, string name, string value)
        {
            url = url ?? string.Empty;
            var fragment = string.Empty;
            var hashIndex = url.IndexOf('#');
            if (hashIndex >= 0)
            {
                fragment = url.Substring(hashIndex);
                url = url.Substring(0, hashIndex);
            }
            var separator = url.IndexOf('?') < 0 ? "?" : (url.EndsWith("?") || url.EndsWith("&") ? string.Empty : "&");
            return url + separator + System.Uri.EscapeDataString(name ?? string.Empty) + "=" +
                   System.Uri.EscapeDataString(value ?? string.Empty) + fragment;
        }

        /// <summary>
        /// Replaces the first occurrence of search at or after startIndex; the text is returned
        /// unchanged when there is none.
        /// </summary>
        public static string ReplaceFirst(this string text, string search, string replace, int startIndex = 0)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(search))
                return text;
            var index = text.IndexOf(search, startIndex < 0 ? 0 : startIndex, System.StringComparison.Ordinal);
            if (index < 0)
                return text;
            return text.Substring(0, index) + replace + text.Substring(index + search.Length);
        }

        /// <summary>
        /// The pieces of SplitSentenceWithWhitespace without the whitespace: the words (and any
        /// html tags and punctuation marks) in order.
        /// </summary>
        public static string[] SplitSentence(this string text)
        {
            return text.SplitSentenceWithWhitespace().Where(s => s.Trim().Length > 0).ToArray();
        }

        /// <summary>
        /// Index of the nth (1-based) occurrence of value in the text that stands as a whole word
        /// (see WholeWordIndexOf), or -1 when there are fewer than n.
        /// </summary>
        public static int NthWholeIndexOf(this string text, string value, int n, bool ignoreCase = false)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value) || n < 1)
                return -1;
            if (ignoreCase)
            {
                text = text.ToLowerInvariant();
                value = value.ToLowerInvariant();
            }
            var index = -1;
            for (int found = 0; found < n; found++)
            {
                index = text.WholeWordIndexOf(value, index + 1);
                if (index < 0)
                    return -1;
            }
            return index;
        }

        /// <summary>
        /// How many times word appears in the text as a whole word (see WholeWordIndexOf).
        /// </summary>
        public static int CountWholeWordInstances(this string text, string word)
        {
            var count = 0;
            var index = text.WholeWordIndexOf(word, 0);
            while (index >= 0)
            {
                count++;
                index = text.WholeWordIndexOf(word, index + 1);
            }
            return count;
        }

        /// <summary>
        /// The words of the text as regex matches, one per run of non-whitespace, like SplitWords.
        /// </summary>
        public static System.Text.RegularExpressions.MatchCollection SplitWordsRegEx(this string text)
        {
            return System.Text.RegularExpressions.Regex.Matches(text, @"\S+");
        }

        /// <summary>
        /// The text as an absolute Uri, or null when it is empty or not a valid absolute url. A
        /// bare host (an engine address such as "host" or "host:8080") is an http url.
        /// </summary>
        public static System.Uri ToUrl(this string text)
        {
            System.Uri url;
            if (!string.IsNullOrEmpty(text) && !text.Contains("://"))
            {
                text = "http://" + text;
            }
            return System.Uri.TryCreate(text, System.UriKind.Absolute, out url) ? url : null;
        }

        /// <summary>
        /// How many times value appears in the text, counted without overlaps and compared
        /// ordinally; any text, not only whole words. For example "A\n\nB\n\nC" has "\n\n" twice.
        /// </summary>
        public static int NumberOfInstances(this string text, string value)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value))
                return 0;
            var count = 0;
            var index = text.IndexOf(value, System.StringComparison.Ordinal);
            while (index >= 0)
            {
                count++;
                index = text.IndexOf(value, index + value.Length, System.StringComparison.Ordinal);
            }
            return count;
        }

        /// <summary>
        /// The start index of every occurrence of c in the text, in order.
        /// </summary>
        public static System.Collections.Generic.List<int> GetAllIndicesOf(this string text, char c)
        {
            var indices = new System.Collections.Generic.List<int>();
            if (string.IsNullOrEmpty(text))
                return indices;
            var index = text.IndexOf(c);
            while (index >= 0)
            {
                indices.Add(index);
                index = text.IndexOf(c, index + 1);
            }
            return indices;
        }

        /// <summary>
        /// The start index of every occurrence of value in the text, in order, counted without
        /// overlaps and compared ordinally; the position of an index in the list, plus one, is the
        /// occurrence number of that match.
        /// </summary>
        public static System.Collections.Generic.List<int> GetAllIndicesOf(this string text, string value)
        {
            var indices = new System.Collections.Generic.List<int>();
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value))
                return indices;
            var index = text.IndexOf(value, System.StringComparison.Ordinal);
            while (index >= 0)
            {
                indices.Add(index);
                index = text.IndexOf(value, index + value.Length, System.StringComparison.Ordinal);
            }
            return indices;
        }

        /// <summary>
        /// The occurrence number (1-based, see WholeWordIndexOf) of the whole-word match of word
        /// that starts at or before charIndex and is the last such match: the number to pass to
        /// the text sprites' occurrence arguments for the word found at charIndex. 0 when no
        /// whole-word match starts at or before charIndex.
        /// </summary>
        public static int WholeWordInstanceNum(this string text, string word, int charIndex)
        {
            var count = 0;
            var index = text.WholeWordIndexOf(word, 0);
            while (index >= 0 && index <= charIndex)
            {
                count++;
                index = text.WholeWordIndexOf(word, index + 1);
            }
            return count;
        }

        /// <summary>
        /// The text without the punctuation at its start and end, e.g. "\"Run!\"" gives "Run";
        /// punctuation inside stays ("don't"). Underscores are kept, since a run of them marks a
        /// blank in a sentence.
        /// </summary>
        public static string StripBeginningAndEndingPunctuation(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var start = 0;
            var end = text.Length;
            while (start < end && char.IsPunctuation(text[start]) && text[start] != '_')
                start++;
            while (end > start && char.IsPunctuation(text[end - 1]) && text[end - 1] != '_')
                end--;
            return text.Substring(start, end - start);
        }

        /// <summary>
        /// Turns the nth (1-based) whole-word occurrence of word in the text into its occurrence
        /// number among all matches of word, whole or part of a longer word, both counted ignoring
        /// case: in "the other the", the second whole "the" is the third match. This is the number
        /// the text sprites' substring lookups (GetBoldedPhraseFromSubstring) take. -1 when there
        /// are fewer than n whole-word occurrences.
        /// </summary>
        public static int GetPartialIndexFromWholeIndex(this string text, string word, int n)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(word))
                return -1;
            var lowerText = text.ToLowerInvariant();
            var lowerWord = word.ToLowerInvariant();
            var charIndex = lowerText.NthWholeIndexOf(lowerWord, n);
            if (charIndex < 0)
                return -1;
            return lowerText.GetAllIndicesOf(lowerWord).Count(index => index <= charIndex);
        }

        /// <summary>
        /// The text with curly quotes and apostrophes made straight: ‘, ’ and ‛
        /// become ' and “ and ” become ".
        /// </summary>
        public static string ReplaceCurlyPunctuation(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return text.Replace('\u2018', '\'').Replace('\u2019', '\'').Replace('\u201B', '\'')
                .Replace('\u201C', '"').Replace('\u201D', '"');
        }
    }
}
