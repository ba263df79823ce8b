using System;

namespace QuaviTix.Tasks
{
    [Flags]
    public enum TaskContinuationOptions
    {
        None = 0,

        /// <summary>
        /// Same bit as the framework's OnlyOnRanToCompletion (its NotOnFaulted and NotOnCanceled
        /// bits), so casting between the two enums keeps this flag.
        /// </summary>
        OnlyOnRanToCompletion = 0x60000,

        /// <summary>
        /// Same bit as the framework's ExecuteSynchronously, so casting between the two enums keeps
        /// this flag.
        /// </summary>
        ExecuteSynchronously = 0x80000,
    }
}
