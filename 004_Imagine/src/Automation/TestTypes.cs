using System;

namespace Imagine.Automation
{
    /// <summary>
    /// Flag values, so a test can carry several types at once.
    /// </summary>
    [Flags]
    public enum TestTypes
    {
        /// <summary>
        /// Zero means no type bits are set. HasFlag(NoAutomation) is always true, so compare for
        /// equality.
        /// </summary>
        NoAutomation = 0,
        /// <summary>
        /// Each following member takes the next single bit, from 1 up to 32 for Student.
        /// </summary>
        Activity = 1 << 0,
        Sequence = 1 << 1,
        SimCLI = 1 << 2,
        Custom1 = 1 << 3,
        Custom2 = 1 << 4,
        Student = 1 << 5,
    }
}
