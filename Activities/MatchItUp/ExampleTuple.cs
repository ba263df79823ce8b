/*
 * Holds a fixed pair of word index and example index, plus two settable flags, Correct and
 * ReviewCorrect, which both start false.
 */
namespace Imagine.Activities.MatchItUp
{
	public class ExampleTuple
	{
		public readonly int ExampleIndex;
		public readonly int WordIndex;
		public bool Correct;
		public bool ReviewCorrect;

		public ExampleTuple(int wordIndex, int exampleIndex)
		{
			WordIndex = wordIndex;
			ExampleIndex = exampleIndex;
			Correct = false;
			ReviewCorrect = false;
		}
	}
}
