/*
 * An answer option with an ID, text, a Target flag and media.
 */
namespace Imagine.Business.Model
{
    public class TestOption : MediaOwner
    {
        public int TestOptionID { get; set; }

        public string Text { get; set; }

        public bool Target { get; set; }
    }
}
