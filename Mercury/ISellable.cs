/*
 * Item with an integer price, whose Sold method is called on sale.
 */
namespace Imagine.Mercury
{
    public interface ISellable
    {
        int Price { get; }

        void Sold();
    }
}
