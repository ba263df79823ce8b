using System;

namespace Imagine.Interface.Enum
{
    /// <summary>
    /// The code spells some members more than one way; each later spelling is the same member.
    /// </summary>
    public enum AudioRequirement
    {
        Required,
        Mandatory,
        Optional,
        None,
        Instant,
        SelfVoicing,
        Immediate,
        Essential,
        ThreadsOnExit,
        Ignored,
        Compulsory,
        RandomStarting,
        Standard,
        OptionalWithValidation,
        RequiredInSequence,
        Blocking,
        AudioSuperSet,
        Recommended,
        Yes,
        Pick1,
        Ignorable,
        NotRequired,
        NO_USER_CONTROL,
        Critical,
        AnyAvailable,
        AlternateByTimesThrough,
        RequiredOnlyIfDefined,
        No,
        Retrieve,
        Sync,
        OPTIONAL = Optional,
        required = Required,
        NONE = None,
    }
}
