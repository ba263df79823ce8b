/*
 * Plain settable record of one table row: a row number and, for each of two columns, its text, the
 * text to highlight with an instance number, an audio name and an icon name.
 */
namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One row of the two-column table.
    /// </summary>
    public class TimeSeekers2TableRow
    {
        public int RowNumber { get; set; }
        public string Column1Text { get; set; }
        public string Column1TextToHighlight { get; set; }
        public int Column1TextInstance { get; set; }
        public string Column1Audio { get; set; }
        public string Column1Icon { get; set; }
        public string Column2Text { get; set; }
        public string Column2TextToHighlight { get; set; }
        public int Column2TextInstance { get; set; }
        public string Column2Audio { get; set; }
        public string Column2Icon { get; set; }
    }
}
