using System;

namespace QuaviTix.Tasks
{
    [Flags]
    public enum TaskContinuationOptions
    {
        /// <summary>
        /// Same bit as the framework's ExecuteSynchronously, so casting between the two enums keeps
        /// this flag.
        /// </summary>
        ExecuteSynchronously = 0x80000,
    }
}
