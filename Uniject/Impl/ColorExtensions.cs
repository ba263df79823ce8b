/*
 * Converts colors between the QuaviTix Color and Unity's Color32 and Color. Byte-valued channels
 * pass through directly. Unity Color's 0 to 1 float channels are scaled by 255 and rounded.
 */
using System;
using QuaviTix;
using UnityEngine;
using Color = QuaviTix.Color;

namespace Uniject.Impl
{
    public static class ColorExtensions
    {
        public static Color32 ToUnityColor(this Color color)
        {
            return new Color32((byte)color.R, (byte)color.G, (byte)color.B, (byte)color.A);
        }

        public static Color ToImagineColor(this Color32 color)
        {
            return new Color(color.r, color.g, color.b, color.a);
        }

        public static Color ToImagineColor(this UnityEngine.Color color)
        {
            // Convert.ToInt32 rounds halves to the nearest even number: 0.5 × 255 = 127.5 becomes
            // 128, and 1.0 gives 255.
            return new Color(Convert.ToInt32(color.r * 255), Convert.ToInt32(color.g * 255), Convert.ToInt32(color.b * 255), Convert.ToInt32(color.a * 255));
        }
    }
}
