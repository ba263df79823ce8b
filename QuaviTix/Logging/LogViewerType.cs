/*
 * View types for raw log message data with fixed integers 0 through 18, ranging from text and
 * binary to images and source-language views.
 */
namespace QuaviTix.Logging
{
    /// <summary>
    /// Represents view types for raw message data.
    /// </summary>
    public enum LogViewerType
    {
        /// <summary>
        /// Text is 0, the value of an unset LogViewerType.
        /// </summary>
        Text = 0,
        Binary = 1,
        Web = 2,
        Table = 3,
        Inspector = 4,
        KeyValueList = 5,
        List = 6,
        Bitmap = 7,
        Jpeg = 8,
        Icon = 9,
        Metafile = 10,
        HtmlSource = 11,
        JavaScriptSource = 12,
        VbScriptSource = 13,
        PerlSource = 14,
        SqlSource = 15,
        IniSource = 16,
        PythonSource = 17,
        XmlSource = 18
    }
}
