/*
 * Enum of three looping options: None, Loop and PingPong.
 */
namespace Imagine.Activities
{
    public enum LoopType
    {
        None,
        Loop,
        PingPong
    }
}
