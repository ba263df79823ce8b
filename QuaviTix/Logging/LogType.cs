namespace QuaviTix.Logging
{
    /// <summary>
    /// Describes classifications of log messages.
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// This extended log type involves displaying a title.
        /// </summary>
        Title = 0,
        /// <summary>
        /// This extended log type involves dumping an Exception object.
        /// </summary>
        Exception = 1,
        /// <summary>
        /// This extended log type involves displaying a separator.
        /// </summary>
        Separator = 2,
        /// <summary>
        /// This extended log type involves beginning a method.
        /// </summary>
        EnterMethod = 3,
        /// <summary>
        /// This extended log type involves concluding a method.
        /// </summary>
        LeaveMethod = 4,
        /// <summary>
        /// This extended log type involves entering a thread.
        /// </summary>
        EnterThread = 5,
        /// <summary>
        /// This extended log type involves exiting a thread.
        /// </summary>
        LeaveThread = 6,
        /// <summary>
        /// This extended log type involves entering a process.
        /// </summary>
        EnterProcess = 7,
        /// <summary>
        /// This extended log type involves exiting a process.
        /// </summary>
        LeaveProcess = 8,
        /// <summary>
        /// This log type involves incrementing a scope
        /// </summary>
        IncrementCheckpoint = 9,
        /// <summary>
        /// This extended log type involves resetting a scope checkpoint.
        /// </summary>
        ResetCheckpoint = 10,
        /// <summary>
        /// This extended log type involves asserting a condition.
        /// </summary>
        Assert = 11,
        /// <summary>
        /// This extended log type involves conditionally asserting a condition.
        /// </summary>
        Conditional = 12,
        /// <summary>
        /// This extended log type involves a variable and its value.
        /// </summary>
        VariableValue = 13,
        /// <summary>
        /// This extended log type involves inspecting an object.
        /// </summary>
        ObjectInspect = 14,
        /// <summary>
        /// This extended log type involves an enumerable collection of objects.
        /// </summary>
        Enumerable = 15,
        /// <summary>
        /// This extended log type involves a dictionary object.
        /// </summary>
        Dictionary = 16,
        /// <summary>
        /// This extended log type involves text.
        /// </summary>
        Text = 17,
        /// <summary>
        /// This extended log type involves an array of bytes.
        /// </summary>
        Bytes = 18,
        /// <summary>
        /// This extended log type describes a file.
        /// </summary>
        File = 19,
        /// <summary>
        /// This extended log type describes an open or closed stream.
        /// </summary>
        Stream = 20,
        /// <summary>
        /// This extended log type displays a watched object.
        /// </summary>
        Watch = 21,
        /// <summary>
        /// This log type is a plain message with no extended content.
        /// </summary>
        Normal = 22
    }
}
