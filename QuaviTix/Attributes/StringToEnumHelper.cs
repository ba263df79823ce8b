using System;
using System.Linq;

namespace QuaviTix.Attributes
{
    /// <summary>
    /// Turns the text form of an enum value, as the wire contracts carry it, back into the enum.
    /// </summary>
    public static class StringToEnumHelper
    {
        /// <summary>
        /// Case-insensitive; unknown text throws ArgumentException.
        /// </summary>
        public static T Convert<T>(this string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }

        public static T[] Convert<T>(this string[] values) where T : struct
        {
            return values.Select(value => value.Convert<T>()).ToArray();
        }
    }
}
