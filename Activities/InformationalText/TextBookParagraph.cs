/*
 * Turns one tagged text entry into a column of one-line IText boxes on a ReadablePage. The
 * constructor strips the <h1>, <h2> or <p> wrapper to choose the type and font, then removes any
 * inner tags. CreateTexts then works down the page from startingY. For each line it finds a box
 * that avoids the page's images, sidebar and chart, and fills it with the remaining text. It cuts
 * that text at the last break that still fits on one line and carries the rest to the next box.
 * Height, Width and Location are read from the resulting lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.InformationalText
{
	public class TextBookParagraph : IDisposable
	{
		public const int TITLE_FONT_SIZE = 24;
		private const int HEADING_FONT_SIZE = 20;
		/// <summary>
		/// Converts font size to line height: a size of 20 gives about 26.67, and 24 gives 32.
		/// </summary>
		private const double FONT_TO_PIXEL_RATIO = 1.3333333333333333;

		private const QuaviTix.FontFamily BOLD_FONT = QuaviTix.FontFamily.Bold;
		private const QuaviTix.FontFamily NORMAL_FONT = QuaviTix.FontFamily.Normal;

		private readonly Activity _activity;
		private int _fontSize;
		private QuaviTix.FontFamily _font;
		private readonly ReadablePage _parentPage;
		private string _taggedText;
		private string _plainText;
		private readonly int _paraFontSize;

		public ParagraphType Type { get; private set; }

		public bool IsTitle
		{
			get { return Type == ParagraphType.Title; }
		}

		public bool IsHeading
		{
			get { return Type == ParagraphType.Heading; }
		}

		public bool IsParagraph
		{
			get { return Type == ParagraphType.Paragraph; }
		}

		public bool IsTextAfterTitle { get; private set; }

		public int Index { get; private set; }

		public List<IText> Texts { get; private set; }

		public QuaviTix.Point Location
		{
			get
			{
				if (Texts != null && Texts.Count > 0)
				{
					return Texts[0].Location;
				}
				return new QuaviTix.Point(-10000, -10000);
			}
		}

		public double Height
		{
			get
			{
				double height = 0;
				if (Texts != null && Texts.Count > 0)
				{
					double totalHeight = 0;
					totalHeight = Texts.Aggregate(totalHeight, (current, text) => current + text.Height);
					height += totalHeight;
				}
				return height;
			}
		}

		public double Width
		{
			get
			{
				double width = 0;
				if (Texts != null && Texts.Count > 0)
				{
					width = Texts.Aggregate(width, (current, text) => text.Width > current ? text.Width : current);
				}
				return width;
			}
		}

		public TextBookParagraph(Activity activity, ReadablePage parentPage, string taggedText, int paraFontSize, int index, double startingY, bool isFirstParagraph = false)
		{
			_activity = activity;
			_taggedText = taggedText;
			_parentPage = parentPage;
			_paraFontSize = paraFontSize;
			Index = index;
			IsTextAfterTitle = isFirstParagraph;

			ParseTags();
			CreateTexts(parentPage, startingY);
		}

		/// <summary>
		/// &lt;h1&gt; is 4 characters and &lt;/h1&gt; is 5, hence Length - 9; &lt;p&gt; and
		/// &lt;/p&gt; together give 7. For "&lt;h2&gt;Rivers&lt;/h2&gt;" (15 characters),
		/// Substring(4, 6) leaves "Rivers". Text not wrapped in one of the three tag pairs throws
		/// ArgumentException.
		/// </summary>
		private void ParseTags()
		{
			if (_taggedText.StartsWith("<h1>") && _taggedText.EndsWith("</h1>"))
			{
				Type = ParagraphType.Title;
				_taggedText = _taggedText.Substring(4, _taggedText.Length - 9);
				_fontSize = TITLE_FONT_SIZE;
				_font = BOLD_FONT;
			}
			else if (_taggedText.StartsWith("<h2>") && _taggedText.EndsWith("</h2>"))
			{
				Type = ParagraphType.Heading;
				_taggedText = _taggedText.Substring(4, _taggedText.Length - 9);
				_fontSize = HEADING_FONT_SIZE;
				_font = BOLD_FONT;
			}
			else if (_taggedText.StartsWith("<p>") && _taggedText.EndsWith("</p>"))
			{
				Type = ParagraphType.Paragraph;
				_taggedText = _taggedText.Substring(3, _taggedText.Length - 7);
				_fontSize = _paraFontSize;
				_font = NORMAL_FONT;
			}
			else
			{
				throw new ArgumentException("The following taggedText is not properly tagged: " + _taggedText);
			}

			// The match is non-greedy, so each inner tag is removed on its own instead of
			// everything between the first < and the last >; _taggedText keeps its tags.
			_plainText = Regex.Replace(_taggedText, "<.*?>", string.Empty);
		}

		public void CreateTexts(ReadablePage parentPage, double startingY)
		{
			Texts = new List<IText>();
			double lineHeight = (_fontSize * FONT_TO_PIXEL_RATIO);

			bool hasMoreText = true;
			var remainingText = _plainText;

			var visualAids = _parentPage.Images.Cast<VisualAid>().ToList();

			if (_parentPage.Sidebar != null)
			{
				visualAids.Add(_parentPage.Sidebar);
			}

			if (_parentPage.Chart != null)
			{
				visualAids.Add(_parentPage.Chart);
			}

			// Each aid's rectangle is padded. An image at (200, 100) sized 120x80 becomes the rect
			// (192, 96, 138, 88).
			var visualAidRects = visualAids.Select(image => new QuaviTix.Rect(image.PageLocation.X - 8, image.PageLocation.Y - 4,
				image.Width + 18, image.Height + 8)).ToList();

			while (hasMoreText)
			{
				var rect = CalculateBoxDimensions(4, startingY, visualAidRects, lineHeight);

				var paraText = _activity.InitializeText(string.Empty, parentPage.Background);

				Texts.Add(paraText);

				int rightIndent = 0;
				switch (Type)
				{
					case ParagraphType.Title:
						// Titles get 14 pixels more width than the computed box.
						rightIndent = 14;
						break;
				}

				paraText.Width = rect.Width + rightIndent;
				paraText.Location = new QuaviTix.Point(rect.X, rect.Y);
				paraText.SetColor(QuaviTix.Colors.Black);
				paraText.FontSize = _fontSize;
				paraText.FontFamily = _font;
				paraText.SetText(remainingText);
				paraText.SetHighlightColor(PageDefaults.TEXT_COLOR);

				int lastVisibleCharPosition = GetLastVisibleCharPosition(paraText);

				// The loop ends when the whole remainder fits on this line; empty text also ends
				// it, after adding one empty line.
				if (lastVisibleCharPosition >= remainingText.Length - 1 || remainingText == "")
				{
					hasMoreText = false;
				}
				else
				{
					paraText.SetText(remainingText.Substring(0, lastVisibleCharPosition + 1));
					// The next line starts 2 pixels less than a full line lower, so consecutive
					// boxes overlap slightly.
					startingY += rect.Height - 2;
					remainingText = remainingText.Substring(lastVisibleCharPosition + 1);
				}

				paraText.Height = rect.Height;
			}
		}

		/// <summary>
		/// Width is the background width minus 4 on each side. If the line's left edge, at its top
		/// or bottom, falls inside an aid rect, the line moves to 4 below that rect and is checked
		/// again. Otherwise the width is cut by the width of the first rect that overlaps the line
		/// vertically.
		/// </summary>
		private QuaviTix.Rect CalculateBoxDimensions(double startingX, double startingY, List<QuaviTix.Rect> imageRects, double lineHeight)
		{
			var width = _parentPage.Background.Width - startingX - 4;
			var height = lineHeight;

			var rect = new QuaviTix.Rect(startingX, startingY, width, height);

			var point = new QuaviTix.Point(startingX, startingY);

			var visibleImageRect = IsFirstCharInRect(point, imageRects, lineHeight);

			if (visibleImageRect != null)
			{
				var newStartingY = visibleImageRect.Value.Y + visibleImageRect.Value.Height + 4;
				rect = CalculateBoxDimensions(startingX, newStartingY, imageRects, lineHeight);
			}
			else
			{
				var imageRect = IsVerticalConflict(startingY, lineHeight, imageRects);
				if (imageRect != null)
					rect.Width -= imageRect.Value.Width;
			}

			return rect;
		}

		/// <summary>
		/// The comparisons are strict, so a line whose top or bottom lies exactly on an aid's edge
		/// is not a conflict.
		/// </summary>
		private QuaviTix.Rect? IsVerticalConflict(double startingY, double lineHeight, IEnumerable<QuaviTix.Rect> images)
		{
			foreach (var image in images.Select(image => new {
				image,
				conflict = (startingY > image.Y && startingY < image.Y + image.Height) || 
				(startingY + lineHeight > image.Y && startingY + lineHeight < image.Y + image.Height) })
				.Where(a => a.conflict)
				.Select(a => a.image))
			{
				return image;
			}
			return null;
		}

		private QuaviTix.Rect? IsFirstCharInRect(QuaviTix.Point p, IEnumerable<QuaviTix.Rect> rects, double lineHeight)
		{
			foreach (var rect in rects.Where(rect => rect.Contains(p) || rect.Contains(new QuaviTix.Point(p.X, p.Y + lineHeight)))) {
				return rect;
			}
			return null;
		}

		/// <summary>
		/// Checks only break characters (whitespace or '-') and the character right after one. It
		/// stops at the first position whose location has Y greater than 0, which the caller treats
		/// as wrapped. It returns the index just before that position, or Length - 1 if nothing
		/// wraps. For "big red fox" where "fox" wraps, the loop stops at index 8 and returns 7,
		/// keeping "big red ".
		/// </summary>
		private int GetLastVisibleCharPosition(IText text)
		{
			string oneCharAtATime = text.GetText();

			if (oneCharAtATime == null)
			{
				oneCharAtATime = string.Empty;
			}

			int i;

			bool previousCharWasSpace = false;

			for (i = 0; i < oneCharAtATime.Length; i++)
			{
				string c = text.GetText()[i].ToString();
				bool foundSpace = char.IsWhiteSpace(c, 0) || c[0] == '-';
				if ((foundSpace || previousCharWasSpace))
				{
					previousCharWasSpace = foundSpace;
					if (text.ConvertPositionToLocation(i).Y > 0)
					{
						break;
					}
				}
			}
			return i - 1;
		}

		public void Dispose()
		{
			foreach (var text in Texts)
			{
				text.Dispose();
			}
		}
	}
}
