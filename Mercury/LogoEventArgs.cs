/*
 * Event arguments for a logo choice. Unlike the hair and glasses arguments, null is kept as null.
 */
using System;

namespace Imagine.Mercury
{
    public class LogoEventArgs : EventArgs
    {
        public LogoEventArgs(string s)
        {
            Name = s;
        }

        public string Name { get; private set; }
    }
}
