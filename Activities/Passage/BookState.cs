namespace Imagine.Activities.Passage
{
	/// <summary>
	/// State numbers of the activity that hosts a ReadablePassageBook (TimeToRead), for the
	/// glossary to move between: GLOSSARY is the state that runs the open glossary (state 8) and
	/// INTERACTING the state where the child is back with the book, both page corners enabled and
	/// the time out running (state 12).
	/// </summary>
	public static class BookState
	{
		public const int GLOSSARY = 8;
		public const int INTERACTING = 12;
	}
}
