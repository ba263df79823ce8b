namespace Imagine.Activities.ThemeSong
{
	public partial class ThemeSong
	{
		/// <summary>
		/// The interactions of IntroVideo_State the test acts in: the video starts playing at 2 and
		/// has ended at 3; 4 only passes through before the activity's own Let's Go at 5.
		/// </summary>
		public enum IntroVideoInteractions
		{
			Start = 0,
			SelectQuadrants = 2,
			End = 3,
			Idle = 4
		}
	}
}
