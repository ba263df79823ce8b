namespace Imagine.Activities.ThemeSong
{
	public partial class ThemeSong
	{
		/// <summary>
		/// The values are the activity's interaction numbers within the state the test handles;
		/// they are not recorded in the activity, so they are numbered in the order the test handles them.
		/// </summary>
		public enum IntroVideoInteractions
		{
			Start = 0,
			Idle,
			SelectQuadrants,
			End
		}
	}
}
