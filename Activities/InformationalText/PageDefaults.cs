using QuaviTix;

namespace Imagine.Activities.InformationalText
{
	public static class PageDefaults
	{
		public const double DEFAULT_PAGE_WIDTH = 355;
		public const double DEFAULT_PAGE_HEIGHT = 547;

		/// <summary>
		/// Width taken off a page's width for its text: the index page sets its text 20 pixels in
		/// from the left, so this leaves the same 20 pixels free on the right.
		/// </summary>
		public const double PAGE_TEXT_MARGIN = 40;

		/// <summary>
		/// Top-left corners of the left and right pages: 35 + 355 = 390, so there is a 20-pixel
		/// gutter before 410.
		/// </summary>
		public static readonly Point DEFAULT_LEFT_PAGE_UL = new QuaviTix.Point(35, 13);
		public static readonly Point DEFAULT_RIGHT_PAGE_UL = new QuaviTix.Point(410, 13);

		public static readonly Color TEXT_COLOR = new Color(255, 145, 0, 255);
	}
}
