/*
 * Groups a dark, a light and a base color into one value passed as a set.
 */
using QuaviTix;

namespace Imagine.Activities.ActivityMenu
{
	public struct ColorTrio
	{
		public Color DarkColor;
		public Color LightColor;
		public Color Color;

		public ColorTrio(Color darkColor, Color lightColor, Color color)
		{
			DarkColor = darkColor;
			LightColor = lightColor;
			Color = color;
		}
	}
}
