/*
 * Lays out a right-side textbook page titled "Index", with one left-aligned text per
 * newline-separated line of the given string. Lines are stacked from a running y offset, and
 * single-character lines get 10 extra pixels above them as section breaks. Enable, Disable and
 * Dispose act on the stored line texts; Dispose also disposes the title.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.InformationalText
{
	public class IndexPage : TextBookPage, IDisposable
	{
		#region Properties
		public IText Title { get; private set; }
		public List<IText> IndexLines { get; private set; }
		#endregion

		#region Constants
		private const int TITLE_FONT_SIZE = 24;
		private const int WORD_FONT_SIZE = 20;
		private const double FONT_TO_PIXEL_RATIO = (double) 40 / 30;
		private const FontFamily NORMAL_FONT = FontFamily.MaiaITC;
		#endregion

		#region Constructors
		public IndexPage
		(
			Activity activity,
			TextBook parentBook,
			string indexText, double width = 355, double height = 547
		) : base(activity, parentBook, Side.Right, null, width, height)
		{
			// A null indexText fails here. An empty string still yields one empty line.
			var individualLines = indexText.Split('\n');
			Type = ContentType.Index;
			var textCount = 0;

			var textWidth = Background.Width - PageDefaults.PAGE_TEXT_MARGIN;
			Title = Activity.InitializeText
			(
				"Index",
				textWidth, 32,
				new Point(20, 7),
				Background, TITLE_FONT_SIZE
			);
			Title.TextAlignment = TextAlignment.Left;

			// How far down the page to start adding text
			var textYCounter = 41d;
			IndexLines = new List<IText>();
			foreach (var l in individualLines)
			{
				// textCount always equals the index of l, so this is the current line. Each line's
				// height is 20 × 40/30 + 2 ≈ 28.67 pixels.
				IndexLines.Add(Activity.InitializeText
				(
					individualLines[textCount],
					textWidth, (double) WORD_FONT_SIZE * FONT_TO_PIXEL_RATIO + 2,
					new Point(20, textYCounter), Background, WORD_FONT_SIZE
				));
				IndexLines[textCount].TextAlignment = TextAlignment.Left;
				IndexLines[textCount].FontFamily = NORMAL_FONT;
				// A one-character line such as "A" starting at y 41 is moved to 51, and the next
				// line starts at about 79.67.
				if (l.Length == 1)
				{
					IndexLines[textCount].Location = new Point(IndexLines[textCount].Location.X, IndexLines[textCount].Location.Y + 10);
					textYCounter += 10;
				}
				textYCounter += IndexLines[textCount].Height;
				textCount++;
			}
		}
		#endregion

		#region Methods
		public override void Enable()
		{
			EnableIndexLines();
		}

		public override void Disable()
		{
			DisableIndexLines();
		}

		/// <summary>
		/// Enables the index lines.
		/// </summary>
		public void EnableIndexLines()
		{
			IndexLines.ForEach(text => text.Enable());
		}

		/// <summary>
		/// Disables the index lines.
		/// </summary>
		public void DisableIndexLines()
		{
			IndexLines.ForEach(text => text.Disable());
		}

		/// <summary>
		/// Disposes the title and every line created by the constructor.
		/// </summary>
		public void Dispose()
		{
			Title.Dispose();
			foreach (var line in IndexLines)
			{
				line.Dispose();
			}
		}
		#endregion
	}
}
