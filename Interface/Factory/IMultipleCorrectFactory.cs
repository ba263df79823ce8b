using Imagine.Interface.Components;

namespace Imagine.Interface.Factory
{
    public interface IMultipleCorrectFactory
    {
        IMultipleCorrect CreateWithMediaset(MultCorrectData data);
    }
}
