using Imagine.Interface.Static;
using Imagine.Interface.WireEntities.ActivityCompleted;

namespace Imagine.Framework.ServerCommunication
{
    /// <summary>
    /// Describes an object capable of building a CompletedActivityData object.
    /// </summary>
    public interface ICompletedActivityDataBuilder
    {
        /// <summary>
        /// Builds a new instance of CompletedActivityData, containing any information necessary to be sent on the Activity Complete server call.
        /// </summary>
        CompletedActivityData Build();
    }
}
