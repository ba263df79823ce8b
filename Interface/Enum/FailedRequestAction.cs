/*
 * Actions for a failed request; Pause comes first, so it is the default.
 */
using System;

namespace Imagine.Interface.Enum
{
    public enum FailedRequestAction
    {
        Pause,
        Cancel,
        Restart,
        Repeat,
    }
}
