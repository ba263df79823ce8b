namespace Imagine.Activities.WordWarehouse
{
	public partial class WordWarehouse
	{
		/// <summary>
		/// Mouse buttons by number, as the automation controller takes them.
		/// </summary>
		public static class Mouse
		{
			public const int Left = 0;
		}
	}
}
