namespace Imagine.Interface.WireEntities
{
    /// <summary>
    /// One media item of a placement-test question, passage or option: its name and its kind as
    /// text (a TestMediaType name such as "Audio", "Image" or "Clip").
    /// </summary>
    public class TestMedia
    {
        public string MediaName { get; set; }

        public string MediaType { get; set; }
    }
}
