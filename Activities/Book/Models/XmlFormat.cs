/*
 * Shared format strings and regex patterns for building and matching simple XML-like tags, colors
 * and points in book data.
 */
namespace Imagine.Activities.Book.Models {
    public static class XmlFormat {
        public const string OPEN_TAG_FORMAT = "<{0}>";
        public const string CLOSE_TAG_FORMAT = "</{0}>";

        /// <summary>
        /// The tag name {0} appears twice, so one argument fills both tags; for example, ("b",
        /// "hi") gives &lt;b&gt;hi&lt;/b&gt;.
        /// </summary>
        public const string OPEN_CLOSE_TAG_FORMAT = "<{0}>{1}</{0}>";

        public const string COLOR_RGB_FORMAT = "{0},{1},{2}";
        public const string POINT_XY_FORMAT = "{0},{1}";
        public const char TUPLE_DELIMITER = ',';

        public const string NUMBER_ATTRIBUTE = @"number";
        public const string VALUE_ATTRIBUTE = @"value";
        public const string INDEX_ATTRIBUTE = @"index";
        public const string INSTANCE_ATTRIBUTE = @"instance";

        public const string REGEX_TAGS_MATCH = @"<{0}>(.+?)</{0}>";
        /// <summary>
        /// The lazy (.+?) matches the shortest text up to the closing tag, and the attribute value
        /// must be all digits.
        /// </summary>
        public const string TAGS_WITH_ATTR_MATCH = @"<{0} {1}=""\d+"">(.+?)<\/{0}>";
        public const string OPEN_TAG_WITH_ATTR_MATCH = @"<{0} {1}=""(\d+)"">";
    }
}
