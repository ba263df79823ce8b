/*
 * Returns a new, empty CompletedActivityData on each Build call, reading no session or score data.
 */
using Imagine.Interface.WireEntities.ActivityCompleted;

namespace Imagine.Framework.ServerCommunication
{
    public class NoopCompletedActivityDataBuilder : ICompletedActivityDataBuilder
    {
        public CompletedActivityData Build()
        {
            return new CompletedActivityData();
        }
    }
}
