/*
 * Exposes a glossary's close button and container sprites as read-only properties.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    public interface IGlossaryComponentForTest
    {
        ISprite CloseButton { get; }
        ISprite GlossaryContainer { get; }
    }
}
