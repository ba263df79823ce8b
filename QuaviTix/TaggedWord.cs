/*
 * Holds a word together with its font path, font size and the tags open before it, and compares
 * these by value so it can serve as a dictionary key.
 */
namespace QuaviTix
{
    using System.Collections.Generic;
    using System.Linq;

    public struct TaggedWord
    {
        public readonly string Word;
        public readonly string FontPath;
        public readonly int FontSize;
        public readonly List<string> OpeningTags;

        public TaggedWord(string word, string fontPath, int fontSize, List<string> openingTags)
        {
            Word = word;
            // A null tag list is replaced with an empty one so that Equals and GetHashCode can
            // walk it. A default-constructed struct still holds null.
            OpeningTags = openingTags ?? new List<string>();
            FontPath = fontPath;
            FontSize = fontSize;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is TaggedWord))
                return false;

            var other = (TaggedWord)obj;
            // The tags must match in order, so [b, i] does not equal [i, b].
            return other.FontPath == FontPath
                   && other.FontSize == FontSize
                   && other.Word == Word
                   && other.OpeningTags.SequenceEqual(OpeningTags);
        }

        public override int GetHashCode()
        {
            // Summing makes the hash ignore tag order. This still agrees with the order-sensitive
            // Equals, because equal lists always give equal sums.
            var tagHash = 0;
            foreach (var tag in OpeningTags)
                tagHash += tag.GetHashCode();
            return Word.GetHashCode() + FontPath.GetHashCode() + FontSize.GetHashCode() + tagHash;
        }
    }
}
