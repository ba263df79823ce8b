/*
 * Lists difficulty levels; None is zero, so an unset value reads as None.
 */
namespace QuaviTix.DynamicDataPOCOs
{
    public enum PassageDifficulty
    {
        None,
        BelowBasic,
        Basic,
        Proficient
    }
}
