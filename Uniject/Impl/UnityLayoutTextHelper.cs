/*
 * Lays out rich text for a text mesh by measuring each word, whitespace run and markup tag,
 * placing them left to right into lines (optionally wrapping at a width), and recording per-word
 * bounds, line widths and alignment offsets in a TextLayout. Layout drives the steps in order: it
 * sets the sizer's largest font size from size tags, clears its width cache, splits and measures
 * the text with GetSubstringDimensions, positions pieces with LayoutTextFromDimensions, then
 * computes offsets with SetAlignmentOffsetsOnLayout. All measuring goes through one TextMeshSizer
 * created in the constructor, whose cache and line height every step shares.
 * SubstringWithDimensions holds one measured piece, and SubstringGroup treats consecutive pieces
 * that must stay on one line as a unit whose X and Y setters move every member rect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityLayoutTextHelper
    {
		/// <summary>
		/// Tabs are measured and appended as this three-space string, both when whitespace is
		/// measured and when held whitespace is emitted before a word.
		/// </summary>
		private const string TAB_AS_SPACES = "   ";

        /// <summary>
        /// Matches strings made only of whitespace, at least one character long, so an empty string
        /// is never treated as whitespace.
        /// </summary>
        public static readonly Regex WhiteSpaceRegex = new Regex(@"^\s+$");
        /// <summary>
        /// Group 1 captures the digits of a size tag such as &lt;size=24&gt;.
        /// </summary>
        public static Regex SizeTag = new Regex(@"\<size\=(\d+)\>");

        /// <summary>
        /// Width of one space at the mesh's base font size with no tags, read by key from the
        /// sizer's word width cache; layout pads word bounds by half of it.
        /// </summary>
        public float WidthOfASpace
        {
            get { return _textMeshSizer.WordWidthCache[new TaggedWord(" ", _textMesh.Font.FontName, _textMesh.FontSize, new List<string>())]; }
        }

	    public float LineHeight
	    {
		   get { return _textMeshSizer.LineHeight; }
	    }

	    protected readonly TextMeshSizer _textMeshSizer;

		private readonly ITextMesh _textMesh;

		/// <summary>
		/// The sizer gets the same text mesh plus the transform and application, so every width and
		/// line height here comes from that mesh's font.
		/// </summary>
		public UnityLayoutTextHelper(ITextMesh textMesh, ITransform transform, IApplication application)
	    {
			_textMesh = textMesh;
			_textMeshSizer = new TextMeshSizer(textMesh, transform, application);
	    }

	    /// <summary>
	    /// True only for non-empty all-whitespace strings; newlines and tabs count as whitespace.
	    /// </summary>
	    private bool IsWhiteSpace(string source)
        {
	        return WhiteSpaceRegex.IsMatch(source);
        }

        /// <summary>
        /// Uses the same HtmlParse pattern that SubstringWithDimensions uses for IsHtmlTag, so
        /// routing and the stored flag agree.
        /// </summary>
        private bool IsHtmlTag(string source)
        {
			return HtmlParse.RgxStripTags.IsMatch(source);
        }

        /// <summary>
        /// The largest font size must be set and the cache cleared before any measuring, because
        /// widths and line height come from the sizer's state; alignment runs last because it needs
        /// the finished line widths and line count.
        /// </summary>
        public TextLayout Layout(string text, double width, double height, bool wordWrap, TextAlignment alignment, VerticalContentAlignment verticalContentAlignment)
	    {
			_textMeshSizer.LargestFontSize = GetLargestFontSize(text);
	        
			ClearWordWidthCache();
	        
			List<SubstringWithDimensions> substrings = GetSubstringDimensions(text);
	        
			TextLayout layout = LayoutTextFromDimensions(substrings, text, width, height, wordWrap);

	        SetAlignmentOffsetsOnLayout(layout, width, height, alignment, verticalContentAlignment);

			return layout;
	    }

        /// <summary>
        /// Starts from the mesh's current font size and only raises it, so smaller size tags never
        /// lower it; base 20 with &lt;size=14&gt; and &lt;size=32&gt; gives 32. The pattern allows
        /// digits only, so int.Parse fails only on a value too large for an int.
        /// </summary>
        public int GetLargestFontSize(string text)
        {
            var firstSize = _textMesh.FontSize;
            var largestSize = firstSize;

            var matches = SizeTag.Matches(text);
            for (int i = 0; i < matches.Count; i++)
            {
                var sizeValue = matches[i].Groups[1].ToString();
                int sizeInt = int.Parse(sizeValue);
                largestSize = Math.Max(largestSize, sizeInt);
            }
            return largestSize;
        }

	    /// <summary>
	    /// Splits the text into words, whitespace runs and tags and measures each one, measuring
	    /// words with the markup tags open at that point and numbering each piece by how often its
	    /// lowercase text has appeared, so the third "the" gets occurrence 3. Tags are tracked
	    /// after their own entry is added, so a tag is never measured with itself open.
	    /// </summary>
	    public List<SubstringWithDimensions> GetSubstringDimensions(string text)
        {
            var substringsAndWidths = new List<SubstringWithDimensions>();

            // track of the different occurrence indexes for words used thus far: <word, occurences>
            Dictionary<string, int> wordOccurrences = new Dictionary<string, int>();

            // split up the text into individual substrings (preserving whitespace), then get the dimensions for each
            var splits = text.SplitSentenceWithWhitespace();

            var currentTags = new List<string>();

            // update wordOccurrences and substringsAndWidths and currentTags for each substring
            for (int splitIndex = 0; splitIndex < splits.Length; splitIndex++)
            {
                string split = splits[splitIndex];
                string splitLower = split.ToLower();

                // indexOfHyphen > 0 leaves a leading hyphen alone, so "-5" or "-" is not split.
                var indexOfHyphen = split.IndexOf('-');
                var before = string.Empty;
                var after = string.Empty;

                var forceDoubleHyphen = false;
                if (indexOfHyphen > 0 && split.Length > 0)
                {
                    // For "well-known", before is "well-" and after is "known"; for "well-", after
                    // is empty and the piece stays whole unless the next step joins it across a
                    // line break.
                    after = split.Substring(indexOfHyphen + 1);
                    before = split.Substring(0, indexOfHyphen + 1);

                    // handle potentially broken hyphenated line wraps
                    if (after.Length == 0 && 
                        splitIndex + 1 < splits.Length &&
                        splits[splitIndex + 1] == "\n" &&
                        splitIndex + 2 < splits.Length &&
                        !IsWhiteSpace(splits[splitIndex + 2]))
                    {
                        // A piece ending in a hyphen, then a lone "\n", then a non-whitespace
                        // piece are rejoined: "co-", "\n", "operate" become split "co-operate",
                        // and the loop skips the two pieces it consumed. forceDoubleHyphen makes
                        // the newline come back between the halves below.
                        after = splits[splitIndex + 2];
                        split = before + after;
                        splitLower = split.ToLower();
                        splitIndex += 2;
                        forceDoubleHyphen = true;
                    }
                }

                // Counts are keyed by lowercase text, so "The" and "the" share one count; a
                // rejoined hyphenated word is counted under its joined form.
                if (wordOccurrences.ContainsKey(splitLower))
                    wordOccurrences[splitLower]++;
                else
                    wordOccurrences[splitLower] = 1;

                // check if the word should be hyphenated and add one substring per segment
                if (before.Length > 0 && after.Length > 0)
                {
                    // Both halves carry the whole word and the same occurrence number, so their
                    // bounds are recorded under one word occurrence.
                    substringsAndWidths.Add(GetSubstringDimensions(currentTags, before, split, wordOccurrences[splitLower]));

                    if (forceDoubleHyphen)
                    {
                        if (wordOccurrences.ContainsKey("\n"))
                            wordOccurrences["\n"]++;
                        else
                            wordOccurrences["\n"] = 1;
                        // The newline shares the "\n" count with newlines counted as ordinary
                        // pieces. It measures as whitespace of 0 by 0, and in layout it forces a
                        // break before the second half.
                        substringsAndWidths.Add(GetSubstringDimensions(currentTags, "\n", "\n", wordOccurrences["\n"]));
                    }

                    substringsAndWidths.Add(GetSubstringDimensions(currentTags, after, split, wordOccurrences[splitLower]));
                }
                else
                {
                    substringsAndWidths.Add(GetSubstringDimensions(currentTags, split, split, wordOccurrences[splitLower]));
                }

                // check if the current substring is an html tag and add it the opened tags list or remove from the list
                if (substringsAndWidths[substringsAndWidths.Count - 1].IsHtmlTag)
                {
                    // Only the last entry added is checked; for a hyphen-split word that is the
                    // second half, and the full split text is what gets parsed as a tag.
                    UpdateCurrentTags(currentTags, split);
                }
            }

            return substringsAndWidths;
        }

	    /// <summary>
	    /// Routes a piece by kind, checking whitespace first, then markup, otherwise a word.
	    /// Whitespace and tags ignore the tags, whole word and instance arguments.
	    /// </summary>
	    public SubstringWithDimensions GetSubstringDimensions(List<string> tags, string substring, string wholeWord, int instanceNum)
	    {
            if (IsWhiteSpace(substring))
            {
                return GetWhiteSpaceDimensions(substring);
            }
            else if (IsHtmlTag(substring))
            {
                return GetHtmlTagDimensions(substring);
            }
            else
            {
                return GetWordDimensions(tags, substring, wholeWord, instanceNum);
            }
        }

        /// <summary>
        /// Tags take no space: zero width and height, an empty occurrence key and occurrence 0.
        /// </summary>
        public SubstringWithDimensions GetHtmlTagDimensions(string tag)
        {
            return new SubstringWithDimensions(tag, string.Empty, 0, 0, 0);
        }

		/// <summary>
		/// Newlines add no width and tabs count as three spaces, measured at the base font size
		/// without tags even inside markup. A run made only of newlines stays 0 by 0, while any
		/// other whitespace gets the sizer's line height. Its occurrence key is the whitespace
		/// itself, with occurrence 0.
		/// </summary>
		public SubstringWithDimensions GetWhiteSpaceDimensions(string whiteSpace)
        {
            double spaceWidth = 0;
            double spaceHeight = 0;

            string whiteSpaceNoNewlines = whiteSpace.Replace("\n", string.Empty).Replace("\t", TAB_AS_SPACES);

			if(whiteSpaceNoNewlines.Length > 0)
			{
		        spaceWidth = _textMeshSizer.GetStringWidth(new TaggedWord(whiteSpaceNoNewlines, _textMesh.Font.FontName, _textMesh.FontSize, new List<string>()));
	            spaceHeight = _textMeshSizer.LineHeight;
            }

			var spaceDimensions = new SubstringWithDimensions(whiteSpace, whiteSpace, 0, spaceWidth, spaceHeight);

            return spaceDimensions;
        }

        /// <summary>
        /// Width is measured with the open tags so markup such as size changes affects it; height
        /// is always the sizer's single line height.
        /// </summary>
        public SubstringWithDimensions GetWordDimensions(List<string> tags, string subWord, string wholeWord, int instanceNum)
        {
            float wordWidth = _textMeshSizer.GetStringWidth(new TaggedWord(subWord, _textMesh.Font.FontName, _textMesh.FontSize, tags));
            float wordHeight = _textMeshSizer.LineHeight;

            var wordDimensions = new SubstringWithDimensions(subWord, wholeWord.ToLower(), instanceNum, wordWidth, wordHeight);

            return wordDimensions;
        }

        /// <summary>
        /// Tracks open tags: an opening tag's full matched text is appended, and a tag containing
        /// "&lt;/" removes the first open tag that starts with "&lt;" plus the text of the
        /// pattern's first group, cut at any "=". A closing tag with no matching open tag changes
        /// nothing, and the earliest match is removed rather than the most recent.
        /// </summary>
        public static void UpdateCurrentTags(List<string> currentTags, string currentPart)
        {
            Match tagMatch = HtmlParse.RgxStripTags.Match(currentPart);
            if (tagMatch.Success)
            {
                bool endsInBackwardSlash = tagMatch.Value.Contains("</");
                if (endsInBackwardSlash)
                {
                    var equalsSignIndex = tagMatch.Groups[1].Value.IndexOf("=");
                    if (equalsSignIndex < 0)
                        equalsSignIndex = tagMatch.Groups[1].Value.Length;

                    var tag = tagMatch.Groups[1].Value.Substring(0, equalsSignIndex);

                    // remove first matching instance of the closing tag
                    var openingTag = currentTags.FirstOrDefault((t) => t.StartsWith("<" + tag));
                    if (openingTag != null)
                        currentTags.Remove(openingTag);
                }
                else
                {
                    currentTags.Add(tagMatch.Value);
                }
            }
        }


		/// <summary>
		/// Walks the measured pieces one group at a time with a running pen position, placing each
		/// group at the previous group's right edge and the current line's Y. A group goes to a new
		/// line when wrapping is on, it is not whitespace and its right edge passes width, or when
		/// the whitespace held back before it contains a newline. Whitespace between words is held
		/// in lastSubstring and appended, with its width, only once a word follows on the same
		/// line, so whitespace at a wrap point is left out of FinalText and the line widths.
		/// </summary>
		public TextLayout LayoutTextFromDimensions(List<SubstringWithDimensions> substrings, string text, double width, double height, bool wordWrap)
        {
            TextLayout layout = GetNewLayout(text);

            // A zero or negative width means no limit, so wrapping is turned off instead of
            // breaking before every word.
            if (width <= 0)
                wordWrap = false;

            var currentWrapLine = new StringBuilder();//we need a stringbuilder to keep track of newlines that come after
            double startXPos = 0;
            double nextXPos = startXPos;
            double currentYPos = 0;

            // An empty group means no whitespace is pending; its IsEmpty is true and IsWhiteSpace
            // false.
            var lastSubstring = new SubstringGroup(null);

            SubstringGroup currentGroup;

            // The index advances by the size of the group just handled, so grouped pieces are not
            // visited twice.
            for (int substringIndex = 0; substringIndex < substrings.Count; substringIndex+=currentGroup.Count)
            {
                currentGroup = GetCurrentSubstringGroup(substrings, substringIndex);
                currentGroup.X = nextXPos;
                currentGroup.Y = currentYPos;

                // A held whitespace run containing a newline forces a break even when wrapping is
                // off.
                bool containsForcedNewline = lastSubstring.IsWhiteSpace && lastSubstring.Text.Contains("\n");

                if ((wordWrap && !currentGroup.IsWhiteSpace && currentGroup.Right > width) || containsForcedNewline)
                {
                    // substringIndex > 0 stops a break before the very first group, which stays on
                    // line one even when wider than width.
                    if (substringIndex > 0 || containsForcedNewline)
                    {
						// A forced break reuses the held whitespace with all its newlines and
						// indentation; a width wrap inserts a single "\n".
						string newLineWhiteSpace = containsForcedNewline ? lastSubstring.Text : "\n";
						currentGroup = WrapActions(currentWrapLine, newLineWhiteSpace, layout, currentGroup, startXPos, containsForcedNewline);
                    }

                    // Pending whitespace is cleared on every break, whether or not the group is
                    // appended.
                    if (!currentGroup.IsWhiteSpace)
                    {
                        AppendActions(currentWrapLine, currentGroup.Text, layout, currentGroup.Width);
                    }

                    lastSubstring = new SubstringGroup(null);
                }
                else if (!currentGroup.IsWhiteSpace)
                {
					// Pending whitespace is emitted only now that a word follows on the same line,
					// with tabs widened to three spaces in the text; its measured width joins the
					// word's in the line width.
					string textToAppend = lastSubstring.IsEmpty ? string.Empty : lastSubstring.Text.Replace("\t", TAB_AS_SPACES);
					textToAppend += currentGroup.Text;
					
					double textToAppendWidth = lastSubstring.IsEmpty ? 0 : lastSubstring.Width;
					textToAppendWidth += currentGroup.Width;
					
					AppendActions(currentWrapLine, textToAppend, layout, textToAppendWidth);
					
					lastSubstring = new SubstringGroup(null);
				}
                else if(substringIndex < substrings.Count - 1)
                {
                    // Whitespace that is not the last piece is held until the next group shows
                    // whether the line breaks.
                    lastSubstring = currentGroup;
                }
				else
				{
					// Whitespace at the very end is appended to the text but adds no width to the
					// line.
					AppendActions(currentWrapLine, currentGroup.Text, layout, 0);
				}

				// Y is read back from the group because a break may have moved it down.
				nextXPos = currentGroup.Right;
				currentYPos = currentGroup.Y;

                if (!currentGroup.IsWhiteSpace)
				{
                    // A word gets half-space padding on its left when the nearest non-tag piece
                    // before it is whitespace or absent, or it starts at the line start, and on
                    // its right when the nearest non-tag piece after its last member is whitespace
                    // or absent. Skipping tags keeps markup between a space and a word from
                    // removing the padding.
                    var nextNonTagSubstringBefore = FindNextNonTagSubstring(substrings, substringIndex, false);
                    bool addBufferBefore = nextNonTagSubstringBefore.IsWhiteSpace || nextNonTagSubstringBefore.IsEmpty || currentGroup.X == startXPos;

                    var nextNonTagSubstringAfter = FindNextNonTagSubstring(substrings, substringIndex + currentGroup.Count - 1, true);
                    bool addBufferAfter = nextNonTagSubstringAfter.IsWhiteSpace || nextNonTagSubstringAfter.IsEmpty;

                    AdjustAndAddWordBounds(layout, currentGroup, addBufferBefore, addBufferAfter);
                }
            }

            layout.FinalText = currentWrapLine.ToString();

            return layout;
        }

        /// <summary>
        /// Collects the run from startIndex while each neighbouring pair groups together, so the
        /// run holds at least the start piece. For "&lt;b&gt;", "Hi", "&lt;/b&gt;", " " the group
        /// is the first three pieces, because the following whitespace ends it.
        /// </summary>
        public static SubstringGroup GetCurrentSubstringGroup(List<SubstringWithDimensions> substrings, int startIndex)
        {
            var endIndex = substrings.Count;
            for (int i = startIndex + 1; i > -1 && i < endIndex; i++)
            {
                if (!SubstringsGroupTogether(substrings[i - 1], substrings[i]))
                {
                    endIndex = i;
                    break;
                }
            }

            int substringCount = (endIndex - startIndex);
            var currentSubs = new SubstringWithDimensions[substringCount];
            for (int i = 0; i < substringCount; i++)
            {
                // Pieces are structs, so the group holds copies, and positions set on the group do
                // not change the list.
                currentSubs[i] = substrings[startIndex + i];
            }

            return new SubstringGroup(currentSubs);
        }

        /// <summary>
        /// Adjacent pieces stay together unless the first is whitespace or empty, both are
        /// hyphen-split pieces (letting a line break after the hyphen), the first is a dash ("—" or
        /// "--"), or the second is whitespace or empty. A dash still joins the word before it.
        /// </summary>
        public static bool SubstringsGroupTogether(SubstringWithDimensions sub1, SubstringWithDimensions sub2)
        {
            if (sub1.IsWhiteSpace || sub1.IsEmpty)
                return false;
            else if (sub1.IsHyphenated && sub2.IsHyphenated)
                return false;
            else if (sub1.IsDelimitingPunctuation)
                return false;
            else if (!sub2.IsWhiteSpace && !sub2.IsEmpty)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Steps from startIndex in the given direction, skipping tags, and returns the first
        /// non-tag piece; past either end it returns an empty piece, which callers treat like
        /// whitespace.
        /// </summary>
        private SubstringWithDimensions FindNextNonTagSubstring(List<SubstringWithDimensions> substrings, int startIndex, bool forward)
        {
            var crement = forward ? +1 : -1;

            var i = startIndex + crement;
            while (i > -1 && i < substrings.Count)
            {
                if (!substrings[i].IsHtmlTag)
                    return substrings[i];

                i += crement;
            }

            return new SubstringWithDimensions(string.Empty, string.Empty, 0, 0, 0);
        }

        /// <summary>
        /// The last LineWidths entry is the current line, because each break appends a new zero
        /// entry before anything more is added.
        /// </summary>
        private void AppendActions(StringBuilder wrappedText, string textToAppend, TextLayout layout, double textToAppendWidth)
        {
            layout.LineWidths[layout.LineWidths.Count - 1] += textToAppendWidth;
	        
            wrappedText.Append(textToAppend);
        }
	    
        private SubstringGroup WrapActions(StringBuilder wrappedText, string newLineWhiteSpace, TextLayout layout, SubstringGroup currentGroup, double startXPos, bool forceWrap)
	    {
            // keep track of the number of new lines (previous forced line wraps + this wrap) so that we can increase our line count in the layout
            var newLines = CountNewLines(newLineWhiteSpace);
            // Each newline in the break text adds a zero-width line entry, moves the group down
            // one line height and counts a line; a forced break of "\n\n\t" adds two lines and
            // drops the group two line heights.
            for (int i = 0; i < newLines; i++)
            {
                layout.LineWidths.Add(0);
                currentGroup.Y += layout.LineHeight;
                layout.LineCount++;
            }
	        
            layout.IsWrapped = true;
	        
            // keep any newlines and tabs from the previous whitespace after a wrap
            if (forceWrap)
            {
                // On a forced break, the text from the last newline onward, that newline included,
                // is measured at the base font size and indents the group.
                string tabsAfterLastNewline = newLineWhiteSpace.Substring(newLineWhiteSpace.LastIndexOf('\n'));
                if (tabsAfterLastNewline.Length > 0)
                    startXPos += _textMeshSizer.GetStringWidth(new TaggedWord(tabsAfterLastNewline, _textMesh.Font.FontName, _textMesh.FontSize, new List<string>()));
            }
            else if (currentGroup.IsWhiteSpace)
            {
                double currentYPos = currentGroup.Y;
                currentGroup = new SubstringGroup(new[] { new SubstringWithDimensions(string.Empty, string.Empty, 0, 0, 0) });
                currentGroup.Y = currentYPos;
            }
	         
            // The group returns to the line start plus any indent measured above.
            currentGroup.X = startXPos;
            wrappedText.Append(newLineWhiteSpace);

            return currentGroup;
        }

	    private int CountNewLines(string str)
	    {
		    int count = 0;
		    for (int i = 0; i < str.Length; i++)
		    {
			    if(str[i] == '\n')
				    count++;
		    }

		    return count;
	    }

	    /// <summary>
	    /// Records each member's rect, widening it by half a space on the left of the first non-tag
	    /// member and on the right of the last member when asked. With a space width of 10, a word
	    /// at X 50 and width 40 padded on both sides is stored at X 45 with width 50. Tag members
	    /// are recorded too, under their empty occurrence key.
	    /// </summary>
	    public void AdjustAndAddWordBounds(TextLayout layout, SubstringGroup group, bool addBufferBefore, bool addBufferAfter)
	    {
            bool bufferedBefore = false;

            for (int i = 0; i < group.Substrings.Length; i++)
            {
                var memberSubstring = group.Substrings[i];

				var wordBounds = memberSubstring.Rect;
                if (addBufferBefore && !memberSubstring.IsHtmlTag && !bufferedBefore)
                {
                    wordBounds.X -= WidthOfASpace / 2.0;
                    wordBounds.Width += WidthOfASpace / 2.0;
                    bufferedBefore = true;
                }

                if (addBufferAfter && (i == group.Substrings.Length - 1))
                {
                    wordBounds.Width += WidthOfASpace / 2.0;
                }

                layout.WordBounds.Add(memberSubstring.WordOccurrence, wordBounds);
            }
	    }
	
	    /// <summary>
	    /// The layout starts with one line of width 0, which AppendActions needs as its current
	    /// line; the nested initializer sets the original text and space width on the WordBounds
	    /// the TextLayout constructor created.
	    /// </summary>
	    private TextLayout GetNewLayout(string text)
	    {
		    return new TextLayout
		    {
			    WordBounds = { HtmlString = text, WidthOfASpace = WidthOfASpace },
			    LineCount = 1,
			    LineHeight = _textMeshSizer.LineHeight,
			    LineWidths = { 0 }
		    };
	    }
	
	    /// <summary>
	    /// Computes a horizontal offset per line, the smallest of them in XAlignmentOffset, and one
	    /// vertical offset. Centre uses half the spare width: width 200 with lines of 120 and 160
	    /// gives 40 and 20, so XAlignmentOffset is 20; Right gives 80 and 40, with 40 overall. A
	    /// line wider than width gets a negative offset, and without a positive width or height the
	    /// alignment falls back to left or top.
	    /// </summary>
	    public void SetAlignmentOffsetsOnLayout(TextLayout layout, double width, double height, TextAlignment alignment, VerticalContentAlignment verticalContentAlignment)
	    {
            if(width <= 0)
                alignment = TextAlignment.Left;

            if (height <= 0)
                verticalContentAlignment = VerticalContentAlignment.Top;

            switch (alignment)
            {
                case TextAlignment.Center:
                    // Half the width is the margin of a zero-width line, so the minimum search
                    // starts at the largest margin a line can have.
                    var smallestMargin = width / 2.0;
                    layout.XAlignmentOffset = smallestMargin;
                    for (int i = 0; i < layout.LineWidths.Count; i++)
                    {
                        var currentMargin = (width - layout.LineWidths[i]) / 2.0;
                        layout.IndividualLineXAlignmentOffsets.Add((width - layout.LineWidths[i]) / 2.0);

                        layout.XAlignmentOffset = currentMargin < layout.XAlignmentOffset ? currentMargin : layout.XAlignmentOffset;
                    }
                    break;
                case TextAlignment.Right:
                    layout.XAlignmentOffset = width;
                    for (int i = 0; i < layout.LineWidths.Count; i++) 
                    {
                        var currentMargin = (width - layout.LineWidths[i]);
                        layout.IndividualLineXAlignmentOffsets.Add(currentMargin);

                        layout.XAlignmentOffset = currentMargin < layout.XAlignmentOffset ? currentMargin : layout.XAlignmentOffset;
                    }
                    break;
                default:
                    layout.XAlignmentOffset = 0.0;
                    for (int i = 0; i < layout.LineWidths.Count; i++)
                        layout.IndividualLineXAlignmentOffsets.Add(0.0);
                    break;
            }

            switch (verticalContentAlignment)
            {
                case VerticalContentAlignment.Middle:
                    // Middle centres the lines. For example, a height of 100 with 3 lines of 20
                    // gives (100 − 60) / 2 = 20. Settings other than Middle and Bottom leave the
                    // offset at 0, which is top alignment.
                    layout.YAlignmentOffset = (height - (layout.LineHeight * layout.LineCount)) / 2.0;
                    break;
                case VerticalContentAlignment.Bottom:
                    layout.YAlignmentOffset = height - (layout.LineHeight * layout.LineCount);
                    break;
                default:
                    break;
            }
	    }

        /// <summary>
        /// Virtual so a subclass can change how the cache is reset before each layout.
        /// </summary>
        protected virtual void ClearWordWidthCache()
        {
            _textMeshSizer.ClearCache();
        }

        /// <summary>
        /// Measures through the same sizer and cache that Layout uses.
        /// </summary>
        public float GetStringWidth(TaggedWord taggedWord)
        {
            return _textMeshSizer.GetStringWidth(taggedWord);
        }
    }

    /// <summary>
    /// Holds the result of one Layout call. LineWidths and IndividualLineXAlignmentOffsets get one
    /// entry per line, matching LineCount.
    /// </summary>
    public class TextLayout
    {
        public TextLayout()
        {
            WordBounds = new WordBounds();
            FinalText = string.Empty;
            IndividualLineXAlignmentOffsets = new List<double>();
            LineWidths = new List<Double>();
        }

        #region properties

        public bool IsWrapped { get; set; }

        public string FinalText { get; set; }
        public double XAlignmentOffset { get; set; }
        public List<double> IndividualLineXAlignmentOffsets { get; set; }
        public List<double> LineWidths { get; set; }
        public double YAlignmentOffset { get; set; }

        public float LineHeight { get; set; }
        public int LineCount { get; set; }

        public WordBounds WordBounds { get; set; }

        #endregion
    }

    /// <summary>
    /// One measured piece whose rect sits at the origin until layout positions it. IsHyphenated
    /// needs a "-" in the occurrence key and text longer than one character, so a lone "-" is not
    /// hyphenated while both halves of "well-known" are.
    /// </summary>
    public struct SubstringWithDimensions
    {
        public readonly string Text;
        public Rect Rect;
        public WordOccurrence WordOccurrence;
        public readonly bool IsHyphenated;
        public readonly bool IsWhiteSpace;
        public readonly bool IsHtmlTag;
        public readonly bool IsDelimitingPunctuation;
        public readonly bool IsEmpty;

        public SubstringWithDimensions(string formattedWord, string wordForWordOccurrence, int occurrence, double width, double height)
        {
            this.Rect = new Rect(0, 0, width, height);
            this.Text = formattedWord;
            this.WordOccurrence = new WordOccurrence(wordForWordOccurrence, occurrence);
            this.IsWhiteSpace = UnityLayoutTextHelper.WhiteSpaceRegex.IsMatch(formattedWord);
            this.IsHtmlTag = HtmlParse.RgxStripTags.IsMatch(formattedWord);
            this.IsHyphenated = wordForWordOccurrence.Contains("-") && this.Text.Length > 1;
            this.IsDelimitingPunctuation = this.Text == "—" || this.Text == "--";
            this.IsEmpty = string.IsNullOrEmpty(this.Text);
        }
    }

    /// <summary>
    /// Flags describe only single-piece groups; a null array, an empty array or a single empty
    /// piece makes the group empty. Width sums the members and Height takes the tallest.
    /// </summary>
    public struct SubstringGroup
    {
        public SubstringWithDimensions[] Substrings;
        public readonly bool IsWhiteSpace;
        public readonly bool IsHtmlTag;
        public readonly bool IsEmpty;

        public SubstringGroup(SubstringWithDimensions[] substrings)
        {
            this.Substrings = substrings;
            this.IsWhiteSpace = this.Substrings != null && this.Substrings.Length == 1 && this.Substrings[0].IsWhiteSpace;
            this.IsHtmlTag = this.Substrings != null && this.Substrings.Length == 1 && this.Substrings[0].IsHtmlTag;
            this.IsEmpty = this.Substrings == null || this.Substrings.Length == 0 || (this.Substrings.Length == 1 && this.Substrings[0].IsEmpty);
        }

        public int Count
        {
            get { return this.Substrings == null ? 0 : this.Substrings.Length; }
        }

        public string Text
        {
            get
            {
                var textBuilder = new StringBuilder();
                if (this.Substrings != null)
                {
                    for (int i = 0; i < this.Substrings.Length; i++)
                    {
                        textBuilder.Append(this.Substrings[i].Text);
                    }
                }
                return textBuilder.ToString();
            }
        }

        public double Width
        {
            get
            {
                double width = 0;
                if (this.Substrings != null)
                {
                    for (int i = 0; i < this.Substrings.Length; i++)
                    {
                        width += this.Substrings[i].Rect.Width;
                    }
                }
                return width;
            }
        }

        public double Height
        {
            get
            {
                double height = 0;
                if (this.Substrings != null)
                {
                    for (int i = 0; i < this.Substrings.Length; i++)
                    {
                        height = (this.Substrings[i].Rect.Height > height) ? this.Substrings[i].Rect.Height : height;
                    }
                }
                return height;
            }
        }

        public double X
        {
            get
            {
                double x = 0;
                if (this.Substrings != null && this.Substrings.Length > 0)
                {
                    x = this.Substrings[0].Rect.X;
                }
                return x;
            }
            // Places members side by side from the given value: members of width 30 and 10 set to
            // X 100 land at 100 and 130.
            set
            {
                if (this.Substrings != null && this.Substrings.Length > 0)
                {
                    double currentX = 0;
                    for (int i = 0; i < this.Substrings.Length; i++)
                    {
                        this.Substrings[i].Rect.X = value + currentX;
                        currentX += this.Substrings[i].Rect.Width;
                    }
                }
            }
        }

        public double Y
        {
            get
            {
                double y = 0;
                if (this.Substrings != null && this.Substrings.Length > 0)
                {
                    y = this.Substrings[0].Rect.Y;
                }
                return y;
            }
            // Every member gets the same Y, so a group always sits on one line.
            set
            {
                if (this.Substrings != null && this.Substrings.Length > 0)
                {
                    for (int i = 0; i < this.Substrings.Length; i++)
                    {
                        this.Substrings[i].Rect.Y = value;
                    }
                }
            }
        }

        /// <summary>
        /// Where the next group starts: the first member's X plus the total width.
        /// </summary>
        public double Right
        {
            get { return this.X + this.Width; }
        }
    }
}
