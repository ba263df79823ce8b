/*
 * Declares a parameterless creator for text area sprites.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface ITextAreaFactory
    {
        ITextArea Create();
    }
}
