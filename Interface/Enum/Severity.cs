/*
 * Log severities declared with Error first, so Error is the default value.
 */
using System;

namespace Imagine.Interface.Enum
{
    public enum Severity
    {
        Error,
        Debug,
        Warning,
        Fatal,
        Info,
    }
}
