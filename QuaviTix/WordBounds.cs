/*
 * Maps each occurrence of a word to the rectangles it covers, so one occurrence can own several
 * rectangles. Callers take a free key from GetNextWordOccurrence and then Add rectangles under it.
 * Lookup, removal and enumeration go straight to the inner dictionary.
 */
namespace QuaviTix
{
    using System.Text.RegularExpressions;
    using System.Collections.Generic;

    public class WordBounds : IEnumerable<KeyValuePair<WordOccurrence, List<Rect>>>
    {
        readonly Dictionary<WordOccurrence, List<Rect>> _wordBounds;

        public string HtmlString { get; set; }
        public float WidthOfASpace { get; set; }

        /// <summary>
        /// Matches one word character or an apostrophe.
        /// </summary>
        protected readonly Regex RgxStartOfWord = new Regex(@"[\w']");
        public List<string> WordPunctuation= new List<string> { "-" };

        public WordBounds()
        {
            _wordBounds = new Dictionary<WordOccurrence, List<Rect>>();
        }

        public List<Rect> this[WordOccurrence wordOccurrence]
        {
            get
            {
                // Throws KeyNotFoundException for an occurrence that is not stored; TryGetValue
                // does the same lookup without throwing.
                return _wordBounds[wordOccurrence];
            }
        }

        public IEnumerable<WordOccurrence> Keys
        {
            get
            {
                return _wordBounds.Keys;
            }
        }

        public void Remove(WordOccurrence wordOccurrence)
        {
            _wordBounds.Remove(wordOccurrence);
        }

        /// <summary>
        /// The first call for an occurrence creates its list, and later calls append to it, so
        /// rectangles keep the order they were added.
        /// </summary>
        public void Add(WordOccurrence wordOccurrence, Rect boundingRectangles)
        {
            if (!_wordBounds.ContainsKey(wordOccurrence))
            {
                _wordBounds.Add(wordOccurrence, new List<Rect> { boundingRectangles });
            }
            else
            {
                _wordBounds[wordOccurrence].Add(boundingRectangles);
            }
        }

        public IEnumerator<KeyValuePair<WordOccurrence, List<Rect>>> GetEnumerator()
        {
            return _wordBounds.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool TryGetValue(WordOccurrence wordOccurrence, out List<Rect> boundingRectangles)
        {
            return _wordBounds.TryGetValue(wordOccurrence, out boundingRectangles);
        }

        public void Clear()
        {
            _wordBounds.Clear();
        }

        /// <summary>
        /// Counts up from 1 to the first occurrence not yet stored: with (the, 1) and (the, 2)
        /// present it returns (the, 3). The key is not reserved, so two calls with no Add between
        /// them return the same value, and after Remove a lower number can come back.
        /// </summary>
        public WordOccurrence GetNextWordOccurrence(string word)
        {
            WordOccurrence wordOccurrence = new WordOccurrence(word, 1);
            while (_wordBounds.ContainsKey(wordOccurrence))
            {
                wordOccurrence = new WordOccurrence(word, wordOccurrence.Occurrence + 1);
            }
            return wordOccurrence;
        }
    }
}
