namespace Imagine.Activities.InformationalText
{
	public partial class TextBook
	{
		/// <summary>
		/// The two sides of the open book, numbered as ReadablePages is indexed.
		/// </summary>
		public enum PageSides
		{
			Left = 0,
			Right = 1
		}
	}
}
