/*
 * Lists lookup file formats; IML is zero and so is the default.
 */
namespace QuaviTix
{
    public enum LookupFileType
    {
        IML,
        CSV
    }
}
