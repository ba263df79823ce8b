/*
 * Creates a multiple-choice component from its data and returns it through a wait event.
 */
using Imagine.Interface.Components;
using Imagine.Interface.Event;

namespace Imagine.Interface.Factory
{
    public interface IMultipleChoiceFactory
    {
        TaskWaitEvent<IMultipleChoice> Create(MultChoiceData data);
    }
}
