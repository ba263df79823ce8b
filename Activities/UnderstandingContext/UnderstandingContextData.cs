/*
 * Holds an ordered set of questions, each with a sentence, context strings, words and a jagged set
 * of clue lists, and reads them back by question index. Every getter takes the question index s
 * first, then an index into the chosen array, and an out-of-range index throws from the array
 * access.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Framework;

namespace Imagine.Activities.UnderstandingContext
{
	public class UnderstandingContextData
	{
		/// <summary>
		/// Number of questions supplied to the constructor.
		/// </summary>
		public int Count { get { return questions.Length; } }

		public class UnderstandingContextQuestion
		{
			public string Sentence { get; private set; }
			public string[] Context { get; private set; }
			public string[] Words { get; private set; }
			public string[][] Clues { get; private set; }

			public UnderstandingContextQuestion(string sentence, string[] context, string[][] clues, string[] words)
			{
				this.Sentence = sentence;
				this.Context = context;
				this.Words = words;
				this.Clues = clues;
			}
		}

		private UnderstandingContextQuestion[] questions;

		public UnderstandingContextData(params UnderstandingContextQuestion[] q)
		{
			this.questions = q;
		}

		public string GetSentence(int s)
		{
			return questions[s].Sentence;
		}

		public string GetContext(int s, int c)
		{
			return questions[s].Context[c];
		}

		public string GetWord(int s, int w)
		{
			return questions[s].Words[w];
		}

		/// <summary>
		/// GetWords and GetClues return new lists, so callers can change them without altering the
		/// stored arrays.
		/// </summary>
		public List<string> GetWords(int s)
		{
			return questions[s].Words.ToList();
		}

		public List<string> GetClues(int s, int c)
		{
			return questions[s].Clues[c].ToList();
		}
	}
}
