/*
 * Reads the system clock anew on each access, giving local and UTC current time through IDateTime.
 */
using System;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityDateTime : IDateTime
    {
        public DateTime Now
        {
            get { return DateTime.Now; }
        }

        public DateTime UtcNow
        {
            get { return DateTime.UtcNow; }
        }
    }
}
