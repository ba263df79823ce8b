/*
 * Lists passage kinds; None is zero, so an unset value reads as None.
 */
namespace QuaviTix.DynamicDataPOCOs
{
    public enum PassageType
    {
        None,
        Informational,
        CCFiction,
        CCNonfiction
    }
}
