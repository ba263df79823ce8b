using System;

namespace Imagine.Interface.Attributes
{
    /// <summary>
    /// Gives the name the server sequence uses for an activity when it differs from the class name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ActivitySequenceNameAttribute : Attribute
    {
        public ActivitySequenceNameAttribute()
        {
        }

        public ActivitySequenceNameAttribute(string sequenceActivityName)
        {
            SequenceActivityName = sequenceActivityName;
        }

        /// <summary>
        /// The activity name used by the sequence.
        /// </summary>
        public string SequenceActivityName { get; private set; }

        /// <summary>
        /// The same name, settable as a named attribute argument.
        /// </summary>
        public string ActivityName
        {
            get { return SequenceActivityName; }
            set { SequenceActivityName = value; }
        }
    }
}
