using QuaviTix;

namespace Imagine.Activities.InformationalText
{
	public static class PageDefaults
	{
		public const double DEFAULT_PAGE_WIDTH = 355;
		public const double DEFAULT_PAGE_HEIGHT = 547;

		/// <summary>
		/// Top-left corners of the left and right pages: 35 + 355 = 390, so there is a 20-pixel
		/// gutter before 410.
		/// </summary>
		public static readonly Point DEFAULT_LEFT_PAGE_UL = new QuaviTix.Point(35, 13);
		public static readonly Point DEFAULT_RIGHT_PAGE_UL = new QuaviTix.Point(410, 13);

		public static readonly Color TEXT_COLOR = new Color(255, 145, 0, 255);
	}
}
