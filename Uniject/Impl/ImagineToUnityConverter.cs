/*
 * Converts QuaviTix points and colours into Unity arrays of the same length, element by element in
 * order.
 */
using QuaviTix;
using UnityEngine;
using Color = QuaviTix.Color;

namespace Uniject.Impl
{
	public static class ImagineToUnityConverter
	{
		public static Vector3[] PointToUnityVector3(Point[] points, double xScale, double yScale)
		{
			Vector3[] vect3s = new Vector3[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				// Coordinates are scaled in double precision, then narrowed to float; z is always
				// 0.
				vect3s[i] = new Vector3((float)(points[i].X * xScale), (float)(points[i].Y * yScale), 0.0f);
			}
			return vect3s;
		}

		public static Vector2[] PointToUnityVector2(Point[] points)
		{
			Vector2[] vect2s = new Vector2[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				vect2s[i] = new Vector2((float)points[i].X, (float)points[i].Y);
			}
			return vect2s;
		}

		public static Color32[] ColorsToUnityColor32s(Color[] silColors)
		{
			Color32[] unityColor32s = new Color32[silColors.Length];
			for (int i = 0; i < silColors.Length; i++)
			{
				// Each component is cast to byte, so colours are expected in the 0 to 255 range.
				unityColor32s[i] = new Color32((byte)silColors[i].R, (byte)silColors[i].G, (byte)silColors[i].B, (byte)silColors[i].A);
			}
			return unityColor32s;
		}
	}
}
