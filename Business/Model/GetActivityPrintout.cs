/*
 * A request carrying a session state, and a result holding an array of PDF byte arrays.
 */
namespace Imagine.Business.Model
{
    public class GetActivityPrintout
    {
        public SessionState SessionState { get; set; }
    }

    public class ActivityPrintoutResult
    {
        public byte[][] PDFbytes { get; set; }
    }
}
