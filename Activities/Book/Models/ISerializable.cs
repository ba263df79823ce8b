namespace Imagine.Activities.Book.Models
{
    /// <summary>
    /// Marks the book models that are read from (and most of them written to) the book XML.
    /// Each model has its own CreateFromXML, so the signatures are not shared here.
    /// </summary>
    public interface ISerializable
    {
    }
}
