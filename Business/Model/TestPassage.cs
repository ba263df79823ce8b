/*
 * A passage with an ID, text and inherited media items.
 */
namespace Imagine.Business.Model
{
    public class TestPassage : MediaOwner
    {
        public int PassageID { get; set; }

        public string Text { get; set; }
    }
}
