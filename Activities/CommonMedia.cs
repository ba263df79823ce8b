/*
 * Keeps a media record identified by its MD5 string and turns it into an IMLFileReader.IMLEntry by
 * casting its byte IDs to the matching enums. The two comparers define identity in different ways.
 * CommonMediaMD5Comparer treats records as equal only when their MD5 strings match exactly, so
 * case matters. CommonMediaComparer orders records by lower-cased ordinal MD5 and throws for any
 * object that is not a CommonMedia.
 */
using System;
using System.Collections.Generic;
using QuaviTix;

namespace Imagine.Activities
{
    public class CommonMedia
    {
        public CommonMedia()
        {
        }

        public string MD5 { get; set; }

        public byte CompressionTypeID { get; set; }

        public byte LanguageID { get; set; }
    }


    public static class CommonMediaExtensions
    {
        public static IMLFileReader.IMLEntry ToIMLEntry(this CommonMedia commonMedia)
        {
            var entry = new IMLFileReader.IMLEntry
            {
                MD5 = commonMedia.MD5,
                CompressionType = (CompressionType)commonMedia.CompressionTypeID,
                Language = (Language?)commonMedia.LanguageID
            };

            return entry;
        }
    }


    public class CommonMediaMD5Comparer : IEqualityComparer<CommonMedia>
    {
        bool IEqualityComparer<CommonMedia>.Equals(CommonMedia x, CommonMedia y)
        {
            return x.MD5.Equals(y.MD5);
        }

        int IEqualityComparer<CommonMedia>.GetHashCode(CommonMedia obj)
        {
            return obj.MD5.GetHashCode();
        }
    }

    public class CommonMediaComparer : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(Object x, Object y)
        {
            var cmX = x as CommonMedia;
            var cmY = y as CommonMedia;

            if (cmX == null || cmY == null)
            {
                throw new ArgumentException("This comparer only works for CommonMedia collections.");
            }

            // Lower-casing both sides makes "AB" and "ab" compare as 0, although the MD5 equality
            // comparer treats them as different.
            return string.CompareOrdinal(cmX.MD5.ToLower(), cmY.MD5.ToLower());
        }

    }
}
