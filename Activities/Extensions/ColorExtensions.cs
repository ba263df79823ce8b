using QuaviTix;

namespace Imagine.Activities.Extensions
{
    public static class ColorExtensions
    {
        /// <summary>
        /// The colour as "#RRGGBBAA" hex, the form rich-text color tags take, e.g. opaque orange
        /// (255, 128, 0, 255) gives "#FF8000FF".
        /// </summary>
        public static string ToHexColor(this Color color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.R, color.G, color.B, color.A);
        }
    }
}
