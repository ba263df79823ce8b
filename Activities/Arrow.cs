/*
 * Enum naming the two vertical directions, UP and DOWN.
 */
namespace Imagine.Activities
{
    public enum Arrow
    {
        UP,
        DOWN
    }
}
