/*
 * Creates a selectable text component from a single string.
 */
using Imagine.Interface.Components;

namespace Imagine.Interface.Factory
{
    public interface ISelectableTextFactory
    {
        ISelectableText Create(string txt);
    }
}
