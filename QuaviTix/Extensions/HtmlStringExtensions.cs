using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace QuaviTix.Extensions
{
    public class HtmlTagActionResult
    {
        public string FormattedString { get; set; }
        public bool Success { get; set; }

        public HtmlTagActionResult(string formattedString, bool result)
        {
            FormattedString = formattedString;
            Success = result;
        }
    }

    public static class HtmlParse
    {
        /// <summary>
        /// Tag patterns accept both opening and closing forms; "/?" is rewritten by DetagWord to
        /// tell the two apart, so keep it in any new pattern.
        /// </summary>
        public static Regex RgxSizeTag = new Regex(@"</?size(=[0-9]+)?>", RegexOptions.IgnoreCase);
        public static Regex RgxColorTag = new Regex(@"</?color(=#[a-f0-9]+)?>", RegexOptions.IgnoreCase);
        public static Regex RgxHexColor = new Regex(@"#[a-f0-9]+");
        public static Regex RgxBoldTag = new Regex(@"</?b>", RegexOptions.IgnoreCase);
        public static Regex RgxItalicsTag = new Regex(@"</?i>", RegexOptions.IgnoreCase);
        public static Regex RgxUnderlineTag = new Regex(@"</?u>", RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches only b, i, u, color and size tags; any other tag stays in the text.
        /// </summary>
        public static Regex RgxStripTags = new Regex(@"</?([ibu]|(color(=#[a-f0-9]+)?)|(size(=[0-9]+)?))>", RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches a backslash followed by whitespace, which is what Regex.Escape turns a space
        /// into, so escaped spaces can become \s+.
        /// </summary>
        public static Regex RgxWhiteSpace = new Regex(@"\\\s+");
    }

    public static class HtmlStringExtensions
    {
        private const string RgxUrlEndStartBoundary = @"(?<=\s)";
        /// <summary>
        /// The lookbehind rejects a match right after "&lt;" or "&lt;/", so tag names such as "b"
        /// are never matched as words.
        /// </summary>
        private const string RgxWordStartBoundary = @"(?<!(?:</?))(?:\b|^|(?<=\s))";
        /// <summary>
        /// The hyphenated form also refuses to start right after a hyphen, so "well" is not found
        /// inside "not-well".
        /// </summary>
        private const string RgxWordHyphenatedStartBoundary = @"(?<!(?:</?))(?:(?<!-)\b|^|(?<=\s))";

        private const string RgxWordEndBoundary = @"(?:\b|$|(?=\s))(?!(?:>))";
        /// <summary>
        /// Does not end before "-word", so part of a hyphenated compound never counts as a whole
        /// word; also allows an optional comma before whitespace.
        /// </summary>
        private const string RgxWordHyphenatedEndBoundary = @"(?:\b(?!-\w)|$|(?=,?\s))(?!(?:>))";
        private const string RgxWordEndBoundaryDisallowColon = @"(\b|$|(?=\s))(?!>|:)";
        
        /// <summary>
        /// Apostrophes are swapped for these placeholder characters before matching and swapped
        /// back afterwards. They are letters, so a word with an apostrophe stays one word, and
        /// halfwidth Hangul ones that ordinary text does not use, so no letter of the text, such
        /// as ß or λ, is turned into an apostrophe.
        /// </summary>
        private const char FakeApostrophe = '\uFFA1';
        private const char FakeCurlyApostrophe = '\uFFA2';

        // Used to remove a few tags that can stay inside words (color, b, i, u, size).
        public static string StripHtmlFormatting(this string text)
        {
            return HtmlParse.RgxStripTags.Replace(text, "");
        }

        /// <summary>
        /// An opening tag, where it starts, and the index of its matching closing tag;
        /// EndOfTagIndex stays 0 while no closing tag has been found.
        /// </summary>
        public class MatchedTag
        {
            public string OpeningTag { get; set; }

            public int StartOfTagIndex { get; set; }

            public int EndOfTagIndex { get; set; }

            public MatchedTag(string openingTag, int startingIndex)
            {
                this.OpeningTag = openingTag;
                this.StartOfTagIndex = startingIndex;
            }
        }

        static readonly Regex[] AllHtmlTags = { HtmlParse.RgxBoldTag, HtmlParse.RgxItalicsTag, HtmlParse.RgxUnderlineTag, HtmlParse.RgxColorTag, HtmlParse.RgxSizeTag };

        // Given a word and occurrence it will return a list of all the tags that apply to that word (staring tags only), otherwise returns an empty list.
        public static List<string> GetAllTagsApplyingToWord(this string completeText, WordOccurrence wordOccurrence, bool ignoreCase = true, bool wholeWordOnly = true)
        {
            return FindTagsApplyingToWord(completeText, wordOccurrence, AllHtmlTags, ignoreCase, wholeWordOnly);
        }

        /// <summary>
        /// Returns the color from the first color tag that has a hex value, or default(Color) when
        /// there is none.
        /// </summary>
        public static Color GetColorFromText(this string text)
        {
            var matches = HtmlParse.RgxColorTag.Matches(text);

            foreach (Match m in matches)
            {
                var colorMatch = HtmlParse.RgxHexColor.Match(m.Value.ToLowerInvariant());
                if (colorMatch.Success)
                {
                    // Case is ignored for the tag but not for the hex, so the tag is lowercased
                    // before RgxHexColor is applied.
                    var colorString = colorMatch.Value.Replace("#", "");
                    return new Color(colorString);            
                }
            }
            return default(Color);
        }

        public static List<string> GetTagsApplyingToWord(this string completeText, WordOccurrence wordOccurrence, Regex[] patterns, bool ignoreCase = true, bool wholeWordOnly = true)
        {
            return FindTagsApplyingToWord(completeText, wordOccurrence, patterns, ignoreCase, wholeWordOnly);
        }

        /// <summary>
        /// Checks one tag type at a time and keeps the innermost opening tag that applies for each
        /// type.
        /// </summary>
        private static List<string> FindTagsApplyingToWord(string completeText, WordOccurrence wordOccurrence, Regex[] tagPatterns, bool ignoreCase = true, bool wholeWordOnly = true)
        {
            var applyingTags = new List<string>();
            foreach (var pattern in tagPatterns)
            {
                var result = completeText.EvaluateIfWordIsTagged(wordOccurrence.Word, pattern,
                    wordOccurrence.Occurrence, ignoreCase, wholeWordOnly);
                if (result != null)
                {
                    applyingTags.Add(result.OpeningTag);
                }
            }
            return applyingTags;
        }

        /* SUPPORT FUNCTIONS */

        // Used by GetAllTagsApplyingToWord, should never take into accont pre-existing tags while searching for tagged words.. as badnesss will happen
        public static MatchedTag EvaluateIfWordIsTagged(this string completeText, string word, Regex tagPattern, int occurrence, bool ignoreCase, bool wholeWordOnly, string matchString = null, int startIndex = 0)
        {
            return IsWordWordTagged(completeText, word, tagPattern, occurrence, ignoreCase, wholeWordOnly, matchString, true, startIndex);
        }

        private static string EscapeWordForRegex(string word, bool wholeWordOnly, bool allowTrailingColons)
        {
            // Trimming and swapping in the placeholder apostrophes must happen before
            // Regex.Escape, because the text being searched gets the same swap.
            word = word.Trim();
            word = ReplaceApostrophesWithFakes(word);
            string wordRegex = "";
            if (wholeWordOnly)
            {
                string startBoundary = RgxWordHyphenatedStartBoundary;

                // If the word starts with a period,
                // we begin the search at any whitespace rather than at a word boundary.
                startBoundary = word.StartsWith(".") ? RgxUrlEndStartBoundary : startBoundary;

                string endBoundary = RgxWordHyphenatedEndBoundary;

                // Used when matching whole words only, to avoid finding partial word matches
                var useWordBoundaries = !word.EndsWith(".");
                // A trailing "." cannot be followed by \b at the end of a sentence, so the end
                // boundary is dropped entirely.
                endBoundary = useWordBoundaries ? endBoundary : "";

                // Prevent matching 'they' in the word 'they:'
                endBoundary = allowTrailingColons ? endBoundary : RgxWordEndBoundaryDisallowColon;

                wordRegex = startBoundary + HtmlParse.RgxWhiteSpace.Replace(Regex.Escape(word), @"\s+") + endBoundary;
            }
            else
            {
                wordRegex = HtmlParse.RgxWhiteSpace.Replace(Regex.Escape(word), @"\s+");    
            }

            // Highlighting across hyphens is a little tricky.
            // Users tend to always think a hypen should means " - ", however typically in this context it means "-".
            // So that "in-betweeneen" (with no spaces surrounding the hypen) can be highlighted with a single selection.
            wordRegex = wordRegex.Replace("-", @"-(?:\n)?");

            return wordRegex;
        }

        static MatchedTag IsWordWordTagged(string completeText, string word, Regex tagPattern, int occurrence, bool ignoreCase, bool wholeWordOnly, string matchString = null, bool allowTrailingColons = true, int startIndex = 0)
        {
            MatchedTag tempMatchedTag = null;

            if (!string.IsNullOrEmpty(word))
            {
                // Tag indices are measured in the substring, so they are relative to startIndex
                // just like the word match indices.
                var textAfterStartIndex = completeText.Substring(startIndex);
                var tagIndices = GetStartAndEndOfTagIndices(textAfterStartIndex, tagPattern);
                // Set up regex options
                RegexOptions rgxOptions = (ignoreCase ? RegexOptions.IgnoreCase : 0);
                int timesSeen = 0;
                var wordRegex = EscapeWordForRegex(word, wholeWordOnly, allowTrailingColons);
                foreach (Match m in Regex.Matches(ReplaceApostrophesWithFakes(textAfterStartIndex), wordRegex, rgxOptions))
                {
                    ++timesSeen;
                    // occurrence is 1-based; with 0 or a value past the count, no tag is found and
                    // null is returned.
                    if (timesSeen == occurrence)
                    {
                        var indexOfWordMatch = m.Index;
                        foreach (var mTag in tagIndices)
                        {
                            // Strictly between the opening tag and its close; among several
                            // enclosing tags the one that starts closest to the word wins.
                            if (mTag.StartOfTagIndex < indexOfWordMatch && indexOfWordMatch < mTag.EndOfTagIndex)
                            {
                                if (tempMatchedTag == null)
                                {
                                    tempMatchedTag = mTag;
                                }
                                else if (indexOfWordMatch - mTag.StartOfTagIndex < indexOfWordMatch - tempMatchedTag.StartOfTagIndex)
                                {
                                    tempMatchedTag = mTag;
                                }
                            }
                        }
                    }
                }
                // When matchString is given, the tag found must contain it, for example a color
                // value; otherwise null is returned.
                if (matchString != null && tempMatchedTag != null)
                {
                    if (!tempMatchedTag.OpeningTag.Contains(matchString))
                    {
                        tempMatchedTag = null;
                    }
                }
            }
            return tempMatchedTag;
        }

        /// <summary>
        /// Pairs closing tags with the most recent opening tag that is still unclosed. A closing
        /// tag that comes before any opening tag is ignored.
        /// </summary>
        static List<MatchedTag> GetStartAndEndOfTagIndices(string completeText, Regex tagPattern)
        {
            var tagMatches = tagPattern.Matches(completeText);
            List<MatchedTag> tagIndices = new List<MatchedTag>();
            int matchIndex = 0;
            for (int i = 0; i < tagMatches.Count; ++i)
            {
                var match = tagMatches[i];
                if (!tagMatches[i].ToString().Contains("/"))
                {
                    tagIndices.Add(new MatchedTag(match.ToString(), match.Index));
                    // Always points at the latest opening tag, which is the one the next closing
                    // tag will close.
                    matchIndex = tagIndices.Count - 1;
                }
                else if (tagIndices.Count > 0 && tagIndices[matchIndex] != null)
                {
                    tagIndices[matchIndex].EndOfTagIndex = match.Index;
                    // Steps back to the nearest earlier tag that is still open, so nesting like
                    // <b><b>x</b></b> pairs correctly.
                    for (int j = matchIndex - 1; j >= 0; --j)
                    {
                        matchIndex = j;
                        if (tagIndices[matchIndex].EndOfTagIndex == 0)
                        {
                            break;
                        }
                    }
                }
            }
            return tagIndices;
        }

        /*
         * Instead of escaping apostrophes (ie 'don\'t'), we replace it with a "fake" apostrophe which we don't care about escaping
         */
        public static string ReplaceApostrophesWithFakes(this string word)
        {
            word = word.Replace('\'', FakeApostrophe);
            word = word.Replace('’', FakeCurlyApostrophe);
            return word;
        }


        private static string ReplaceFakeApostrophesWithRealOnes(string word)
        {
            word = word.Replace(FakeApostrophe, '\'');
            word = word.Replace(FakeCurlyApostrophe, '’');
            return word;
        }

        /// <summary>
        /// Wraps the nth match of word (1-based) using a format string with {0}, for example
        /// "&lt;b&gt;{0}&lt;/b&gt;"; Success is false when that occurrence does not exist.
        /// </summary>
        public static HtmlTagActionResult TagWord(this string completeText, string word, int occurrence, string stringReadyForFormatting, bool ignoreCase, bool wholeWordOnly,
            bool allowTrailingColons = true, int startIndex = 0)
        {
            // Set up regex options
            RegexOptions rgxOptions = (ignoreCase ? RegexOptions.IgnoreCase : 0);

            int timesSeen = 0;
            var replaced = false;
            var wordRegex = EscapeWordForRegex(word, wholeWordOnly, allowTrailingColons);
            // Text before startIndex is kept out of the search and added back unchanged.
            var beginningOfText = startIndex > 0 ? completeText.Substring(0, startIndex) : "";
            var subText = completeText.Substring(startIndex);
            var result = Regex.Replace(ReplaceApostrophesWithFakes(subText), wordRegex, Replace, rgxOptions);
            // Every placeholder apostrophe in the result is turned back into a real one, including
            // any inside the inserted format.
            var endResult = ReplaceFakeApostrophesWithRealOnes(result);
            return new HtmlTagActionResult(beginningOfText + endResult, replaced);
            
            // Replace handler used by tag
            string Replace(Match match)
            {
                ++timesSeen;
                string matchVal = match.ToString();
                if (timesSeen == occurrence)
                {            
                    matchVal = string.Format(stringReadyForFormatting, matchVal);
                    replaced = true;
                }
                return matchVal;
            }
        }

        /// <summary>
        /// A negative start is clamped to 0 and the length is cut off at the end of the text; a
        /// start past the end changes nothing and gives Success false.
        /// </summary>
        public static HtmlTagActionResult TagSubstring(this string completeText, int startIndex, int length, string stringReadyForFormatting)
        {
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            if (startIndex > completeText.Length - 1)
            {
                return new HtmlTagActionResult(completeText, false);
            }
            if (startIndex + length > completeText.Length)
            {
                length = completeText.Length - startIndex;
            }

            var first = completeText.Substring(0, startIndex);
            var selected = string.Format(stringReadyForFormatting, completeText.Substring(startIndex, length));
            var last = completeText.Substring(startIndex + length);
            var fullString = new StringBuilder();
            fullString.Append(first).Append(selected).Append(last);

            return new HtmlTagActionResult(fullString.ToString(), true);
        }

        // If includePunctuation is false, then only tags that immediately surround the target word will be removed.
        // This means tags for immediately adjacent punctuation will also be removed.
        // For example, this will remove the red color tags in the sentence "I have <color><b>many</b></color>, many friends".
        // but not in the sentence "I have <color><b>many</b>, many</color> friends".
        // For backwards-compatibility, this is false by default.
        public static HtmlTagActionResult DetagWord(this string completeText, string word, int occurrence, Regex replacePattern, bool ignoreCase, bool wholeWordOnly,
            int startIndex = 0, bool includePunctuation = false)
        {
            RegexOptions rgxOptions = (ignoreCase ? RegexOptions.IgnoreCase : 0);

            int timesSeen = 0;
            var replaced = false;

            word = word.Trim();
            word = ReplaceApostrophesWithFakes(word);
            var wordRegex = HtmlParse.RgxWhiteSpace.Replace(Regex.Escape(word), @"\s+");
            wordRegex = wordRegex.Replace("-", @"-(?:\n)?");
            if (wholeWordOnly && !includePunctuation)
            {
                wordRegex = RgxWordStartBoundary + wordRegex + RgxWordEndBoundary;
            }

            // Removing "/?" gives the opening-tag pattern, and replacing it with "/" gives the
            // closing-tag pattern.
            var openReplacePattern = new Regex(replacePattern.ToString().Replace("/?", ""));
            var closeReplacePattern = new Regex(replacePattern.ToString().Replace("/?", "/"));

            if (includePunctuation)
            {
                // Requires both tags, with any other tags and punctuation allowed inside them; the
                // lazy ".*?" in a closing tag can still run past the word.
                wordRegex = $"({openReplacePattern})(?:<[^/]*?>)*{wordRegex}(?:</.*?>)*({closeReplacePattern})";
            }
            else
            {
                // Here the target tags are optional, so a bare word is still counted as an
                // occurrence even though nothing is removed from it.
                wordRegex = $"({openReplacePattern})?(?:<[^/]*?>)*{wordRegex}(?:</.*?>)*({closeReplacePattern})?";
            }

            var beginningOfText = startIndex > 0 ? completeText.Substring(0, startIndex) : "";
            var subText = completeText.Substring(startIndex);
            var result = Regex.Replace(ReplaceApostrophesWithFakes(subText), wordRegex, Replace, rgxOptions);
            var endResult = ReplaceFakeApostrophesWithRealOnes(result);
            return new HtmlTagActionResult(beginningOfText + endResult, replaced);

            // Replace handler
            string Replace(Match match)
            {
                ++timesSeen;
                string matchVal = match.ToString();
                if (timesSeen == occurrence)
                {
                    replaced = true;
                    // Removes every matching opening and closing tag inside the matched span, not
                    // only the outer pair.
                    matchVal = replacePattern.Replace(match.ToString(), "");
                }
                return matchVal;
            }
        }
    }
}
