/*
 * Shows one word as a row of separate 72-point syllable texts that can be placed, measured,
 * highlighted, shown, hidden and disposed together. The constructor creates one text per syllable
 * through the activity. Setting Location places the syllables side by side, and Width measures
 * that same row, so the two are meant to be used together when centering or aligning the word.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.CuentaSilabas
{
	public class AssessmentWord : IDisposable
	{
		private const int Fontsize = 72;
		private readonly int _syllableCount;

		public IText[] Syllables { get; set; }

		public Point Location { set { SetLocation(value); } }

		public double Width { get { return CalculateWidth(); } }

		public AssessmentWord(CuentaSilabas activity, List<string> syllableTextAndAudio, int syllableCount)
		{
			_syllableCount = syllableCount;
			Syllables = new IText[_syllableCount];

			for (var i = 0; i < _syllableCount; i++)
			{
				// A null entry becomes empty text; the list must hold at least syllableCount
				// entries or the indexer throws.
				Syllables[i] = activity.InitializeText(syllableTextAndAudio[i] ?? "", null);
				Syllables[i].FontSize = Fontsize;
			}
		}

		public void HighlightSyllable(int syllable)
		{
			for (var i = 0; i < Syllables.Length; i++)
			{
				// Only the syllable at the given index is colored, and earlier highlights are not
				// cleared. An index outside the array colors nothing.
				if (i != syllable)
				{
					continue;
				}

				// Even indexes turn blue and odd ones orange, so neighbouring syllables contrast;
				// for example, index 2 is blue and index 3 is orange.
				if ((i % 2) == 0)
				{
					Syllables[i].SetColor(Colors.Blue);
				}
				else
				{
					Syllables[i].SetColor(Colors.Orange);
				}
			}
		}

		public void UnhighlightSyllable()
		{
			foreach (var syllable in Syllables)
			{
				syllable.SetColor(Colors.Black);
			}
		}

		private void SetLocation(Point value)
		{
			var widthOffset = 0.0;
			// Each syllable starts where the previous one ends: at X=100 with widths 40 and 30,
			// they land at 100 and 140.
			for (var i = 0; i < _syllableCount; i++)
			{
				Syllables[i].Location = new Point(value.X + widthOffset, value.Y);
				widthOffset += Syllables[i].Width;
			}
		}

		private double CalculateWidth()
		{
			var width = 0.0;
			// This needs at least one syllable, since the last one is read after the loop.
			for (var i = 0; i < _syllableCount - 1; i++)
			{
				width += Syllables[i].Width;
			}

			width += Syllables[_syllableCount - 1].NaturalWidth; //don't include the extra white space on the right of the last syllable
			return width;
		}

		public void MakeVisible()
		{
		  foreach (var syllable in Syllables)
		  {
		    syllable.Visible = true;
		  }
		}

		public void MakeInvisible()
		{
      foreach (var syllable in Syllables)
      {
        syllable.Visible = false;
      }
		}

    public void Dispose()
    {
      foreach (var syllable in Syllables)
      {
        syllable.Dispose();
      }
    }
	}
}
