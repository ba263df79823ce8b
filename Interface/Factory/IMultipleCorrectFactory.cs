/*
 * Creates a multiple-correct component either through a wait event or directly with
 * CreateWithMediaset.
 */
using Imagine.Interface.Components;
using Imagine.Interface.Event;

namespace Imagine.Interface.Factory
{
    public interface IMultipleCorrectFactory
    {
        TaskWaitEvent<IMultipleCorrect> Create(MultCorrectData data);
        IMultipleCorrect CreateWithMediaset(MultCorrectData data);
    }
}
