/*
 * Kinds of skip; ToSurvey is the default value.
 */
using System;

namespace Imagine.Interface.Enum
{
    public enum SkipType
    {
        ToSurvey,
        ToVisitStep,
        Correct,
        PressWarpWithIncorrectOffline,
        Ignored,
    }
}
