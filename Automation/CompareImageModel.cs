/*
 * Plain settable data for one image comparison: the image as text or bytes, colour and pixel
 * tolerances, and fields saying what it belongs to.
 */
namespace Imagine.Automation
{
	public class CompareImageModel
	{
		public string Expected { get; set; }

		public string Activity { get; set; }

		public string Platform { get; set; }

		public int Dataset { get; set; }

		public int ColorTolerance { get; set; }

		public float PixelTolerance { get; set; }

		public string Type { get; set; }

		public string Image { get; set; }

		public byte[] ImageBytes { get; set; }
	}
}
