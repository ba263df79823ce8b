/*
 * Clamps any IComparable value into a range: 15.Clamp(0, 10) gives 10 and -3.Clamp(0, 10) gives 0.
 */
using System;

namespace QuaviTix.Extensions
{
    public static class MathExtensions
    {
        public static T Clamp<T>(this T val, T min, T max)
            where T : IComparable<T>
        {
            // The min check runs first, so when min is greater than max a value below min returns
            // min.
            if (val.CompareTo(min) < 0) return min;
            else if (val.CompareTo(max) > 0) return max;
            else return val;
        }
    }
}
