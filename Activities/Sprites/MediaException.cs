/*
 * An exception type that carries only a message and adds nothing to Exception.
 */
using System;

namespace Imagine.Activities.Sprites
{
    class MediaException : Exception
    {
        public MediaException(string msg)
            : base(msg)
        {

        }
    }
}
