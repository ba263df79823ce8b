namespace Imagine.Interface.Components
{
    public interface ISelectableTable
    {
    }
}
