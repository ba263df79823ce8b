/*
 * Lists kinds of evidence; None is zero, so an unset value reads as None.
 */
namespace QuaviTix.DynamicDataPOCOs
{
    public enum EvidenceType
    {
        None,
        Fact,
        Quote,
        Statistic,
        Unknown
    }
}
