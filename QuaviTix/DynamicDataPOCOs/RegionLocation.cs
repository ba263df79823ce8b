/*
 * Three horizontal positions, valued zero to two in declaration order.
 */
namespace QuaviTix.DynamicDataPOCOs
{
    public enum RegionLocation
    {
        Left,
        Center,
        Right
    }
}
