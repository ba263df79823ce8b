/*
 * Builds a word as a row of separate text pieces, one per syllable, created through the activity
 * at a fixed font size. Setting Location lays the pieces out left to right, each starting where
 * the previous one's width ends. Width adds up the same widths but takes the natural width for the
 * last piece. Highlighting colours one piece and unhighlighting turns every piece black;
 * visibility changes and disposal are applied to every piece.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SyllableCount
{
    public class AssessmentWord : IDisposable
    {
        private const int Fontsize = 72;
        private readonly int _syllableCount;

        public IText[] Syllables { get; set; }

        public Point Location
        {
            set { SetLocation(value); }
        }

        public double Width
        {
            get { return CalculateWidth(); }
        }

        /// <summary>
        /// syllableTexts needs at least syllableCount entries, because each index up to
        /// syllableCount - 1 is read; a null entry becomes empty text.
        /// </summary>
        public AssessmentWord(SyllableCount activity, IList<string> syllableTexts, int syllableCount)
        {
            _syllableCount = syllableCount;
            Syllables = new IText[_syllableCount];

            for (int i = 0; i < _syllableCount; i++)
            {
                Syllables[i] = activity.InitializeText(syllableTexts[i] ?? "");
                Syllables[i].FontSize = Fontsize;
            }
        }

        /// <summary>
        /// Only the piece at the given index is recoloured, and earlier highlights stay as they
        /// are. Even indices get blue and odd ones orange, so index 2 is blue and index 3 orange.
        /// An index outside the array changes nothing.
        /// </summary>
        public void HighlightSyllable(int syllable)
        {
            for (int i = 0; i < Syllables.Length; i++)
            {
                if (i == syllable)
                {
                    if (i % 2 == 0)
                        Syllables[i].SetColor(Colors.Blue);
                    else
                        Syllables[i].SetColor(Colors.Orange);
                }
            }
        }

        public void UnhighlightSyllable()
        {
            foreach (var t in Syllables)
            {
                t.SetColor(Colors.Black);
            }
        }

        /// <summary>
        /// A piece's X is the start X plus the widths of all pieces before it. With widths 40 and
        /// 60, the third piece starts at X + 100.
        /// </summary>
        private void SetLocation(Point value)
        {
            double currentWidth = 0;
            for (int i = 0; i < _syllableCount; i++)
            {
                Syllables[i].Location = new Point(value.X + currentWidth, value.Y);
                currentWidth += Syllables[i].Width;
            }
        }

        /// <summary>
        /// The index of the last piece is _syllableCount - 1, so this needs at least one syllable.
        /// </summary>
        private double CalculateWidth()
        {
            double width = 0;
            for (int i = 0; i < _syllableCount - 1; i++)
            {
                width += Syllables[i].Width;
            }
            return width + Syllables[_syllableCount - 1].NaturalWidth;
        }

        public void MakeVisible()
        {
            foreach (var t in Syllables)
            {
                t.Visible = true;
            }
        }

        public void MakeInvisible()
        {
            foreach (var t in Syllables)
            {
                t.Visible = false;
            }
        }

        public void Dispose()
        {
            foreach (var syllable in Syllables)
                syllable.Dispose();
        }
    }
}
