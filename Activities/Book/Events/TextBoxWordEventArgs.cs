/*
 * Read-only event data for a word in a numbered box, holding its text, two instance counts and a
 * Point, all set once by the constructor.
 */
using QuaviTix;
using System;

namespace Imagine.Activities.Book.Events
{
	public class TextBoxWordEventArgs : EventArgs
	{
		public readonly string Word;

		public readonly int Instance;

		public readonly int WholeInstance;

		public readonly int BoxNumber;

		public readonly Point Point;

		/// <summary>
		/// WholeInstance becomes -1 when the caller omits it.
		/// </summary>
		public TextBoxWordEventArgs(string word, int instance, int boxNumber, Point point, int wholeInstance = -1)
		{
			Word = word;
			Instance = instance;
			Point = point;
			BoxNumber = boxNumber;
			WholeInstance = wholeInstance;
		}
	}
}
