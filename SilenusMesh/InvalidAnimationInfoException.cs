/*
 * Exception for unusable animation info; the offending JSON travels in InvalidJSON, which the
 * thrower sets after construction because no constructor takes it.
 */
using System;

namespace SilenusMesh
{
    public class InvalidAnimationInfoException : Exception
    {
        public InvalidAnimationInfoException()
        {
        }
        public InvalidAnimationInfoException(string message) : base(message)
        {

        }
        public InvalidAnimationInfoException(string message, Exception e)
            : base(message, e)
        {

        }
        public string InvalidJSON { get; set; }
    }
}
