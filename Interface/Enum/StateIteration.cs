/*
 * First or second iteration, with First as the default value.
 */
using System;

namespace Imagine.Interface.Enum
{
    public enum StateIteration
    {
        First,
        Second,
    }
}
