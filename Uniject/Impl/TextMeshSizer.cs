/*
 * Measures the rendered width of words and the line height of a text mesh. It does this by briefly
 * setting the mesh's text and reading the renderer's bounds, and it caches each width per tagged
 * word. The constructor measures a space and an 'a' and derives the line height from them, and
 * ClearCache repeats those measurements after emptying the cache. GetStringWidth returns a cached
 * width, or renders the word wrapped in its bold and size tags to measure it. Each measurement
 * puts the mesh's previous text back afterwards.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class TextMeshSizer
    {
        public static readonly int ORTHOGRAPHIC_CAMERA_FONT_RATIO = 2; // very specific to camera ortho size=7

        private readonly ITextMesh _textMesh;
        private readonly IRenderer _renderer;
        private readonly ITransform _transform;
        private readonly IApplication _application;
     
        /// <summary>
        /// Keyed by TaggedWord, so the same word in another font, size or tag set is measured and
        /// stored separately. It holds the space entry once construction or ClearCache finishes,
        /// and _widthOfASpace depends on that entry.
        /// </summary>
        public Dictionary<TaggedWord, float> WordWidthCache;

        public float LineHeight { get { return _lineHeight; } }
        private float _lineHeight;
        /// <summary>
        /// The Dictionary indexer throws KeyNotFoundException if the space entry is missing, which
        /// is why ClearCache re-measures straight after clearing.
        /// </summary>
        private float _widthOfASpace { get { return WordWidthCache[_taggedSpace]; } }
        private TaggedWord _taggedSpace;

        /// <summary>
        /// Set to the mesh's font size at construction. Line height is measured at this size, and
        /// the mesh's own size is restored afterwards.
        /// </summary>
        public int LargestFontSize;

        public TextMeshSizer(ITextMesh textMesh, ITransform transform, IApplication application)
        {
            _textMesh = textMesh;
            _renderer = textMesh.Renderer;
            _transform = transform;
            _application = application;
            WordWidthCache = new Dictionary<TaggedWord, float>();
            LargestFontSize = _textMesh.FontSize;
            CalculateSpaceWidthAndLineHeight();
        }

        private void CalculateSpaceWidthAndLineHeight()
        {
            var originalText = _textMesh.Text;
            _textMesh.RichText = false; // we delay setting this back to true until the end of the method to keep things speedy in this case.
            // measure a space - by measuring an 'a' and measuring 'a a' and subtracting the difference
            _textMesh.Text = "a";
            var sizeOfOne = _renderer.Bounds.size.x;
            _textMesh.Text = "a a";
            var sizeOfOneWithSpaceAndA = _renderer.Bounds.size.x;
            // Two 'a' widths are removed, which leaves the gap: if 'a' is 10 and 'a a' is 26, the
            // space is 6. Math.Abs keeps the stored width non-negative.
            var spaceWidth = sizeOfOneWithSpaceAndA - (2 * sizeOfOne);
            _taggedSpace = new TaggedWord(" ", _textMesh.Font.FontName, _textMesh.FontSize, new List<string>());
            WordWidthCache.Add(_taggedSpace, Math.Abs(spaceWidth));
            WordWidthCache.Add(new TaggedWord("a", _textMesh.Font.FontName, _textMesh.FontSize, new List<string>()), sizeOfOne);

            int originalFont = _textMesh.FontSize;
            if (LargestFontSize != _textMesh.FontSize)
            {
                _textMesh.FontSize = LargestFontSize;
            }
            // The height comes from the bounds of the 'a a' text still on the mesh, because the
            // original text is only put back at the end.
            _lineHeight = (float)FixLineHeight(_renderer.Bounds.size.y, _textMesh.FontSize, ORTHOGRAPHIC_CAMERA_FONT_RATIO, _textMesh.LineSpacing, _application);
            if (_textMesh.FontSize != originalFont)
            {
                _textMesh.FontSize = originalFont;
            }

            // Rich text ends switched on whatever its value was on entry, and this happens before
            // the original text is put back.
            _textMesh.RichText = true;
            _textMesh.Text = originalText;
        }

        public void ClearCache()
        {
            WordWidthCache.Clear();
            CalculateSpaceWidthAndLineHeight();
        }

        public float GetStringWidth(TaggedWord taggedWord)
        {
            if (WordWidthCache.ContainsKey(taggedWord))
            {
                return WordWidthCache[taggedWord];
            }

            var originalText = _textMesh.Text; // bug in unity means we need to reset this text once we are finished
            var wordToMeasure = taggedWord.Word;
            // Each opening tag containing "<b" or "<size" wraps the current string, so later tags
            // end up outermost: tags "<b>" then "<size=20>" give "<size=20><b>word</b></size>".
            // Other tags are ignored for measuring.
            foreach (var tag in taggedWord.OpeningTags)
            {
                if (tag.Contains("<b")) wordToMeasure = BoldWordIfTagged(wordToMeasure, tag);
                else if (tag.Contains("<size")) wordToMeasure = SizeWordIfTagged(wordToMeasure, tag);
            }
            _textMesh.Text = wordToMeasure; // this is the bug: causes the size of the word to not be rendered on future passes
            // measure the word
            if (!WordWidthCache.ContainsKey(taggedWord)) // no spaces - measure by rendering actual word
            {
                // if it's all spaces, just roll with the space count
                int spaceCount = CountSpaces(wordToMeasure);
                int newLineCount = CountNewLines(wordToMeasure);
                // A word made only of spaces and newlines is costed as spaces alone, and newlines
                // add no width: "  \n" gives twice the space width, and an empty word gives zero.
                if ((spaceCount + newLineCount) == wordToMeasure.Length)
                {
                    WordWidthCache.Add(taggedWord, spaceCount * _widthOfASpace);
                }
                else
                {
                    WordWidthCache.Add(taggedWord, _renderer.Bounds.size.x);
                }
            }
            _textMesh.Text = originalText;
            return WordWidthCache[taggedWord];
        }
        
        private int CountSpaces(string word)
        {
            return _countInstancesOfSubstring(word, " ");
        }

        private int CountNewLines(string word)
        {
            return _countInstancesOfSubstring(word, "\n");
        }

        private int _countInstancesOfSubstring(string word, string substring)
        {
            // Counts by removing every occurrence and dividing the length lost by the substring
            // length: "a  b" loses 2 characters for " ", giving 2.
            string rejoined = word.Replace(substring, string.Empty);
            return (word.Length - rejoined.Length) / substring.Length;
        }

        private string BoldWordIfTagged(string word, string tag)
        {
            return string.Format("{0}{1}{2}", tag, word, "</b>");
        }

        private string SizeWordIfTagged(string word, string tag)
        {
            return string.Format("{0}{1}{2}", tag, word, "</size>");
        }

        /// <summary>
        /// Adjusts the measured height only when the running Unity is older than 4.3; later
        /// versions get the value unchanged. fontSize / fontRatio is integer division: size 30,
        /// ratio 2 and spacing 1.0 subtract (15 - 7) * 1.0 = 8, so 40 becomes 32, while spacing 1.5
        /// would subtract 8 * 1.05 = 8.4.
        /// </summary>
        public static double FixLineHeight(double lineHeight, int fontSize, int fontRatio, double lineSpacing, IApplication application)
        {
			if (application.MajorUnityVersion < 4 || (application.MajorUnityVersion == 4 && application.MinorUnityVersion < 3))
			{
				return lineHeight - ((fontSize / fontRatio - 7) * ((lineSpacing == 1.0) ? 1.0 : lineSpacing*0.7));
			}
			return lineHeight;
        }
    }
}
