using System;

namespace QuaviTix.Attributes
{
    /// <summary>
    /// Marks shared client/server code that is due to change, with what should change and the
    /// shared-code revision that deprecated it. It only documents; nothing reads it at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class DeprecatedSharedCodeAttribute : Attribute
    {
        public string Message { get; private set; }
        public string ShareRevisionDate { get; set; }
        public string ShareRevisionNumber { get; set; }

        public DeprecatedSharedCodeAttribute(string message)
        {
            Message = message;
        }

        public DeprecatedSharedCodeAttribute(string message, string shareRevisionDate, string shareRevisionNumber)
            : this(message)
        {
            ShareRevisionDate = shareRevisionDate;
            ShareRevisionNumber = shareRevisionNumber;
        }
    }
}
